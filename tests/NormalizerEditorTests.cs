/*
 * Drives the Normalizer Editor's MainForm through its menus, grid and dialogs, and checks the grid
 * cells, the files on disk and the texts of the message boxes. Every window the editor opens is
 * answered by the shared Modals, which takes the queued answers in order. An answer must therefore
 * be queued before the action that opens its window. Starting the editor takes one answer for the
 * agreement prompt, and opening a file takes one more for the Open dialog. xUnit builds a new
 * instance for each test, so each test gets its own folder and its own Modals.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Pelriren.Normalizer.Editor;
using Xunit;

namespace Pelriren.Tests
{
    /// <summary>
    /// The Normalizer Editor's jobs, worked through its menus, grids and dialogs.
    /// </summary>
    public class NormalizerEditorTests : IDisposable
    {
        /// <summary>
        /// Test files are written here, so tests never share or overwrite each other's lists.
        /// </summary>
        private readonly string _folder = Ui.TempFolder();
        private readonly Modals _modals = new Modals();
        private MainForm _form;

        public void Dispose()
        {
            // Any forms still open and the Modals are handed to Ui.CloseAll, so the next test
            // starts with no windows.
            Ui.CloseAll(_modals);
        }

        /// <summary>
        /// Starts the editor; the Modals in force answer the agreement prompt.
        /// </summary>
        private MainForm Start()
        {
            _form = new MainForm();
            // Show raises the agreement prompt, so the caller must queue its answer first, as
            // StartAndOpen does with Yes.
            _form.Show();
            return _form;
        }

        private DataGridView Grid => Ui.Find<DataGridView>(_form, "dgvNormalizationData");

        private string WriteList(string fileName, string text, bool protect = false)
        {
            var path = Path.Combine(_folder, fileName);
            if (protect)
            {
                // The protected form is written by TestData with a fixed five-character header;
                // the save test checks that the editor writes the same header back.
                TestData.WriteProtected(path, "DNFX1", "PLACEHOLDERKEYAAAAAAAA==", "PLACEHOLDERIVAAAAAAAAA==", text);
            }
            else
            {
                File.WriteAllText(path, text);
            }
            return path;
        }

        /// <summary>
        /// Starts the editor and opens the file through File > Open.
        /// </summary>
        private void StartAndOpen(string path)
        {
            // The order matters: Yes answers the agreement prompt, then Open queues the answer for
            // the Open dialog.
            _modals.Answer(DialogResult.Yes);
            Start();
            Open(path);
        }

        private void Open(string path)
        {
            // Queued before the click, because the Open dialog is modal and the test's checks run
            // only after it has closed.
            _modals.Answer(Ui.PickFile(path));
            Ui.Menu(_form, "openToolStripMenuItem").PerformClick();
        }

        private string[] Column(int index)
        {
            // The grid's trailing new row is left out, so an edit on the row index just past the
            // data (row 3 of three rows) adds a row.
            return Grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (string)r.Cells[index].Value).ToArray();
        }

        [Fact]
        public void Start_AsksForAgreement_YesShowsTheWindow_NoClosesTheProgram()
        {
            // Two answers for two windows: Yes for this editor's prompt and No for the second
            // editor's.
            _modals.Answer(DialogResult.Yes, DialogResult.No);
            Start();
            Assert.Contains("Do you agree?", _modals.Messages.Single());
            Assert.True(_form.Visible);

            var refused = new MainForm();
            refused.Show();
            Application.DoEvents();
            // Each editor raised one prompt, and after No the second window is no longer visible.
            Assert.Equal(2, _modals.Messages.Count);
            Assert.False(refused.Visible);
        }

        [Fact]
        public void New_ListsTheFourteenLists_AndADoubleClickedStripListOpensEmptyWithOneColumn()
        {
            var listed = new string[0];
            // The Action works the list-of-lists dialog: it reads column 0 of dgvFiles, then
            // double-clicks row 11, the twelfth of the fourteen names, which the checks below
            // expect to be SN.STRIP_FROM_COMPANY.ALL.txt.
            _modals.Answer(DialogResult.Yes, new Action<Form>(fileForm =>
            {
                var files = Ui.Find<DataGridView>(fileForm, "dgvFiles");
                listed = files.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray();
                Ui.DoubleClickCell(files, 0, 11);
            }));
            Start();
            Ui.Menu(_form, "newToolStripMenuItem").PerformClick();

            Assert.Equal(NormalizerFileNames.FileNames, listed);
            Assert.Equal(14, listed.Length);
            Assert.Equal("SN.STRIP_FROM_COMPANY.ALL.txt", _form.NormalizerFileName);
            Assert.Equal("Pelriren Normalization Editor - SN.STRIP_FROM_COMPANY.ALL.txt", _form.Text);
            Assert.True(Grid.Visible);
            // A strip list has one column, so column 1 is hidden.
            Assert.False(Grid.Columns[1].Visible);
            Assert.Empty(Column(0));
        }

        [Fact]
        public void Open_RefusesAnUnsupportedName_AndLoadsPlainAndProtectedLists()
        {
            var unsupported = WriteList("terms.txt", "A\tB\n");
            var plain = WriteList("SN.COMPANY.ALL.txt", "Acme Corporation\tAcme Corp\nAcme Corporation\tACME\n");
            var protectedList = WriteList("SN.DEGREE.ALL.txt", "Bachelor of Science\tBSc\n", protect: true);

            StartAndOpen(unsupported);
            // A file named terms.txt is refused after it is picked, and no file name is set.
            Assert.Equal("The normalizer file name is not supported. Please see File Descriptions under the 'Help' menu for supported names.", _modals.Messages.Last());
            Assert.Null(_form.NormalizerFileName);

            Open(plain);
            Assert.Equal(new[] { "Acme Corporation", "Acme Corporation" }, Column(0));
            Assert.Equal(new[] { "Acme Corp", "ACME" }, Column(1));

            Open(protectedList);
            Assert.Equal(new[] { "Bachelor of Science" }, Column(0));
            Assert.Equal(new[] { "BSc" }, Column(1));
            Assert.Equal("SN.DEGREE.ALL.txt", _form.NormalizerFileName);
            // The two messages are the agreement prompt and the refusal; the plain and protected
            // loads add none.
            Assert.Equal(2, _modals.Messages.Count);

            // The Open dialog turns OK on once its box names an existing file.
            using (var openForm = new OpenForm())
            {
                openForm.NormalizationFile = plain;
                Assert.True(Ui.Find<Button>(openForm, "btnOk").Enabled);
            }
        }

        [Fact]
        public void Edit_AddsAndChangesRows_WarnsOnABlankTerm_AndDeletesFromTheMenuAndTheRowMenu()
        {
            StartAndOpen(WriteList("SN.SCHOOL.ALL.txt", "One\t1\nTwo\t2\nThree\t3\n"));
            // With three rows, row 3 is the new-row slot, so these two edits add "Four" with "4"
            // in column 1.
            Ui.EditCell(Grid, 0, 3, "Four");
            Ui.EditCell(Grid, 1, 3, "4");
            Ui.EditCell(Grid, 0, 0, "Uno");
            Assert.True(_form.Dirty);
            Assert.Equal(new[] { "Uno", "Two", "Three", "Four" }, Column(0));

            // Counted first, so that the check below proves the blank cell raised exactly one
            // message.
            var shown = _modals.Messages.Count;
            Ui.EditCell(Grid, 1, 1, "");
            Assert.Equal("Term cannot be blank.", _modals.Messages.Last());
            Assert.Equal(shown + 1, _modals.Messages.Count);

            Grid.ClearSelection();
            Grid.Rows[1].Selected = true;
            // The menu removes the selected row 1 ("Two"); the row menu below then removes row 0
            // ("Uno").
            Ui.Menu(_form, "deleteMenuItem").PerformClick();
            Assert.Equal(new[] { "Uno", "Three", "Four" }, Column(0));

            Grid.ClearSelection();
            Grid.Rows[0].Selected = true;
            Ui.ContextMenuClick(Grid, 0, "Delete");
            Assert.Equal(new[] { "Three", "Four" }, Column(0));
        }

        [Fact]
        public void Search_AsksForATerm_SelectsAHitInEitherColumn_AndReportsAMiss()
        {
            StartAndOpen(WriteList("SN.DEGREE.ALL.txt", "Master of Arts\tMA\nDoctor of Philosophy\tPhD\n"));
            var box = Ui.Find<TextBox>(_form, "txtSearch");
            var button = Ui.Find<Button>(_form, "btnSearch");

            button.PerformClick();
            Assert.Equal("Please enter a search term.", _modals.Messages.Last());

            // Matching ignores case: "doctor" selects column 0 of row 1, and "PHD" selects the
            // "PhD" cell in column 1.
            box.Text = "doctor";
            button.PerformClick();
            Assert.True(Grid.Rows[1].Cells[0].Selected);

            Grid.ClearSelection();
            box.Text = "PHD";
            button.PerformClick();
            Assert.True(Grid.Rows[1].Cells[1].Selected);
            // Only the agreement prompt and the empty-box warning have shown; a hit shows no
            // message.
            Assert.Equal(2, _modals.Messages.Count);

            box.Text = "Nursing";
            button.PerformClick();
            Assert.Equal("The term 'Nursing' was not found.", _modals.Messages.Last());
        }

        [Fact]
        public void Save_KeepsPlainListsPlainAndProtectedListsProtected()
        {
            // The "// companies" comment line is not written back; after the edit the file holds
            // only the one pair.
            var plain = WriteList("SN.COMPANY.ALL.txt", "// companies\nAcme Corporation\tAcme\n");
            StartAndOpen(plain);
            Ui.EditCell(Grid, 1, 0, "Acme Corp");
            Ui.Menu(_form, "saveToolStripMenuItem").PerformClick();
            Assert.Equal(new[] { "Acme Corporation\tAcme Corp" }, File.ReadAllLines(plain));
            Assert.False(_form.Dirty);

            var protectedList = WriteList("SN.SCHOOL.ALL.txt", "Harvard University\tHarvard\n", protect: true);
            Open(protectedList);
            // Row 1 is the new-row slot, so these edits add the pair "Yale University" / "Yale".
            Ui.EditCell(Grid, 0, 1, "Yale University");
            Ui.EditCell(Grid, 1, 1, "Yale");
            Ui.Menu(_form, "saveToolStripMenuItem").PerformClick();
            Assert.Equal("DNFX1", Encoding.ASCII.GetString(File.ReadAllBytes(protectedList), 0, 5));

            // Reopening the protected file proves that the new row survived the round trip through
            // the protected format.
            Open(protectedList);
            Assert.Equal(new[] { "Harvard University", "Yale University" }, Column(0));
            Assert.Equal(new[] { "Harvard", "Yale" }, Column(1));
        }

        [Fact]
        public void Save_WithABlankTerm_NamesTheRowAndLeavesTheFileAsItWas()
        {
            var path = WriteList("SN.COMPANY.ALL.txt", "Acme Corporation\tAcme\n");
            StartAndOpen(path);
            // The new row gets text only in column 0, so its column-1 term stays blank; the
            // message counts rows from 1, so row index 1 is reported as '2'.
            Ui.EditCell(Grid, 0, 1, "Globex");
            Ui.Menu(_form, "saveToolStripMenuItem").PerformClick();
            Assert.Equal("Term on row '2' cannot be blank.", _modals.Messages.Last());
            // The failed save leaves the file byte for byte as it was and keeps the editor dirty.
            Assert.Equal("Acme Corporation\tAcme\n", File.ReadAllText(path));
            Assert.True(_form.Dirty);
        }

        [Fact]
        public void SaveAs_RefusesAnUnsupportedName_ThenSavesWhereTheUserChoseAndSaveFollows()
        {
            var path = WriteList("SN.SCHOOL_SYNONYMS.ALL.txt", "Massachusetts Institute of Technology\tMIT\n");
            var target = Path.Combine(Directory.CreateDirectory(Path.Combine(_folder, "copy")).FullName, "SN.SCHOOL_SYNONYMS.ALL.txt");
            // A refused name leaves the Save As dialog open, and the Modals answers each window
            // only once, so the action closes the dialog itself to end its modal loop.
            Action<Form> saveAs(string file) => saveForm =>
            {
                Ui.Find<TextBox>(saveForm, "txtName").Text = file;
                Ui.Find<Button>(saveForm, "btnOk").PerformClick();
                if (saveForm.Visible)
                {
                    saveForm.Close();
                }
            };

            StartAndOpen(path);
            _modals.Answer(saveAs(Path.Combine(_folder, "synonyms.txt")));
            Ui.Menu(_form, "saveAsToolStripMenuItem").PerformClick();
            Assert.StartsWith("The normalizer file name is not supported.", _modals.Messages.Last());
            // synonyms.txt is not a supported name, so nothing is written.
            Assert.False(File.Exists(Path.Combine(_folder, "synonyms.txt")));

            _modals.Answer(saveAs(target));
            Ui.Menu(_form, "saveAsToolStripMenuItem").PerformClick();
            Assert.Equal(new[] { "Massachusetts Institute of Technology\tMIT" }, File.ReadAllLines(target));
            // After Save As the editor points at the copy, so the next Save changes only the copy,
            // and the original still holds "MIT".
            Assert.Equal(target, _form.NormalizerFilePathAndName);

            Ui.EditCell(Grid, 1, 0, "M.I.T.");
            Ui.Menu(_form, "saveToolStripMenuItem").PerformClick();
            Assert.Equal(new[] { "Massachusetts Institute of Technology\tM.I.T." }, File.ReadAllLines(target));
            Assert.Equal(new[] { "Massachusetts Institute of Technology\tMIT" }, File.ReadAllLines(path));
        }

        [Fact]
        public void Closing_WithUnsavedChanges_AsksToSave_CancelOrACancelledSaveAsKeepsTheWindow_AndADeletedRowIsAChange()
        {
            StartAndOpen(WriteList("SN.DEGREE.ALL.txt", "Doctor of Philosophy\tPhD\n"));
            Ui.EditCell(Grid, 1, 0, "Ph.D.");
            // Cancel answers the save prompt and keeps the window open.
            _modals.Answer(DialogResult.Cancel);
            _form.Close();
            Assert.Equal("Do you want to save your changes?", _modals.Messages.Last());
            Assert.True(_form.Visible);

            // Yes opens Save As, which the Modals cancel.
            _modals.Answer(DialogResult.Yes);
            _form.Close();
            Assert.True(_form.Visible);

            // No discards the edit, so the window closes and is disposed.
            _modals.Answer(DialogResult.No);
            _form.Close();
            Assert.True(_form.IsDisposed);

            StartAndOpen(WriteList("SN.SCHOOL.ALL.txt", "Yale University\tYale\n"));
            Grid.Rows[0].Selected = true;
            Ui.ContextMenuClick(Grid, 0, "Delete");
            _modals.Answer(DialogResult.Cancel);
            _form.Close();
            // Four prompts: Cancel, Yes and No above, and this one, which proves that a deleted
            // row alone counts as a change.
            Assert.Equal(4, _modals.Messages.Count(m => m == "Do you want to save your changes?"));
            Assert.True(_form.Visible);
        }

        [Fact]
        public void Language_ReadXml_MovesPastTheElement_AndTakesTheRangeOfItsCode()
        {
#pragma warning disable 612
            // 612 is the compiler's obsolete-member warning, silenced only around this constructor
            // call.
            var language = new Pelriren.NormalizerLibrary.Language();
#pragma warning restore 612
            // "Name" is the element the reader is left on, which shows that ReadXml read past the
            // whole Language element.
            Assert.Equal("Name", TestData.ReadXml(language, "<List><Language>el</Language><Name>x</Name></List>"));
            Assert.Equal("el", language.TwoLetterISOLanguageName);
            Assert.True(language.HasNonLatinRange);
        }

        [Fact]
        public void FileDescriptions_OpenFromTheHelpMenuAndFromTheListOfLists()
        {
            _modals.Answer(DialogResult.Yes, new Action<Form>(fileForm =>
            {
                // Ui.Raise calls the link's protected OnClick, which opens one
                // FileDescriptionsForm; the Help menu below opens the second one, so two are
                // counted.
                Ui.Raise(Ui.Find<LinkLabel>(fileForm, "lnkFileDescriptions"), "OnClick", EventArgs.Empty);
                fileForm.Close();
            }));
            Start();
            Ui.Menu(_form, "newToolStripMenuItem").PerformClick();
            Ui.Menu(_form, "fileDescriptionsToolStripMenuItem").PerformClick();

            var shown = Application.OpenForms.OfType<FileDescriptionsForm>().ToList();
            Assert.Equal(2, shown.Count);
            foreach (var form in shown)
            {
                var text = Ui.Find<RichTextBox>(form, "txtFileDescriptions").Text;
                Assert.All(NormalizerFileNames.FileNames, name => Assert.Contains(name, text));
                Assert.Contains("Lines starting with // are comments", text);
            }
        }

        [Fact]
        public void Load_SkipsCommentsBlankLinesAndLinesWithThreeFields_AndReadsStripListsAsOneColumn()
        {
            // Comment, empty and blank lines are skipped, and so is "A\tB\tC" with its three
            // fields; "Globex\t\tGlobex Corp" still gives two cells, so the empty field between
            // the tabs is dropped.
            StartAndOpen(WriteList("SN.COMPANY.ALL.txt", "// a comment\n\n   \nAcme\tAcme Inc\nA\tB\tC\nGlobex\t\tGlobex Corp\n"));
            Assert.Equal(new[] { "Acme", "Globex" }, Column(0));
            Assert.Equal(new[] { "Acme Inc", "Globex Corp" }, Column(1));

            var strip = WriteList("SN.STRIP_FROM_SCHOOL.ALL.txt", "// strip\nThe\nof\n");
            Open(strip);
            Assert.Equal(new[] { "The", "of" }, Column(0));
            Assert.False(Grid.Columns[1].Visible);

            // Row 2 is the new-row slot after two terms, and the strip list is saved as one term a
            // line with no tab.
            Ui.EditCell(Grid, 0, 2, "for");
            Ui.Menu(_form, "saveToolStripMenuItem").PerformClick();
            Assert.Equal(new[] { "The", "of", "for" }, File.ReadAllLines(strip));
        }

        [Fact]
        public void Load_RefusesAFileThatIsNotText_AndKeepsTheGrid()
        {
            StartAndOpen(WriteList("SN.COMPANY.ALL.txt", "Acme\tAcme Inc\n"));
            var other = WriteList("SN.COMPANY.ALL.csv", "Globex\tGlobex Corp\n");
            // The path is set directly, so the load runs without the Open dialog; the .csv file
            // holds text of the same form as the first list's, so the refusal comes from its name.
            _form.NormalizerFilePathAndName = other;
            _form.GetDataFromFile(other);
            Assert.Equal("The specified file is not a valid text file.", _modals.Messages.Last());
            Assert.Equal(new[] { "Acme" }, Column(0));
        }

        [Fact]
        public void Save_NormalizesTermsToComposedForm()
        {
            var path = WriteList("SN.POSITION_TITLE_SYNONYMS.ALL.txt", "Engineer\tEng\n");
            StartAndOpen(path);
            // "e" followed by the combining acute accent U+0301 must be saved as the single
            // character U+00E9, with the surrounding spaces trimmed.
            Ui.EditCell(Grid, 0, 1, "  Cafe\u0301 Manager ");
            Ui.EditCell(Grid, 1, 1, "Cafe\u0301 Mgr");
            Ui.Menu(_form, "saveToolStripMenuItem").PerformClick();
            Assert.Equal(new[] { "Engineer\tEng", "Caf\u00e9 Manager\tCaf\u00e9 Mgr" }, File.ReadAllLines(path, Encoding.UTF8));
        }
    }
}
