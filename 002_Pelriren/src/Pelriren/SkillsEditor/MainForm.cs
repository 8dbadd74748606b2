/*
 * Edits a skills data set made of two CSV files, taxonomies and skills, shown in two grids.
 * Opening reads both files, loads them through SkillTaxonomy so the loader checks them, and only
 * then fills the grids. Saving builds CSV text from the grids, loads that text the same way as a
 * check, and only then writes it, keeping each file plain or protected as it was when opened. Grid
 * edits and Delete set Dirty and SetFileNames clears it; AskToSave uses it to guard New, Open and
 * closing. Save falls back to SaveAs while either file name is unknown.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Pelriren.SkillsEditor
{
	/// <summary>
	/// The main window: a taxonomies grid and a skills grid over one skills data set, a taxonomies
	/// file and a skills file, read and checked by SkillTaxonomy's loaders.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The layout SaveTo writes: CSV as the loaders read it, protected (SDFX1) for a file that
		/// was loaded protected.
		/// </summary>
		public enum SaveFormat
		{
			PelrirenDataFormat
		}

		/// <summary>
		/// Used as the base of the window title and as the title of error message boxes.
		/// </summary>
		private const string Caption = "Pelriren Skills Editor";
		/// <summary>
		/// Passed to GetSkills to pick the skills listed in the grid.
		/// </summary>
		private const string SkillsListKey = "SKILLS_LIST_KEY_PLACEHOLDER";
		/// <summary>
		/// IsProtected looks for these five ASCII bytes at the start of a file, and Write puts them
		/// first when writing a protected file.
		/// </summary>
		private const string ProtectedHeader = "SDFX1";
		/// <summary>
		/// Shared with the dialogs' Settings, so closing writes the paths OpenForm remembered.
		/// </summary>
		private static readonly Settings DefaultSettings = new Settings();

		/// <summary>
		/// Both names are null after New; Save then goes through SaveAs to ask for them.
		/// </summary>
		public string TaxonomiesFileName;
		public string SkillsFileName;
		public bool Dirty;
		/// <summary>
		/// Each flag is read from the file's first bytes on open, so a save writes each file back
		/// in its own form. New resets both to false, so a new set is saved as plain text.
		/// </summary>
		private bool _taxonomiesProtected;
		private bool _skillsProtected;
		/// <summary>
		/// Copied from LegacySkillsOutputOnly on open; while true, SkillsText writes the
		/// IgnoreTaxonomyValidation line ahead of the header.
		/// </summary>
		private bool _ignoreTaxonomyValidation;
		/// <summary>
		/// The grid that Edit &gt; Delete acts on; each grid's Enter event replaces it.
		/// </summary>
		private DataGridView _activeGrid;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saaSToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.DataGridView dgvTaxonomies;
		private System.Windows.Forms.DataGridView dgvSkills;

		public MainForm()
		{
			InitializeComponent();
			// Until a grid is entered, Delete acts on the taxonomies grid.
			_activeGrid = dgvTaxonomies;
		}

		#region Menu Events
		private void newToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (AskToSave())
			{
				dgvTaxonomies.Rows.Clear();
				dgvSkills.Rows.Clear();
				TaxonomiesFileName = null;
				SkillsFileName = null;
				// Resets the file forms too, so the new set saves as plain CSV with no flag line.
				_taxonomiesProtected = _skillsProtected = _ignoreTaxonomyValidation = false;
				Text = Caption;
				Dirty = false;
			}
		}

		private void openToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (!AskToSave())
				return;

			using (var openForm = new OpenForm())
			{
				// The grids change only on OK and a successful load; a failed load leaves them as
				// they were.
				if (openForm.ShowDialog(this) == DialogResult.OK)
					GetDataFromFiles(openForm.TaxonomiesFile, openForm.SkillsFile);
			}
		}

		private void saaSToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using (var saasForm = new SaasForm())
			{
				saasForm.ShowDialog(this);
			}
		}

		private void saveToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Save();
		}

		private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SaveAs();
		}

		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Removes the selected rows of the grid that was entered last.
		/// </summary>
		private void deleteMenuItem_Click(object sender, EventArgs e)
		{
			// The grid's empty new row cannot be removed, so it is skipped, and Dirty is set only
			// when a row is actually removed.
			foreach (DataGridViewRow row in _activeGrid.SelectedRows)
			{
				if (!row.IsNewRow)
				{
					_activeGrid.Rows.Remove(row);
					Dirty = true;
				}
			}
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing stops when the user cancels or the save fails; settings are saved only when
			// the window really closes.
			if (!AskToSave())
				e.Cancel = true;
			else
				DefaultSettings.Save();
		}
		#endregion

		#region Grid Events
		private void Grid_Enter(object sender, EventArgs e)
		{
			_activeGrid = (DataGridView)sender;
		}

		/// <summary>
		/// Edits mark the data set changed, both when a cell turns dirty and when its value is committed;
		/// removed rows are marked by Edit > Delete, since Mono's grid raises its row events also when it
		/// only creates its new row.
		/// </summary>
		private void Grid_Changed(object sender, EventArgs e)
		{
			Dirty = true;
		}
		#endregion

		#region Load and Save
		/// <summary>
		/// Loads the two files through SkillTaxonomy and shows every taxonomy and skill. A load error
		/// is shown and leaves the editor as it was.
		/// </summary>
		public void GetDataFromFiles(string taxonomiesFile, string skillsFile)
		{
			SkillTaxonomy taxonomy;
			byte[] taxonomies;
			byte[] skills;
			// Both files are read in full and loaded before any grid is cleared, so a missing file
			// or a loader error leaves the editor unchanged.
			try
			{
				taxonomies = File.ReadAllBytes(taxonomiesFile);
				skills = File.ReadAllBytes(skillsFile);
				taxonomy = Load(taxonomiesFile, taxonomies, skillsFile, skills);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			dgvTaxonomies.Rows.Clear();
			dgvSkills.Rows.Clear();
			foreach (var tax in taxonomy.Taxonomies)
			{
				// The values follow the column order Id, ParentId, Name; a top-level taxonomy gets
				// an empty ParentId.
				dgvTaxonomies.Rows.Add(tax.Id, tax.Parent != null ? tax.Parent.Id : null, tax.Name);
			}
			foreach (var skill in taxonomy.GetSkills(SkillsListKey))
			{
				// The values follow the six skills columns in order, and the two booleans land in
				// the check box columns.
				dgvSkills.Rows.Add(skill.Id, skill.ParentSkill != null ? skill.ParentSkill.Id : null, skill.Taxonomy.Id, skill.Term, skill.AllowLowerCaseMatch, skill.Output);
			}

			// Protection is judged from the raw bytes read from disk.
			_taxonomiesProtected = IsProtected(taxonomies);
			_skillsProtected = IsProtected(skills);
			_ignoreTaxonomyValidation = taxonomy.LegacySkillsOutputOnly;
			// Runs last and clears Dirty, so a freshly loaded set counts as unchanged.
			SetFileNames(taxonomiesFile, skillsFile);
		}

		/// <summary>
		/// Writes both grids to the two files. What would be written is loaded first, so a bad row
		/// throws the loader's message before any file is touched.
		/// </summary>
		public void SaveTo(string taxonomiesFile, string skillsFile, SaveFormat format)
		{
			// Commits any cell still being edited, so its value is in the rows that TaxonomiesText
			// and SkillsText read.
			dgvTaxonomies.EndEdit();
			dgvSkills.EndEdit();

			var taxonomies = Encoding.UTF8.GetBytes(TaxonomiesText());
			var skills = Encoding.UTF8.GetBytes(SkillsText());

			// The loaded result is thrown away; this call only checks the exact bytes that are
			// about to be written.
			Load(taxonomiesFile, taxonomies, skillsFile, skills);

			Write(taxonomiesFile, taxonomies, _taxonomiesProtected);
			Write(skillsFile, skills, _skillsProtected);
			// Runs only after both writes succeed; it takes the new names and clears Dirty.
			SetFileNames(taxonomiesFile, skillsFile);
		}

		/// <summary>
		/// Returns false when the user cancels, or answers Yes and the save does not happen. A pending
		/// cell edit is committed first, since Mono's grid does not report a ticked box or typed text
		/// as dirty.
		/// </summary>
		private bool AskToSave()
		{
			dgvTaxonomies.EndEdit();
			dgvSkills.EndEdit();
			if (!Dirty)
				return true;

			// Yes returns Save's result, No goes ahead and discards the changes, and Cancel or
			// closing the box returns false.
			switch (MessageBox.Show("Do you want to save your changes?", "Save Changes", MessageBoxButtons.YesNoCancel))
			{
				case DialogResult.Yes:
					return Save();
				case DialogResult.No:
					return true;
				default:
					return false;
			}
		}

		private bool Save()
		{
			if (String.IsNullOrEmpty(TaxonomiesFileName) || String.IsNullOrEmpty(SkillsFileName))
				return SaveAs();

			return TrySaveTo(TaxonomiesFileName, SkillsFileName);
		}

		private bool SaveAs()
		{
			// Asks for the two names in turn; cancelling either one writes nothing and returns
			// false.
			var taxonomiesFile = AskFileName("Save the taxonomies as", TaxonomiesFileName);
			if (taxonomiesFile == null)
				return false;

			var skillsFile = AskFileName("Save the skills as", SkillsFileName);
			if (skillsFile == null)
				return false;

			return TrySaveTo(taxonomiesFile, skillsFile);
		}

		private bool TrySaveTo(string taxonomiesFile, string skillsFile)
		{
			try
			{
				SaveTo(taxonomiesFile, skillsFile, SaveFormat.PelrirenDataFormat);
				return true;
			}
			catch (Exception ex)
			{
				// Catches any error from the check or the writes and reports it, so callers only
				// see false.
				MessageBox.Show(ex.Message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		private string AskFileName(string title, string currentFile)
		{
			using (var fileDialog = new SaveFileDialog { Title = title, RestoreDirectory = true })
			{
				// The dialog starts at the current file only when there is one; otherwise it opens
				// with no name.
				if (!String.IsNullOrEmpty(currentFile))
				{
					fileDialog.FileName = Path.GetFileName(currentFile);
					fileDialog.InitialDirectory = Path.GetDirectoryName(currentFile);
				}
				// Returns null when the user cancels.
				return fileDialog.ShowDialog(this) == DialogResult.OK ? fileDialog.FileName : null;
			}
		}

		private void SetFileNames(string taxonomiesFile, string skillsFile)
		{
			TaxonomiesFileName = taxonomiesFile;
			SkillsFileName = skillsFile;
			// For example, the title reads "Pelriren Skills Editor - tax.csv, skills.csv".
			Text = Caption + " - " + Path.GetFileName(taxonomiesFile) + ", " + Path.GetFileName(skillsFile);
			Dirty = false;
		}

		/// <summary>
		/// A new SkillTaxonomy, in the language the two file names give and with an id from the
		/// skills file name, loaded from the two files' bytes.
		/// </summary>
		private static SkillTaxonomy Load(string taxonomiesFile, byte[] taxonomies, string skillsFile, byte[] skills)
		{
			// The id is the skills file name up to its first dot, so "en.skills.csv" gives "en".
			// Both paths are offered to DetectLanguage.
			var taxonomy = new SkillTaxonomy(Path.GetFileName(skillsFile).Split('.')[0], SkillTaxonomy.DetectLanguage(new[] { taxonomiesFile, skillsFile }));
			// Wrapping the bytes in streams lets the same code check bytes read from disk and
			// bytes about to be saved.
			taxonomy.LoadTaxonomies(new MemoryStream(taxonomies), taxonomiesFile);
			taxonomy.LoadSkills(new MemoryStream(skills), skillsFile);
			return taxonomy;
		}

		private static bool IsProtected(byte[] data)
		{
			// A file shorter than five bytes, or one that starts differently, counts as plain.
			return data.Length >= ProtectedHeader.Length && Encoding.ASCII.GetString(data, 0, ProtectedHeader.Length) == ProtectedHeader;
		}

		/// <summary>
		/// Writes the text as it is, or protected as the loaders read it: the SDFX1 header, then the
		/// text compressed and encrypted.
		/// </summary>
		private static void Write(string file, byte[] text, bool protect)
		{
			if (!protect)
			{
				// A plain file holds the UTF-8 CSV bytes exactly as built.
				File.WriteAllBytes(file, text);
				return;
			}

			var key = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAA==");
			var iv = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAA==");
			using (var stream = File.Create(file))
			{
				// The header goes straight to the file, before the cryptographic stream, so it
				// stays readable and IsProtected can find it.
				stream.Write(Encoding.ASCII.GetBytes(ProtectedHeader), 0, ProtectedHeader.Length);
				// Data flows from gzip into the encryptor and then into the file. The using blocks
				// dispose gzip first, which flushes its compressed tail, and then the encryptor,
				// which writes the final padded block.
				using (var rijndael = new RijndaelManaged())
				using (var transform = rijndael.CreateEncryptor(key, iv))
				using (var crypto = new CryptoStream(stream, transform, CryptoStreamMode.Write))
				using (var gzip = new GZipStream(crypto, CompressionMode.Compress))
				{
					gzip.Write(text, 0, text.Length);
				}
			}
		}

		private string TaxonomiesText()
		{
			var text = new StringBuilder();
			// A header row, then one line per row; the grid's empty new row is left out.
			text.AppendLine("Id,ParentId,Name");
			foreach (DataGridViewRow row in dgvTaxonomies.Rows)
			{
				if (!row.IsNewRow)
					text.AppendLine(CsvField(row.Cells[0].Value) + "," + CsvField(row.Cells[1].Value) + "," + CsvField(row.Cells[2].Value));
			}
			return text.ToString();
		}

		private string SkillsText()
		{
			var text = new StringBuilder();
			// The loaders skip a line naming SkillId among the first lines, so the flag line is
			// neither read as a skill nor counted against the CSV layout.
			if (_ignoreTaxonomyValidation)
				text.AppendLine("IgnoreTaxonomyValidation,SkillId");
			// The empty fifth column sits between Term and AllowLowerCaseMatch, and each row
			// writes ",," at that place so the fields line up with the header.
			text.AppendLine("Id,ParentId,TaxonomyId,Term,,AllowLowerCaseMatch,Output");
			foreach (DataGridViewRow row in dgvSkills.Rows)
			{
				if (!row.IsNewRow)
					text.AppendLine(CsvField(row.Cells[0].Value) + "," + CsvField(row.Cells[1].Value) + "," + CsvField(row.Cells[2].Value) + "," + CsvField(row.Cells[3].Value) + ",," + Flag(row.Cells[4].Value) + "," + Flag(row.Cells[5].Value));
			}
			return text.ToString();
		}

		/// <summary>
		/// A flag is written as shown: an unchecked box, never touched, is False. The loaders would
		/// read an empty field as True.
		/// </summary>
		private static string Flag(object value)
		{
			// Gives "True" only when the cell holds the boolean true; null and false both give
			// "False".
			return (value is bool && (bool)value).ToString();
		}

		/// <summary>
		/// A field holding a separator or a quote is quoted, with its quotes doubled, as CsvSplit
		/// reads it.
		/// </summary>
		private static string CsvField(object value)
		{
			var field = Convert.ToString(value) ?? String.Empty;
			// Commas, semicolons and quotes trigger quoting. For example, a"b,c is written as
			// "a""b,c".
			if (field.IndexOfAny(new[] { ',', ';', '"' }) >= 0)
				field = "\"" + field.Replace("\"", "\"\"") + "\"";
			return field;
		}
		#endregion

		//Dispose function
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saaSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.dgvTaxonomies = new System.Windows.Forms.DataGridView();
			this.dgvSkills = new System.Windows.Forms.DataGridView();
			this.menuStrip1.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvTaxonomies)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvSkills)).BeginInit();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.fileToolStripMenuItem,
			this.editToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(784, 24);
			this.menuStrip1.TabIndex = 0;
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.newToolStripMenuItem,
			this.openToolStripMenuItem,
			this.saaSToolStripMenuItem,
			this.toolStripMenuItem1,
			this.saveToolStripMenuItem,
			this.saveAsToolStripMenuItem,
			this.toolStripMenuItem2,
			this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Text = "&File";
			// 
			// newToolStripMenuItem
			// 
			this.newToolStripMenuItem.Name = "newToolStripMenuItem";
			this.newToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
			this.newToolStripMenuItem.Text = "&New";
			this.newToolStripMenuItem.ToolTipText = "Create a new skills data set, discarding all unsaved changes";
			this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
			// 
			// openToolStripMenuItem
			// 
			this.openToolStripMenuItem.Name = "openToolStripMenuItem";
			this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
			this.openToolStripMenuItem.Text = "&Open...";
			this.openToolStripMenuItem.ToolTipText = "Open an existing skills data set";
			this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
			// 
			// saaSToolStripMenuItem
			// 
			this.saaSToolStripMenuItem.Name = "saaSToolStripMenuItem";
			this.saaSToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
			this.saaSToolStripMenuItem.Text = "SaaS Skills Data...";
			this.saaSToolStripMenuItem.Click += new System.EventHandler(this.saaSToolStripMenuItem_Click);
			// 
			// saveToolStripMenuItem
			// 
			this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
			this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
			this.saveToolStripMenuItem.Text = "&Save";
			this.saveToolStripMenuItem.ToolTipText = "Save the current skills data set";
			this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
			// 
			// saveAsToolStripMenuItem
			// 
			this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
			this.saveAsToolStripMenuItem.Text = "Save &As...";
			this.saveAsToolStripMenuItem.ToolTipText = "Save the skills data set to a new set of files";
			this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Text = "E&xit";
			this.exitToolStripMenuItem.ToolTipText = "Close the application";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// editToolStripMenuItem
			// 
			this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.deleteMenuItem});
			this.editToolStripMenuItem.Name = "editToolStripMenuItem";
			this.editToolStripMenuItem.Text = "&Edit";
			// 
			// deleteMenuItem
			// 
			this.deleteMenuItem.Name = "deleteMenuItem";
			this.deleteMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
			this.deleteMenuItem.Text = "&Delete";
			this.deleteMenuItem.ToolTipText = "Delete the selected rows";
			this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 24);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.splitContainer1.Panel1.Controls.Add(this.dgvTaxonomies);
			this.splitContainer1.Panel1.Controls.Add(this.label1);
			this.splitContainer1.Panel2.Controls.Add(this.dgvSkills);
			this.splitContainer1.Panel2.Controls.Add(this.label2);
			this.splitContainer1.Size = new System.Drawing.Size(784, 538);
			this.splitContainer1.SplitterDistance = 220;
			this.splitContainer1.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(784, 18);
			this.label1.Text = "Taxonomies";
			// 
			// label2
			// 
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(784, 18);
			this.label2.Text = "Skills";
			// 
			// dgvTaxonomies
			// 
			this.dgvTaxonomies.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgvTaxonomies.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvTaxonomies.Columns.Add("Id", "Id");
			this.dgvTaxonomies.Columns.Add("ParentId", "ParentId");
			this.dgvTaxonomies.Columns.Add("Name", "Name");
			this.dgvTaxonomies.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvTaxonomies.Name = "dgvTaxonomies";
			this.dgvTaxonomies.TabIndex = 0;
			this.dgvTaxonomies.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.Grid_Changed);
			this.dgvTaxonomies.CurrentCellDirtyStateChanged += new System.EventHandler(this.Grid_Changed);
			this.dgvTaxonomies.Enter += new System.EventHandler(this.Grid_Enter);
			// 
			// dgvSkills
			// 
			this.dgvSkills.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgvSkills.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvSkills.Columns.Add("Id", "Id");
			this.dgvSkills.Columns.Add("ParentId", "ParentId");
			this.dgvSkills.Columns.Add("TaxonomyId", "TaxonomyId");
			this.dgvSkills.Columns.Add("Term", "Term");
			this.dgvSkills.Columns.Add(new System.Windows.Forms.DataGridViewCheckBoxColumn { Name = "AllowLowerCaseMatch", HeaderText = "AllowLowerCaseMatch" });
			this.dgvSkills.Columns.Add(new System.Windows.Forms.DataGridViewCheckBoxColumn { Name = "Output", HeaderText = "Output" });
			this.dgvSkills.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvSkills.Name = "dgvSkills";
			this.dgvSkills.TabIndex = 0;
			this.dgvSkills.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.Grid_Changed);
			this.dgvSkills.CurrentCellDirtyStateChanged += new System.EventHandler(this.Grid_Changed);
			this.dgvSkills.Enter += new System.EventHandler(this.Grid_Enter);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(784, 562);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "MainForm";
			this.Text = "Pelriren Skills Editor";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvTaxonomies)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvSkills)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
