/*
 * Represents a language as a .NET culture plus a Unicode code-point range, with a fixed set of
 * shared instances that callers obtain by ISO code. FromIsoCode and the implicit string conversion
 * map a code to one of those static instances, falling back to Unknown, and the reverse conversion
 * yields the two-letter code. Equality, hashing and ToString all rest on that two-letter code, so
 * instances built from different culture names of one language compare equal. XML serialization
 * writes only the code and on reading rebuilds the culture from it, taking the range from the
 * matching static instance.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Pelriren.NormalizerLibrary
{
    /// <summary>
    /// Implements IXmlSerializable so a Language is stored as nothing but its language code.
    /// </summary>
    internal class Language : IEquatable<Language>, IXmlSerializable
    {
        /// <summary>
        /// Code-point bounds used by the range checks: 0-591 spans Basic Latin through Latin
        /// Extended-B, and 1024-1327 spans the Cyrillic and Cyrillic Supplement blocks.
        /// </summary>
        private const int LatinRangeStart = 0;
        private const int LatinRangeEnd = 591;
        private const int CyrillicRangeStart = 1024;
        private const int CyrillicRangeEnd = 1327;

        /// <summary>
        /// Every name, code and equality result comes from this culture; it is set by SetCulture,
        /// from the constructors or ReadXml.
        /// </summary>
        private CultureInfo _culture;
        private int _unicodeRangeStart;
        /// <summary>
        /// Start defaults to 0 and end to 591, so any language built without an explicit range is
        /// treated as Latin.
        /// </summary>
        private int _unicodeRangeEnd = LatinRangeEnd;

        /// <summary>
        /// Tries culture names in turn because a runtime may not know each of them; all three
        /// report the two-letter code zh, so equality and serialization behave the same whichever
        /// succeeds. The range 19968-40959 is the CJK Unified Ideographs block. If the last name
        /// also fails, its exception escapes the static initialiser.
        /// </summary>
        private static Language CreateChinese()
        {
            try
            {
                return new Language("zh-Hans", 19968, 40959);
            }
            catch
            {
                try
                {
                    return new Language("zh-CHS", 19968, 40959);
                }
                catch
                {
                    return new Language("zh-CN", 19968, 40959);
                }
            }
        }

        /// <summary>
        /// Public parameterless constructor as XmlSerializer requires, used before ReadXml; it
        /// yields the invariant culture with the default Latin range, and the Obsolete mark makes a
        /// direct call in code raise a compiler warning.
        /// </summary>
        [Obsolete]
        public Language()
        {
            SetCulture(null);
        }

        private Language(string isoCode)
        {
            SetCulture(isoCode);
        }

        private Language(string isoCode, int unicodeRangeStart, int unicodeRangeEnd)
        {
            SetCulture(isoCode);
            UnicodeRangeStart = unicodeRangeStart;
            UnicodeRangeEnd = unicodeRangeEnd;
        }

        /// <summary>
        /// Unrecognised or region-qualified codes such as en-US give the shared Unknown instance
        /// rather than a new one.
        /// </summary>
        public static implicit operator Language(string isoCode)
        {
            return FromIsoCode(isoCode);
        }

        /// <summary>
        /// A null reference converts to Unknown's code, which is the invariant culture's code iv.
        /// </summary>
        public static implicit operator string(Language language)
        {
            if (language != null)
            {
                return language.TwoLetterISOLanguageName;
            }
            return Unknown.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Null, empty and iv all mean the invariant culture, so the iv written for Unknown reads
        /// back as Unknown; any other name goes to CultureInfo.GetCultureInfo, which throws if the
        /// runtime has no such culture.
        /// </summary>
        private void SetCulture(string isoCode)
        {
            if (string.IsNullOrEmpty(isoCode) || isoCode.Equals("iv"))
            {
                _culture = CultureInfo.InvariantCulture;
                return;
            }
            _culture = CultureInfo.GetCultureInfo(isoCode);
        }

        public int UnicodeRangeStart
        {
            get { return _unicodeRangeStart; }
            set { _unicodeRangeStart = value; }
        }

        public int UnicodeRangeEnd
        {
            get { return _unicodeRangeEnd; }
            set { _unicodeRangeEnd = value; }
        }

        /// <summary>
        /// True only when the range starts after Latin Extended-B, e.g. Greek from 880 or Chinese
        /// from 19968, and false for the default range starting at 0.
        /// </summary>
        internal bool HasNonLatinRange { get { return UnicodeRangeStart > LatinRangeEnd; } }
        /// <summary>
        /// Overlap test with strict bounds: Russian (1024-1327) gives 1024 &lt; 1327 and 1327 &gt;
        /// 1024, so true; Greek (880-1023) fails because 1023 is not above 1024.
        /// </summary>
        internal bool HasCyrillicRange { get { return UnicodeRangeStart < CyrillicRangeEnd && UnicodeRangeEnd > CyrillicRangeStart; } }

        public string EnglishName { get { return _culture.EnglishName; } }

        public string NativeName { get { return _culture.NativeName; } }

        /// <summary>
        /// Bokmål cultures report nb; mapping it to no keeps them equal to the Norwegian instance
        /// and lets the code round-trip through FromIsoCode.
        /// </summary>
        public string TwoLetterISOLanguageName
        {
            get
            {
                string code = _culture.TwoLetterISOLanguageName;
                if (code == "nb")
                {
                    code = "no";
                }
                return code;
            }
        }

        /// <summary>
        /// Bokmål (nob) and Nynorsk (nno) both report as nor here.
        /// </summary>
        public string ThreeLetterISOLanguageName
        {
            get
            {
                string code = _culture.ThreeLetterISOLanguageName;
                if (code == "nno" || code == "nob")
                {
                    code = "nor";
                }
                return code;
            }
        }

        public static Language[] Languages { get { return _languages; } }
        public static Language Unknown { get { return _unknown; } }
        public static Language English { get { return _english; } }
        public static Language Spanish { get { return _spanish; } }
        public static Language French { get { return _french; } }
        public static Language German { get { return _german; } }
        public static Language Dutch { get { return _dutch; } }
        public static Language Swedish { get { return _swedish; } }
        public static Language Italian { get { return _italian; } }
        public static Language Greek { get { return _greek; } }
        public static Language Hungarian { get { return _hungarian; } }
        public static Language Portuguese { get { return _portuguese; } }
        public static Language Russian { get { return _russian; } }
        public static Language Czech { get { return _czech; } }
        public static Language Danish { get { return _danish; } }
        public static Language Finnish { get { return _finnish; } }
        public static Language Norwegian { get { return _norwegian; } }
        public static Language Chinese { get { return _chinese; } }
        public static Language Japanese { get { return _japanese; } }
        public static Language Bulgarian { get { return _bulgarian; } }
        public static Language Estonian { get { return _estonian; } }
        public static Language Croatian { get { return _croatian; } }
        public static Language Latvian { get { return _latvian; } }
        public static Language Lithuanian { get { return _lithuanian; } }
        public static Language Romanian { get { return _romanian; } }
        public static Language Polish { get { return _polish; } }
        public static Language Slovak { get { return _slovak; } }
        public static Language Slovenian { get { return _slovenian; } }

        /// <summary>
        /// Matching ignores case but is otherwise exact: EN returns English and zh-CN returns
        /// Chinese, while zh-Hans, en-GB or any code not listed returns Unknown.
        /// </summary>
        public static Language FromIsoCode(string isoCode)
        {
            if (string.IsNullOrEmpty(isoCode))
            {
                return Unknown;
            }
            switch (isoCode.ToLowerInvariant())
            {
                case "en": return English;
                case "es": return Spanish;
                case "fr": return French;
                case "de": return German;
                case "it": return Italian;
                case "nl": return Dutch;
                case "sv": return Swedish;
                case "el": return Greek;
                case "hu": return Hungarian;
                case "ru": return Russian;
                case "no": return Norwegian;
                case "cs": return Czech;
                case "pt": return Portuguese;
                case "zh": return Chinese;
                case "zh-cn": return Chinese;
                case "ja": return Japanese;
                case "da": return Danish;
                case "fi": return Finnish;
                case "bg": return Bulgarian;
                case "et": return Estonian;
                case "hr": return Croatian;
                case "lv": return Latvian;
                case "lt": return Lithuanian;
                case "pl": return Polish;
                case "ro": return Romanian;
                case "sk": return Slovak;
                case "sl": return Slovenian;
            }
            return Unknown;
        }

        /// <summary>
        /// Hashes the same two-letter code that AreEqual compares, so equal languages hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return TwoLetterISOLanguageName.GetHashCode();
        }

        /// <summary>
        /// An object of another type becomes null through the as cast, so this returns false for
        /// it.
        /// </summary>
        public override bool Equals(object obj)
        {
            return AreEqual(this, obj as Language);
        }

        public override string ToString()
        {
            return TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Casts to object force a reference comparison; using == here would call the overloaded
        /// operator and recurse. Two nulls are equal, one null is not, and otherwise only the
        /// two-letter codes are compared, ordinally.
        /// </summary>
        public static bool AreEqual(Language first, Language second)
        {
            if ((object)first == (object)second)
            {
                return true;
            }
            if ((object)first == null || (object)second == null)
            {
                return false;
            }
            return first.TwoLetterISOLanguageName.Equals(second.TwoLetterISOLanguageName);
        }

        public bool Equals(Language other)
        {
            return AreEqual(this, other);
        }

        public static bool operator ==(Language first, Language second)
        {
            return AreEqual(first, second);
        }

        public static bool operator !=(Language first, Language second)
        {
            return !AreEqual(first, second);
        }

        /// <summary>
        /// Returns null, as IXmlSerializable expects of implementers.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the culture code and moves past the element's end tag. The Unicode range is taken
        /// from the static language of that code, so a deserialized Greek has the Greek range.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // A code that names a culture but is not listed in FromIsoCode, such as tr, keeps that
            // culture yet receives Unknown's Latin range 0-591, while ru gets 1024-1327.
            string isoCode = reader.ReadElementContentAsString();
            SetCulture(isoCode);
            Language known = FromIsoCode(isoCode);
            UnicodeRangeStart = known.UnicodeRangeStart;
            UnicodeRangeEnd = known.UnicodeRangeEnd;
        }

        /// <summary>
        /// Writes only text content, so the enclosing element comes from the serializer; Unknown is
        /// written as iv.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteString(TwoLetterISOLanguageName);
        }

        /// <summary>
        /// Static fields initialise in the order written, so every instance must be declared above
        /// _languages or the array would hold nulls.
        /// </summary>
        private static readonly Language _unknown = new Language(null);
        private static readonly Language _english = new Language("en");
        private static readonly Language _spanish = new Language("es");
        private static readonly Language _french = new Language("fr");
        private static readonly Language _german = new Language("de");
        private static readonly Language _dutch = new Language("nl");
        private static readonly Language _swedish = new Language("sv");
        private static readonly Language _italian = new Language("it");
        /// <summary>
        /// 880-1023 is the Greek and Coptic block.
        /// </summary>
        private static readonly Language _greek = new Language("el", 880, 1023);
        private static readonly Language _hungarian = new Language("hu");
        /// <summary>
        /// Russian and Bulgarian share the Cyrillic bounds, so both report HasCyrillicRange and
        /// HasNonLatinRange.
        /// </summary>
        private static readonly Language _russian = new Language("ru", CyrillicRangeStart, CyrillicRangeEnd);
        private static readonly Language _bulgarian = new Language("bg", CyrillicRangeStart, CyrillicRangeEnd);
        private static readonly Language _norwegian = new Language("no");
        private static readonly Language _czech = new Language("cs");
        private static readonly Language _portuguese = new Language("pt");
        private static readonly Language _chinese = CreateChinese();
        /// <summary>
        /// Japanese uses the same CJK ideograph range as Chinese but stays unequal to it because
        /// its code is ja.
        /// </summary>
        private static readonly Language _japanese = new Language("ja", 19968, 40959);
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
        /// Unknown is left out, so Languages lists only the 26 named languages, in this order
        /// rather than the field order above.
        /// </summary>
        private static readonly Language[] _languages = new Language[]
        {
            _english, _spanish, _french, _german, _dutch, _swedish, _italian, _greek, _hungarian, _russian,
            _norwegian, _czech, _portuguese, _chinese, _japanese, _danish, _finnish, _bulgarian, _estonian,
            _croatian, _latvian, _lithuanian, _romanian, _polish, _slovak, _slovenian
        };
    }
}
