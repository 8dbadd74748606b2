/*
 * Drives the editor's SaaS dialog from MainForm against the StandIn server: seeding lists through
 * the Services client, opening them into the skills grid as plain or SDFX1-protected data, saving,
 * saving under a new name, deleting, listing and sorting, and the error messages. Each test gets a
 * fresh account from the shared fixture, so lists from different tests never mix. The constructor
 * clears the data folder beside the program and shows the form, and Dispose closes every window
 * through Modals. Modals answers the dialogs in order and records their messages, which the
 * assertions read.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Pelriren.SkillsEditor;
using Pelriren.SkillsEditor.ParsingService;
using Xunit;

namespace Pelriren.Tests
{
    /// <summary>
    /// The Skills Editor's SaaS jobs, through its SaasForm, against the stand-in service.
    /// </summary>
    [Collection("StandIn")]
    public class SkillsSaasTests : IDisposable
    {
        /// <summary>
        /// Marks a content part as base64 of a binary file. Protected builds such parts, and saved
        /// protected data must start with this prefix.
        /// </summary>
        private const string Base64Prefix = "text/base64:";
        private readonly StandIn _standIn;
        /// <summary>
        /// Holds queued dialog answers and every message shown, across all Saas calls of one test.
        /// </summary>
        private readonly Modals _modals = new Modals();
        /// <summary>
        /// Account id at index 0 and service key at index 1, known only in the eu region.
        /// </summary>
        private readonly string[] _account;
        private readonly MainForm _form = new MainForm();

        public SkillsSaasTests(StandIn standIn)
        {
            _standIn = standIn;
            _account = standIn.Account("eu");
            // The SaaS folder sits in the program's folder; a new user has no data folder yet.
            Directory.SetCurrentDirectory(Application.StartupPath);
            // Removing the folder recursively makes each test start like a new user with no local
            // files.
            if (Directory.Exists("Pelriren.SkillsEditor.Data"))
            {
                Directory.Delete("Pelriren.SkillsEditor.Data", true);
            }
            _form.Show();
        }

        public void Dispose()
        {
            Ui.CloseAll(_modals);
        }

        /// <summary>
        /// A client for one region's URL on the StandIn server, used to seed and inspect data
        /// behind the form's back.
        /// </summary>
        private Services Service(string region = "eu") => new Services { Url = _standIn.Server.Url(region) };

        private void Seed(string name, string culture, params string[] content)
        {
            // Content holds the taxonomies text at index 0 and the skills text at index 1. Lists
            // are stored as "Name.Skills.culture".
            var request = new SetDataRequest { Name = name, Culture = culture, Type = "Skills", Content = content };
            Assert.Equal("Success", Service().SetData(request, _account[0], _account[1]).Code);
        }

        private void Saas(Action<Form, DataGridView> work, string[] account = null, bool type = true)
        {
            // Opens the SaaS form for the account, runs the work with that form and its list grid,
            // and returns when the form is done.
            Ui.Saas(_modals, _form, work, account ?? _account, type);
        }

        private string[] SkillTerms()
        {
            // Column 3 of the skills grid holds the term, and the grid's blank new-entry row is
            // left out.
            return Ui.Find<DataGridView>(_form, "dgvSkills").Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (string)r.Cells[3].Value).ToArray();
        }

        private static string Protected(string text)
        {
            var file = Path.Combine(Ui.TempFolder(), "protected.sdf");
            TestData.WriteProtected(file, "SDFX1", SkillsEditorTests.SdfxKey, SkillsEditorTests.SdfxKey, text);
            // Writes the protected file to disk and returns its bytes as a prefixed base64 part
            // that SetData can carry.
            return Base64Prefix + Convert.ToBase64String(File.ReadAllBytes(file));
        }

        [Fact]
        public void Open_WritesTheTwoFilesAndLoadsThem_TextOrProtected_FromTheButtonTheRowAndTheRowMenu()
        {
            Seed("Core", "en", SkillsEditorTests.TaxonomiesCsv, SkillsEditorTests.SkillsCsv);
            // Started from another folder, the program still keeps its files in its own.
            Directory.SetCurrentDirectory(Ui.TempFolder());
            Saas((saas, grid) =>
            {
                Ui.Select(grid, 0);
                Ui.Find<Button>(saas, "btnOpen").PerformClick();
            });
            Assert.Equal(new[] { "C#", "async", "SQL" }, SkillTerms());
            // The local name follows the pattern "<Name>-skills.<culture>.sdf" in the data folder.
            Assert.Equal(Path.Combine(Application.StartupPath, "Pelriren.SkillsEditor.Data", "Core-skills.en.sdf"), _form.SkillsFileName);

            // Reseeding the same list with protected content and "await" shows that the second
            // open reads new data rather than the earlier files.
            Seed("Core", "en", Protected(SkillsEditorTests.TaxonomiesCsv), Protected(SkillsEditorTests.SkillsCsv.Replace("async", "await")));
            Saas((saas, grid) => Ui.DoubleClickCell(grid, 1, 0));
            Assert.Equal(new[] { "C#", "await", "SQL" }, SkillTerms());
            // The written taxonomies file keeps the protected form, starting with the clear
            // five-byte header.
            Assert.Equal("SDFX1", Encoding.ASCII.GetString(File.ReadAllBytes(_form.TaxonomiesFileName), 0, 5));

            Seed("Core", "en", SkillsEditorTests.TaxonomiesCsv, SkillsEditorTests.SkillsCsv.Replace("SQL,,,", "T-SQL,,,"));
            Saas((saas, grid) => Ui.ContextMenuClick(grid, 0, "Open"));
            Assert.Equal(new[] { "C#", "async", "T-SQL" }, SkillTerms());
        }

        [Fact]
        public void SaveAs_UploadsUnderANewNameAndAsksBeforeOverwriting_AndSaveUploadsOverTheSelectedList()
        {
            // Local files are loaded first so that there is data to upload.
            var folder = Ui.TempFolder();
            var files = new[] { Path.Combine(folder, "local-taxonomies.en.csv"), Path.Combine(folder, "local-skills.en.csv") };
            File.WriteAllText(files[0], SkillsEditorTests.TaxonomiesCsv);
            File.WriteAllText(files[1], SkillsEditorTests.SkillsCsv);
            _form.GetDataFromFiles(files[0], files[1]);
            Action<Form> saveAs = saveForm =>
            {
                Ui.Find<TextBox>(saveForm, "tbName").Text = "Team";
                var languages = Ui.Find<ComboBox>(saveForm, "cbLanguage");
                languages.SelectedItem = languages.Items.Cast<object>().First(l => l.ToString() == "de");
                Ui.Find<Button>(saveForm, "btnOk").PerformClick();
            };

            Saas((saas, grid) =>
            {
                // The save-as dialog that the button opens is answered with the name Team and the
                // language de.
                _modals.Answer(saveAs);
                Ui.Find<Button>(saas, "btnSaveAs").PerformClick();
            });
            Assert.Equal("Skills data successfully posted to the Pelriren SaaS system in the EU.", _modals.Messages.Last());
            var stored = Service().GetData("Team.Skills.de", _account[0], _account[1]).Content;
            // In the stored skills CSV, the entry after the header and CS is ASYNC, written with
            // both flags.
            Assert.Equal("ASYNC,CS,PROG,async,,False,False", stored[1].Split('\n')[2].TrimEnd('\r'));
            // After saving, the local files follow the new name and language.
            Assert.Equal(Path.Combine(Application.StartupPath, "Pelriren.SkillsEditor.Data", "Team-skills.de.sdf"), _form.SkillsFileName);

            Saas((saas, grid) =>
            {
                // The second answer cancels the overwrite question, so the stored list stays
                // unchanged.
                _modals.Answer(saveAs, DialogResult.Cancel);
                Ui.Find<Button>(saas, "btnSaveAs").PerformClick();
            });
            Assert.Equal("The Name 'Team' for Language 'de' already exists. Do you want to overwrite the skills?", _modals.Messages.Last());

            Ui.EditCell(Ui.Find<DataGridView>(_form, "dgvSkills"), 3, 0, "C# 12");
            Saas((saas, grid) =>
            {
                Ui.Select(grid, 0);
                Ui.Find<Button>(saas, "btnSave").PerformClick();
            });
            stored = Service().GetData("Team.Skills.de", _account[0], _account[1]).Content;
            // The edit to the first row reaches the first data line of the stored skills.
            Assert.Equal("CS,,PROG,C# 12,,True,True", stored[1].Split('\n')[1].TrimEnd('\r'));
            Assert.StartsWith("Skills data successfully posted to the Pelriren SaaS system in the EU. It may take up to 24 hours", _modals.Messages.Last());
        }

        [Fact]
        public void Save_OfAProtectedDataSet_UploadsItBase64Encoded()
        {
            Seed("Secure", "en", Protected(SkillsEditorTests.TaxonomiesCsv), Protected(SkillsEditorTests.SkillsCsv));
            Saas((saas, grid) => Ui.DoubleClickCell(grid, 1, 0));
            Ui.EditCell(Ui.Find<DataGridView>(_form, "dgvSkills"), 3, 2, "Structured Query Language");
            Saas((saas, grid) =>
            {
                Ui.Select(grid, 0);
                Ui.Find<Button>(saas, "btnSave").PerformClick();
            });

            var stored = Service().GetData("Secure.Skills.en", _account[0], _account[1]).Content;
            // Three bytes encode to four base64 characters, so the first four characters of
            // "SDFX1" depend only on "SDF" and stay the same whatever bytes follow. Every stored
            // part must therefore still be protected.
            Assert.All(stored, part => Assert.StartsWith(Base64Prefix + Convert.ToBase64String(Encoding.ASCII.GetBytes("SDFX1")).Substring(0, 4), part));
            // Reopening proves that the saved protected data reads back with the edit.
            Saas((saas, grid) => Ui.DoubleClickCell(grid, 1, 0));
            Assert.Equal(new[] { "C#", "async", "Structured Query Language" }, SkillTerms());
        }

        [Fact]
        public void Delete_AsksRemovesAndRefreshes_AndOpeningAListThatIsGoneReportsNoData()
        {
            Seed("Alpha", "en", SkillsEditorTests.TaxonomiesCsv, SkillsEditorTests.SkillsCsv);
            Seed("Beta", "en", SkillsEditorTests.TaxonomiesCsv, SkillsEditorTests.SkillsCsv);
            Seed("Gamma", "en", SkillsEditorTests.TaxonomiesCsv, SkillsEditorTests.SkillsCsv);
            // Holds snapshots of the listed "Name.culture" entries after each deletion.
            var left = new string[3][];
            Saas((saas, grid) =>
            {
                Ui.Select(grid, 0);
                _modals.Answer(DialogResult.Yes);
                Ui.Find<Button>(saas, "btnDelete").PerformClick();
                left[0] = Ui.Lists(grid);

                _modals.Answer(DialogResult.Yes);
                Ui.ContextMenuClick(grid, 0, "Delete");
                left[1] = Ui.Lists(grid);

                // Gamma is deleted on the server while the grid still shows it, so opening it must
                // report that no data was found.
                Assert.Equal("Success", Service().DeleteData("Gamma.Skills.en", _account[0], _account[1]).Code);
                Ui.Select(grid, 0);
                Ui.Find<Button>(saas, "btnOpen").PerformClick();
            });

            Assert.Contains("Are you sure you want to delete the list 'Alpha' for culture 'en' from your SaaS account?", _modals.Messages);
            // Only the two deletions made through the form show the success message.
            Assert.Equal(2, _modals.Messages.Count(m => m == "Skills data successfully deleted."));
            Assert.Equal(new[] { "Beta.en", "Gamma.en" }, left[0]);
            Assert.Equal(new[] { "Gamma.en" }, left[1]);
            Assert.Equal("No data named 'Gamma.Skills.en' was found.", _modals.Messages.Last());

            Seed("Delta", "en", SkillsEditorTests.TaxonomiesCsv, SkillsEditorTests.SkillsCsv);
            Saas((saas, grid) =>
            {
                _modals.Answer(DialogResult.Yes);
                Ui.ContextMenuClick(grid, 0, "Delete");
                left[2] = Ui.Lists(grid);
            });
            // Deleting the only list leaves the grid empty.
            Assert.Empty(left[2]);
        }

        [Fact]
        public void SaasData_RestoresAnNaAccountAfterTheSwap_SortsByHeader_WarnsOnAnEmptyField_AndShowsTheServicesMessage()
        {
            var naAccount = _standIn.Account("na");
            foreach (var name in new[] { "Beta", "Alpha" })
            {
                // Beta is seeded before Alpha, yet the listing comes back as Alpha then Beta.
                var request = new SetDataRequest { Name = name, Culture = name == "Beta" ? "de" : "fr", Type = "Skills", Content = new[] { "", "" } };
                Assert.Equal("Success", Service("na").SetData(request, naAccount[0], naAccount[1]).Code);
            }

            string[] listed = null;
            Saas((saas, grid) => listed = Ui.Lists(grid), naAccount);
            Assert.Equal(new[] { "Alpha.fr", "Beta.de" }, listed);

            var sorted = new string[2][];
            var shown = _modals.Messages.Count;
            // This call passes type false, so no account is entered. Even so, the na lists show
            // again because the form brings back the na account used before.
            Saas((saas, grid) =>
            {
                listed = Ui.Lists(grid);
                // Clicking the same header twice reverses the order of the rows.
                Ui.ClickHeader(grid, 1);
                Ui.ClickHeader(grid, 1);
                sorted[0] = Ui.Lists(grid);
                Ui.ClickHeader(grid, 3);
                sorted[1] = Ui.Lists(grid);
                // A blank account id makes List show only this warning, with no call to the
                // service.
                Ui.Find<TextBox>(saas, "txtAccountId").Text = "";
                Ui.Find<Button>(saas, "btnListData").PerformClick();
            }, type: false);
            Assert.Equal(new[] { "Alpha.fr", "Beta.de" }, listed);
            Assert.Equal(new[] { "Beta.de", "Alpha.fr" }, sorted[0]);
            Assert.Equal(new[] { "Beta.de", "Alpha.fr" }, sorted[1]);
            Assert.Equal(new[] { "Please enter your Account ID." }, _modals.Messages.Skip(shown));

            // An account that the region does not know gives the service's own message.
            Saas((saas, grid) => { }, new[] { "nobody", "nothing" });
            Assert.Equal("The account ID or service key is not known in this region.", _modals.Messages.Last());
        }
    }
}
