/*
 * Holds a set of taxonomy nodes and a set of skills, each in a dictionary keyed by id and reached
 * only through integer handles from StringCipher.Register rather than through direct references.
 * CreateTaxonomyUnderParent adds nodes and needs the parent node to exist already. AddSkill hangs
 * a skill under an existing parent skill or under an existing node that has a parent.
 * LoadTaxonomies and LoadSkills read plain text, or text behind a marker that is decrypted and
 * gzip-decompressed, detect CSV or fixed-width columns with DetectCsv, and feed each data line to
 * those two methods, so taxonomies must be loaded before the skills that refer to them. Clone
 * rebuilds both stores in a new instance, adding parents before children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Configuration;

internal class SkillTaxonomy
{
    #region Static 

    /// <summary>
    /// Static, so each instance's Initialize overwrites it for every instance. When true the
    /// loaders decrypt with AesCryptoServiceProvider, otherwise with RijndaelManaged, using the
    /// same key and IV either way.
    /// </summary>
    static bool PromiscuousOnly = false;

    #endregion

    /// <summary>
    /// Starts false and is only ever set to true, by LoadSkills when a file's first line starts
    /// with IgnoreTaxonomyValidation; nothing resets it.
    /// </summary>
    private bool mOutputSkillsOnly = false;

    /// <summary>
    /// When true, AddSkill lets a skill belong directly to a node with no parent.
    /// </summary>
    public bool LegacySkillsOutputOnly
    {
        get
        {
            return mOutputSkillsOnly;
        }
        private set
        {
            mOutputSkillsOnly = value;
        }
    }

    #region constructors

    /// <summary>
    /// Rejects a null or empty id, a null language, the id Pelriren in any case, and any id
    /// starting with "Pelriren." in any case, e.g. "pelriren.x"; an id such as "PelrirenX" passes
    /// here. The empty stores are then registered.
    /// </summary>
    public SkillTaxonomy(string id, Language language)
    {
        if (string.IsNullOrEmpty(id))
        {
            throw new ArgumentNullException("id");
        }

        if (language == null)
        {
            throw new ArgumentNullException("language");
        }

        if (string.Equals(id, "Pelriren", StringComparison.OrdinalIgnoreCase))
        {
            throw new ArgumentException("Invalid id for custom skills taxonomy.", "id");
        }

        if (id.StartsWith("Pelriren.", StringComparison.OrdinalIgnoreCase))
        {
            throw new ArgumentException("Invalid id for custom skills taxonomy.", "id");
        }

        mId = id;
        mLanguage = language;

        Initialize();
    }

        /// <summary>
        /// Does nothing at all unless reservedSetting1 is exactly "Do not use"; otherwise Id stays
        /// null and the store handles stay 0. Unlike the public constructor it applies no Pelriren
        /// id check.
        /// </summary>
        internal SkillTaxonomy(String id, Language language, string reservedSetting1)
        {
            if (reservedSetting1 == "Do not use"){
            if (String.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("id");
            }

            if (language == null)
            {
                throw new ArgumentNullException("language");
            }

            mId = id;
            mLanguage = language;

            Initialize();
            }
        }

    #endregion

    /// <summary>
    /// Prepares this taxonomy for use and registers its in-memory stores.
    /// This is called by the constructors.
    /// </summary>
    private void Initialize()
    {
        // Create Taxonomy memory
        var taxMemData = new Dictionary<string, TaxonomyNode>();
        // Only the returned integer handle is kept; every later access goes through
        // StringCipher.Get with this handle followed by a cast back to the dictionary type.
        mTaxonomies = StringCipher.Register(taxMemData);

        // Create Skill memory
        var skillMemData = new Dictionary<string, Skill>();
        mSkills = StringCipher.Register(skillMemData);

        // Create snapshot memory
        mSnapshot = StringCipher.Register(taxMemData);

        // Define PromiscuousOnly from AppSettings
        var promiscuous = ConfigurationManager.AppSettings["Pelriren.ReservedSetting1"];
        // The null-conditional Trim means a missing setting and a whitespace-only one both leave
        // PromiscuousOnly as it was, while a non-boolean value makes TryParse set it to false.
        if (!String.IsNullOrEmpty(promiscuous?.Trim()))
        {
            Boolean.TryParse(promiscuous, out PromiscuousOnly);
        }
    }

    #region destructors

    /// <summary>
    /// Releases all three handles when the object is collected, including a snapshot handle already
    /// passed to ReleaseSnapshot, because that method does not clear mSnapshot.
    /// </summary>
    ~SkillTaxonomy()
    {
        // Clean-up
        StringCipher.Unregister(mSnapshot);
        StringCipher.Unregister(mTaxonomies);
        StringCipher.Unregister(mSkills);
    }

    #endregion


    public override string ToString()
    {
        return Id;
    }

    /// <summary>
    /// Removes the taxonomy snapshot in-memory store.
    /// </summary>
    internal void ReleaseSnapshot()
    {
        // mSnapshot keeps its number afterwards, so IsSnapshotStale then relies on
        // StringCipher.Get returning null for the released handle.
        StringCipher.Unregister(mSnapshot);
    }


    /// <summary>
    /// Returns true when the snapshot handle is 0 or negative (as when Clone leaves it unseeded),
    /// equals the taxonomy handle, gives null, or gives an object that is not the same reference as
    /// the taxonomy store. It returns false only when two distinct handles give the very same
    /// object; Initialize registers one dictionary instance under both handles.
    /// </summary>
    internal bool IsSnapshotStale()
    {
        if (mSnapshot <= 0)
        {
            return true;
        }
        if (mSnapshot == mTaxonomies)
        {
            return true;
        }
        var reference = StringCipher.Get(mSnapshot);
        if (reference == null)
        {
            return true;
        }
        if (reference != StringCipher.Get(mTaxonomies))
        {
            return true;
        }
        return false;
    }


    #region properties

    /// <summary>
    /// Gets the Id of this taxonomy.
    /// </summary>
    public string Id
    {
        get { return mId; }
    }

    /// <summary>
    /// Gets the Language of this taxonomy.
    /// </summary>
    public Language Language
    {
        get { return mLanguage; }
    }


    /// <summary>
    /// Gets an enumeration of all the Taxonomies defined in this root, including this one.
    /// </summary>
    public IEnumerable<TaxonomyNode> Taxonomies
    {
        get
        {
            // Returns the dictionary's live value collection, so it shows later adds and removes;
            // root and child nodes are all included.
            var mem = (Dictionary<string, TaxonomyNode>)StringCipher.Get(mTaxonomies);
            return mem.Values;
        }
    }


    /// <summary>
    /// Gets an enumeration of all the skills defined in this taxonomy or any of its child taxonomies.
    /// </summary>
    /// <param name="term"></param>
    /// <returns></returns>
    internal IEnumerable<Skill> GetSkills(string term)
    {
        // A term other than ValMat costs a ten-second wait inside IsKeyValid and makes this return
        // null rather than an empty sequence.
        if (!IsKeyValid(term))
        {
            return null;
        }
        var mem = (Dictionary<string, Skill>)StringCipher.Get(mSkills);
        return mem.Values;
    }

    /// <summary>
    /// The count of skills defined in this taxonomy or any of its child taxonomies.
    /// </summary>
    public int SkillsCount
    {
        get
        {
            // Counts the entries in the skill dictionary as it stands at the moment of the call.
            return ((Dictionary<string, Skill>)StringCipher.Get(mSkills)).Count;
        }
    }

    /// <summary>
    /// The count of all the Taxonomies defined in this root.
    /// </summary>
    public int TaxonomiesCount
    {
        get
        {
            return ((Dictionary<string, TaxonomyNode>)StringCipher.Get(mTaxonomies)).Count;
        }
    }


    /// <summary>
    /// Checks the given access key.
    /// </summary>
    /// <param name="term"></param>
    /// <returns></returns>
    internal static bool IsKeyValid(string term)
    {
        // Plain ordinal string equality, so a null term never matches.
        if (term == ValMat)
        {
            return true;
        }

        // Every failed check blocks the calling thread for ten seconds before returning false.
        Thread.Sleep(10000);
        return false;
    }

    private static readonly string ValMat = "SKILLS_LIST_KEY_PLACEHOLDER";

    #endregion

    internal static Language DetectLanguage(IEnumerable<string> filenames)
    {
        // Parse the Language code from the first filename, and assume the rest will match it.

        var value = Language.Unknown;

        // Empty input returns Language.Unknown. Files detected as Unknown before any language is
        // found are passed over. Once a language is found, any later file with a different result,
        // Unknown included, makes the whole result null, e.g. a.en.csv then b.de.csv.
        foreach (var filename in filenames)
        {
            var loc = DetectFileLanguage(filename);
            if (value == Language.Unknown)
            {
                value = loc;
            }
            else if (loc != value)
            {
                value = null;
                break;
            }
        }

        return value;
    }

    internal static Language DetectFileLanguage(string filename)
    {
        // The real extension is stripped first, so the code comes from the second-to-last dot
        // part: "skills.en.csv" becomes "skills.en", whose extension ".en" is trimmed to "en". A
        // name with only one extension yields an empty code.
        filename = Path.GetFileNameWithoutExtension(filename);
        // The ?? guards the null that GetExtension returns for a null path.
        var ext = Path.GetExtension(filename) ?? string.Empty;
        return Language.FromIsoCode(ext.TrimStart(new char[] { '.' }));
    }

    #region methods

    /// <summary>
    /// Unlike CreateTaxonomyUnderParent, this applies no id prefix check and no parent lookup. A
    /// duplicate id throws from Dictionary.Add.
    /// </summary>
    internal void AddTaxonomy(TaxonomyNode tax)
    {
        var mem = (Dictionary<string, TaxonomyNode>)StringCipher.Get(mTaxonomies);
        mem.Add(tax.Id, tax);
    }

    public TaxonomyNode CreateRootTaxonomy(string id, string name)
    {
        // A root is simply a node created with a null parent id.
        return CreateTaxonomyUnderParent(id, name, null);
    }


    /// <summary>
    /// id must not be null, since StartsWith is called on it. Any id starting with Pelriren in any
    /// case is rejected, a wider rule than the constructor's. A null or empty parentId makes a root
    /// node.
    /// </summary>
    public TaxonomyNode CreateTaxonomyUnderParent(string id, string name, string parentId)
    {
        if (id.StartsWith("Pelriren", StringComparison.OrdinalIgnoreCase))
        {
            throw new ArgumentException("Invalid id for custom skills taxonomy.", "id");
        }

        TaxonomyNode parent = null;
        if (!string.IsNullOrEmpty(parentId))
        {
            parent = FindTaxonomy(parentId);
            if (parent == null)
            {
                // The parent has to be created first, which is why input files must list parents
                // before their children and why Clone recurses to parents first.
                throw new ArgumentOutOfRangeException("parentId", "ParentId " + parentId + " does not exist.");
            }
        }

        // The node is built before the dictionary add. A duplicate id therefore throws
        // ArgumentException from Add, and only after TaxonomyNode's own id and name checks have
        // passed.
        var tax = new TaxonomyNode(this, parent, id, name);

        var mem = (Dictionary<string, TaxonomyNode>)StringCipher.Get(mTaxonomies);
        mem.Add(id, tax);

        return tax;
    }


    public void LoadTaxonomies(Stream stream, string filename)
    {
        var validationErrors = new StringBuilder();

        // Savvy users may try to edit these files from/in Excel. 
        // In particular, they may have terms with commas or multiple terms
        // separated by semi-colons. In this case, they need to be quoted 
        // when saved from Excel, but we still want to be able to load them.

        StreamReader sr = null;
        RijndaelManaged rijndael = null;
        AesCryptoServiceProvider aes = null;
        ICryptoTransform rt = null;
        CryptoStream cs = null;
        GZipStream gz = null;
        bool hasData = false;


        try
        {
            byte[] Key = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAA==");
            byte[] IV = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAA==");

            bool useDecompressionStream;
            // Check if compressed/encrypted version of Custom Skills file; if so, decompress first
            if (CheckCompressed(stream) == DataFormat.Compressed)
            {
                if (PromiscuousOnly)
                {
                    aes = new AesCryptoServiceProvider();
                    rt = aes.CreateDecryptor(Key, IV);
                }
                else
                {
                    rijndael = new RijndaelManaged();
                    rt = rijndael.CreateDecryptor(Key, IV);
                }
                
                // Skips the five bytes of the SDFX1 marker, which CheckCompressed matched as
                // UTF-8. This assumes the marker sits at the very start of the stream, not merely
                // at the position the stream had on entry.
                stream.Seek(5, SeekOrigin.Begin);
                cs = new CryptoStream(stream, rt, CryptoStreamMode.Read);
                gz = new GZipStream(cs, CompressionMode.Decompress);
                sr = new StreamReader(gz);

                // Releases the snapshot handle whenever a marked file is loaded, before any line
                // is parsed.
                this.ReleaseSnapshot();
                useDecompressionStream = true;
            }
            else
            {
                sr = new StreamReader(stream);
                useDecompressionStream = false;
            }

            // First detect if file is comma- or semi-colon- delimited; if not Id+Term fixed width
            var isCsv = DetectCsv(sr, stream, false);

            // Now reset the data pointer and stream
            if (useDecompressionStream)
            {
                // DetectCsv has read the first reader to its end and seeked the base stream back
                // to 0. A CryptoStream and a GZipStream cannot rewind, so the whole
                // decrypt-and-decompress chain is rebuilt from byte 5 before the real pass.
                if (PromiscuousOnly)
                {
                    aes = new AesCryptoServiceProvider();
                    rt = aes.CreateDecryptor(Key, IV);
                }
                else
                {
                    rijndael = new RijndaelManaged();
                    rt = rijndael.CreateDecryptor(Key, IV);
                }
                
                stream.Seek(5, SeekOrigin.Begin);
                cs = new CryptoStream(stream, rt, CryptoStreamMode.Read);
                gz = new GZipStream(cs, CompressionMode.Decompress);
                sr = new StreamReader(gz);
            } else {
                // A fresh reader is needed because the first one has buffered data from the
                // detection pass; the base stream is already back at 0.
                sr = new StreamReader(stream);
            }

            string line;
            int lineNumber = 0;
            while ((line = sr.ReadLine()) != null)
            {
                // Counts every physical line, blank and comment lines included, so the header
                // tests below depend on position in the file.
                lineNumber++;

                // Allow blank lines, comments and headers:

                if (TextUtil.IsBlank(line)) continue;
                if (line.StartsWith("//", StringComparison.Ordinal)) continue;
                if (lineNumber >= 3 || !line.Contains("©"))
                {
                    if (lineNumber >= 3 || !line.Contains("TaxonomyId"))
                    {
                        if (lineNumber >= 3 || !line.StartsWith("Id,ParentId"))
                        {
                            string taxonomyId;
                            string name;
                            string parentId;

                            if (isCsv)
                            {
                                // CSV order is id, parent id, name, unlike the fixed-width layout
                                // where the parent id comes first. A line with fewer than three
                                // fields is skipped and does not set hasData.
                                var values = CsvSplit(line);

                                if (values.Length < 3)
                                {
                                    continue;
                                }

                                hasData = true;
                                taxonomyId = values[0].Trim();
                                parentId = values[1].Trim();
                                name = values[2].Trim();
                            }
                            else
                            {
                                if (hasData == false)
                                {
                                    // Short lines are skipped only until the first accepted data
                                    // line; after that, any length is accepted.
                                    if (line.Length < 61) continue;
                                }
                                hasData = true;
                                // A later line ends early when its last fields are empty; they read as blank.
                                line = line.PadRight(61);
                                // Columns 0–29 hold the parent id, 30–59 the id, and from 60 up to
                                // 60 characters of name. For example, a 75-character line gives a
                                // 15-character name. Padding to 61 keeps every Substring in range.
                                parentId = line.Substring(0, 30).Trim();
                                taxonomyId = line.Substring(30, 30).Trim();
                                name = line.Substring(60, Math.Min(60, line.Length - 60)).Trim();
                            }

                            try
                            {
                                // An error on one line is recorded with its line number and
                                // loading goes on. Nodes created by earlier lines stay in the
                                // store even when the method throws at the end.
                                CreateTaxonomyUnderParent(taxonomyId, name, parentId);
                            }
                            catch (Exception e)
                            {
                                validationErrors.AppendFormat("Line #{0}: {1}", lineNumber, e.Message);
                                validationErrors.AppendLine();
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            if (sr != null)
                sr.Dispose();
            if (gz != null)
                gz.Dispose();
            if (cs != null)
                cs.Dispose();
            if (rt != null)
                rt.Dispose();
            if (aes != null)
                aes.Clear();
            if (rijndael != null)
                rijndael?.Clear();
        }

        // Checked after the finally block, so the streams are already disposed when either
        // exception is thrown. hasData stays false when no line reached field parsing.
        if (!hasData)
        {
            throw new Exception("There was no acceptable-formed data to load.");
        }

        if (validationErrors.Length > 0)
        {
            // All line errors go into one exception, each as "Line #n: message" on its own line.
            throw new Exception("Validation errors occurred while loading taxonomies from: " + filename + Environment.NewLine + validationErrors);
        }
    }


    /// <summary>
    /// Splits on commas and semicolons outside double quotes and trims each field. Example:
    /// a,"b,c";"d""e" gives a, then b,c, then d"e.
    /// </summary>
    private String[] CsvSplit(string line)
    {
        // Looks like we're not dealing with a simple file, since SOMEBODY had to
        // go and open it in Excel, at which point our hard-coded, fixed-width
        // column position approach completely falls apart.
        // So we need to look for quotes, to allow their skills to go in with commas...

        var terms = new List<String>();
        var buffer = new StringBuilder();
        var inQuotedString = false;

        for (var count = 0; count < line.Length; count++)
        {
            var c = line[count];
            if (c == '"')
            {
                if (inQuotedString)
                {
                    // Inside quotes, a doubled quote stands for one literal quote and the second
                    // one is skipped; a single quote closes the quoted part.
                    if ((count + 1 < line.Length) && (line[count + 1] == '"'))
                    {
                        buffer.Append('"');
                        count++;
                    }
                    else
                    {
                        inQuotedString = false;
                    }
                }
                else
                {
                    // A quote outside a quoted part opens one wherever it appears, not only at the
                    // start of a field; quote characters themselves are never copied.
                    inQuotedString = true;
                }
            }
            else
            {
                if (!(inQuotedString))
                {
                    // Both characters separate, so one line may mix commas and semicolons.
                    if ((c == ',') || (c == ';'))
                    {
                        terms.Add(buffer.ToString().Trim());
                        buffer.Length = 0;
                        continue;
                    }
                }
                buffer.Append(c);
            }
        }
        // The last field is always added, so an empty line yields one empty field and a trailing
        // separator yields a trailing empty field.
        terms.Add(buffer.ToString().Trim());
        return terms.ToArray();
    }

    private enum DataFormat { Plain = 0, Compressed = 1 };

    private DataFormat CheckCompressed(Stream fs)
    {
        if (CompareByteString(fs, "SDFX1") == true)
        {
            return DataFormat.Compressed;
        }

        else
        {
            return DataFormat.Plain;
        }
    }

    /// <summary>
    /// Needs a seekable stream, since Length and Position are read. A stream with fewer bytes left
    /// than the marker reports no match without reading anything.
    /// </summary>
    private bool CompareByteString(Stream fs, string check)
    {
        var compareBytes = Encoding.UTF8.GetBytes(check);
        if (fs.Length - fs.Position < compareBytes.Length)
        {
            return false;
        }

        var startPosition = fs.Position;
        foreach (var b in compareBytes)
        {
            if (fs.ReadByte() != b)
            {
                // Restoring the position lets the plain path read from where the check began;
                // after a full match the position is left just past the marker.
                fs.Position = startPosition;
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// Loads the skills.csv file format.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="filename"></param>
    public void LoadSkills(Stream stream, string filename)
    {
        // Follows the same two-pass flow as LoadTaxonomies: marker check, decrypt and decompress,
        // CSV detection with the skills threshold, rebuild of the reader chain, then line parsing
        // into AddSkill.
        var validationErrors = new StringBuilder();

        // Savvy users may try to edit these files from/in Excel. 
        // In particular, they may have terms with commas or multiple terms
        // separated by semi-colons. In this case, they need to be quoted 
        // when saved from Excel, but we still want to be able to load them.

        StreamReader sr = null;
        RijndaelManaged rijndael = null;
        AesCryptoServiceProvider aes = null;
        ICryptoTransform rt = null;
        CryptoStream cs = null;
        GZipStream gz = null;
        bool hasData = false;

        try
        {
            byte[] Key = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAA==");
            byte[] IV = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAA==");

            bool useDecompressionStream = false;
            // Check if compressed/encrypted version of Custom Skills file; if so, decompress first
            if (CheckCompressed(stream) == DataFormat.Compressed)
            {
                if (PromiscuousOnly)
                {
                    aes = new AesCryptoServiceProvider();
                    rt = aes.CreateDecryptor(Key, IV);
                }
                else
                {
                    rijndael = new RijndaelManaged();
                    rt = rijndael.CreateDecryptor(Key, IV);
                }
                stream.Seek(5, SeekOrigin.Begin);
                cs = new CryptoStream(stream, rt, CryptoStreamMode.Read);
                gz = new GZipStream(cs, CompressionMode.Decompress);
                sr = new StreamReader(gz);

                this.ReleaseSnapshot();
                useDecompressionStream = true;
            }
            else
            {
                sr = new StreamReader(stream);
            }

            // First detect if file is comma- or semi-colon- delimited; if not Id+Term fixed width
            var isCsv = DetectCsv(sr, stream, true);

            // Now reset the data pointer and stream
            if (useDecompressionStream)
            {
                if (PromiscuousOnly)
                {
                    aes = new AesCryptoServiceProvider();
                    rt = aes.CreateDecryptor(Key, IV);
                }
                else
                {
                    rijndael = new RijndaelManaged();
                    rt = rijndael.CreateDecryptor(Key, IV);
                }
                
                stream.Seek(5, SeekOrigin.Begin);
                cs = new CryptoStream(stream, rt, CryptoStreamMode.Read);
                gz = new GZipStream(cs, CompressionMode.Decompress);
                sr = new StreamReader(gz);
            }
            else
            {
                sr = new StreamReader(stream);
            }

            string line;
            int lineNumber = 0;
            while ((line = sr.ReadLine()) != null)
            {
                lineNumber++;

                // Checked before the blank and comment tests. This check does not skip the marker
                // line, which still goes through the header and field tests below like any other
                // line.
                if (lineNumber == 1)
                {
                    if (line.StartsWith("IgnoreTaxonomyValidation")) // Only valid for legacy Skills
                    {
                        LegacySkillsOutputOnly = true;
                    }
                }
                // Allow blank lines, comments and headers:
                if (TextUtil.IsBlank(line)) continue;
                if (line.StartsWith("//", StringComparison.Ordinal)) continue;
                if (lineNumber >= 3 || !line.Contains("©"))
                {
                    if (lineNumber >= 3 || !line.Contains("SkillId"))
                    {
                        if (lineNumber >= 3 || !line.StartsWith("Id,ParentId"))
                        {
                            string parentSkillId = null;
                            string skillId;
                            string term;
                            string taxonomyId;
                            var allow = true;
                            var output = true;

                            if (isCsv)
                            {
                                // CSV fields are skill id, parent skill id, taxonomy id, term, an
                                // unread fifth field, then the allow and output flags. A line with
                                // fewer than four fields is skipped.
                                var values = CsvSplit(line);

                                if (values.Length < 4)
                                {
                                    continue;
                                }

                                hasData = true;
                                skillId = values[0].Trim();
                                parentSkillId = values[1].Trim();
                                taxonomyId = values[2].Trim();
                                term = values[3].Trim();

                                // Only false, F, 0, no or N, in any case, turn a flag off. An
                                // empty, missing or other value, e.g. yes, leaves it true.
                                if (values.Length > 5)
                                {
                                    var s = values[5];
                                    if (!string.IsNullOrEmpty(s))
                                    {
                                        if (string.Equals(s, "false", StringComparison.OrdinalIgnoreCase)
                                         || string.Equals(s, "F", StringComparison.OrdinalIgnoreCase)
                                         || string.Equals(s, "0", StringComparison.OrdinalIgnoreCase)
                                         || string.Equals(s, "no", StringComparison.OrdinalIgnoreCase)
                                         || string.Equals(s, "N", StringComparison.OrdinalIgnoreCase)
                                        )
                                        {
                                            allow = false;
                                        }
                                    }
                                }

                                if (values.Length > 6)
                                {
                                    var s = values[6];
                                    if (!string.IsNullOrEmpty(s)
                                        && (string.Equals(s, "false", StringComparison.OrdinalIgnoreCase)
                                            || string.Equals(s, "F", StringComparison.OrdinalIgnoreCase)
                                            || string.Equals(s, "0", StringComparison.OrdinalIgnoreCase)
                                            || string.Equals(s, "no", StringComparison.OrdinalIgnoreCase)
                                            || string.Equals(s, "N", StringComparison.OrdinalIgnoreCase)
                                        ))
                                    {
                                        output = false;
                                    }
                                }
                            }
                            else
                            {
                                if (hasData == false)
                                {
                                    if (line.Length < 151) continue;
                                }

                                hasData = true;
                                // A later line ends early when its last fields are empty; they read as blank.
                                line = line.PadRight(151);
                                // Columns 0–59 hold the term, 60–89 the parent skill id, 90–119
                                // the skill id, 120–149 are unread, 150–179 the taxonomy id,
                                // 180–189 the allow flag and 190–199 the output flag. For example,
                                // a 185-character line reads characters 180–184 as the allow flag
                                // and has no output flag.
                                term = line.Substring(0, 60).Trim();
                                parentSkillId = line.Substring(60, 30).Trim();
                                skillId = line.Substring(90, 30).Trim();
                                taxonomyId = line.Substring(150, Math.Min(30, line.Length - 150)).Trim();

                                // Padding only reaches 151, so these length tests see only the
                                // flag columns a line really has.
                                if (line.Length > 180)
                                {
                                    if (line.Substring(180, Math.Min(10, line.Length - 180)).Trim() is
                                        string s && !string.IsNullOrEmpty(s))
                                    {
                                        if (string.Equals(s, "false", StringComparison.OrdinalIgnoreCase)
                                            || string.Equals(s, "F", StringComparison.OrdinalIgnoreCase)
                                            || string.Equals(s, "0", StringComparison.OrdinalIgnoreCase)
                                            || string.Equals(s, "no", StringComparison.OrdinalIgnoreCase)
                                            || string.Equals(s, "N", StringComparison.OrdinalIgnoreCase)
                                        )
                                        {
                                            allow = false;
                                        }
                                    }
                                }

                                if (line.Length > 190)
                                {
                                    if (line.Substring(190, Math.Min(10, line.Length - 190)).Trim() is
                                        string s && !string.IsNullOrEmpty(s))
                                    {
                                        if (string.Equals(s, "false", StringComparison.OrdinalIgnoreCase)
                                            || string.Equals(s, "F", StringComparison.OrdinalIgnoreCase)
                                            || string.Equals(s, "0", StringComparison.OrdinalIgnoreCase)
                                            || string.Equals(s, "no", StringComparison.OrdinalIgnoreCase)
                                            || string.Equals(s, "N", StringComparison.OrdinalIgnoreCase)
                                        )
                                        {
                                            output = false;
                                        }
                                    }
                                }
                            }

                            try
                            {
                                // Goes through AddSkill's checks, so the parent skill or the
                                // taxonomy must already exist, from earlier lines or from an
                                // earlier LoadTaxonomies call.
                                AddSkill(skillId, term, allow, taxonomyId, parentSkillId, output);
                            }
                            catch (Exception e)
                            {
                                validationErrors.AppendFormat("Line #{0}: {1}", lineNumber, e.Message);
                                validationErrors.AppendLine();
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            if (sr != null)
                sr.Dispose();
            if (gz != null)
                gz.Dispose();
            if (cs != null)
                cs.Dispose();
            if (rt != null)
                rt.Dispose();
            if (aes != null)
                aes.Clear();
            if (rijndael != null)
                rijndael?.Clear();
        }

        if (hasData == false)
        {
            throw new Exception("There was no acceptable-formed data to load.");
        }

        if (validationErrors.Length > 0)
        {
            throw new Exception("Validation errors occurred while loading skills from: " + filename + Environment.NewLine + validationErrors);
        }
    }

    /// <summary>
    /// Reads data lines from sr until the end or until 101 lines are counted, then seeks fs back to
    /// 0 for the caller's second pass. A line counts as CSV when it has at least fieldMaxIndex
    /// commas or at least that many semicolons: 3 for skills and 2 for taxonomies. The result is
    /// true only if every counted line qualifies, and a file with no data lines also returns true,
    /// since 0 equals 0.
    /// </summary>
    private bool DetectCsv(StreamReader sr, Stream fs, Boolean isSkills)
    {
        var csvLines = 0;

        string line;

        string fieldId;
        int fieldMaxIndex;

        if (isSkills == true)
        {
            fieldId = "SkillId";
            fieldMaxIndex = 3;
        }
        else
        {
            fieldId = "TaxonomyId";
            fieldMaxIndex = 2;
        }

        // Unlike the loaders' counter, this one advances only on counted data lines. Header tests
        // therefore apply until three data lines have been seen, not by position in the file.
        int lineNumber = 0;

        while ((line = sr.ReadLine()) != null)
        {
            if (TextUtil.IsBlank(line)) continue;
            if (line.StartsWith("//", StringComparison.Ordinal)) continue;
            if (lineNumber >= 3 || !line.Contains("©"))
            {
                if (lineNumber >= 3 || !line.Contains(fieldId))
                {
                    if (lineNumber >= 3 || !line.StartsWith("Id,ParentId"))
                    {
                        lineNumber++;
                        // The non-short-circuit | evaluates both counts; the result is the same as
                        // with ||.
                        if (TextUtil.CountChar(line, ',') >= fieldMaxIndex | TextUtil.CountChar(line, ';') >= fieldMaxIndex)
                            csvLines++;
                        if (lineNumber > 100)
                        {
                            break;
                        }
                    }
                }
            }
        }

        fs.Seek(0, SeekOrigin.Begin);

        return csvLines == lineNumber;
    }

    /// <summary>
    /// Adds SkillTerms into a taxonomy.
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="term"></param>
    /// <param name="allowLowerCaseMatch"></param>
    /// <param name="taxonomyId"></param>
    /// <param name="parentSkillId"></param>
    public void AddSkill(string skillId, string term, bool allowLowerCaseMatch, string taxonomyId, string parentSkillId, bool output)
    {
        // A non-empty parentSkillId takes precedence, and taxonomyId is then ignored. Otherwise
        // taxonomyId must name an existing node that has a parent, unless LegacySkillsOutputOnly
        // is set.
        if (string.IsNullOrEmpty(skillId))
        {
            throw new ArgumentNullException("id");
        }
        if (string.IsNullOrEmpty(term))
        {
            throw new ArgumentNullException("term");
        }
        if (string.IsNullOrEmpty(taxonomyId) && string.IsNullOrEmpty(parentSkillId))
        {
            throw new ArgumentNullException("taxonomyId", "Must specify either taxonomyId or parentSkillId. If parentSkillId is specified, taxonomyId will be ignored.");
        }
        if (!string.IsNullOrEmpty(parentSkillId))
        {
            if (parentSkillId == skillId)
            {
                throw new ArgumentOutOfRangeException("parentSkillId", "parentSkillId cannot be the same as id.");
            }
            // Passes the string ValidateTerm accepts, so the lookup runs without the ten-second
            // wait.
            var parentSkill = FindSkill("SKILL_LOOKUP_KEY_PLACEHOLDER", parentSkillId);
            if (parentSkill == null)
            {
                throw new ArgumentOutOfRangeException("parentSkillId", "Parent skill id '" + parentSkillId + "' does not exist.");
            }
            // The parent skill creates the child; this method does not call RegisterSkill itself
            // on this path.
            parentSkill.AddChild(skillId, term, allowLowerCaseMatch, output);
        }
        else
        {
            var tax = FindTaxonomy(taxonomyId);
            if (tax == null)
            {
                throw new ArgumentOutOfRangeException("taxonomyId", "Taxonomy id '" + taxonomyId + "' does not exist.");
            }
            // Example: a node from CreateRootTaxonomy has a null Parent, so a skill placed
            // directly on it is refused unless a loaded skills file started with
            // IgnoreTaxonomyValidation.
            if ((tax.Parent == null) && (!LegacySkillsOutputOnly))
            {
                throw new ArgumentOutOfRangeException("SkillId", "Skill id '" + skillId + "' cannot belong directly to parent taxonomy id '" + taxonomyId + "'. A skill must belong to a subtaxonomy of a parent taxonomy.");
            }
            CreateSkill(skillId, tax, term, allowLowerCaseMatch, output);
        }
    }

    internal void RegisterSkill(Skill skill)
    {
        // Any failure, such as a duplicate id from Dictionary.Add, is wrapped in an
        // ArgumentException that names the id and keeps the original as the inner exception.
        try
        {
            var mem = (Dictionary<string, Skill>)StringCipher.Get(mSkills);
            mem.Add(skill.Id, skill);
        }
        catch (Exception e)
        {
            throw new ArgumentException("Error adding skill with id '" + skill.Id + "'.", e);
        }
    }


    internal bool ContainsSkill(string skillId)
    {
        var skill = FindSkill("SKILL_LOOKUP_KEY_PLACEHOLDER", skillId);

        return (skill != null);
    }

    /// <summary>
    /// Same rule as IsKeyValid but against its own fixed string: a mismatch blocks for ten seconds
    /// and returns false.
    /// </summary>
    private bool ValidateTerm(string term)
    {
        if (term == "SKILL_LOOKUP_KEY_PLACEHOLDER")
        {
            return true;
        }

        Thread.Sleep(10000);
        return false;
    }

    internal Skill FindSkill(string term, string id)
    {
        // With a wrong term the result is null, the same as for an unknown id. A null id makes
        // TryGetValue throw ArgumentNullException.
        if (ValidateTerm(term))
        {
            var mem = (Dictionary<string, Skill>)StringCipher.Get(mSkills);
            mem.TryGetValue(id, out var result);
            return result;
        }

        return null;
    }

    public TaxonomyNode FindTaxonomy(string taxonomyId)
    {
        var mem = (Dictionary<string, TaxonomyNode>)StringCipher.Get(mTaxonomies);
        // Returns null for an unknown id; a null taxonomyId throws ArgumentNullException from
        // TryGetValue.
        mem.TryGetValue(taxonomyId, out var result);
        return result;
    }

    public bool RemoveSkillById(string id)
    {
        // Removes only the dictionary entry; nothing else in this class that refers to the skill
        // is updated.
        var mem = (Dictionary<string, Skill>)StringCipher.Get(mSkills);
        return mem.Remove(id);
    }


    public bool RemoveTaxonomy(string taxonomyId)
    {
        var mem = (Dictionary<string, TaxonomyNode>)StringCipher.Get(mTaxonomies);
        // Only the dictionary entry goes; child nodes and skills that refer to this node are left
        // as they are.
        return mem.Remove(taxonomyId);
    }


    /// <summary>
    /// newSize is only the new dictionary's initial capacity, so a value below the current count
    /// still works, while a negative one throws ArgumentOutOfRangeException. The new dictionary is
    /// then passed to StringCipher.Replace under the same handle.
    /// </summary>
    internal void ResizeSkills(int newSize)
    {
        // Copy the current store into a larger one and replace it
        var newData = new Dictionary<string, Skill>(newSize);
        foreach (Skill skill in ((Dictionary<string, Skill>)StringCipher.Get(mSkills)).Values)
        {
            newData.Add(skill.Id, skill);
        }
        StringCipher.Replace(mSkills, newData);

    }

    internal void ResizeTaxonomies(int newSize)
    {
        // Copy the current store into a larger one and replace it
        var newData = new Dictionary<string, TaxonomyNode>(newSize);
        foreach (TaxonomyNode tax in ((Dictionary<string, TaxonomyNode>)StringCipher.Get(mTaxonomies)).Values)
        {
            newData.Add(tax.Id, tax);
        }
        StringCipher.Replace(mTaxonomies, newData);

    }


    internal SkillTaxonomy Clone()
    {

        // MemberwiseClone copies mId, mLanguage and the legacy flag. It also copies the handle
        // fields, which are reset below so the clone gets stores of its own.
        var clone = (SkillTaxonomy)MemberwiseClone();

        // Re-Initialize memories for clone
        clone.mTaxonomies = 0;
        clone.mSkills = 0;
        clone.mSnapshot = 0;

        // When this instance's snapshot is not stale, the clone's mSnapshot stays 0, so the
        // clone's IsSnapshotStale returns true. When it is stale, the clone's snapshot handle
        // refers to the clone's own new taxonomy dictionary.
        var tData = (Dictionary<string, TaxonomyNode>)StringCipher.Get(mTaxonomies);
        var newTaxonomiesList = new Dictionary<string, TaxonomyNode>(tData.Count);
        
        // Initialize Taxonomy memory
        clone.mTaxonomies = StringCipher.Register(newTaxonomiesList);

        // Seed the clone's snapshot memory
        if (IsSnapshotStale())
        {
            // We dont' really care about the data, just seeding as pre-existing structure
            clone.mSnapshot = StringCipher.Register(newTaxonomiesList);
        }

        // Nodes are recreated through CreateTaxonomyUnderParent, so each clone node has the clone
        // as its Root. Dictionary order does not matter, because AddClonedTaxToUpgrade adds
        // missing parents first.
        foreach (TaxonomyNode tax in tData.Values)
        {
            AddClonedTaxToUpgrade(clone, tax);
        }

        var sData = (Dictionary<string, Skill>)StringCipher.Get(mSkills);

        // Initialize Skill memory
        clone.mSkills = StringCipher.Register(new Dictionary<string, Skill>(sData.Count));


        // Skills are re-added through AddSkill, so the clone's own rules apply, including the
        // root-node check under the copied legacy flag. A skill with a parent goes under that
        // parent, and its taxonomy id is ignored.
        foreach (Skill skill in sData.Values)
        {
            AddClonedSkillToUpgrade(clone, skill);
        }

        return clone;
    }

    private void AddClonedTaxToUpgrade(SkillTaxonomy clone, TaxonomyNode tax)
    {
        // Skipping ids already present stops a parent reached from several children from being
        // created twice and ends the recursion.
        if (clone.FindTaxonomy(tax.Id) == null)
        {
            // first add parent(s)
            if (tax.Parent != null)
            {
                AddClonedTaxToUpgrade(clone, tax.Parent);
            }

            clone.CreateTaxonomyUnderParent(tax.Id, tax.Name, tax.Parent != null ? tax.Parent.Id : null);
        }
    }

    private void AddClonedSkillToUpgrade(SkillTaxonomy clone, Skill skill)
    {
        // As with nodes, an id already in the clone is skipped, so a parent skill shared by
        // several children is added once, before any of them.
        if (clone.FindSkill("SKILL_LOOKUP_KEY_PLACEHOLDER", skill.Id) == null)
        {
            // first add parent(s)
            if (skill.ParentSkill != null)
            {
                AddClonedSkillToUpgrade(clone, skill.ParentSkill);
            }

            clone.AddSkill(skill.Id, skill.Term, skill.AllowLowerCaseMatch, skill.Taxonomy != null ? skill.Taxonomy.Id : null, skill.ParentSkill != null ? skill.ParentSkill.Id : null, skill.Output);
        }
    }




    #endregion


    #region add additional skill functions

    internal void CreateSkill(string id, TaxonomyNode tax, string term, bool allowLowerCaseMatch, bool output)
    {
        // The skill gets no parent skill, and its taxonomy is tax. RegisterSkill throws on a
        // duplicate id only after the Skill object is built.
        var skill = new Skill(id, tax, null, term, allowLowerCaseMatch, output);
        RegisterSkill(skill);
    }

    #endregion




    #region fields

    private readonly string mId;
    private readonly Language mLanguage;

    /// <summary>
    /// Handles from StringCipher.Register, not object references. They are 0 when the internal
    /// constructor did nothing, and briefly during Clone.
    /// </summary>
    private int mTaxonomies;
    private int mSkills;
    private int mSnapshot;

    #endregion
}
