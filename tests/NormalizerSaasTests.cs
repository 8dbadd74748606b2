/*
 * Drives the Normalizer Editor's SaaS dialog against a server from the StandIn collection fixture,
 * and checks what the dialog lists, opens, saves and deletes. Each test can seed lists straight
 * through the Services client. The constructor moves the working directory to the program's
 * folder, removes any data folder and shows a fresh MainForm, so every test starts as a first run.
 * Lists travel to and from the service as zip archives that hold one named file, built by Zip and
 * read by Unzip, so a test can compare stored text directly. Saas opens the dialog with the shared
 * account unless another is passed, and the given lambda runs against the dialog and its list
 * grid.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Pelriren.Normalizer.Editor;
using Pelriren.Normalizer.Editor.ParsingService;
using Xunit;

namespace Pelriren.Tests
{
    /// <summary>
    /// The Normalizer Editor's SaaS jobs, through its SaasForm, against the stand-in service.
    /// </summary>
    [Collection("StandIn")]
    public class NormalizerSaasTests : IDisposable
    {
        /// <summary>
        /// Injected by xUnit from the "StandIn" collection fixture, which is shared by every test
        /// class in that collection.
        /// </summary>
        private readonly StandIn _standIn;
        private readonly Modals _modals = new Modals();
        /// <summary>
        /// Element 0 is the account ID and element 1 the service key, the order that SetData,
        /// GetData, DeleteData and ListData all take.
        /// </summary>
        private readonly string[] _account;
        private MainForm _form;

        public NormalizerSaasTests(StandIn standIn)
        {
            _standIn = standIn;
            _account = standIn.Account("eu");
            // The SaaS folder sits in the program's folder; a new user has no data folder yet.
            Directory.SetCurrentDirectory(Application.StartupPath);
            if (Directory.Exists("Pelriren.Normalizer.Editor.Data"))
            {
                // The recursive delete also removes the SaaS subfolder and any lists that an
                // earlier test extracted there.
                Directory.Delete("Pelriren.Normalizer.Editor.Data", true);
            }
            // The Yes is queued before MainForm is created, so it is already in place for any
            // prompt raised while the form starts.
            _modals.Answer(DialogResult.Yes);
            _form = new MainForm();
            _form.Show();
        }

        public void Dispose()
        {
            Ui.CloseAll(_modals);
        }

        /// <summary>
        /// Builds a new client for each call, pointed at the server URL for the given region; the
        /// last test relies on an account being known in one region only.
        /// </summary>
        private Services Service(string region = "eu") => new Services { Url = _standIn.Server.Url(region) };

        /// <summary>
        /// The bytes are read only after the inner using block has disposed the ZipArchive, because
        /// the archive writes its central directory on dispose; calling ToArray inside that block
        /// would return an incomplete zip.
        /// </summary>
        private static byte[] Zip(string fileName, string text)
        {
            using (var memory = new MemoryStream())
            {
                using (var archive = new ZipArchive(memory, ZipArchiveMode.Create))
                using (var writer = new StreamWriter(archive.CreateEntry(fileName).Open()))
                {
                    writer.Write(text);
                }
                return memory.ToArray();
            }
        }

        /// <summary>
        /// GetEntry returns null for a missing entry, so a stored zip whose inner file name differs
        /// makes the test fail here.
        /// </summary>
        private static string Unzip(byte[] zip, string fileName)
        {
            using (var archive = new ZipArchive(new MemoryStream(zip)))
            using (var reader = new StreamReader(archive.GetEntry(fileName).Open()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Uploads a list without going through the dialog and fails at once unless the reply code
        /// is Success. The server later addresses the list as Name.Normalizer.Culture, for example
        /// Degrees.Normalizer.fr in the GetData and DeleteData calls below.
        /// </summary>
        private void Seed(string name, string culture, string fileName, string text)
        {
            var request = new SetDataRequest { Name = name, Culture = culture, Type = "Normalizer", ContentBytes = Zip(fileName, text) };
            Assert.Equal("Success", Service().SetData(request, _account[0], _account[1]).Code);
        }

        /// <summary>
        /// Uses the shared credentials when account is null; the first test passes type: false on
        /// its second opening and then expects txtAccountId to hold the ID from the earlier
        /// opening.
        /// </summary>
        private void Saas(Action<Form, DataGridView> work, string[] account = null, bool type = true)
        {
            Ui.Saas(_modals, _form, work, account ?? _account, type);
        }

        /// <summary>
        /// Writes the text to a temp file and sets both the short name and the full path before
        /// loading; Save As later stores the grid inside the zip under this short name.
        /// </summary>
        private void Load(string fileName, string text)
        {
            var path = Path.Combine(Ui.TempFolder(), fileName);
            File.WriteAllText(path, text);
            _form.NormalizerFileName = fileName;
            _form.NormalizerFilePathAndName = path;
            _form.GetDataFromFile(path);
            _form.EnableControls();
        }

        /// <summary>
        /// Joins the first and second cell of each row with a tab and skips the new-row
        /// placeholder, so an empty grid gives an empty array.
        /// </summary>
        private string[] Terms()
        {
            return Ui.Find<DataGridView>(_form, "dgvNormalizationData").Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                .Select(r => r.Cells[0].Value + "\t" + r.Cells[1].Value).ToArray();
        }

        [Fact]
        public void SaasData_RestoresTheAccount_ListsItsLists_WarnsOnAnEmptyField_AndSortsByHeader()
        {
            // Two lists in different cultures; the dialog is expected to show them as
            // Name.culture, with Companies.de before Schools.en.
            Seed("Schools", "en", "SN.SCHOOL.ALL.txt", "Yale University\tYale\n");
            Seed("Companies", "de", "SN.COMPANY.ALL.txt", "Siemens AG\tSiemens\n");
            string[] listed = null;
            Saas((saas, grid) => listed = Ui.Lists(grid));
            Assert.Equal(new[] { "Companies.de", "Schools.en" }, listed);

            string restored = null;
            string[][] sorted = new string[3][];
            // The second opening checks that the account ID is remembered, then sorts twice on
            // column 1 and once on column 3; the assertions expect these two rows ascending, then
            // descending, then ascending again.
            Saas((saas, grid) =>
            {
                restored = Ui.Find<TextBox>(saas, "txtAccountId").Text;
                listed = Ui.Lists(grid);
                Ui.ClickHeader(grid, 1);
                sorted[0] = Ui.Lists(grid);
                Ui.ClickHeader(grid, 1);
                sorted[1] = Ui.Lists(grid);
                Ui.ClickHeader(grid, 3);
                sorted[2] = Ui.Lists(grid);
                // With the key emptied, List Data must show the missing-key warning, which is
                // checked as the last message.
                Ui.Find<TextBox>(saas, "txtServiceKey").Text = "";
                Ui.Find<Button>(saas, "btnListData").PerformClick();
            }, type: false);

            Assert.Equal(_account[0], restored);
            Assert.Equal(new[] { "Companies.de", "Schools.en" }, listed);
            Assert.Equal(new[] { "Companies.de", "Schools.en" }, sorted[0]);
            Assert.Equal(new[] { "Schools.en", "Companies.de" }, sorted[1]);
            Assert.Equal(new[] { "Companies.de", "Schools.en" }, sorted[2]);
            Assert.Equal("Please enter your Service Key.", _modals.Messages.Last());
        }

        [Fact]
        public void Open_ExtractsTheListsAndLoadsTheOneDoubleClicked_FromTheButtonTheRowAndTheRowMenu()
        {
            Seed("Companies", "en", "SN.COMPANY.ALL.txt", "Acme Corporation\tAcme\n");
            // Started from another folder, the program still keeps its files in its own.
            Directory.SetCurrentDirectory(Ui.TempFolder());
            var sources = new string[0];
            // Answer for the file-choice form that appears after Open: it records every row as
            // name:source and then double-clicks the first row to load it.
            Action<Form> pick = fileForm =>
            {
                var files = Ui.Find<DataGridView>(fileForm, "dgvFiles");
                sources = files.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + ":" + r.Cells[1].Value).ToArray();
                Ui.DoubleClickCell(files, 0, 0);
            };

            Saas((saas, grid) =>
            {
                Ui.Select(grid, 0);
                _modals.Answer(pick);
                Ui.Find<Button>(saas, "btnOpen").PerformClick();
            });
            // The uploaded file is expected first and marked Custom, with built-in files after it;
            // index 4 is expected to be the built-in degree list.
            Assert.Equal("SN.COMPANY.ALL.txt:Custom", sources[0]);
            Assert.Equal("SN.DEGREE.ALL.txt:Built-In", sources[4]);
            Assert.Equal(new[] { "Acme Corporation\tAcme" }, Terms());
            // Even with the working directory moved, the extracted file must sit under the
            // program's own data folder in SaaS/Name.culture.
            Assert.Equal(Path.Combine(Application.StartupPath, "Pelriren.Normalizer.Editor.Data", "SaaS", "Companies.en", "SN.COMPANY.ALL.txt"), _form.NormalizerFilePathAndName);

            // GetDataFromFile is called with an empty path before the row double-click, and the
            // same terms are then expected again.
            _form.GetDataFromFile("");
            Saas((saas, grid) =>
            {
                _modals.Answer(pick);
                Ui.DoubleClickCell(grid, 1, 0);
            });
            Assert.Equal(new[] { "Acme Corporation\tAcme" }, Terms());

            // Reseeding the same name and culture replaces the stored list. Opening from the row
            // menu must then show the new term, not the copy extracted earlier.
            Seed("Companies", "en", "SN.COMPANY.ALL.txt", "Globex Corporation\tGlobex\n");
            Saas((saas, grid) =>
            {
                _modals.Answer(pick);
                Ui.ContextMenuClick(grid, 0, "Open");
            });
            Assert.Equal(new[] { "Globex Corporation\tGlobex" }, Terms());
        }

        [Fact]
        public void SaveAs_UploadsUnderANewNameAndAsksBeforeOverwriting_AndSaveUploadsOverTheSelectedList()
        {
            // Loads a degree file so that there is data to upload; with no list selected, Save is
            // expected to be disabled.
            Load("SN.DEGREE.ALL.txt", "Bachelor of Arts\tBA\n");
            // Answer for the Save As form: it types the name Degrees, picks the fr language by its
            // text and clicks OK.
            Action<Form> saveAs = saveForm =>
            {
                Ui.Find<TextBox>(saveForm, "txtName").Text = "Degrees";
                var languages = Ui.Find<ComboBox>(saveForm, "cboLanguage");
                languages.SelectedItem = languages.Items.Cast<object>().First(l => l.ToString() == "fr");
                Ui.Find<Button>(saveForm, "btnOk").PerformClick();
            };

            Saas((saas, grid) =>
            {
                Assert.False(Ui.Find<Button>(saas, "btnSave").Enabled);
                _modals.Answer(saveAs);
                Ui.Find<Button>(saas, "btnSaveAs").PerformClick();
            });
            Assert.Equal("Normalization data successfully posted.", _modals.Messages.Last());
            var stored = Service().GetData("Degrees.Normalizer.fr", _account[0], _account[1]);
            // The stored archive holds the grid under the loaded file's name, with each line
            // ending in Environment.NewLine although the source used \n.
            Assert.Equal("Bachelor of Arts\tBA" + Environment.NewLine, Unzip(stored.ContentBytes, "SN.DEGREE.ALL.txt"));

            Saas((saas, grid) =>
            {
                // Saving under the same name and language again must ask before overwriting;
                // Cancel answers that question, so nothing new is uploaded.
                _modals.Answer(saveAs, DialogResult.Cancel);
                Ui.Find<Button>(saas, "btnSaveAs").PerformClick();
            });
            Assert.Equal("The Normalizer list Name 'Degrees' for Language 'fr' already exists. Do you want to overwrite the list?", _modals.Messages.Last());

            // After the second cell of row 0 is changed to B.A., Save on the selected row replaces
            // the stored list in place without asking for a name.
            Ui.EditCell(Ui.Find<DataGridView>(_form, "dgvNormalizationData"), 1, 0, "B.A.");
            Saas((saas, grid) =>
            {
                Ui.Select(grid, 0);
                Ui.Find<Button>(saas, "btnSave").PerformClick();
            });
            stored = Service().GetData("Degrees.Normalizer.fr", _account[0], _account[1]);
            Assert.Equal("Bachelor of Arts\tB.A." + Environment.NewLine, Unzip(stored.ContentBytes, "SN.DEGREE.ALL.txt"));
            Assert.Equal("Normalization data successfully posted.", _modals.Messages.Last());
        }

        [Fact]
        public void Delete_AsksRemovesAndRefreshes_AndOpeningAListThatIsGoneReportsNoData()
        {
            // Three lists under one culture give the delete steps a known order: Alpha, Beta,
            // Gamma.
            Seed("Alpha", "en", "SN.DEGREE.ALL.txt", "A\tB\n");
            Seed("Beta", "en", "SN.DEGREE.ALL.txt", "A\tB\n");
            Seed("Gamma", "en", "SN.DEGREE.ALL.txt", "A\tB\n");
            var left = new string[3][];
            Saas((saas, grid) =>
            {
                // The button and then the row menu each delete the top row after a Yes, and the
                // grid is read after each delete to check that it refreshed.
                Ui.Select(grid, 0);
                _modals.Answer(DialogResult.Yes);
                Ui.Find<Button>(saas, "btnDelete").PerformClick();
                left[0] = Ui.Lists(grid);

                _modals.Answer(DialogResult.Yes);
                Ui.ContextMenuClick(grid, 0, "Delete");
                left[1] = Ui.Lists(grid);

                // Gamma is removed outside the dialog, so the next Open targets a list the grid
                // still shows; a no-data message is expected.
                Assert.Equal("Success", Service().DeleteData("Gamma.Normalizer.en", _account[0], _account[1]).Code);
                Ui.Select(grid, 0);
                Ui.Find<Button>(saas, "btnOpen").PerformClick();
            });

            Assert.Contains("Are you sure you want to delete the list 'Alpha' for language 'en' from your SaaS account?", _modals.Messages);
            Assert.Equal(2, _modals.Messages.Count(m => m == "Normalization data successfully deleted."));
            Assert.Equal(new[] { "Beta.en", "Gamma.en" }, left[0]);
            Assert.Equal(new[] { "Gamma.en" }, left[1]);
            Assert.Equal("No data named 'Gamma.Normalizer.en' was found.", _modals.Messages.Last());
            // With all three lists gone, the service itself reports NoDataFound for the listing.
            Assert.Equal("NoDataFound", Service().ListData("Normalizer", _account[0], _account[1]).Code);

            Seed("Delta", "en", "SN.DEGREE.ALL.txt", "A\tB\n");
            // Deleting the only remaining list must leave the grid empty.
            Saas((saas, grid) =>
            {
                _modals.Answer(DialogResult.Yes);
                Ui.ContextMenuClick(grid, 0, "Delete");
                left[2] = Ui.Lists(grid);
            });
            Assert.Empty(left[2]);
        }

        [Fact]
        public void AnAccountOnlyNaKnowsIsServedAfterTheSwap_AndUnknownCredentialsShowTheServicesMessage()
        {
            // This account is seeded only in the na region, yet the dialog is opened the same way
            // as for the eu account and must still list Titles.en.
            var naAccount = _standIn.Account("na");
            Assert.Equal("Success", Service("na").SetData(new SetDataRequest { Name = "Titles", Culture = "en", Type = "Normalizer", ContentBytes = Zip("SN.POSITION_TITLE_SYNONYMS.ALL.txt", "Engineer\tEng\n") }, naAccount[0], naAccount[1]).Code);
            string[] listed = null;
            Saas((saas, grid) => listed = Ui.Lists(grid), naAccount);
            Assert.Equal(new[] { "Titles.en" }, listed);
            // The message count is taken here, so the next assertion looks only at what the
            // unknown credentials produce and requires exactly one message.
            var shown = _modals.Messages.Count;

            Saas((saas, grid) => { }, new[] { "nobody", "nothing" });
            Assert.Equal("The account ID or service key is not known in this region.", _modals.Messages.Skip(shown).Single());
        }
    }
}
