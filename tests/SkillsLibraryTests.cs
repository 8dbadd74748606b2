/*
 * Tests the skill-taxonomy library that the editor loads its data with: reading taxonomy and skill
 * files as CSV, fixed-width text or SDFX1-protected files, the validation errors it reports with
 * the line number, and queries on the taxonomy tree, cloning and the helper types (Language,
 * StringCipher, TextUtil, Pair and Triple). Most tests build a SkillTaxonomy through Load, which
 * reads taxonomies before skills. They compare skills as the pipe-joined strings that Describe
 * builds. The standard data sets and the protected-file writer come from SkillsEditorTests and
 * TestData.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Pelriren.Tests
{
    /// <summary>
    /// The rules of the Skills Editor's library that its jobs rest on.
    /// </summary>
    public class SkillsLibraryTests
    {
        /// <summary>
        /// Every GetSkills call here passes this key, and the assertions expect all loaded skills
        /// back in the order of the file.
        /// </summary>
        private const string SkillsKey = "SKILLS_LIST_KEY_PLACEHOLDER";

        /// <summary>
        /// Taxonomies load first so that skill lines can name their ids. Each text goes in as UTF-8
        /// in a MemoryStream under a fixed file name, and the validation messages quote that name
        /// ("taxonomies.csv", "skills.csv").
        /// </summary>
        private static SkillTaxonomy Load(string taxonomies, string skills)
        {
            var taxonomy = new SkillTaxonomy("custom", Language.English);
            taxonomy.LoadTaxonomies(new MemoryStream(Encoding.UTF8.GetBytes(taxonomies)), "taxonomies.csv");
            taxonomy.LoadSkills(new MemoryStream(Encoding.UTF8.GetBytes(skills)), "skills.csv");
            return taxonomy;
        }

        /// <summary>
        /// Id, parent id, taxonomy id, term and the two flags are joined by '|'. A missing parent
        /// joins as an empty field, so "A||PROG|..." means a skill with no parent, and the bools
        /// print as True or False.
        /// </summary>
        private static string Describe(Skill skill)
        {
            return string.Join("|", skill.Id, skill.ParentSkill?.Id, skill.Taxonomy.Id, skill.Term, skill.AllowLowerCaseMatch, skill.Output);
        }

        [Fact]
        public void LoadingCsv_SkipsCopyrightHeaderCommentAndBlankLines_AndReadsQuotedFieldsAndFlags()
        {
            // The taxonomies use ';' and CRLF, the skills ',' and LF. In both, the leading line
            // that starts with "©", the header, the "//" comment and the blank line are skipped.
            // The flags F, no, N, 0 and false are read as false, yes and true as true, and D's
            // blank Output as true.
            var taxonomy = Load(
                "© Pelriren\r\nTaxonomyId;ParentId;Name\r\n// comment\r\n\r\nIT;;Information Technology\r\nPROG;IT;\"Programming; Software\"\r\n",
                "© Pelriren\nId,ParentId,TaxonomyId,Term,,AllowLowerCaseMatch,Output\nA,,PROG,\"C#, \"\"sharp\"\"\",,F,N\nB,A,,b,,no,0\nC,,PROG,c,,yes,true\nD,,PROG,d,,false,\n");

            // Quoting keeps the ';' inside the name as text rather than as a separator.
            Assert.Equal("Programming; Software", taxonomy.FindTaxonomy("PROG").Name);
            // A's quoted term drops its outer quotes and halves the doubled ones, giving C#,
            // "sharp". B names no taxonomy and takes PROG from its parent A.
            Assert.Equal(new[] { "A||PROG|C#, \"sharp\"|False|False", "B|A|PROG|b|False|False", "C||PROG|c|True|True", "D||PROG|d|False|True" },
                taxonomy.GetSkills(SkillsKey).Select(Describe));
            // Only data lines count: IT and PROG, and skills A to D.
            Assert.Equal(2, taxonomy.TaxonomiesCount);
            Assert.Equal(4, taxonomy.SkillsCount);
        }

        [Fact]
        public void LoadingFixedWidth_ReadsTheColumnsAndFlags_SkipsShortFirstLines_AndReadsShortLaterLinesAsBlankFields()
        {
            // The columns are 30 wide for taxonomies (parent, id, name) and 60/30/60/30/10 for
            // skills (term, parent, id, taxonomy, AllowLowerCaseMatch, Output). The title line,
            // shorter than a record, is skipped.
            var taxonomy = Load(
                "Fixed width taxonomies\n" + "".PadRight(30) + "IT".PadRight(30) + "Information Technology\n" + "IT".PadRight(30) + "PROG".PadRight(30) + "Programming\n",
                "Fixed width skills\n" + "C#".PadRight(60) + "".PadRight(30) + "CS".PadRight(60) + "PROG".PadRight(30) + "N".PadRight(10) + "Y\n" + "async".PadRight(60) + "CS".PadRight(30) + "ASYNC".PadRight(60) + "PROG\n" + "await".PadRight(60) + "CS".PadRight(30) + "AWAIT\n");

            // CS reads N and Y as False and True. ASYNC stops after its taxonomy and AWAIT after
            // its id, so their flags read blank and come out True. AWAIT also takes PROG from its
            // parent CS.
            Assert.Equal(new[] { "CS||PROG|C#|False|True", "ASYNC|CS|PROG|async|True|True", "AWAIT|CS|PROG|await|True|True" }, taxonomy.GetSkills(SkillsKey).Select(Describe));

            // A later line that ends early reads its missing fields as blank.
            var error = Assert.Throws<Exception>(() => Load("Fixed width taxonomies\n" + "".PadRight(30) + "IT".PadRight(30) + "IT\n" + "IT".PadRight(30) + "DB\n", ""));
            Assert.Contains("Line #3:", error.Message);
        }

        [Fact]
        public void LoadingProtectedSdfx1_ReadsTheDecryptedText()
        {
            var folder = Ui.TempFolder();
            var files = new[] { Path.Combine(folder, "t.csv"), Path.Combine(folder, "s.csv") };
            // Each file is the SDFX1 header followed by the text, gzip-compressed and encrypted
            // with the key that SkillsEditorTests holds. The loader must recognise the header and
            // decrypt rather than parse the bytes as text.
            TestData.WriteProtected(files[0], "SDFX1", SkillsEditorTests.SdfxKey, SkillsEditorTests.SdfxKey, SkillsEditorTests.TaxonomiesCsv);
            TestData.WriteProtected(files[1], "SDFX1", SkillsEditorTests.SdfxKey, SkillsEditorTests.SdfxKey, SkillsEditorTests.SkillsCsv);

            var taxonomy = new SkillTaxonomy("custom", Language.English);
            using (var stream = File.OpenRead(files[0])) taxonomy.LoadTaxonomies(stream, files[0]);
            using (var stream = File.OpenRead(files[1])) taxonomy.LoadSkills(stream, files[1]);

            // The standard taxonomy data holds IT and its children PROG and DB.
            Assert.Equal(3, taxonomy.TaxonomiesCount);
            // FindSkill takes a key and a skill id. In the standard skills file, ASYNC sits under
            // CS with both flags false.
            Assert.Equal("ASYNC|CS|PROG|async|False|False", Describe(taxonomy.FindSkill("SKILL_LOOKUP_KEY_PLACEHOLDER", "ASYNC")));
        }

        [Fact]
        public void IgnoreTaxonomyValidation_LetsASkillBelongToATopTaxonomy()
        {
            var taxonomies = "Id,ParentId,Name\nIT,,Information Technology\n";
            // In fixed width, 90 characters of term and blank parent put id TOP in the third
            // column and taxonomy IT in the fourth. IT is a root taxonomy.
            var skill = "Top".PadRight(90) + "TOP".PadRight(60) + "IT\n";

            // When IgnoreTaxonomyValidation is the first line, it sets LegacySkillsOutputOnly and
            // the skill may sit under the root taxonomy. Its blank flags read as True.
            var legacy = Load(taxonomies, "IgnoreTaxonomyValidation\n" + skill);
            Assert.True(legacy.LegacySkillsOutputOnly);
            Assert.Equal("TOP||IT|Top|True|True", Describe(legacy.GetSkills(SkillsKey).Single()));

            // The same skill line without the marker is refused with the taxonomy rule's message.
            var error = Assert.Throws<Exception>(() => Load(taxonomies, skill));
            Assert.Contains("Skill id 'TOP' cannot belong directly to parent taxonomy id 'IT'.", error.Message);
        }

        [Theory]
        [InlineData("Id,ParentId,Name\nIT,,IT\nIT,,Again\n", "", "Validation errors occurred while loading taxonomies from: taxonomies.csv", "Line #3:")]
        [InlineData("Id,ParentId,Name\nPROG,NONE,Programming\n", "", "Line #2: ParentId NONE does not exist.", "")]
        [InlineData("Id,ParentId,Name\nIT,,IT\nPROG,IT,\n", "", "Line #3:", "name")]
        [InlineData("// nothing\n", "", "There was no acceptable-formed data to load.", "")]
        [InlineData(null, "Id,ParentId,TaxonomyId,Term,,AllowLowerCaseMatch,Output\nB,NONE,,b,,,\n", "Validation errors occurred while loading skills from: skills.csv", "Parent skill id 'NONE' does not exist.")]
        [InlineData(null, "Id,ParentId,TaxonomyId,Term,,AllowLowerCaseMatch,Output\nA,,PROG,a,,,\nA,,PROG,again,,,\n", "Line #3: Error adding skill with id 'A'.", "")]
        [InlineData(null, "Id,ParentId,TaxonomyId,Term,,AllowLowerCaseMatch,Output\nA,,PROG,,,,\n", "Line #2:", "term")]
        [InlineData(null, "Id,ParentId,TaxonomyId,Term,,AllowLowerCaseMatch,Output\nA,A,PROG,a,,,\n", "parentSkillId cannot be the same as id.", "")]
        public void Loading_ReportsEachBadLineWithItsNumber(string taxonomies, string skills, string message, string detail)
        {
            var error = Assert.Throws<Exception>(() => Load(taxonomies ?? "Id,ParentId,Name\nIT,,IT\nPROG,IT,Programming\n", skills == "" ? "" : skills));
            Assert.Contains(message, error.Message);
            Assert.Contains(detail, error.Message);
        }

        [Fact]
        public void ReservedIdsAreRefusedForACustomTaxonomy()
        {
            // A reserved name is refused as an id in either case, with a ".skills" suffix, and as
            // the start of a root taxonomy id. A null language throws ArgumentNullException
            // instead.
            Assert.Throws<ArgumentException>(() => new SkillTaxonomy("Pelriren", Language.English));
            Assert.Throws<ArgumentException>(() => new SkillTaxonomy("pelriren.skills", Language.English));
            Assert.Throws<ArgumentNullException>(() => new SkillTaxonomy("custom", null));
            Assert.Throws<ArgumentException>(() => new SkillTaxonomy("custom", Language.English).CreateRootTaxonomy("PelrirenIT", "IT"));
        }

        [Fact]
        public void TaxonomyNode_ChildrenDescendantsSkillsAndName()
        {
            // WEB is added under PROG, which gives the chain IT→PROG→WEB.
            var taxonomy = Load(SkillsEditorTests.TaxonomiesCsv + "WEB,PROG,Web\n", SkillsEditorTests.SkillsCsv);
            var it = taxonomy.FindTaxonomy("IT");
            var prog = taxonomy.FindTaxonomy("PROG");

            // Children come back in file order.
            Assert.Equal(new[] { "PROG", "DB" }, it.Children.Select(t => t.Id));
            // IsAncestorOf follows grandchildren; a sibling or an unknown id gives false.
            Assert.True(it.IsAncestorOf("WEB"));
            Assert.False(prog.IsAncestorOf("DB"));
            Assert.False(it.IsAncestorOf("NONE"));

            // A skill of PROG also counts as in its ancestor IT, but not in the sibling DB.
            Assert.True(prog.IsInTaxonomy("ASYNC"));
            Assert.True(it.IsInTaxonomy("ASYNC"));
            Assert.False(taxonomy.FindTaxonomy("DB").IsInTaxonomy("ASYNC"));
            Assert.False(it.IsInTaxonomy("NONE"));
            Assert.True(taxonomy.ContainsSkill("ASYNC"));
            // GetTaxonomy returns the same node object, not a copy.
            Assert.Same(prog, it.GetTaxonomy("PROG"));

            // A whitespace-only name counts as missing.
            Assert.Throws<ArgumentNullException>(() => prog.Name = " ");
            prog.Name = "Software";
            // ToString gives "Id, Name".
            Assert.Equal("PROG, Software", prog.ToString());

            // Removing a skill through its taxonomy node also removes it from the library-wide
            // lookup.
            Assert.True(prog.RemoveSkill("ASYNC"));
            Assert.False(taxonomy.ContainsSkill("ASYNC"));
        }

        [Fact]
        public void Clone_CopiesTaxonomiesAndSkillsIntoStoresOfItsOwn()
        {
            var taxonomy = Load(SkillsEditorTests.TaxonomiesCsv, SkillsEditorTests.SkillsCsv);
            // The clone is checked for equal contents and then for separate stores.
            var clone = taxonomy.Clone();

            Assert.Equal(taxonomy.Taxonomies.Select(t => t.ToString()), clone.Taxonomies.Select(t => t.ToString()));
            // Skills are sorted before comparing because only the set must match, not the order.
            Assert.Equal(taxonomy.GetSkills(SkillsKey).Select(Describe).OrderBy(s => s), clone.GetSkills(SkillsKey).Select(Describe).OrderBy(s => s));

            clone.RemoveTaxonomy("DB");
            // Removing DB from the clone leaves the original with all three taxonomies.
            Assert.Equal(3, taxonomy.TaxonomiesCount);
            Assert.Equal(2, clone.TaxonomiesCount);
        }

        [Fact]
        public void Language_FromIsoCodeConversionsAndNorwegian()
        {
            // Codes match regardless of case. "zh-CN" maps to Chinese while "en-US" gives Unknown,
            // and null also gives Unknown.
            Assert.Same(Language.German, Language.FromIsoCode("DE"));
            Assert.Same(Language.Chinese, Language.FromIsoCode("zh-CN"));
            Assert.Same(Language.Unknown, Language.FromIsoCode("en-US"));
            Assert.Same(Language.Unknown, Language.FromIsoCode(null));

            // Implicit conversions run both ways between Language and its code string. A null
            // Language converts to Unknown's code.
            Language french = "fr";
            string code = Language.Greek;
            string none = (Language)null;
            Assert.Same(Language.French, french);
            Assert.Equal("el", code);
            Assert.Equal(Language.Unknown.TwoLetterISOLanguageName, none);

            Assert.Equal("no", Language.Norwegian.TwoLetterISOLanguageName);
            Assert.Equal("nor", Language.Norwegian.ThreeLetterISOLanguageName);
            Assert.Same(Language.Norwegian, Language.FromIsoCode("no"));
            Assert.True(Language.Russian.HasCyrillicRange);
            Assert.False(Language.Greek.HasCyrillicRange);
            // Unknown is not listed among the selectable languages.
            Assert.DoesNotContain(Language.Unknown, Language.Languages);
        }

        [Fact]
        public void Language_ReadXml_MovesPastTheElement_AndTakesTheRangeOfItsCode()
        {
#pragma warning disable 612
            // Warning 612 is the compiler's obsolete-member warning, raised by this parameterless
            // constructor.
            var language = new Language();
#pragma warning restore 612
            // ReadXml consumes the whole Language element and leaves the reader on the following
            // sibling, Name.
            Assert.Equal("Name", TestData.ReadXml(language, "<Resume><Language>ru</Language><Name>x</Name></Resume>"));
            // The language converts to its code implicitly, and the code "ru" brings the Cyrillic
            // range with it.
            Assert.Same(Language.Russian, Language.FromIsoCode(language));
            Assert.True(language.HasCyrillicRange);
        }

        [Fact]
        public void DetectLanguage_ReadsTheCodeBeforeTheExtension_AndRefusesMixedCodes()
        {
            // The code is the part between the last two dots, "es" in "core-skills.es.csv". With
            // no such part the result is Unknown.
            Assert.Same(Language.Spanish, SkillTaxonomy.DetectFileLanguage(Path.Combine("data", "core-skills.es.csv")));
            Assert.Same(Language.Unknown, SkillTaxonomy.DetectFileLanguage("skills.csv"));
            // The files must agree on one code, whatever their extension; mixed codes give null.
            Assert.Same(Language.Dutch, SkillTaxonomy.DetectLanguage(new[] { "a.nl.csv", "b.nl.sdf" }));
            Assert.Null(SkillTaxonomy.DetectLanguage(new[] { "a.nl.csv", "b.de.csv" }));
        }

        [Fact]
        public void StringCipher_StoresObjectsUnderKeys_AndEncryptsAndDecryptsText()
        {
            var first = new object();
            // Register hands out a positive key under which Get returns the same object.
            var key = StringCipher.Register(first);
            Assert.True(key > 0);
            Assert.Same(first, StringCipher.Get(key));

            var second = new object();
            // Replace returns the object it displaced.
            Assert.Same(first, StringCipher.Replace(key, second));
            Assert.Same(second, StringCipher.Get(key));

            StringCipher.Unregister(key);
            Assert.Null(StringCipher.Get(key));
            // Unregistering a key that holds nothing does not throw.
            StringCipher.Unregister(0);

            // The cipher text differs from the plain UTF-8 bytes and from a second encryption of
            // the same text. The round trip keeps non-ASCII characters.
            var secret = StringCipher.Encrypt("Skill term é");
            Assert.NotEqual(Encoding.UTF8.GetBytes("Skill term é"), secret);
            Assert.NotEqual(secret, StringCipher.Encrypt("Skill term é"));
            Assert.Equal("Skill term é", StringCipher.Decrypt(secret));
        }

        [Fact]
        public void TextUtil_HelpersTheLoadersUse()
        {
            Assert.True(TextUtil.IsBlank((string)null));
            Assert.True(TextUtil.IsBlank(" \t"));
            Assert.False(TextUtil.IsBlank(" a "));
            // CountChar counts every occurrence, including a trailing one, and gives 0 on an empty
            // string.
            Assert.Equal(3, TextUtil.CountChar("a,b,c,", ','));
            Assert.Equal(0, TextUtil.CountChar("", ';'));
            // SplitTrimmed splits on commas and semicolons, trims each piece (tabs included) and
            // drops empty pieces.
            Assert.Equal(new[] { "a", "b", "c" }, TextUtil.SplitTrimmed(" a , b;\tc ,, "));
        }

        [Fact]
        public void TextUtil_FindsContentOnTheLastLine_AndTheNthOccurrenceAtTheEnds()
        {
            // Content on the second line counts; a whitespace-only second line does not.
            Assert.True(TextUtil.HasContentOnLine("a\nb", 2));
            Assert.False(TextUtil.HasContentOnLine("a\n  ", 2));
            Assert.True(TextUtil.HasContentOnLine(" a\nb", 0));

            // The arguments are text, value, n and start index, and the search runs backwards. In
            // "a,b,", from index 3 the commas are at 3 and then at 1, so the second is 1. ",b,"
            // has only two commas, so a third gives -1.
            Assert.Equal(1, TextUtil.LastIndexOfNthOrdinal("a,b,", ",", 2, 3));
            Assert.Equal(-1, TextUtil.LastIndexOfNthOrdinal(",b,", ",", 3, 2));
            Assert.Equal(-1, TextUtil.IndexOfNthOrdinal("a,", ",", 2));
        }

        [Fact]
        public void Tuples_EqualityNeedsNoComparableItems()
        {
            // Uri is not comparable, yet Pair and Triple compare item by item with equality.
            // IndexOf finds a newly built equal pair, and a null item equals null.
            var pairs = new PairList<Uri, int> { new Pair<Uri, int>(new Uri("http://a/"), 1) };
            Assert.Equal(0, pairs.IndexOf(new Pair<Uri, int>(new Uri("http://a/"), 1)));
            Assert.Equal(-1, pairs.IndexOf(new Pair<Uri, int>(new Uri("http://b/"), 1)));
            Assert.True(new Triple<Uri, int, Uri>(new Uri("http://a/"), 1, null).Equals(new Triple<Uri, int, Uri>(new Uri("http://a/"), 1, null)));
        }
    }
}
