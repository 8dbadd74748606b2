/*
 * Main window of an editor that loads a tab-separated term list into a two-column grid, lets the
 * user edit, search and delete rows, and writes the grid back out. Opening checks the file name
 * against NormalizerFileNames. GetDataFromFile then reads a five-byte header to tell plain text
 * from header plus Rijndael-encrypted gzip data, and fills NormalizerItems and the grid. Saving
 * reads only from the grid, not NormalizerItems, and reuses the format recorded in _isEncrypted at
 * load or reset by New. File names containing STRIP switch both reading and writing to a single
 * column. Dirty is raised by grid edit events and deletes, cleared by a load or save, and checked
 * by FormClosing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Pelriren.Core.Utility.Extensions;

namespace Pelriren.Normalizer.Editor;

public partial class MainForm : Form
{
    #region Variables
    private static readonly Settings DefaultSettings = new();
    /// <summary>
    /// Shared by every instance and replaced with a fresh list on each load; saving never reads it,
    /// since the grid is what gets written.
    /// </summary>
    public static List<NormalizerItem> NormalizerItems = new();
    /// <summary>
    /// Must be set before GetDataFromFile or SaveTo run, because both test it for "STRIP" to choose
    /// one or two columns, and a null value would throw there.
    /// </summary>
    public string NormalizerFileName;
    /// <summary>
    /// Full path of the file last opened; Save writes back here while it still exists, otherwise it
    /// falls through to Save As.
    /// </summary>
    public string NormalizerFilePathAndName;
    /// <summary>
    /// When non-empty, the next Open dialog starts in this directory; OpenFile clears it after a
    /// successful open.
    /// </summary>
    public string SaaSDirectory;
    /// <summary>
    /// Raised by grid edits and deletions, cleared after a load or a completed save; FormClosing
    /// prompts only while it is true.
    /// </summary>
    public bool Dirty;
    /// <summary>
    /// Once true, OpenFile stops pointing the dialog at the default data directory.
    /// </summary>
    private bool _isDefaultFile;
    /// <summary>
    /// Chooses the save format: true writes the header and encrypted gzip stream, false writes
    /// plain text. Loading sets it from the file; New resets it to false.
    /// </summary>
    private bool _isEncrypted;

    /// <summary>
    /// Data folder under the application directory, taken from the DefaultDataDirectory app
    /// setting, with a fixed folder name when the setting is absent.
    /// </summary>
    private readonly string _defaultDataDirectory =
        ConfigurationManager.AppSettings["DefaultDataDirectory"] ?? "Pelriren.Normalizer.Editor.Data";
    /// <summary>
    /// Shown at load with Yes/No buttons; answering No closes the form.
    /// </summary>
    private const string EulaMessage = "In using the Pelriren Normalization Editor, you agree not to unencrypt, \r\ndecompile, reverse engineer, redistribute, copy, transcribe, transmit, modify or otherwise use the Normalization Lists \r\nin any way other than for use in conjunction with Pelriren Parser or SaaS Parsing Service. You further agree to delete \r\nany copies of the Normalization Lists upon discontinuation of your use of the Pelriren Parser or SaaS Parsing Service. \r\nDo you agree?";
    #endregion

    #region Constructor
    public MainForm()
    {
        InitializeComponent();
    }
    #endregion

    #region Event Handlers

    private void newToolStripMenuItem_Click(object sender, EventArgs e)
    {
        NewFile();
    }

    private void openToolStripMenuItem_Click(object sender, EventArgs e)
    {
        OpenFile();
    }

    private void saveToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // A path that no longer exists, or was never set, routes to the Save As form instead.
        if (File.Exists(NormalizerFilePathAndName))
        {
            SaveTo(NormalizerFilePathAndName);
        }
        else
        {
            SaveFileAs();
        }
    }

    private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        SaveFileAs();
    }

    private void exitToolStripMenuItem_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void saaSToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // The wait cursor stays on while the modal SaaS dialog is open and is restored once it
        // closes.
        Cursor = Cursors.WaitCursor;

        var saasForm = new SaasForm
        {
            StartPosition = FormStartPosition.CenterParent
        };

        saasForm.ShowDialog();

        Cursor = Cursors.Default;
    }

    private void OpenFile()
    {
        var path = Path.Combine(Application.StartupPath, _defaultDataDirectory);

        var f = new OpenFileDialog
        {
            CheckFileExists = true,
            Multiselect = false,
            RestoreDirectory = true
        };

        // The SaaS directory wins; otherwise the default data directory is used only before the
        // first successful open, after which no initial directory is set.
        if (!string.IsNullOrEmpty(SaaSDirectory))
        {
            f.InitialDirectory = SaaSDirectory;
        }
        else if (!_isDefaultFile)
        {
            f.InitialDirectory = path;
        }

        if (f.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        // Rejects any name missing from NormalizerFileNames, compared case-insensitively on the
        // file name alone; "sn.degree.all.txt" passes, "degree.txt" does not.
        if (NormalizerFileNames.FileNames.All(name => !name.Equals(Path.GetFileName(f.FileName), StringComparison.OrdinalIgnoreCase)))
        {
            MessageBox.Show(
                @"The normalizer file name is not supported. Please see File Descriptions under the 'Help' menu for supported names.",
                @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        // Name and path are set before GetDataFromFile because it reads NormalizerFileName for the
        // STRIP check and NormalizerFilePathAndName for the existence check.
        NormalizerFileName = Path.GetFileName(f.FileName);
        NormalizerFilePathAndName = f.FileName;
        GetDataFromFile(f.FileName);
        EnableControls();
        _isDefaultFile = true;
        SaaSDirectory = string.Empty;
    }

    private void NewFile()
    {
        // Resetting to false makes a later save of the new list write plain text.
        _isEncrypted = false;
        dgvNormalizationData.Rows.Clear();
        dgvNormalizationData.Refresh();

        var fileForm = new FileForm
        {
            StartPosition = FormStartPosition.CenterParent
        };
        // LoadFiles is called before the modal dialog is shown.
        fileForm.LoadFiles();
        fileForm.ShowDialog();
    }

    /// <summary>
    /// Reads filePath into NormalizerItems and the grid. Column 1 is hidden for STRIP lists using
    /// the current NormalizerFileName, before that name is refreshed from filePath. An empty path
    /// returns with nothing loaded.
    /// </summary>
    public void GetDataFromFile(string filePath)
    {
        dgvNormalizationData.Columns[1].Visible = !NormalizerFileName.Contains("STRIP");

        if (string.IsNullOrEmpty(filePath))
        {
            return;
        }

        // When the remembered path is missing, the same file name is tried under the default data
        // directory; if that is missing too, the method returns with the grid untouched.
        if (!File.Exists(NormalizerFilePathAndName))
        {
            filePath = Path.Combine(Application.StartupPath, _defaultDataDirectory, Path.GetFileName(filePath));

            if (!File.Exists(filePath))
            {
                return;
            }
        }

        NormalizerFileName = Path.GetFileName(filePath);

        // The list is emptied before the extension check, so a rejected non-.txt file leaves
        // NormalizerItems empty while the grid keeps its old rows.
        NormalizerItems = new List<NormalizerItem>();

        if (!Path.GetExtension(filePath).Equals(@".txt", StringComparison.OrdinalIgnoreCase))
        {
            MessageBox.Show(@"The specified file is not a valid text file.", @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        // Declared outside the try so the finally block can dispose whichever of them were
        // created.
        StreamReader reader = null;
        RijndaelManaged rmCrypto = null;
        System.Security.Cryptography.ICryptoTransform cryptoTransform = null;
        CryptoStream csTransform = null;
        GZipStream gzstream = null;
        try
        {
            using (var ms = new MemoryStream(File.ReadAllBytes(filePath)))
            {
                // GetFileType consumes the header bytes when they match and rewinds when they do
                // not.
                var type = GetFileType(ms);
                switch (type)
                {
                    case FileType.Protected:
                    {
                        // SaveTo uses the same key and IV literals, so files it encrypts can be
                        // read back here.
                        var key = Convert.FromBase64String("PLACEHOLDERKEYAAAAAAAA==");
                        var iv = Convert.FromBase64String("PLACEHOLDERIVAAAAAAAAA==");

                        // Declare the RijndaelManaged object
                        // used to decrypt the data.
                        rmCrypto = new RijndaelManaged();

                        // Create a decryptor to perform the stream transform.
                        cryptoTransform = rmCrypto.CreateDecryptor(key, iv);

                        // Skips the five-byte plain header written by SaveTo, so decryption starts
                        // at the first encrypted byte.
                        ms.Seek(5, SeekOrigin.Begin);

                        // Create the streams used for decryption.
                        csTransform = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Read);

                        // The order mirrors SaveTo in reverse: decrypt, then decompress, then
                        // decode text.
                        gzstream = new GZipStream(csTransform, CompressionMode.Decompress);

                        reader = new StreamReader(gzstream);

                        _isEncrypted = true;
                        break;
                    }
                    case FileType.ExternalizedVersion:
                        // Plain files are reopened from the path rather than read from the memory
                        // stream, so the header check's stream position does not matter here.
                        reader = new StreamReader(filePath);
                        _isEncrypted = false;
                        break;
                    default:
                        throw new Exception("File format not supported.");
                }

                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    if (!line.StartsWith(@"//") && !string.IsNullOrWhiteSpace(line))
                    {
                        // Tab-separated; empty fields are dropped, so "A\t\tB" still yields two
                        // tokens. Lines with three or more tokens match no case and are skipped.
                        string[] tokens = line.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);

                        switch (tokens.Length)
                        {
                            // One token stores only NormalizedTerm and leaves TermToNormalize
                            // null.
                            case 1:
                                {
                                    // Strip file
                                    var normalizerItem = new NormalizerItem
                                    {
                                        NormalizedTerm = tokens[0]
                                    };
                                    NormalizerItems.Add(normalizerItem);
                                    break;
                                }
                            // Two tokens, as in "A\tB", give NormalizedTerm "A" and
                            // TermToNormalize "B".
                            case 2:
                                // Normalizer file
                                var item = new NormalizerItem
                                {
                                    NormalizedTerm = tokens[0],
                                    TermToNormalize = tokens[1]
                                };

                                NormalizerItems.Add(item);
                                break;
                        }
                    }
                }
            }

            // The grid is rebuilt only after the whole file has parsed, so a read error leaves the
            // previous rows on screen.
            dgvNormalizationData.Rows.Clear();
            dgvNormalizationData.Refresh();

            foreach (var item in NormalizerItems)
            {
                dgvNormalizationData.Rows.Add(item.NormalizedTerm, item.TermToNormalize);
            }

            // A load counts as clean, so rows added here do not leave Dirty set.
            _isDefaultFile = true;
            Dirty = false;
        }
        catch (Exception ex)
        {
            // Any failure, including a failed decryption or decompression, is reported here, and
            // Dirty keeps its previous value.
            MessageBox.Show($"An error getting the data from the specified file: {ex.Message}", @"Pelriren Normalizer Editor",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            // Disposed from the outermost reader inward, after which the cipher object is cleared.
            reader?.Dispose();
            gzstream?.Dispose();
            csTransform?.Dispose();
            cryptoTransform?.Dispose();
            rmCrypto?.Clear();
        }
    }

    /// <summary>
    /// Writes the list into a file in zipDirectory, then replaces zipFileName with a zip of
    /// everything in that directory. Entries sit at the archive root because the base directory is
    /// excluded. Errors are shown with the full exception text rather than thrown.
    /// </summary>
    public void SaveTo(string normalizerFilePathAndName, string zipDirectory, string zipFileName)
    {
        try
        {
            if (!Directory.Exists(zipDirectory))
            {
                Directory.CreateDirectory(zipDirectory);
            }

            SaveTo(normalizerFilePathAndName);

            // ZipFile.CreateFromDirectory throws if the target already exists, so an old archive
            // is deleted first.
            if (File.Exists(zipFileName))
            {
                File.Delete(zipFileName);
            }

            ZipFile.CreateFromDirectory(zipDirectory, zipFileName, CompressionLevel.Optimal, false);
        }
        catch (Exception ex)
        {
            MessageBox.Show(@"Error saving normalizer data." + ex, @"Pelriren Normalizer Editor",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Validates every grid row, then writes the whole grid to the given path in the format chosen
    /// by _isEncrypted, one line per row: "term\tterm" for normal lists, "term" for STRIP lists. A
    /// blank required cell stops the save before the file is touched and leaves Dirty set.
    /// </summary>
    public void SaveTo(string normalizerFilePathAndName)
    {
        var isStrip = NormalizerFileName.Contains("STRIP");
        var lineFormat = !isStrip ? "{0}\t{1}" : "{0}";

        foreach (DataGridViewRow row in dgvNormalizationData.Rows)
        {
            // The grid's final row is the empty new-row placeholder and is not checked; with three
            // data rows Count is 4 and the loop stops at index 3.
            if (row.Index == dgvNormalizationData.Rows.Count - 1)
            {
                break;
            }

            // One-based number for the message, so grid row index 1 is reported as row '2'.
            var rowIndex = row.Index + 1;

            if (!isStrip && (row.Cells[0].Value == null || row.Cells[1].Value == null))
            {
                MessageBox.Show(@"Term on row '" + rowIndex + @"' cannot be blank.", @"Pelriren Normalizer Editor", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            if (isStrip && row.Cells[0].Value == null)
            {
                MessageBox.Show(@"Term on row '" + rowIndex + @"' cannot be blank.", @"Pelriren Normalizer Editor", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }
        }

        FileStream fs = null;
        StreamWriter sw = null;
        RijndaelManaged rmCrypto = null;
        System.Security.Cryptography.ICryptoTransform cryptoTransform = null;
        CryptoStream csEncrypt = null;
        GZipStream gzstream = null;
        try
        {
            // File.Create truncates an existing file, so the old contents are gone once writing
            // starts.
            fs = File.Create(normalizerFilePathAndName);

            if (_isEncrypted)
            {
                var key = Convert.FromBase64String("PLACEHOLDERKEYAAAAAAAA==");
                var iv = Convert.FromBase64String("PLACEHOLDERIVAAAAAAAAA==");
                var header = Encoding.ASCII.GetBytes("DNFX1");

                // Declare the RijndaelManaged object
                // used to encrypt the data.
                rmCrypto = new RijndaelManaged();

                // The header goes straight to the file before the crypto stream wraps it, so it
                // stays readable and GetFileType can detect it.
                fs.Write(header, 0, header.Length);

                // Create a encryptor to perform the stream transform.
                cryptoTransform = rmCrypto.CreateEncryptor(key, iv);

                // Create the streams used for encryption.
                csEncrypt = new CryptoStream(fs, cryptoTransform, CryptoStreamMode.Write);
                gzstream = new GZipStream(csEncrypt, CompressionMode.Compress);

                // Text is written as UTF-8, gzip-compressed, then encrypted.
                sw = new StreamWriter(gzstream, Encoding.UTF8);
            }
            else
            {
                sw = new StreamWriter(fs, Encoding.UTF8);
            }

            // The placeholder row has null cells and matches neither branch, so nothing is written
            // for it.
            foreach (DataGridViewRow row in dgvNormalizationData.Rows)
            {
                if (!isStrip && row.Cells[0].Value != null && row.Cells[1].Value != null)
                {
                    var col1 = row.Cells[0].Value.ToString().Trim();
                    var col2 = row.Cells[1].Value.ToString().Trim();

                    // Each term passes through NormalizeOrFallback after trimming.
                    col1 = NormalizeOrFallback(col1);
                    col2 = NormalizeOrFallback(col2);

                    sw.WriteLine(lineFormat, col1, col2);
                }
                else if (row.Cells[0].Value != null)
                {
                    var col1 = row.Cells[0].Value.ToString().Trim();

                    col1 = NormalizeOrFallback(col1);

                    sw.WriteLine(lineFormat, col1);
                }
            }
        }
        finally
        {
            // Disposal runs outermost first, so the writer flushes through gzip and the crypto
            // stream, which write their final block and padding, before the file stream closes.
            sw?.Dispose();
            gzstream?.Dispose();
            csEncrypt?.Dispose();
            cryptoTransform?.Dispose();
            fs?.Dispose();
            rmCrypto?.Clear();
        }

        // Reached only if writing did not throw; an exception propagates to the caller with Dirty
        // unchanged.
        Dirty = false;
    }

    private void SaveFileAs()
    {
        // Choosing the target and writing happen inside SaveForm, shown modally with IsSaas set to
        // false.
        new SaveForm
        {
            StartPosition = FormStartPosition.CenterParent,
            IsSaas = false
        }.ShowDialog();
    }

    private void dgvNormalizationData_KeyDown(object sender, KeyEventArgs e)
    {
    }

    private void MainForm_Load(object sender, EventArgs e)
    {
        // Answering No closes the form; the grid handlers below are attached either way.
        if (MessageBox.Show(EulaMessage, @"Pelriren Normalizer Editor", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) ==
            DialogResult.No)
        {
            Close();
        }

        // Added alongside the designer's blank-term check, so a committed edit both validates and
        // marks the list changed.
        dgvNormalizationData.CellValueChanged += MarkDirtyOnCellValueChanged;
        dgvNormalizationData.CurrentCellDirtyStateChanged += dgvNormalizationData_CurrentCellDirtyStateChanged;
    }

    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (!Dirty)
        {
            return;
        }

        switch (MessageBox.Show(@"Do you want to save your changes?", @"Save Changes", MessageBoxButtons.YesNoCancel))
        {
            case DialogResult.Cancel:
                e.Cancel = true;
                return;
            case DialogResult.No:
                return;
            case DialogResult.Yes:
                // Yes opens the Save As dialog. A save clears Dirty, so closing goes on only if
                // the list was saved; cancelling the dialog keeps the window open.
                SaveFileAs();
                e.Cancel = Dirty;
                break;
        }
    }

    /// <summary>
    /// Finds the first row, top to bottom, whose first or second cell contains query
    /// case-insensitively, checking the first cell before the second in each row. It then selects
    /// that cell and scrolls its row to the top. For "inc", a row holding "Acme Inc" in the first
    /// cell matches.
    /// </summary>
    private void Search(string query)
    {
        var searchTerm = query.ToLower();
        var found = false;

        try
        {
            foreach (DataGridViewRow row in dgvNormalizationData.Rows)
            {
                if (row.Cells[0].Value != null && row.Cells[0].Value.ToString().ToLower().Contains(searchTerm))
                {
                    row.Cells[0].Selected = true;
                    dgvNormalizationData.FirstDisplayedScrollingRowIndex = row.Index;
                    found = true;
                    break;
                }

                if (row.Cells[1].Value == null || !row.Cells[1].Value.ToString().ToLower().Contains(searchTerm))
                {
                    continue;
                }

                row.Cells[1].Selected = true;
                dgvNormalizationData.FirstDisplayedScrollingRowIndex = row.Index;
                found = true;
                break;
            }

            if (!found)
            {
                MessageBox.Show(@"The term '" + query + @"' was not found.");
            }
        }
        catch (Exception ex)
        {
            // Errors from selecting or scrolling are shown rather than thrown.
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Shows the grid, search box, Edit menu and save items that the designer starts hidden or
    /// disabled, and puts the current file name in the title.
    /// </summary>
    public void EnableControls()
    {
        Text = @"Pelriren Normalization Editor - " + Path.GetFileName(NormalizerFileName);
        dgvNormalizationData.Visible = true;
        btnSearch.Visible = true;
        txtSearch.Visible = true;
        editToolStripMenuItem.Visible = true;
        saveToolStripMenuItem.Enabled = true;
        saveAsToolStripMenuItem.Enabled = true;
    }

    /// <summary>
    /// Any stream without the header is treated as plain text.
    /// </summary>
    private FileType GetFileType(Stream stream)
    {
        if (StreamStartsWith(stream, "DNFX1"))
        {
            return FileType.Protected;
        }

        return FileType.ExternalizedVersion;
    }

    private bool StreamStartsWith(Stream stream, string prefix)
    {
        var fileHeader = Encoding.UTF8.GetBytes(prefix);
        // Too few bytes left means no match, for example a three-byte file against the five-byte
        // header.
        if (stream.Length - stream.Position < fileHeader.Length)
        {
            return false;
        }

        var start = stream.Position;
        foreach (var b in fileHeader)
        {
            if (stream.ReadByte() != b)
            {
                // Rewinds on mismatch so the caller sees the stream where it was; on a full match
                // the position stays just past the prefix.
                stream.Position = start;
                return false;
            }
        }

        return true;
    }

    private void fileDescriptionsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Shown modeless, so each click opens another window.
        var fileDescriptionsForm = new FileDescriptionsForm();
        fileDescriptionsForm.Show();
    }

    private void dgvNormalizationData_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        // Only warns; the value stays in the cell. Row -1 is the header row and is skipped.
        if (e.RowIndex >= 0 && string.IsNullOrEmpty((string)dgvNormalizationData.Rows[e.RowIndex].Cells[e.ColumnIndex].Value))
        {
            MessageBox.Show(@"Term cannot be blank.", @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void MarkDirtyOnCellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        Dirty = true;
    }

    private void dgvNormalizationData_CurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
        // Fires as soon as a cell edit begins, before the value is committed.
        Dirty = true;
    }

    /// <summary>
    /// Returns input passed through the UnicodeNormalize extension, or input unchanged if that call
    /// throws.
    /// </summary>
    private string NormalizeOrFallback(string input)
    {
        try
        {
            return input.UnicodeNormalize(true);
        }
        catch
        {
            return input;
        }
    }
    #endregion

    private void searchBtn_Click(object sender, EventArgs e)
    {
        // Blank or whitespace-only queries are refused before searching.
        if (string.IsNullOrWhiteSpace(txtSearch.Text))
        {
            MessageBox.Show(@"Please enter a search term.");
            return;
        }

        Search(txtSearch.Text);
    }

    /// <summary>
    /// A context menu is built on each right-click over a data row and attached to the grid, and the
    /// one it replaces is disposed. Clicks on header row -1 are ignored.
    /// </summary>
    private void dgvNormalizationData_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (e.Button != MouseButtons.Right || e.RowIndex == -1)
        {
            return;
        }

        var cm = new ContextMenuStrip();
        var deleteMenuItem = new ToolStripMenuItem(@"Delete");
        // Delete runs on mouse press; the EventHandler method accepts the MouseEventHandler event
        // through delegate variance.
        deleteMenuItem.MouseDown += deleteToolStripMenuItem_Click;
        cm.Items.AddRange(new ToolStripItem[] { deleteMenuItem });
        dgvNormalizationData.ContextMenuStrip?.Dispose();
        dgvNormalizationData.ContextMenuStrip = cm;
    }

    /// <summary>
    /// Removes every selected row and marks the list changed. A removal that throws, such as one on
    /// the new-row placeholder, is skipped without a message and does not set Dirty.
    /// </summary>
    private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
    {
        foreach (DataGridViewRow row in dgvNormalizationData.SelectedRows)
        {
            try
            {
                dgvNormalizationData.Rows.RemoveAt(row.Index);
                Dirty = true;
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// One parsed line: NormalizedTerm is the first tab field and TermToNormalize the second, which
    /// stays null for single-field lines.
    /// </summary>
    public class NormalizerItem
    {
        public string NormalizedTerm { get; set; }

        public string TermToNormalize { get; set; }
    }

    /// <summary>
    /// Protected files start with the "DNFX1" header; everything else is read as plain text.
    /// </summary>
    private enum FileType
    {
        ExternalizedVersion = 0,
        Protected = 1
    }
}
