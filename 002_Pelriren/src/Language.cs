using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Resume language
/// </summary>
internal class Language
	: IEquatable<Language>, IXmlSerializable
{
	private CultureInfo _culture;
	private const int LatinRangeStart = 0;
	/// <summary>
	/// Code points 0 to 591 (0x24F) cover Basic Latin through Latin Extended-B, and 591 is also the
	/// default range end.
	/// </summary>
	private const int LatinRangeEnd = 591;
	/// <summary>
	/// Code points 1024 to 1327 (0x400 to 0x52F) are the Cyrillic blocks used by Russian and
	/// Bulgarian.
	/// </summary>
	private const int CyrillicRangeStart = 1024;
	private const int CyrillicRangeEnd = 1327;

	/// <summary>Constructor for XmlSerializer. Do not call this constructor; use the static property</summary>
	[Obsolete]
	public Language()
	{
		setupWithIsoCode(null);
	}
	/// <summary>Create a language from an ISO code</summary>
	private Language(string isoCode)
	{
		setupWithIsoCode(isoCode);
	}
	/// <summary>Create a language from an ISO code and a unicode range</summary>
	private Language(string isoCode, int unicodeRangeStart, int unicodeRangeEnd)
	{
		setupWithIsoCode(isoCode);
		UnicodeRangeStart = unicodeRangeStart;
		UnicodeRangeEnd = unicodeRangeEnd;
	}

	/// <summary>Create a language model from an ISO-639-2 code</summary>
	public static implicit operator Language(string isoCode)
	{
		// Unrecognized and empty codes give Unknown rather than null.
		return FromIsoCode(isoCode);
	}

	/// <summary>Create an ISO string from a strongly-type language model</summary>
	public static implicit operator string(Language language)
	{
		// A null language converts to the Unknown code, so the cast to string never returns null.
		return language == (Language)null ? Unknown.TwoLetterISOLanguageName : language.TwoLetterISOLanguageName;
	}

	private void setupWithIsoCode(string isoCode)
	{
		// empty or invariant code means the invariant culture
		if (string.IsNullOrEmpty(isoCode) || isoCode.Equals("iv"))
		{
			_culture = System.Globalization.CultureInfo.InvariantCulture;
		}
		else
			_culture = System.Globalization.CultureInfo.GetCultureInfo(isoCode);
	}

	int _unicodeRangeStart;
	/// <summary>
	/// beginning of the unicode range of the language
	/// </summary>
	public int UnicodeRangeStart
	{
		get { return _unicodeRangeStart; }
		set { _unicodeRangeStart = value; }
	}
	//defaut is latin1 code page
	int _unicodeRangeEnd = LatinRangeEnd;
	/// <summary>
	/// end of the unicode range of the language
	/// </summary>
	public int UnicodeRangeEnd
	{
		get { return _unicodeRangeEnd; }
		set { _unicodeRangeEnd = value; }
	}

	/// <summary>
	/// TRUE if the language has non-Latin characters
	/// </summary>
	internal bool HasNonLatinRange
	{
		get
		{
			// The test is true only when the whole range begins past the Latin block. Greek,
			// starting at 880, counts as non-Latin.
			return UnicodeRangeStart > LatinRangeEnd;
		}
	}

	internal bool HasCyrillicRange
	{
        get
		{
			// The test is an interval overlap with strict bounds. The Russian range 1024 to 1327
			// gives 1024 < 1327 and 1327 > 1024, which is true. The Greek range 880 to 1023 gives
			// 1023 > 1024, which is false.
			return UnicodeRangeStart < CyrillicRangeEnd && UnicodeRangeEnd > CyrillicRangeStart;
		}
	}

	/// <summary>English name of the language</summary>
	public string EnglishName
	{
		get { return _culture.EnglishName; }
	}

	/// <summary>Native name of the language</summary>
	public string NativeName
	{
		get { return _culture.NativeName; }
	}

	/// <summary>Two-letter ISO code of the language</summary>
	public string TwoLetterISOLanguageName
	{
		get
		{
			string isoCode = _culture.TwoLetterISOLanguageName;
			// "nb" is reported as "no", so the Norwegian culture round-trips through FromIsoCode
			// and XML to the same language.
			if (isoCode == "nb")
				isoCode = "no";
			return isoCode;
		}
	}

	/// <summary>Three-letter ISO code of the language</summary>
	public string ThreeLetterISOLanguageName
	{
		get
		{
			string isoCode = _culture.ThreeLetterISOLanguageName;
			// Both Norwegian written forms report "nor", so they share one three-letter code.
			if (isoCode == "nno" || isoCode == "nob")
				isoCode = "nor";
			return isoCode;
		}
	}

	/// <summary>All known languages</summary>
	public static Language[] Languages { get { return _languages; } }
	/// <summary>Unknown language</summary>
	public static Language Unknown { get { return _unknown; } }
	/// <summary>English</summary>
	public static Language English { get { return _english; } }
	/// <summary>Spanish</summary>
	public static Language Spanish { get { return _spanish; } }
	/// <summary>French</summary>
	public static Language French { get { return _french; } }
	/// <summary>German</summary>
	public static Language German { get { return _german; } }
	/// <summary>Dutch</summary>
	public static Language Dutch { get { return _dutch; } }
	/// <summary>Swedish</summary>
	public static Language Swedish { get { return _swedish; } }
	/// <summary>Italian</summary>
	public static Language Italian { get { return _italian; } }
	/// <summary>Greek</summary>
	public static Language Greek { get { return _greek; } }
	/// <summary>Hungarian</summary>
	public static Language Hungarian { get { return _hungarian; } }
	/// <summary>Portuguese</summary>
	public static Language Portuguese { get { return _portuguese; } }
	/// <summary>Russian</summary>
	public static Language Russian { get { return _russian; } }
	/// <summary>Czech</summary>
	public static Language Czech { get { return _czech; } }
	/// <summary>Danish</summary>
	public static Language Danish { get { return _danish; } }
	/// <summary>Finnish</summary>
	public static Language Finnish { get { return _finnish; } }
	/// <summary>Norwegian</summary>
	public static Language Norwegian { get { return _norwegian; } }
	/// <summary>Chinese</summary>
	public static Language Chinese { get { return _chinese; } }
	/// <summary>Japanese</summary>
	public static Language Japanese { get { return _japanese; } }
	/// <summary>Bulgarian</summary>
	public static Language Bulgarian { get { return _bulgarian; } }
	/// <summary>Estonian</summary>
	public static Language Estonian { get { return _estonian; } }
	/// <summary>Croatian</summary>
	public static Language Croatian { get { return _croatian; } }
	/// <summary>Latvian</summary>
	public static Language Latvian { get { return _latvian; } }
	/// <summary>Lithuanian</summary>
	public static Language Lithuanian { get { return _lithuanian; } }
	/// <summary>Romanian</summary>
	public static Language Romanian { get { return _romanian; } }
	/// <summary>Polish</summary>
	public static Language Polish { get { return _polish; } }
	/// <summary>Slovak</summary>
	public static Language Slovak { get { return _slovak; } }
	/// <summary>Slovenian</summary>
	public static Language Slovenian { get { return _slovenian; } }

	/// <summary>Create a language model by an ISO string</summary>
	public static Language FromIsoCode(string isoCode)
	{
		if (string.IsNullOrEmpty(isoCode))
			return Unknown;

		// Matching ignores case, so "EN" and "Zh-CN" are accepted.
		string normalizedIsoCode = isoCode.ToLowerInvariant();
		switch (normalizedIsoCode)
		{
			case "en":
				return English;
			case "es":
				return Spanish;
			case "fr":
				return French;
			case "de":
				return German;
			case "it":
				return Italian;
			case "nl":
				return Dutch;
			case "sv":
				return Swedish;
			case "el":
				return Greek;
			case "hu":
				return Hungarian;
			case "ru":
				return Russian;
			case "no":
				return Norwegian;
			case "cs":
				return Czech;
			case "pt":
				return Portuguese;
			// Both "zh" and "zh-cn" map to one Chinese instance. Any other region form, such as
			// "en-us", gives Unknown.
			case "zh":	
				return Chinese;
			case "zh-cn":
				return Chinese;
			case "ja":
				return Japanese;
			case "da":
				return Danish;
			case "fi":
				return Finnish;
			case "bg":
				return Bulgarian;
			case "et":
				return Estonian;
			case "hr":
				return Croatian;
			case "lv":
				return Latvian;
			case "lt":
				return Lithuanian;
			case "pl":
				return Polish;
			case "ro":
				return Romanian;
			case "sk":
				return Slovak;
			case "sl":
				return Slovenian;
		}

		return Unknown;
	}

	/// <summary>Legacy GetHashCode() implementation</summary>
	public override int GetHashCode() { return TwoLetterISOLanguageName.GetHashCode(); }
	/// <summary>Legacy Equals() implementation</summary>
	public override bool Equals(object obj) { return AreEqual(this, obj as Language); }
	/// <summary>Legacy ToString() implementation</summary>
	public override string ToString() { return TwoLetterISOLanguageName; }
	/// <summary>Legacy Equals() implementation</summary>
	public static bool AreEqual(Language x, Language y)
	{
		// Casts to object call reference equality, so this check does not re-enter the overloaded
		// == operator.
		if ((object)x == (object)y)
			return true;
		else if ((object)x == null || (object)y == null)
			return false;
		else
			return x.TwoLetterISOLanguageName.Equals(y.TwoLetterISOLanguageName);
	}
	/// <summary>Strongly-typed Equality</summary>
	public bool Equals(Language other) { return AreEqual(this, other); }
	/// <summary>Strongly-typed Equality</summary>
	public static bool operator ==(Language x, Language y) { return AreEqual(x, y); }
	/// <summary>Strongly-typed Equality</summary>
	public static bool operator !=(Language x, Language y) { return !AreEqual(x, y); }

	/// <summary>For IXmlSerializable</summary>
	public System.Xml.Schema.XmlSchema GetSchema()
	{
		return null;
	}

	/// <summary>For IXmlSerializable</summary>
	public void ReadXml(XmlReader reader)
	{
		// Only the code is read back, and the reader moves past the element's end tag. The
		// Unicode range is taken from the static language of that code, so a deserialized Greek
		// or Russian has the same range as the static instance.
		string isoCode = reader.ReadElementContentAsString();
		setupWithIsoCode(isoCode);
		Language known = FromIsoCode(isoCode);
		UnicodeRangeStart = known.UnicodeRangeStart;
		UnicodeRangeEnd = known.UnicodeRangeEnd;
	}

	/// <summary>For IXmlSerializable</summary>
	public void WriteXml(XmlWriter writer)
	{
		// Writes the normalized two-letter code, so Chinese is stored as "zh".
		writer.WriteString(TwoLetterISOLanguageName);
	}

	/// <summary>
	/// Tries culture names in turn, from "zh-Hans" to "zh-CHS" to "zh-CN", so Chinese can be built
	/// on systems that know only some of these names.
	/// </summary>
	private static Language CreateChinese()
	{
		try
		{
			return new Language("zh-Hans", 0x04e00, 0x09fff);
		}
		catch
		{
			try
			{
				return new Language("zh-CHS", 0x04e00, 0x09fff);
			}
			catch
			{
				return new Language("zh-CN", 0x04e00, 0x09fff); //current/common identifer used
			}
		}
	}

	/// <summary>
	/// Field order matters. _chinese and the rest must be built before _languages, which reads them
	/// during static initialization.
	/// </summary>
	private static readonly Language _unknown = new Language(null);
	private static readonly Language _english = new Language("en");
	private static readonly Language _spanish = new Language("es");
	private static readonly Language _french = new Language("fr");
	private static readonly Language _german = new Language("de");
	private static readonly Language _dutch = new Language("nl");
	private static readonly Language _swedish = new Language("sv");
	private static readonly Language _italian = new Language("it");
	private static readonly Language _greek = new Language("el", 880, 1023);
	private static readonly Language _hungarian = new Language("hu");
	private static readonly Language _russian = new Language("ru", CyrillicRangeStart, CyrillicRangeEnd);
	private static readonly Language _bulgarian = new Language("bg", CyrillicRangeStart, CyrillicRangeEnd);
	private static readonly Language _norwegian = new Language("no");
	private static readonly Language _czech = new Language("cs");
	private static readonly Language _portuguese = new Language("pt");
	private static readonly Language _chinese = CreateChinese();
	private static readonly Language _japanese = new Language("ja", 0x04e00, 0x09fff);
	private static readonly Language _danish = new Language("da");
	private static readonly Language _finnish = new Language("fi");
	private static readonly Language _estonian = new Language("et");
	private static readonly Language _croatian = new Language("hr");
	private static readonly Language _latvian = new Language("lv");
	private static readonly Language _lithuanian = new Language("lt");
	private static readonly Language _romanian = new Language("ro");
	private static readonly Language _polish = new Language("pl");
	private static readonly Language _slovak = new Language("sk");
	private static readonly Language _slovenian = new Language("sl");
	/// <summary>
	/// Unknown is left out, so this list holds only the selectable languages.
	/// </summary>
	private static readonly Language[] _languages = new Language[]
	{
		_english, _spanish, _french, _german, _dutch, _swedish, _italian, _greek, _hungarian, _russian,
		_norwegian, _czech, _portuguese, _chinese, _japanese, _danish, _finnish, _bulgarian, _estonian,
		_croatian, _latvian, _lithuanian, _romanian, _polish, _slovak, _slovenian
	};
}
