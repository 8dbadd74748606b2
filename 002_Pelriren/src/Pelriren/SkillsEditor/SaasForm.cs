/*
 * Lets a user list, open, save and delete skills lists held in a remote parsing web service, using
 * the account ID and service key typed into two text boxes and kept between runs through Settings.
 * Every service request goes through GetService, which reuses one static proxy and points it at
 * the US or EU URL according to _useUSServices. When a request returns an AuthenticationError
 * sub-code, it is repeated once against the other cluster via ChangeCluster, and the flag is
 * flipped back if that retry fails too. Opening writes the two returned contents to a taxonomies
 * file and a skills file under the data folder and has the open MainForm load them. Saving goes
 * the other way: MainForm writes those files and their contents are uploaded. The grid is bound to
 * _dataList, which GetServiceData refreshes and the column-header handler re-sorts.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Pelriren.SkillsEditor.ParsingService;
using Services = Pelriren.SkillsEditor.ParsingService.Services;

namespace Pelriren.SkillsEditor
{
	/// <summary>
	/// Closing the form stores the credentials, and loading restores them, so a returning user sees
	/// the list without retyping.
	/// </summary>
	public class SaasForm : System.Windows.Forms.Form
	{
		//next we have private member fields
		private static Services _svcProxy;
		/// <summary>
		/// Starts false, so the first request goes to the EU URL; ChangeCluster toggles it and
		/// GetService reads it to pick the URL.
		/// </summary>
		private bool _useUSServices;
		/// <summary>
		/// Static, so every SaasForm instance shares one Settings object.
		/// </summary>
		private static readonly Settings Settings = new Settings();
		/// <summary>
		/// SetSkillsData compares the first four characters of the taxonomies file with this value
		/// to decide whether both files are uploaded as base64.
		/// </summary>
		private const string ExpectedDataHeader = "SDFX";
		/// <summary>
		/// Marks base64 content: SetSkillsData prepends it after encoding, and OpenAccount strips
		/// it before decoding.
		/// </summary>
		private const string Base64Prefix = "text/base64:";
		/// <summary>
		/// Used in every ListData request and in the name.type.culture keys; for example, list
		/// 'dev' in culture 'en' becomes 'dev.Skills.en'.
		/// </summary>
		private const string Datatype = "Skills";
		/// <summary>
		/// Set by a right-click on a row and read by the context-menu Open and Delete items instead
		/// of the grid's current cell.
		/// </summary>
		private string _selectedAccountName;
		private string _selectedAccountCulture;
		/// <summary>
		/// Full paths built by SetFilenames; OpenAccount writes downloads to them, and
		/// SetSkillsData has MainForm save to them.
		/// </summary>
		private string _taxonomiesFile;
		private string _skillsFile;
		/// <summary>
		/// Kept in name order; each header sort binds a new ordered array and leaves this one
		/// unchanged.
		/// </summary>
		private ParsingService.Data[] _dataList;
		/// <summary>
		/// The setting holds two semicolon-separated URLs, US first and EU second; without the
		/// setting the built-in URLs are used.
		/// </summary>
		private readonly string _urlUs = ConfigurationManager.AppSettings["ParsingService.Urls"] != null
			? ConfigurationManager.AppSettings["ParsingService.Urls"].Split(';')[0]
			: "https://us.textapi.example/ParsingService.asmx";
		private readonly string _urlEu = ConfigurationManager.AppSettings["ParsingService.Urls"] != null
			? ConfigurationManager.AppSettings["ParsingService.Urls"].Split(';')[1]
			: "https://eu.textapi.example/ParsingService.asmx";
		/// <summary>
		/// A folder name that SetFilenames combines with Application.StartupPath.
		/// </summary>
		private readonly string _dataDir = ConfigurationManager.AppSettings["DefaultDataDirectory"] ?? "Pelriren.SkillsEditor.Data";
		/// <summary>
		/// One flag shared by every sortable column.
		/// </summary>
		private bool _sortAscending = true;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.DataGridView dgvAccountSettings;
		private System.Windows.Forms.TextBox txtServiceKey;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtAccountId;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button BtnListData;
		private System.Windows.Forms.Button btnOpen;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnSaveAs;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnClose;

		public SaasForm()
		{
			InitializeComponent();
		}

		//at last we have private void methods
		private void SaasDialogForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Runs on every close, including the Close calls after an open or a successful save.
			SaveSettings();
		}

		private void SaveSettings()
		{
			// Only the account ID and service key are recorded before Save.
			Settings.SaveControl(txtAccountId);
			Settings.SaveControl(txtServiceKey);
			Settings.Save();
		}


		private void SaasDialogForm_Load(object sender, EventArgs e)
		{
			// Restores saved control values first so the check below sees any remembered
			// credentials.
			Settings.LoadControl(this, true);
			// Listing is skipped silently when either credential is empty, whereas the Refresh
			// button warns through HasValidCredentials.
			if ((txtAccountId.Text != String.Empty) && (txtServiceKey.Text != String.Empty))
			{
				GetServiceData();
				// Clears the selection after binding so Open, Save and Delete stay disabled until
				// a row is clicked.
				UnSelectFormRow();
			}
		}

		private void UnSelectFormRow()
		{
			// Deselects every row and disables the buttons that act on a row; called after the
			// first load and after a delete.
			for (int i = 0; i < dgvAccountSettings.Rows.Count; i++)
			{
				dgvAccountSettings.Rows[i].Selected = false;
			}
			btnDelete.Enabled = false;
			btnOpen.Enabled = false;
			btnSave.Enabled = false;
		}


		private void BtnListData_Click(object sender, EventArgs e)
		{
			if (HasValidCredentials())
			{
				GetServiceData();
			}
		}

		private void dgvAccountSettings_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// RowIndex -1 is the header row, so double-clicks there are ignored.
			if (e.RowIndex != -1)
			{
				// Cell 1 holds the name and cell 3 the culture, the same columns the header sort
				// orders by Name and Culture.
				string dataName = dgvAccountSettings.Rows[e.RowIndex].Cells[1].Value.ToString();
				string culture = dgvAccountSettings.Rows[e.RowIndex].Cells[3].Value.ToString();

				OpenAccount(dataName, culture);
			}
		}

		private void MiDelete_MouseDown(object sender, EventArgs e)
		{
			if (HasValidCredentials())
			{
				DialogResult result = MessageBox.Show("Are you sure you want to delete the list '" + _selectedAccountName + "' for culture '" + _selectedAccountCulture + "' from your SaaS account?", "Pelriren Skills Editor", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
					DeleteData(_selectedAccountName, _selectedAccountCulture);
				// Hides the menu whether the user answered Yes or No.
				dgvAccountSettings.ContextMenuStrip.Visible = false;
			}
		}

		private void MiOpen_MouseDown(object sender, EventArgs e)
		{
			// Unlike the Delete item, no credential check runs here; OpenAccount sends whatever
			// the text boxes hold.
			OpenAccount(_selectedAccountName, _selectedAccountCulture);
			dgvAccountSettings.ContextMenuStrip.Visible = false;
		}

		/// <summary>
		/// A new menu is built on each right-click on a row, and the one it replaces is disposed.
		/// The row's name and culture are stored for the Open and Delete items.
		/// </summary>
		private void dgvAccountSettings_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && e.RowIndex != -1)
			{
				ContextMenuStrip cms = new ContextMenuStrip();
				ToolStripMenuItem miOpen = new ToolStripMenuItem("Open");
				ToolStripMenuItem miDelete = new ToolStripMenuItem("Delete");
				miDelete.MouseDown += MiDelete_MouseDown;
				miOpen.MouseDown += MiOpen_MouseDown;
				cms.Items.AddRange(new ToolStripItem[] { miOpen, miDelete });
				dgvAccountSettings.ContextMenuStrip?.Dispose();
				dgvAccountSettings.ContextMenuStrip = cms;
				_selectedAccountName = dgvAccountSettings.Rows[e.RowIndex].Cells[1].Value.ToString();
				_selectedAccountCulture = dgvAccountSettings.Rows[e.RowIndex].Cells[3].Value.ToString();
				// Clears all rows and then selects the clicked one, so the highlighted row matches
				// the stored name and culture.
				for (int i = 0; i < dgvAccountSettings.Rows.Count; i++)
				{
					dgvAccountSettings.Rows[i].Selected = false;
				}
				dgvAccountSettings.Rows[e.RowIndex].Selected = true;
			}
		}

		private void btnOpen_Click(object sender, EventArgs e)
		{
			if (HasValidCredentials())
			{
				// Reads the row of the grid's current cell; this button is enabled only after a
				// cell click.
				string dataName = dgvAccountSettings.Rows[dgvAccountSettings.CurrentCell.RowIndex].Cells[1].Value.ToString();
				string culture = dgvAccountSettings.Rows[dgvAccountSettings.CurrentCell.RowIndex].Cells[3].Value.ToString();

				OpenAccount(dataName, culture);
			}
		}

		private void dgvAccountSettings_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// Enables the row buttons that UnSelectFormRow and GetServiceData disable.
			btnOpen.Enabled = true;
			btnDelete.Enabled = true;
			btnSave.Enabled = true;
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			if (HasValidCredentials())
			{
				string dataName = dgvAccountSettings.Rows[dgvAccountSettings.CurrentCell.RowIndex].Cells[1].Value.ToString();
				string culture = dgvAccountSettings.Rows[dgvAccountSettings.CurrentCell.RowIndex].Cells[3].Value.ToString();

				// Save replaces the selected list, so passing true skips the duplicate prompt and
				// prefers MainForm's current file names.
				SetSkillsData(dataName, culture, true);
			}
		}

		private void btnSaveAs_Click(object sender, EventArgs e)
		{
			var saveForm = new SaveForm()
			{
				StartPosition = FormStartPosition.CenterParent
			};
			// Shown modally; this form does nothing further after it closes.
			saveForm.ShowDialog();
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			if (HasValidCredentials())
			{
				string dataName = dgvAccountSettings.Rows[dgvAccountSettings.CurrentCell.RowIndex].Cells[1].Value.ToString();
				string culture = dgvAccountSettings.Rows[dgvAccountSettings.CurrentCell.RowIndex].Cells[3].Value.ToString();

				// Nothing is deleted unless the user answers Yes.
				DialogResult result = MessageBox.Show("Are you sure you want to delete the list '" + dataName + "' for culture '" + culture + "' from your SaaS account?", "Pelriren Skills Editor", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
					DeleteData(dataName, culture);
			}
		}

		private void BtnClose_Click(object sender, EventArgs e)
		{
			// Close raises FormClosing, which saves the credentials.
			Close();
		}

		/// <summary>
		/// Only Name (1), Culture (3) and Timestamp (4) sort; one _sortAscending flag is shared, so a
		/// click on a different column continues the alternation rather than starting ascending.
		/// </summary>
		private void dgvAccountSettings_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// Columns 0 and 2 are hidden by PrepareDataGrid; a click on any other column than 1, 3
			// or 4 leaves the data source as it is.
			switch (e.ColumnIndex)
			{
				case 1:
					if (_sortAscending)
					{
						// Each branch binds a new ordered array built from the name-sorted
						// _dataList, so the result does not depend on earlier sorts.
						dgvAccountSettings.DataSource = _dataList.OrderBy(c => c.Name).ToArray();
						_sortAscending = false;
					}
					else
					{
						dgvAccountSettings.DataSource = _dataList.OrderByDescending(c => c.Name).ToArray();
						_sortAscending = true;
					}
					break;
				case 3:
					if (_sortAscending)
					{
						dgvAccountSettings.DataSource = _dataList.OrderBy(c => c.Culture).ToArray();
						_sortAscending = false;
					}
					else
					{
						dgvAccountSettings.DataSource = _dataList.OrderByDescending(c => c.Culture).ToArray();
						_sortAscending = true;
					}
					break;
				case 4:
					if (_sortAscending)
					{
						// Parsing restores date order; compared as text, a value starting '10/'
						// would sort before one starting '9/'.
						dgvAccountSettings.DataSource = _dataList.OrderBy(c => DateTime.Parse(c.Timestamp)).ToArray();
						_sortAscending = false;
					}
					else
					{
						dgvAccountSettings.DataSource = _dataList.OrderByDescending(c => DateTime.Parse(c.Timestamp)).ToArray();
						_sortAscending = true;
					}
					break;
				default:
					return;
			}
		}

		//here are our public methods

		public bool HasValidCredentials()
		{
			// Checks the account ID first and warns only about the first empty field;
			// whitespace-only values pass.
			if (String.IsNullOrEmpty(txtAccountId.Text))
			{
				MessageBox.Show("Please enter your Account ID.", "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			if (String.IsNullOrEmpty(txtServiceKey.Text))
			{
				MessageBox.Show("Please enter your Service Key.", "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			else
				return true;
		}

		/// <summary>
		/// Uploads MainForm's current data as list name for culture. With overwrite false, an
		/// existing list with the same name, culture and type needs confirmation first. On success
		/// MainForm reloads the saved files, the credentials are stored and the form closes; on any
		/// failure a message is shown and the form stays open.
		/// </summary>
		public void SetSkillsData(string name, string culture, bool overwrite)
		{
			try
			{
				// Starts as overwrite and becomes true when the user agrees to replace a list; it
				// only decides whether the propagation note is added to the success message.
				bool ow = overwrite;
				Cursor = Cursors.WaitCursor;

				//check if SaasForm has been launched from mainform(application hasn't been closed) (there has to be an instance of mainform)
				var parent = Application.OpenForms["MainForm"] as MainForm;
				// Without an open MainForm there is no data to upload, so the form closes.
				if (parent == null)
				{
					MessageBox.Show("Please re-launch the Skills Editor app.", "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
					Close();
					return;
				}

				// in case they logged into a different cluster retrying once if AuthenticationFailed is returned
				bool retried = false;
				Services svc;
				ListDataResult listResult;
				// Makes at most two ListData calls, the second only after an AuthenticationError
				// and against the other cluster. For example, with the flag false an EU failure
				// leads to a US retry, and on success the flag stays true. svc is reused for
				// SetData below.
				while (true)
				{
					svc = GetService();
					listResult = svc.ListData(Datatype, txtAccountId.Text, txtServiceKey.Text);
					if (!listResult.SubCode.Equals("AuthenticationError", StringComparison.OrdinalIgnoreCase) || retried) break;
					ChangeCluster();
					retried = true;
				}
				if (listResult.SubCode.Equals("AuthenticationError", StringComparison.OrdinalIgnoreCase) && retried)
				{
					ChangeCluster(); // switch back because it'll be saved in settings
				}

				// NoDataFound passes, since an account with no lists can still receive a new one.
				if ((!listResult.Code.Equals("Success", StringComparison.OrdinalIgnoreCase) && !listResult.Code.Equals("NoDataFound", StringComparison.OrdinalIgnoreCase)))
				{
					MessageBox.Show(listResult.Message, "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// The duplicate check runs only for new lists and compares name, culture and type
				// case-insensitively.
				if (listResult.DataList != null && listResult.DataList.Length > 0 && !overwrite)
				{
					foreach (var item in listResult.DataList)
					{
						if (item.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && item.Culture.Equals(culture, StringComparison.OrdinalIgnoreCase) && item.Type.Equals(Datatype, StringComparison.OrdinalIgnoreCase))
						{
							DialogResult result = MessageBox.Show("The Name '" + name + "' for Language '" + culture + "' already exists. Do you want to overwrite the skills?", "Pelriren Skills Editor", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
							// Cancel returns before any file is written or anything is sent.
							if (result == DialogResult.Cancel)
							{
								return;
							}
							//to use set we must overwrite
							ow = true;
						}
					}
				}
				// these file names are only used to remember the file name that was last selected for importing or exporting skills
				//also ensuring one of the sdf files is loaded
				string taxonomiesFileName = $"{name}-taxonomies.{culture}.sdf";
				string skillsFileName = $"{name}-skills.{culture}.sdf";
				// For an overwrite, file names MainForm already has take precedence; otherwise
				// name 'dev' and culture 'en' give 'dev-taxonomies.en.sdf' and
				// 'dev-skills.en.sdf'.
				if (overwrite)
				{
					if (!String.IsNullOrEmpty(parent.TaxonomiesFileName))
						taxonomiesFileName = parent.TaxonomiesFileName;
					if (!String.IsNullOrEmpty(parent.SkillsFileName))
						skillsFileName = parent.SkillsFileName;
				}
				SetFilenames(taxonomiesFileName, skillsFileName);

				// Must run before the reads below, which open MainForm's TaxonomiesFileName and
				// SkillsFileName properties.
				parent.SaveTo(_taxonomiesFile, _skillsFile, MainForm.SaveFormat.PelrirenDataFormat);

				//get current encoding of sdf(if text/utf8(we know format is text/bas64 already) we know the data in MainForm needs to be B64 encoded)
				bool hasEncoding;
				// Only the taxonomies file is checked; the skills file is sent in the same form. A
				// file shorter than four characters makes Read return -1, whose char cast cannot
				// match.
				using (var fileText = new StreamReader(parent.TaxonomiesFileName))
				{
					string header = "";
					for (int i = 0; i < ExpectedDataHeader.Length; i++)
					{
						char chara = (char)(fileText.Read());
						header += chara.ToString();
					}
					hasEncoding = (header == ExpectedDataHeader);
				}
				string fileData1;
				string fileData2;
				// On a match, each file's raw bytes go out as Base64Prefix plus base64; otherwise
				// each file's text is sent as read.
				if (hasEncoding)
				{
					byte[] byteData1 = File.ReadAllBytes(parent.TaxonomiesFileName);
					byte[] byteData2 = File.ReadAllBytes(parent.SkillsFileName);

					fileData1 = Base64Prefix + Convert.ToBase64String(byteData1);
					fileData2 = Base64Prefix + Convert.ToBase64String(byteData2);
				}
				else
				{
					fileData1 = File.ReadAllText(parent.TaxonomiesFileName);
					fileData2 = File.ReadAllText(parent.SkillsFileName);
				}

				// Index 0 is taxonomies and index 1 is skills, the order OpenAccount reads back.
				var contents = new string[] { fileData1, fileData2 };
				var setRequest = new SetDataRequest()
				{
					Culture = culture,
					Name = name,
					Type = Datatype,
					Content = contents
				};
				//call set method
				var setResult = svc.SetData(setRequest, txtAccountId.Text, txtServiceKey.Text);
				if (setResult.Code.Equals("Success", StringComparison.OrdinalIgnoreCase))
				{
					string msg = "Skills data successfully posted to the Pelriren SaaS system in the " + (_useUSServices ? "US" : "EU") + ".";
					if (ow)//only display this message if they are overwriting
						msg += " It may take up to 24 hours for your change to persist across all servers. However, you can create a new skills list to begin using the list immediately.";
					MessageBox.Show(msg, "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Information);
					//reference this from previously opened instance and import from set files
					parent.GetDataFromFiles(_taxonomiesFile, _skillsFile);
					SaveSettings();
					Close();
				}
				else
				{
					MessageBox.Show(setResult.Message, "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception ex)
			{
				// The full exception text is shown here, not only its message as in the other
				// handlers.
				MessageBox.Show("Error setting skills data." + ex, "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Restores the cursor on every path, including the early returns inside try.
				Cursor = Cursors.Default;
			}
		}

		//here are our private methods

		private void OpenAccount(string name, string culture)
		{
			// Downloads list name for culture into the two data files and has MainForm load them.
			// The form closes after the content is handled or an exception is caught; a
			// non-success code returns before Close, so the form stays open.
			Cursor = Cursors.WaitCursor;
			try
			{
				string taxonomiesFileName = $"{name}-taxonomies.{culture}.sdf";
				string skillsFileName = $"{name}-skills.{culture}.sdf";
				SetFilenames(taxonomiesFileName, skillsFileName);

				// in case they logged into a different cluster retrying once if AuthenticationFailed is returned
				bool retried = false;
				GetDataResult result;
				while (true)
				{
					// Uses the same single retry on the other cluster as the listing call.
					result = GetService().GetData($"{name}.{Datatype}.{culture}", txtAccountId.Text, txtServiceKey.Text);
					if (!result.SubCode.Equals("AuthenticationError", StringComparison.OrdinalIgnoreCase) || retried) break;
					ChangeCluster();
					retried = true;
				}
				if (result.SubCode.Equals("AuthenticationError", StringComparison.OrdinalIgnoreCase) && retried)
				{
					ChangeCluster(); // switch back because it'll be saved in settings
				}

				// The code is compared case-sensitively here, and NoDataFound counts as a failure.
				if (result.Code != "Success")
				{
					MessageBox.Show(result.Message, "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// An empty Content array writes nothing, but MainForm is still asked to load from
				// these paths.
				if (result.Content.Length > 0)
				{
					string content1 = result.Content[0];
					string content2 = result.Content[1];

					// Base64 decoding applies only when both contents carry the prefix; otherwise
					// both are treated as text.
					if (content1.StartsWith(Base64Prefix, StringComparison.OrdinalIgnoreCase) && content2.StartsWith(Base64Prefix, StringComparison.OrdinalIgnoreCase))
					{
						string base64 = content1.Remove(0, Base64Prefix.Length);
						File.WriteAllBytes(_taxonomiesFile, Convert.FromBase64String(base64));
						base64 = content2.Remove(0, Base64Prefix.Length);
						File.WriteAllBytes(_skillsFile, Convert.FromBase64String(base64));
					}
					else
					{
						// Text is split on LF and written line by line with empty lines dropped,
						// so blank lines are lost and each line ends with the StreamWriter's
						// newline.
						var file1 = content1.Split(new[] { "\n" }, StringSplitOptions.None);
						var file2 = content2.Split(new[] { "\n" }, StringSplitOptions.None);
						// Each StreamWriter replaces any existing file at its path.
						using (var sw1 = new StreamWriter(_taxonomiesFile))
						{
							using (var sw2 = new StreamWriter(_skillsFile))
							{
								foreach (var item in file1)
								{
									if (!String.IsNullOrEmpty(item))
										sw1.WriteLine(item);
								}
								foreach (var item in file2)
								{
									if (!String.IsNullOrEmpty(item))
										sw2.WriteLine(item);
								}
							}
						}
					}
				}

				var parent = Application.OpenForms["MainForm"] as MainForm;
				// Without an open MainForm the files are still written, but nothing is loaded.
				parent?.GetDataFromFiles(_taxonomiesFile, _skillsFile);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error getting skills data: " + ex.Message, "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
			Close();
		}

		/// <summary>
		/// The folder and the stored paths are both under Application.StartupPath.
		/// </summary>
		private void SetFilenames(string taxonomiesFileName, string skillsFileName)
		{
			// Existing files are kept, and both stored paths are replaced on every call.
			var folder = Path.Combine(Application.StartupPath, _dataDir);
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
			_taxonomiesFile = Path.Combine(folder, taxonomiesFileName);
			_skillsFile = Path.Combine(folder, skillsFileName);
		}

		/// <summary>
		/// Fetches the account's Skills lists and binds them to the grid, with the same single
		/// retry on the other cluster. A missing or empty list clears the grid and disables the row
		/// buttons; otherwise the list is sorted, its timestamps are rewritten and PrepareDataGrid
		/// lays out the columns.
		/// </summary>
		private void GetServiceData()
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				// in case they logged into a different cluster retrying once if AuthenticationFailed is returned
				bool retried = false;
				ListDataResult result;
				while (true)
				{
					result = GetService().ListData(Datatype, txtAccountId.Text, txtServiceKey.Text);
					if (!result.SubCode.Equals("AuthenticationError", StringComparison.OrdinalIgnoreCase) || retried) break;
					ChangeCluster();
					retried = true;
				}
				if (result.SubCode.Equals("AuthenticationError", StringComparison.OrdinalIgnoreCase) && retried)
				{
					ChangeCluster(); // switch back because it'll be saved in settings
				}

				if (!result.Code.Equals("Success", StringComparison.OrdinalIgnoreCase) && !result.Code.Equals("NoDataFound", StringComparison.OrdinalIgnoreCase))
				{
					MessageBox.Show(result.Message, "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				if (result.DataList == null || result.DataList.Length == 0)
				{
					btnSave.Enabled = false;
					btnOpen.Enabled = false;
					btnDelete.Enabled = false;
					// An empty array rather than null leaves later code an array to order.
					_dataList = new ParsingService.Data[0];
					dgvAccountSettings.DataSource = null;
				}
				else
				{
					// The list is kept sorted by name, so the first click on a column header, with
					// _sortAscending starting true, gives ascending order.
					_dataList = result.DataList.OrderBy(c => c.Name).ToArray();

					foreach (var item in _dataList)
					{
						// Timestamp is replaced in place by a local short date and time string, which
						// sorting on column 4 parses back into a date.
						var asLocalTime = DateTime.Parse(item.Timestamp).ToLocalTime();
						item.Timestamp = asLocalTime.ToShortDateString() + " " + asLocalTime.ToShortTimeString();
					}
					dgvAccountSettings.DataSource = _dataList;
					PrepareDataGrid();
				}

			}
			catch (Exception ex)
			{
				MessageBox.Show("Error getting account settings: " + ex.Message, "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Deletes list name for culture, then reloads the grid. A failure code shows the service
		/// message and leaves the grid as it was.
		/// </summary>
		private void DeleteData(string name, string culture)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				// in case they logged into a different cluster retrying once if AuthenticationFailed is returned
				bool retried = false;
				DeleteDataResult deleteResult;
				while (true)
				{
					// The key has the same name.Skills.culture shape that OpenAccount requests.
					deleteResult = GetService().DeleteData($"{name}.{Datatype}.{culture}", txtAccountId.Text, txtServiceKey.Text);
					if (!deleteResult.SubCode.Equals("AuthenticationError", StringComparison.OrdinalIgnoreCase) || retried) break;
					ChangeCluster();
					retried = true;
				}
				if (deleteResult.SubCode.Equals("AuthenticationError", StringComparison.OrdinalIgnoreCase) && retried)
				{
					ChangeCluster(); // switch back because it'll be saved in settings
				}

				if (deleteResult.Code.Equals("Success", StringComparison.OrdinalIgnoreCase))
				{
					MessageBox.Show("Skills data successfully deleted.", "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					MessageBox.Show(deleteResult.Message, "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// Refresh the data after deleting
				GetServiceData();
				// GetServiceData deselects rows but leaves the buttons enabled, so this disables
				// them again.
				UnSelectFormRow();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error getting account settings: " + ex.Message, "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Column indices follow the bound Data properties; 1, 3 and 4 are the name, culture and
		/// timestamp columns the header handler sorts, and the timestamp column fills the remaining
		/// width.
		/// </summary>
		private void PrepareDataGrid()
		{
			dgvAccountSettings.Columns[0].Visible = false;
			dgvAccountSettings.Columns[2].Visible = false;
			//set and sort dgvAccountSettings columns
			dgvAccountSettings.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
			dgvAccountSettings.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
			dgvAccountSettings.Columns[4].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgvAccountSettings.Columns[1].SortMode = DataGridViewColumnSortMode.Automatic;
			dgvAccountSettings.Columns[3].SortMode = DataGridViewColumnSortMode.Automatic;
			dgvAccountSettings.Columns[4].SortMode = DataGridViewColumnSortMode.Automatic;
			for (int i = 0; i < dgvAccountSettings.Rows.Count; i++)
			{
				dgvAccountSettings.Rows[i].Selected = false;
			}
		}

		/// <summary>
		/// Creates the shared proxy once, then sets its URL on every call, so a ChangeCluster since
		/// the last call takes effect.
		/// </summary>
		private Services GetService()
		{
			if (_svcProxy == null)
			{
				// Turns off Expect: 100-continue for all ServicePointManager connections in the
				// process, so request bodies are sent without waiting for an interim reply.
				ServicePointManager.Expect100Continue = false; //Fix for IIS Header Error
				_svcProxy = new Services
				{
					EnableDecompression = true
				}; // web-service proxy
			}
			_svcProxy.Url = _useUSServices ? _urlUs : _urlEu;
			return _svcProxy;
		}

		private void ChangeCluster()
		{
			// Only flips the flag; the proxy URL changes at the next GetService call.
			_useUSServices = !_useUSServices;
		}

		//Dispose function
		protected override void Dispose(bool disposing)
		{
			// components holds designer-created components; the controls in Controls are disposed
			// by base.Dispose.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		//This function contained Windows Form Designer-generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaasForm));
			this.dgvAccountSettings = new System.Windows.Forms.DataGridView();
			this.txtServiceKey = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtAccountId = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.BtnListData = new System.Windows.Forms.Button();
			this.btnOpen = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnSaveAs = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dgvAccountSettings)).BeginInit();
			this.SuspendLayout();
			// 
			// dgvAccountSettings
			// 
			this.dgvAccountSettings.AllowUserToAddRows = false;
			this.dgvAccountSettings.AllowUserToDeleteRows = false;
			this.dgvAccountSettings.AllowUserToOrderColumns = true;
			this.dgvAccountSettings.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgvAccountSettings.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
			this.dgvAccountSettings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvAccountSettings.Location = new System.Drawing.Point(11, 106);
			this.dgvAccountSettings.MultiSelect = false;
			this.dgvAccountSettings.Name = "dgvAccountSettings";
			this.dgvAccountSettings.ReadOnly = true;
			this.dgvAccountSettings.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvAccountSettings.Size = new System.Drawing.Size(580, 251);
			this.dgvAccountSettings.TabIndex = 3;
			this.dgvAccountSettings.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvAccountSettings_CellClick);
			this.dgvAccountSettings.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvAccountSettings_CellDoubleClick);
			this.dgvAccountSettings.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvAccountSettings_CellMouseDown);
			this.dgvAccountSettings.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvAccountSettings_ColumnHeaderMouseClick);
			// 
			// txtServiceKey
			// 
			this.txtServiceKey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtServiceKey.Location = new System.Drawing.Point(80, 56);
			this.txtServiceKey.Name = "txtServiceKey";
			this.txtServiceKey.PasswordChar = '*';
			this.txtServiceKey.Size = new System.Drawing.Size(511, 20);
			this.txtServiceKey.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 59);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 13);
			this.label3.TabIndex = 19;
			this.label3.Text = "Service Key";
			// 
			// txtAccountId
			// 
			this.txtAccountId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtAccountId.Location = new System.Drawing.Point(80, 30);
			this.txtAccountId.Name = "txtAccountId";
			this.txtAccountId.Size = new System.Drawing.Size(511, 20);
			this.txtAccountId.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 33);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(61, 13);
			this.label2.TabIndex = 16;
			this.label2.Text = "Account ID";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 87);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(238, 13);
			this.label1.TabIndex = 26;
			this.label1.Text = "Existing Skills Lists (select a row for more actions)";
			// 
			// label4
			// 
			this.label4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label4.Location = new System.Drawing.Point(12, 9);
			this.label4.Name = "label6";
			this.label4.Size = new System.Drawing.Size(579, 18);
			this.label4.TabIndex = 28;
			this.label4.Text = "Enter your Software as a Service Account ID and Service Key below:";
			// 
			// BtnListData
			// 
			this.BtnListData.Location = new System.Drawing.Point(522, 82);
			this.BtnListData.Name = "btnListData";
			this.BtnListData.Size = new System.Drawing.Size(69, 23);
			this.BtnListData.TabIndex = 2;
			this.BtnListData.Text = "Refresh";
			this.BtnListData.UseVisualStyleBackColor = true;
			this.BtnListData.Click += new System.EventHandler(this.BtnListData_Click);
			// 
			// btnOpen
			// 
			this.btnOpen.Enabled = false;
			this.btnOpen.Location = new System.Drawing.Point(9, 363);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(69, 30);
			this.btnOpen.TabIndex = 29;
			this.btnOpen.Text = "Open";
			this.btnOpen.UseVisualStyleBackColor = true;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// btnSave
			// 
			this.btnSave.Enabled = false;
			this.btnSave.Location = new System.Drawing.Point(80, 363);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(69, 30);
			this.btnSave.TabIndex = 30;
			this.btnSave.Text = "Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnSaveAs
			// 
			this.btnSaveAs.Location = new System.Drawing.Point(151, 363);
			this.btnSaveAs.Name = "btnSaveAs";
			this.btnSaveAs.Size = new System.Drawing.Size(69, 30);
			this.btnSaveAs.TabIndex = 31;
			this.btnSaveAs.Text = "Save As...";
			this.btnSaveAs.UseVisualStyleBackColor = true;
			this.btnSaveAs.Click += new System.EventHandler(this.btnSaveAs_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Enabled = false;
			this.btnDelete.Location = new System.Drawing.Point(222, 363);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(69, 30);
			this.btnDelete.TabIndex = 32;
			this.btnDelete.Text = "Delete";
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(522, 363);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(69, 30);
			this.btnClose.TabIndex = 33;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.BtnClose_Click);
			// 
			// SaasForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(601, 397);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnSaveAs);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnOpen);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.BtnListData);
			this.Controls.Add(this.dgvAccountSettings);
			this.Controls.Add(this.txtServiceKey);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtAccountId);
			this.Controls.Add(this.label2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SaasForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Pelriren Skills Editor - SaaS Skills Data";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SaasDialogForm_FormClosing);
			this.Load += new System.EventHandler(this.SaasDialogForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.dgvAccountSettings)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
