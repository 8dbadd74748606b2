/*
 * A WinForms dialog that lists, opens, uploads and deletes the account's Normalizer lists through
 * a shared web service client, using the Account ID and Service Key typed into the form. Every
 * service call goes through GetService and the same retry pattern: if the reply's SubCode is
 * AuthenticationError, SwapEndpoints flips isNAEndpoint and the call is repeated once. If that
 * retry also gets AuthenticationError, the flag is flipped back. PopulateAccountSettings fills
 * dataList, which both the grid and the column-header sort read. Open unzips downloaded lists into
 * a per-list folder for FileForm, and Save has mainForm write files there before posting the zip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Windows.Forms;

using Pelriren.Normalizer.Editor.ParsingService;

namespace Pelriren.Normalizer.Editor
{
	public partial class SaasForm : Form
	{
		#region Variables

		/// <summary>
		/// Static, so every instance of this form shares one client; GetService creates it on first
		/// use and rewrites its Url on each call.
		/// </summary>
		private static Services ParsingService = null;

		/// <summary>
		/// The first entry of the semicolon-separated ParsingService.Urls setting becomes this URL
		/// and the second becomes the EU URL below, so the setting needs at least two entries or
		/// building the form throws. If the setting is absent, the built-in URLs are used.
		/// </summary>
		readonly string NA_ProductionEndPoint = System.Configuration.ConfigurationManager.AppSettings[@"ParsingService.Urls"] != null ? System.Configuration.ConfigurationManager.AppSettings[@"ParsingService.Urls"].Split(';')[0] : @"https://services.docservice.example/ParsingService.asmx";
		readonly string EU_ProductionEndPoint = System.Configuration.ConfigurationManager.AppSettings[@"ParsingService.Urls"] != null ? System.Configuration.ConfigurationManager.AppSettings[@"ParsingService.Urls"].Split(';')[1] : @"https://eu-services.docservice.example/ParsingService.asmx";
		/// <summary>
		/// Root for local copies; each list gets a subfolder and a zip named Name.Culture, for
		/// example Cities.en-US and Cities.en-US.zip.
		/// </summary>
		internal readonly string normalizersFolder = Path.Combine(Application.StartupPath, @"Pelriren.Normalizer.Editor.Data", @"SaaS");

		private static readonly Settings settings = new Settings();
		/// <summary>
		/// Looked up by form name among open forms; Save and SetNormalizerData dereference it, so a
		/// MainForm must be open.
		/// </summary>
		private readonly MainForm mainForm = Application.OpenForms[@"MainForm"] as MainForm;
		/// <summary>
		/// Starts false, so the first request of a session goes to the EU URL.
		/// </summary>
		private bool isNAEndpoint;
		/// <summary>
		/// One flag shared by every sortable column: clicking Name sorts ascending, and a following
		/// click on Language sorts that column descending.
		/// </summary>
		private bool sortAscending = true;
		private const string normalizerChoice = @"Normalizer";
		private string normalizerName;
		private string normalizerCulture;

		/// <summary>
		/// The sorted, timestamp-rewritten array from the last successful list call; header sorting
		/// re-sorts this array rather than the grid rows.
		/// </summary>
		Data[] dataList;

		#endregion

		public SaasForm()
		{
			InitializeComponent();
		}

		private void SaasForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			SaveProfile();
		}

		/// <summary>
		/// Also called after a successful upload, before the form closes.
		/// </summary>
		private void SaveProfile()
		{
			settings.SaveControl(this.txtAccountId);
			settings.SaveControl(this.txtServiceKey);
			settings.Save();
		}

		private void OnLoad(object sender, EventArgs e)
		{
			settings.LoadControl(this, true);

			// The list is fetched automatically only when both boxes are non-empty after the saved
			// settings are applied; otherwise the grid stays empty until Refresh.
			if (this.txtAccountId.Text != string.Empty && this.txtServiceKey.Text != string.Empty)
			{
				PopulateAccountSettings();
				ClearSelection();
			}
		}

		/// <summary>
		/// Deselects every row and disables Open, Save and Delete until the next cell click enables
		/// them again.
		/// </summary>
		private void ClearSelection()
		{
			for (int i = 0; i < this.dgvAccountSettings.Rows.Count; i++)
			{
				this.dgvAccountSettings.Rows[i].Selected = false;
			}

			this.btnSave.Enabled = false;
			this.btnOpen.Enabled = false;
			this.btnDelete.Enabled = false;
		}

		private void btnListData_Click(object sender, EventArgs e)
		{
			if (HasValidCredentials())
			{
				PopulateAccountSettings();
			}
		}

		private void dgvAccountSettings_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// RowIndex is -1 for the header row, so double-clicking a header opens nothing. Cells
			// 1 and 3 are read as the list name and culture.
			if (e.RowIndex != -1)
			{
				string listName = this.dgvAccountSettings.Rows[e.RowIndex].Cells[1].Value.ToString();
				string cultureId = this.dgvAccountSettings.Rows[e.RowIndex].Cells[3].Value.ToString();

				OpenAccountData(listName, cultureId);
			}
		}

		void OnDeleteMenuClick(object sender, EventArgs e)
		{
			if (HasValidCredentials())
			{
				// Uses the name and culture captured by the last right-click on a row, not the
				// current cell.
				if (MessageBox.Show(@"Are you sure you want to delete the list '" + normalizerName + "' for language '" + normalizerCulture + "' from your SaaS account?", @"Pelriren Normalization Editor", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					DeleteAccountData(normalizerName, normalizerCulture);
				}

				this.dgvAccountSettings.ContextMenuStrip.Visible = false;
			}
		}

		void OnOpenMenuClick(object sender, EventArgs e)
		{
			OpenAccountData(normalizerName, normalizerCulture);
			this.dgvAccountSettings.ContextMenuStrip.Visible = false;
		}

		private void dgvAccountSettings_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			// The menu is rebuilt on every right-click on a row, and the one it replaces is disposed.
			// Open and Delete use normalizerName and normalizerCulture captured here rather than
			// the current cell.
			if (e.Button == MouseButtons.Right && e.RowIndex != -1)
			{
				// Create a new ContextMenuStrip control.
				ContextMenuStrip menu = new ContextMenuStrip();

				// Attach event handlers for the menu items
				ToolStripMenuItem openMenuItem = new ToolStripMenuItem(@"Open");
				ToolStripMenuItem deleteMenuItem = new ToolStripMenuItem(@"Delete");
				// The handlers are attached to MouseDown, so an action runs as soon as the mouse
				// button is pressed on the item.
				deleteMenuItem.MouseDown += OnDeleteMenuClick;
				openMenuItem.MouseDown += OnOpenMenuClick;

				menu.Items.AddRange(new ToolStripItem[] { openMenuItem, deleteMenuItem });
				// The previous right-click menu is disposed before the grid takes the new one.
				this.dgvAccountSettings.ContextMenuStrip?.Dispose();
				this.dgvAccountSettings.ContextMenuStrip = menu;

				normalizerName = this.dgvAccountSettings.Rows[e.RowIndex].Cells[1].Value.ToString();
				normalizerCulture = this.dgvAccountSettings.Rows[e.RowIndex].Cells[3].Value.ToString();

				//Clear the row selections
				for (int i = 0; i < this.dgvAccountSettings.Rows.Count; i++)
				{
					this.dgvAccountSettings.Rows[i].Selected = false;
				}

				this.dgvAccountSettings.Rows[e.RowIndex].Selected = true;
			}
		}

		private void btnOpen_Click(object sender, EventArgs e)
		{
			if (HasValidCredentials())
			{
				// Uses the row of CurrentCell, which is set by the last left click on a cell.
				string normalizerName = this.dgvAccountSettings.Rows[this.dgvAccountSettings.CurrentCell.RowIndex].Cells[1].Value.ToString();
				string cultureId = this.dgvAccountSettings.Rows[this.dgvAccountSettings.CurrentCell.RowIndex].Cells[3].Value.ToString();

				OpenAccountData(normalizerName, cultureId);
			}
		}

		private void dgvAccountSettings_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// Any cell click enables all three row actions; ClearSelection and an empty list
			// result turn them off again.
			this.btnOpen.Enabled = this.btnDelete.Enabled = this.btnSave.Enabled = true;
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			if (HasValidCredentials())
			{
				string normalizerName = this.dgvAccountSettings.Rows[this.dgvAccountSettings.CurrentCell.RowIndex].Cells[1].Value.ToString();
				string cultureId = this.dgvAccountSettings.Rows[this.dgvAccountSettings.CurrentCell.RowIndex].Cells[3].Value.ToString();

				// The SaaS folder sits in the program's folder, for example
				// Pelriren.Normalizer.Editor.Data\SaaS\Cities.en-US.zip there.
				string zipFile = Path.Combine(normalizersFolder, normalizerName + @"." + cultureId + @".zip");
				// Passed in, but with overwrite true SetNormalizerData replaces it with
				// mainForm.NormalizerFileName again when that is non-empty.
				string normalizerFileName = mainForm.NormalizerFileName;

				// overwrite is true, so the upload skips the check for an existing list with the
				// same name and language.
				SetNormalizerData(normalizerName, cultureId, zipFile, normalizerFileName, true);
			}
		}

		private void btnSaveAs_Click(object sender, EventArgs e)
		{
			// SaveForm is given IsSaas and shown modally.
			new SaveForm { StartPosition = FormStartPosition.CenterParent, IsSaas = true }.ShowDialog();
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			if (HasValidCredentials())
			{
				string normalizerName = this.dgvAccountSettings.Rows[this.dgvAccountSettings.CurrentCell.RowIndex].Cells[1].Value.ToString();
				string cultureId = this.dgvAccountSettings.Rows[this.dgvAccountSettings.CurrentCell.RowIndex].Cells[3].Value.ToString();

				// After a confirmed delete, DeleteAccountData refreshes the grid and clears the
				// selection when the service reports success.
				if (MessageBox.Show(@"Are you sure you want to delete the list '" + normalizerName + "' for language '" + cultureId + "' from your SaaS account?", @"Pelriren Normalization Editor", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					DeleteAccountData(normalizerName, cultureId);
				}
			}
		}

		private void btn_close_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void dgvAccountSettings_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// Column indices follow the bound Data properties: 1 sorts by Name, 3 by Culture and 4
			// by Timestamp; clicks on any other column do nothing.
			int columnId = e.ColumnIndex;

			switch (columnId)
			{
				case 1:
					if (sortAscending)
					{
						this.dgvAccountSettings.DataSource = dataList.OrderBy(data => data.Name).ToArray();
						sortAscending = false;
					}
					else
					{
						this.dgvAccountSettings.DataSource = dataList.OrderByDescending(data => data.Name).ToArray();
						sortAscending = true;
					}

					break;
				case 3:
					if (sortAscending)
					{
						this.dgvAccountSettings.DataSource = dataList.OrderBy(data => data.Culture).ToArray();
						sortAscending = false;
					}
					else
					{
						this.dgvAccountSettings.DataSource = dataList.OrderByDescending(data => data.Culture).ToArray();
						sortAscending = true;
					}

					break;
				case 4:
					if (sortAscending)
					{
						// Timestamp already holds local display text written by
						// PopulateAccountSettings, so it is parsed back into a DateTime with the
						// current culture for each comparison.
						this.dgvAccountSettings.DataSource = dataList.OrderBy(data => DateTime.Parse(data.Timestamp)).ToArray();
						sortAscending = false;
					}
					else
					{
						this.dgvAccountSettings.DataSource = dataList.OrderByDescending(data => DateTime.Parse(data.Timestamp)).ToArray();
						sortAscending = true;
					}

					break;
				default:
					break;
			}
		}

		#region Services

		/// <summary>
		/// Shows a warning for the first empty box, Account ID before Service Key, and returns
		/// false.
		/// </summary>
		public bool HasValidCredentials()
		{
			if (string.IsNullOrEmpty(this.txtAccountId.Text))
			{
				MessageBox.Show(@"Please enter your Account ID.", @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			if (string.IsNullOrEmpty(this.txtServiceKey.Text))
			{
				MessageBox.Show(@"Please enter your Service Key.", @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			return true;
		}

		public void SetNormalizerData(string listName, string culture, string zipFileName, string normalizerFileName, bool overwrite)
		{
			try
			{
				Cursor = Cursors.WaitCursor;

				// The list call serves two purposes: it checks the credentials against an endpoint
				// and supplies the existing lists for the duplicate check below.
				bool hasAlreadyTriedSwapping = false;
				SetDataResult setDataResult;
				Services service;
				ListDataResult result;

				while (true)
				{
					service = GetService();

					// Example: the flag is false, so the EU URL is tried first. An
					// AuthenticationError flips the flag to NA and the call is repeated; any
					// second reply ends the loop, so there are at most two calls.
					result = service.ListData(normalizerChoice, this.txtAccountId.Text, this.txtServiceKey.Text);

					if (result.SubCode.Equals(@"AuthenticationError", StringComparison.OrdinalIgnoreCase) && !hasAlreadyTriedSwapping)
					{
						SwapEndpoints();
						hasAlreadyTriedSwapping = true;
					}
					else
					{
						break;
					}
				}

				// Both endpoints rejected the credentials, so the flag goes back to its earlier
				// value. The client's Url still holds the URL of the last call until GetService
				// runs again.
				if (result.SubCode.Equals(@"AuthenticationError", StringComparison.OrdinalIgnoreCase) && hasAlreadyTriedSwapping)
				{
					SwapEndpoints();
				}

				// NoDataFound counts as success here, because an account with no lists yet can
				// still receive an upload.
				if (!result.Code.Equals(@"Success", StringComparison.OrdinalIgnoreCase) && !result.Code.Equals(@"NoDataFound", StringComparison.OrdinalIgnoreCase))
				{
					MessageBox.Show(result.Message, @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// The check only runs when overwrite is false and the account already has lists.
				if (result.DataList != null && result.DataList.Length != 0 && !overwrite)
				{
					// For each entry matching name, culture and type (case-insensitive), the user
					// is asked; Any stops at the first Cancel and the method returns without
					// uploading. OK on a match continues the search.
					if (result.DataList.Any(r =>
						r.Name.Equals(listName, StringComparison.OrdinalIgnoreCase)
						&& r.Culture.Equals(culture, StringComparison.OrdinalIgnoreCase)
						&& r.Type.Equals(normalizerChoice, StringComparison.OrdinalIgnoreCase)
						&& MessageBox.Show("The " + normalizerChoice + " list Name '" + listName + "' for Language '" + culture + "' already exists. Do you want to overwrite the list?", "Pelriren Normalizer Editor", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel))
					{
						return;
					}
				}

				// With overwrite set, mainForm's current file name takes precedence over the one
				// passed in, unless it is empty.
				if (overwrite && !string.IsNullOrEmpty(mainForm.NormalizerFileName))
				{
					normalizerFileName = mainForm.NormalizerFileName;
				}

				// Example: list Cities and culture en-US give the folder SaaS\Cities.en-US; the
				// file name is then combined inside that folder.
				string folderFileName = Path.Combine(normalizersFolder, listName + "." + culture);
				normalizerFileName = Path.Combine(folderFileName, normalizerFileName);
				mainForm.NormalizerFilePathAndName = normalizerFileName;
				// The zip is read back on the next line, so mainForm.SaveTo has to leave a file at
				// zipFileName or ReadAllBytes throws into the catch below.
				mainForm.SaveTo(normalizerFileName, folderFileName, zipFileName);

				var contentBytes = File.ReadAllBytes(zipFileName);
					
				var setDataRequest = new SetDataRequest
				{
					Culture = culture,
					Name = listName,
					Type = normalizerChoice,
					ContentBytes = contentBytes
				};

				// Reuses the service instance from the list loop, so the upload goes to the URL of
				// the last ListData call.
				setDataResult = service.SetData(setDataRequest, this.txtAccountId.Text, this.txtServiceKey.Text);

				if (setDataResult.Code.Equals(@"Success", StringComparison.OrdinalIgnoreCase))
				{
					MessageBox.Show(@"Normalization data successfully posted.", @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Information);

					// Only a successful upload saves the credentials and closes this form; a
					// failure leaves it open with the service's message.
					SaveProfile();
					Close();
				}
				else
				{
					MessageBox.Show(setDataResult.Message, @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception ex)
			{
				// This handler appends the whole exception text, including its stack trace, to the
				// message.
				MessageBox.Show(@"Error setting normalizer data." + ex, @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void OpenAccountData(string normalizerName, string cultureId)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				//Stagger try the endpoints if an Authentication Error is Thrown
				bool hasTriedSwappingEndpoints = false;
				GetDataResult getDataResult;

				while (true)
				{
					// The service key is the name, the choice and the culture joined by dots, for
					// example Cities.Normalizer.en-US.
					getDataResult = GetService().GetData(normalizerName + @"." + normalizerChoice + @"." + cultureId, this.txtAccountId.Text, this.txtServiceKey.Text);
					if (getDataResult.SubCode.Equals(@"AuthenticationError", StringComparison.OrdinalIgnoreCase) && !hasTriedSwappingEndpoints)
					{
						SwapEndpoints();
						hasTriedSwappingEndpoints = true;

					}
					else
					{
						break;
					}
				}

				if (getDataResult.SubCode.Equals(@"AuthenticationError", StringComparison.OrdinalIgnoreCase) && hasTriedSwappingEndpoints)
				{
					SwapEndpoints();
				}

				// Unlike the other calls, this check compares Code with Success exactly, case
				// included.
				if (getDataResult.Code != @"Success")
				{
					MessageBox.Show(getDataResult.Message, @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// A successful reply with no content bytes writes nothing and opens no FileForm.
				if (getDataResult.ContentBytes != null && getDataResult.ContentBytes.Length != 0)
				{
					string folderFileName = Path.Combine(normalizersFolder, normalizerName + @"." + cultureId);
					string zipFile = folderFileName + @".zip";

					if (!Directory.Exists(folderFileName))
					{
						Directory.CreateDirectory(folderFileName);
					}

					// The downloaded zip is written next to the list folder and replaces any
					// earlier copy.
					File.WriteAllBytes(zipFile, getDataResult.ContentBytes);
					using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(zipFile))
					{
						// The trailing separator makes the prefix check exact: without it, a path
						// in a sibling folder such as Cities.en-US2 would also start with
						// Cities.en-US.
						string extractRoot = Path.GetFullPath(folderFileName);
						if (!extractRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
						{
							extractRoot += Path.DirectorySeparatorChar;
						}

						foreach (var entry in archive.Entries)
						{
							if (entry.FullName.EndsWith(@".txt", StringComparison.OrdinalIgnoreCase))
							{
								// Only .txt entries are extracted. Each entry's resolved full path
								// must lie under the list folder; otherwise an IOException ends
								// the extraction and the catch below shows it.
								string destinationPath = Path.GetFullPath(Path.Combine(folderFileName, entry.FullName));
								if (!destinationPath.StartsWith(extractRoot, StringComparison.OrdinalIgnoreCase))
								{
									throw new IOException(@"The archive entry '" + entry.FullName + @"' is outside the destination folder.");
								}

								// Existing files with the same name are overwritten.
								entry.ExtractToFile(destinationPath, true);
							}
						}
					}

					// FileForm is shown modally after extraction, so this method returns only when
					// it closes.
					FileForm fileForm = new FileForm { StartPosition = FormStartPosition.CenterParent };
					fileForm.LoadFiles(folderFileName);
					fileForm.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(@"Error getting normalizer data: " + ex.Message, @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void PopulateAccountSettings()
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				//Stagger try the endpoints if an Authentication Error is Thrown
				bool hasTriedSwappingEndpoints = false;
				ListDataResult listDataResult;

				while (true)
				{
					listDataResult = GetService().ListData(normalizerChoice, this.txtAccountId.Text, this.txtServiceKey.Text);

					if(listDataResult.SubCode.Equals(@"AuthenticationError", StringComparison.OrdinalIgnoreCase) && !hasTriedSwappingEndpoints)
					{
						SwapEndpoints();
						hasTriedSwappingEndpoints = true;
					}
					else
					{
						break;
					}
				}

				// Same endpoint retry and restore as in SetNormalizerData.
				if (listDataResult.SubCode.Equals(@"AuthenticationError", StringComparison.OrdinalIgnoreCase) && hasTriedSwappingEndpoints)
				{
					SwapEndpoints();
				}

				if (!listDataResult.Code.Equals(@"Success", StringComparison.OrdinalIgnoreCase) &&
					!listDataResult.Code.Equals(@"NoDataFound", StringComparison.OrdinalIgnoreCase))
				{
					MessageBox.Show(listDataResult.Message, @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// No Data Found (Code)
				if (listDataResult.DataList == default || listDataResult.DataList.Length == 0)
				{
					// An empty account leaves an empty dataList rather than null, so header
					// sorting still has an array to work on.
					this.btnOpen.Enabled = this.btnDelete.Enabled = this.btnSave.Enabled = false;
					dataList = new Data[0];
					this.dgvAccountSettings.DataSource = null;
				}
				else
				{
					// The rows start in ascending Name order, but sortAscending is not changed, so
					// the next header click's direction depends on earlier clicks.
					dataList = listDataResult.DataList.OrderBy(data => data.Name).ToArray();

					foreach (var data in dataList)
					{
						// Timestamp is rewritten in place as local short date and time text. After
						// this, column 4 holds display text, which sorting parses back into a date.
						DateTime asLocalTime = DateTime.Parse(data.Timestamp).ToLocalTime();
						data.Timestamp = asLocalTime.ToShortDateString() + @" " + asLocalTime.ToShortTimeString();
					}

					// PrepareDataGrid runs after binding because it indexes columns 0 to 4, which
					// exist only once the data source has generated them.
					this.dgvAccountSettings.DataSource = dataList;
					PrepareDataGrid();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(@"Error getting account settings: " + ex.Message, @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void DeleteAccountData(string normalizationName, string cultureId)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				//Stagger try the endpoints if an Authentication Error is Thrown
				bool hasAlreadyTriedSwapping = false;
				DeleteDataResult deleteDataResult;

				while (true)
				{
					// Uses the same dotted key format as OpenAccountData.
					deleteDataResult = GetService().DeleteData(normalizationName + @"." + normalizerChoice + @"." + cultureId, this.txtAccountId.Text, this.txtServiceKey.Text);
					if (deleteDataResult.SubCode.Equals(@"AuthenticationError", StringComparison.OrdinalIgnoreCase) && !hasAlreadyTriedSwapping)
					{
						SwapEndpoints();
						hasAlreadyTriedSwapping = true;

					}
					else
					{
						break;
					}
				}

				if (deleteDataResult.SubCode.Equals(@"AuthenticationError", StringComparison.OrdinalIgnoreCase) && hasAlreadyTriedSwapping)
				{
					SwapEndpoints();
				}

				if (deleteDataResult.Code.Equals(@"Success", StringComparison.OrdinalIgnoreCase))
				{
					MessageBox.Show(@"Normalization data successfully deleted.", @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					MessageBox.Show(deleteDataResult.Message, @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// On a failed delete, the return above leaves the grid as it was; on success the
				// list is fetched again.
				PopulateAccountSettings();
				ClearSelection();
			}
			catch (Exception ex)
			{
				MessageBox.Show(@"Error getting account settings: " + ex.Message, @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void PrepareDataGrid()
		{
			// Columns 0 and 2 of the bound Data type are hidden; 1, 3 and 4 are the ones the
			// header sort handles.
			this.dgvAccountSettings.Columns[0].Visible = false;
			this.dgvAccountSettings.Columns[2].Visible = false;

			this.dgvAccountSettings.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
			this.dgvAccountSettings.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
			this.dgvAccountSettings.Columns[4].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

			this.dgvAccountSettings.Columns[3].HeaderText = @"Language";

			// Automatic sort mode shows sort glyphs on these headers, while ColumnHeaderMouseClick
			// rebinds the grid to a freshly sorted array.
			this.dgvAccountSettings.Columns[1].SortMode = DataGridViewColumnSortMode.Automatic;
			this.dgvAccountSettings.Columns[3].SortMode = DataGridViewColumnSortMode.Automatic;
			this.dgvAccountSettings.Columns[4].SortMode = DataGridViewColumnSortMode.Automatic;

			for (int i = 0; i < this.dgvAccountSettings.Rows.Count; i++)
			{
				this.dgvAccountSettings.Rows[i].Selected = false;
			}
		}

		/// <summary>
		/// gets a service based on the `isNAEndpoint` flag.
		/// </summary>
		/// <returns>service</returns>
		private Services GetService()
		{
			if (ParsingService == null)
			{
				// Set once, when the shared client is first created; ServicePointManager settings
				// apply to the whole process.
				ServicePointManager.Expect100Continue = false;

				ParsingService = new Services
				{
					EnableDecompression = true,
					Url = isNAEndpoint ? NA_ProductionEndPoint : EU_ProductionEndPoint
				};
			}

			// Runs on every call, so a SwapEndpoints since the last call takes effect on the next
			// request.
			ParsingService.Url = isNAEndpoint ? NA_ProductionEndPoint : EU_ProductionEndPoint;

			return ParsingService;
		}

		private void SwapEndpoints()
		{
			// Only toggles the flag; the client's URL changes at the next GetService call.
			isNAEndpoint = !isNAEndpoint;
		}

		#endregion
	}
}
