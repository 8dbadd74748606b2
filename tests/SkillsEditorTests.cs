/*
 * Drives the Skills Editor's MainForm through its menus, grids and dialogs, and checks how it
 * opens, edits, saves and guards a pair of taxonomy and skill files. Each test writes its pair
 * into a temp folder with WritePair, as plain CSV, fixed-width text or the SDFX1 protected form,
 * and then starts the form with Start or StartWith. Dialog answers are queued on _modals before
 * the action that raises them, and the messages it collects are asserted afterward. Rows flattens
 * a grid into pipe-joined strings, so whole grids can be compared with LoadedTaxonomies and
 * LoadedSkills.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Pelriren.SkillsEditor;
using Xunit;

namespace Pelriren.Tests
{
    /// <summary>
    /// The Skills Editor's jobs, worked through its menus, grids and dialogs.
    /// </summary>
    public class SkillsEditorTests : IDisposable
    {
        /// <summary>
        /// The header is followed by three taxonomies: IT at the top, with PROG and DB under it, in
        /// Id, ParentId, Name order.
        /// </summary>
        internal const string TaxonomiesCsv = "Id,ParentId,Name\nIT,,Information Technology\nPROG,IT,Programming\nDB,IT,Databases\n";
        /// <summary>
        /// The fifth header column is unnamed. ASYNC has no TaxonomyId and loads with its parent's
        /// PROG. The flags mix True, false, no and empty: per LoadedSkills, false and no load as
        /// False and empty loads as True.
        /// </summary>
        internal const string SkillsCsv = "Id,ParentId,TaxonomyId,Term,,AllowLowerCaseMatch,Output\nCS,,PROG,C#,,True,True\nASYNC,CS,,async,,false,no\nSQL,,DB,SQL,,,\n";
        /// <summary>
        /// Passed as both keys to TestData.WriteProtected for every protected file.
        /// </summary>
        internal const string SdfxKey = "AAAAAAAAAAAAAAAAAAAAAA==";

        private readonly string _folder = Ui.TempFolder();
        private readonly Modals _modals = new Modals();
        private MainForm _form;

        public void Dispose()
        {
            Ui.CloseAll(_modals);
        }

        private DataGridView TaxonomyGrid => Ui.Find<DataGridView>(_form, "dgvTaxonomies");

        private DataGridView SkillGrid => Ui.Find<DataGridView>(_form, "dgvSkills");

        private void Start()
        {
            _form = new MainForm();
            _form.Show();
        }

        /// <summary>
        /// Returns the taxonomies path and then the skills path, named name-taxonomies.en.csv and
        /// name-skills.en.csv. With protect set, both files go through TestData.WriteProtected with
        /// the SDFX1 header; otherwise the text is written as is.
        /// </summary>
        private string[] WritePair(string name, string taxonomies, string skills, bool protect = false)
        {
            var files = new[] { Path.Combine(_folder, name + "-taxonomies.en.csv"), Path.Combine(_folder, name + "-skills.en.csv") };
            for (var i = 0; i < 2; i++)
            {
                var text = i == 0 ? taxonomies : skills;
                if (protect)
                {
                    TestData.WriteProtected(files[i], "SDFX1", SdfxKey, SdfxKey, text);
                }
                else
                {
                    File.WriteAllText(files[i], text);
                }
            }
            return files;
        }

        /// <summary>
        /// Joins every cell of each non-new row with a pipe; Convert.ToString turns a null cell
        /// into an empty string, so IT with no parent reads as IT||Information Technology.
        /// </summary>
        private static string[] Rows(DataGridView grid)
        {
            return grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                .Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)))).ToArray();
        }

        /// <summary>
        /// Loads the pair directly after the form is shown, without the Open dialog.
        /// </summary>
        private void StartWith(string[] files)
        {
            Start();
            _form.GetDataFromFiles(files[0], files[1]);
        }

        private void Click(string menuItem)
        {
            Ui.Menu(_form, menuItem).PerformClick();
        }

        /// <summary>
        /// The skill rows match the CSV values in column order without the unnamed column, with the
        /// inherited TaxonomyId filled in and the flags normalised.
        /// </summary>
        private static readonly string[] LoadedTaxonomies = { "IT||Information Technology", "PROG|IT|Programming", "DB|IT|Databases" };
        private static readonly string[] LoadedSkills = { "CS||PROG|C#|True|True", "ASYNC|CS|PROG|async|False|False", "SQL||DB|SQL|True|True" };

        [Fact]
        public void Start_OpensTheMainWindow_AndAnUnhandledErrorIsLoggedAndShown()
        {
            Start();
            Assert.Same(_form, Application.OpenForms["MainForm"]);

            // The handler is expected to write log.txt in the application base directory; deleting
            // the file first means the Contains check sees only this error.
            var log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt");
            File.Delete(log);
            var error = new InvalidOperationException("Outer failure", new IOException("Inner failure"));
            // The private static Application_ThreadException handler on the assembly's Program
            // type is called through reflection with an outer exception that wraps an inner one.
            typeof(MainForm).Assembly.GetType("Program").GetMethod("Application_ThreadException", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { this, new ThreadExceptionEventArgs(error) });

            Assert.Contains("System.InvalidOperationException: Outer failure", File.ReadAllText(log));
            // The shown message must hold the outer and the inner message, each followed by a
            // newline.
            Assert.Equal("Outer failure" + Environment.NewLine + "Inner failure" + Environment.NewLine, _modals.Messages.Single());
        }

        [Fact]
        public void Open_KeepsOkOffUntilBothFilesExist_LoadsThePair_AndRemembersThePaths()
        {
            var files = WritePair("core", TaxonomiesCsv, SkillsCsv);
            var okStates = new bool[3];
            // Answer for the Open dialog: it reads OK's state with the skills box empty, with only
            // the taxonomy path set and with both paths set, and only the last state is expected
            // to be enabled.
            _modals.Answer(new Action<Form>(open =>
            {
                var ok = Ui.Find<Button>(open, "btnOk");
                Ui.Find<TextBox>(open, "tbSkillsFile").Text = "";
                okStates[0] = ok.Enabled;
                Ui.Find<TextBox>(open, "tbTaxonomiesFile").Text = files[0];
                okStates[1] = ok.Enabled;
                Ui.Find<TextBox>(open, "tbSkillsFile").Text = files[1];
                okStates[2] = ok.Enabled;
                ok.PerformClick();
            }));
            Start();
            Click("openToolStripMenuItem");

            Assert.Equal(new[] { false, false, true }, okStates);
            Assert.Equal(LoadedTaxonomies, Rows(TaxonomyGrid));
            Assert.Equal(LoadedSkills, Rows(SkillGrid));
            Assert.Equal(files[0], _form.TaxonomiesFileName);
            // The title joins both file names without their folders.
            Assert.Equal("Pelriren Skills Editor - core-taxonomies.en.csv, core-skills.en.csv", _form.Text);

            var remembered = new string[2];
            // Reopening the dialog and closing it without OK must show the paths used last time
            // already filled in.
            _modals.Answer(new Action<Form>(open =>
            {
                remembered[0] = Ui.Find<TextBox>(open, "tbTaxonomiesFile").Text;
                remembered[1] = Ui.Find<TextBox>(open, "tbSkillsFile").Text;
                open.Close();
            }));
            Click("openToolStripMenuItem");
            Assert.Equal(files, remembered);
            Assert.Empty(_modals.Messages);
        }

        [Fact]
        public void Open_LoadsFixedWidthAndProtectedPairs_AndABadRowShowsTheLoadersMessage()
        {
            // Pads every field except the last. In a three-field taxonomy line, ParentId and Id
            // each take 30. In a seven-field skill line, the term takes 60, the next four fields
            // 30 each and the sixth field 10.
            string Fixed(params string[] fields) => string.Concat(fields.Select((f, i) => i == fields.Length - 1 ? f : f.PadRight(i == 0 && fields.Length == 3 ? 30 : new[] { 60, 30, 30, 30, 30, 10 }[i])));
            var fixedTaxonomies = Fixed("", "IT", "Information Technology") + "\n" + Fixed("IT", "PROG", "Programming") + "\n" + Fixed("IT", "DB", "Databases") + "\n";
            // The flags here are empty, N and 0, or Y and Y, yet they must load to the same
            // LoadedSkills as the CSV pair.
            var fixedSkills = Fixed("C#", "", "CS", "", "PROG", "", "") + "\n" + Fixed("async", "CS", "ASYNC", "", "PROG", "N", "0") + "\n" + Fixed("SQL", "", "SQL", "", "DB", "Y", "Y") + "\n";
            StartWith(WritePair("fixed", fixedTaxonomies, fixedSkills));
            Assert.Equal(LoadedTaxonomies, Rows(TaxonomyGrid));
            Assert.Equal(LoadedSkills, Rows(SkillGrid));

            // Only the taxonomy path comes from WritePair's result; the skills path is rebuilt
            // from the folder and name and points to the same protected file that WritePair wrote.
            _form.GetDataFromFiles(WritePair("protected", TaxonomiesCsv, SkillsCsv, protect: true)[0], Path.Combine(_folder, "protected-skills.en.csv"));
            Assert.Equal(LoadedSkills, Rows(SkillGrid));
            Assert.Empty(_modals.Messages);

            var bad = WritePair("bad", TaxonomiesCsv, SkillsCsv + "WEB,,NONE,HTML,,,\n");
            _form.GetDataFromFiles(bad[0], bad[1]);
            Assert.Contains("Validation errors occurred while loading skills from: " + bad[1], _modals.Messages.Single());
            Assert.Contains("Line #5: Taxonomy id 'NONE' does not exist.", _modals.Messages.Single());
            // After the failed load, the grid and the title from the protected pair stay as they
            // were.
            Assert.Equal(LoadedSkills, Rows(SkillGrid));
            Assert.Contains("protected-skills.en.csv", _form.Text);
        }

        [Fact]
        public void Edit_AddsATaxonomyAndASkill_ChangesATerm_AndDeletesRows()
        {
            StartWith(WritePair("core", TaxonomiesCsv, SkillsCsv));
            // Fills the new taxonomy row with WEB under IT, adds the skill JS in WEB and changes
            // the C# term, after which the form must be dirty.
            Ui.EditCell(TaxonomyGrid, 0, 3, "WEB");
            Ui.EditCell(TaxonomyGrid, 1, 3, "IT");
            Ui.EditCell(TaxonomyGrid, 2, 3, "Web");
            Ui.EditCell(SkillGrid, 0, 3, "JS");
            Ui.EditCell(SkillGrid, 2, 3, "WEB");
            Ui.EditCell(SkillGrid, 3, 3, "JavaScript");
            Ui.EditCell(SkillGrid, 3, 0, "C# 12");
            Assert.True(_form.Dirty);

            // The skill grid is entered before row 2 is selected; SQL is the row expected to
            // disappear, and the taxonomy grid keeps everything except for the added WEB row.
            Ui.Raise(SkillGrid, "OnEnter", EventArgs.Empty);
            SkillGrid.ClearSelection();
            SkillGrid.Rows[2].Selected = true;
            Click("deleteMenuItem");

            // The added skill keeps empty flag cells, unlike the loaded rows, which show True or
            // False.
            Assert.Equal(new[] { "CS||PROG|C# 12|True|True", "ASYNC|CS|PROG|async|False|False", "JS||WEB|JavaScript||" }, Rows(SkillGrid));
            Assert.Equal(LoadedTaxonomies.Concat(new[] { "WEB|IT|Web" }), Rows(TaxonomyGrid));
        }

        [Fact]
        public void Save_WritesFilesThatLoadAgain_AndSaveAsWritesNewFilesThatSaveFollows()
        {
            var files = WritePair("core", TaxonomiesCsv, SkillsCsv);
            StartWith(files);
            // A term with a comma, quotes and a semicolon must survive Save and reload unchanged.
            Ui.EditCell(SkillGrid, 3, 0, "C#, \"sharp\"; .NET");
            Click("saveToolStripMenuItem");
            Assert.False(_form.Dirty);

            var saved = new[] { "CS||PROG|C#, \"sharp\"; .NET|True|True", LoadedSkills[1], LoadedSkills[2] };
            _form.GetDataFromFiles(files[0], files[1]);
            Assert.Equal(LoadedTaxonomies, Rows(TaxonomyGrid));
            Assert.Equal(saved, Rows(SkillGrid));

            var copies = new[] { Path.Combine(_folder, "copy-taxonomies.en.csv"), Path.Combine(_folder, "copy-skills.en.csv") };
            // Save As asks for two paths in turn, taxonomies first and skills second; after that,
            // plain Save writes to the new pair.
            _modals.Answer(Ui.PickFile(copies[0]), Ui.PickFile(copies[1]));
            Click("saveAsToolStripMenuItem");
            Assert.Equal(copies, new[] { _form.TaxonomiesFileName, _form.SkillsFileName });

            Ui.EditCell(TaxonomyGrid, 2, 2, "Data");
            Click("saveToolStripMenuItem");
            _form.GetDataFromFiles(copies[0], copies[1]);
            Assert.Equal("DB|IT|Data", Rows(TaxonomyGrid)[2]);
            // The copies must keep the quoted term from the first save.
            Assert.Equal(saved, Rows(SkillGrid));
            Assert.Empty(_modals.Messages);
        }

        [Fact]
        public void Save_OfAProtectedPair_WritesItProtected()
        {
            var files = WritePair("protected", TaxonomiesCsv, SkillsCsv, protect: true);
            StartWith(files);
            Ui.EditCell(SkillGrid, 3, 2, "Structured Query Language");
            Click("saveToolStripMenuItem");

            // After saving, both files must still begin with the five ASCII bytes SDFX1.
            Assert.All(files, file => Assert.Equal("SDFX1", Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 5)));
            _form.GetDataFromFiles(files[0], files[1]);
            Assert.Equal("SQL||DB|Structured Query Language|True|True", Rows(SkillGrid)[2]);
        }

        [Fact]
        public void Save_WithABadRow_ShowsTheLoadersMessageAndLeavesTheFiles()
        {
            var files = WritePair("core", TaxonomiesCsv, SkillsCsv);
            StartWith(files);
            // The new skill WEB is given TaxonomyId IT. The save is refused with the loader's
            // message, the skills file keeps exactly its written text and the form stays dirty.
            Ui.EditCell(SkillGrid, 0, 3, "WEB");
            Ui.EditCell(SkillGrid, 2, 3, "IT");
            Ui.EditCell(SkillGrid, 3, 3, "HTML");
            Click("saveToolStripMenuItem");

            Assert.Contains("Skill id 'WEB' cannot belong directly to parent taxonomy id 'IT'.", _modals.Messages.Single());
            Assert.Equal(SkillsCsv, File.ReadAllText(files[1]));
            Assert.True(_form.Dirty);
        }

        [Fact]
        public void Save_KeepsTheIgnoreTaxonomyValidationLine()
        {
            // A skills file whose first line is IgnoreTaxonomyValidation, followed by one
            // fixed-width row: the term padded to 90, the id padded to 60, then the taxonomy IT.
            var files = WritePair("legacy", TaxonomiesCsv, "IgnoreTaxonomyValidation\n" + "Top skill".PadRight(90) + "TOP".PadRight(60) + "IT\n");
            StartWith(files);
            Ui.EditCell(SkillGrid, 3, 0, "Top level skill");
            Click("saveToolStripMenuItem");

            // The marker must still be the first line after saving, and the reloaded row must show
            // the edited term with no messages.
            Assert.StartsWith("IgnoreTaxonomyValidation", File.ReadAllLines(files[1])[0]);
            _form.GetDataFromFiles(files[0], files[1]);
            Assert.Equal(new[] { "TOP||IT|Top level skill|True|True" }, Rows(SkillGrid));
            Assert.Empty(_modals.Messages);
        }

        [Fact]
        public void NewAndClosing_AskAboutUnsavedChanges()
        {
            StartWith(WritePair("core", TaxonomiesCsv, SkillsCsv));
            // Space pressed and released on cell 5 of row 1 is expected to count as an edit, so
            // closing asks whether to save.
            SkillGrid.CurrentCell = SkillGrid.Rows[1].Cells[5];
            Ui.Raise(SkillGrid, "OnKeyDown", new KeyEventArgs(Keys.Space));
            Ui.Raise(SkillGrid, "OnKeyUp", new KeyEventArgs(Keys.Space));
            // Cancel on the save prompt keeps the form open.
            _modals.Answer(DialogResult.Cancel);
            _form.Close();
            Assert.Equal("Do you want to save your changes?", _modals.Messages.Single());
            Assert.True(_form.Visible);

            Ui.EditCell(SkillGrid, 3, 0, "C# 12");

            _modals.Answer(DialogResult.Cancel);
            // Cancel on New keeps all three skills; No then discards them, empties both grids and
            // clears the skills file name.
            Click("newToolStripMenuItem");
            Assert.Equal("Do you want to save your changes?", _modals.Messages.Last());
            Assert.Equal(3, Rows(SkillGrid).Length);

            _modals.Answer(DialogResult.No);
            Click("newToolStripMenuItem");
            Assert.Empty(Rows(SkillGrid));
            Assert.Empty(Rows(TaxonomyGrid));
            Assert.Null(_form.SkillsFileName);

            // The edit on the empty pair makes the form dirty again, so the fourth message is
            // another save prompt; No finally lets the form close and be disposed.
            Ui.EditCell(TaxonomyGrid, 0, 0, "IT");
            _modals.Answer(DialogResult.Cancel);
            _form.Close();
            Assert.Equal(4, _modals.Messages.Count);
            Assert.True(_form.Visible);

            _modals.Answer(DialogResult.No);
            _form.Close();
            Assert.True(_form.IsDisposed);
        }
    }
}
