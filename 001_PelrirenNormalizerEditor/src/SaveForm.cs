/*
 * A modal Save As dialog that either writes the editor's open list to a local file or uploads it
 * to the SaaS account, depending on IsSaas. OnLoad shows the controls for the chosen mode, and in
 * local mode it fills in the current file path from MainForm. OK passes to SaveToFile or
 * SaveToSaas. Each of these checks its input and returns with the dialog still open on failure; on
 * success it sets DialogResult.OK and closes. Both forms are found by name in
 * Application.OpenForms, so MainForm must be open, and for a SaaS save SaasForm must be open as
 * well.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Pelriren.NormalizerLibrary;

namespace Pelriren.Normalizer.Editor
{
	/// <summary>
	/// Save As dialog. With IsSaas false it saves the open list to a file the user picks, under one
	/// of the supported file names. With IsSaas true it asks a list name and a language and uploads
	/// the open list through the open SaasForm.
	/// </summary>
	public class SaveForm : Form
	{
		// Private Variables
		private readonly MainForm _mainForm = Application.OpenForms["MainForm"] as MainForm;

		// Private Controls
		private IContainer _components;
		/// <summary>
		/// Its DialogResult is Cancel, so a click closes the dialog without any handler.
		/// </summary>
		private Button     _buttonCancel;
		private Button     _buttonOK;
		private Label      _labelName;
		private TextBox    _textBoxName;
		private Button     _buttonBrowse;
		private Label      _labelLanguage;
		private ComboBox   _comboBoxLanguage;

		// Public Constructors
		public SaveForm()
		{
			// IsSaas is read only in OnLoad, so callers must set it after construction and before
			// showing the dialog.
			InitializeComponents();
		}

		// Public Properties
		public bool IsSaas { get; set; }

		// Private Methods
		private void OnLoad(object sender, EventArgs e)
		{
			// The SaaS form asks a list name and a language; the local form asks a file and offers
			// the current one.
			_buttonBrowse.Visible      = !IsSaas;
			// Setting Visible to false also takes the hidden controls out of the tab order.
			_labelLanguage.Visible     = IsSaas;
			_comboBoxLanguage.Visible  = IsSaas;

			// The title and label change only for SaaS; local mode keeps the texts set in
			// InitializeComponents.
			if(IsSaas)
			{
				_labelName.Text = "List name:";
				Text            = "Save to SaaS Account";
			}
			else
			{
				// Prefilled with the path of the open file, so pressing OK alone saves back to
				// that same file.
				_textBoxName.Text = _mainForm.NormalizerFilePathAndName;
			}
		}

		private void OnButtonOKClick(object sender, EventArgs e)
		{
			if(IsSaas)
			{
				SaveToSaas();
			}
			else
			{
				SaveToFile();
			}
		}

		private void SaveToFile()
		{
			string path = _textBoxName.Text.Trim();

			// Only the file-name part is compared, ignoring case, against
			// NormalizerFileNames.FileNames; the folder may be anything. A path whose file name
			// matches no entry is refused.
			if(NormalizerFileNames.FileNames.All(name => !name.Equals(Path.GetFileName(path), StringComparison.OrdinalIgnoreCase)))
			{
				MessageBox.Show(
					@"The normalizer file name is not supported. Please see File Descriptions under the 'Help' menu for supported names.",
					@"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// No DialogResult is set, so the dialog stays open and the user can fix the path.
				return;
			}

			// SaveTo runs before the path is stored, so if it throws, MainForm keeps its old path.
			_mainForm.SaveTo(path);
			// Save writes to the new file from now on.
			_mainForm.NormalizerFilePathAndName = path;

			// Setting DialogResult and then closing makes ShowDialog return OK to the caller.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void SaveToSaas()
		{
			string listName = _textBoxName.Text.Trim();

			// Because of the Trim above, a name made only of spaces also counts as empty.
			if(string.IsNullOrEmpty(listName))
			{
				MessageBox.Show(@"Please enter a list name.", @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			if(_comboBoxLanguage.SelectedItem == null)
			{
				MessageBox.Show(@"Please select a language.", @"Pelriren Normalizer Editor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// The culture is the two-letter ISO code of the chosen Language; the combo box holds
			// Language objects, so the cast holds.
			string culture  = ((Language)_comboBoxLanguage.SelectedItem).TwoLetterISOLanguageName;
			SaasForm saasForm = Application.OpenForms["SaasForm"] as SaasForm;
			// The zip is named after the list and the culture inside SaasForm's normalizers
			// folder. For example, list "Titles" with culture "de" gives "Titles.de.zip".
			string zipFile  = Path.Combine(saasForm.normalizersFolder, listName + @"." + culture + @".zip");

			// The upload itself is done by SaasForm; this dialog only collects the name and the
			// language.
			saasForm.SetNormalizerData(listName, culture, zipFile, _mainForm.NormalizerFileName, false);

			DialogResult = DialogResult.OK;
			Close();
		}

		private void OnButtonBrowseClick(object sender, EventArgs e)
		{
			// The dialog opens on the current file name. RestoreDirectory puts the process's
			// current directory back once it closes.
			SaveFileDialog dialog = new SaveFileDialog
								    {
									    FileName         = Path.GetFileName(_textBoxName.Text),
									    RestoreDirectory = true
								    };

			string directory = Path.GetDirectoryName(_textBoxName.Text);

			// InitialDirectory is set only when the text names a folder that exists; otherwise the
			// dialog chooses where to start.
			if(!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
			{
				dialog.InitialDirectory = directory;
			}

			if(dialog.ShowDialog(this) == DialogResult.OK)
			{
				// Only the text box changes here; nothing is written until OK.
				_textBoxName.Text = dialog.FileName;
			}
		}

		// Overridden Methods
		protected override void Dispose(Boolean disposing)
		{
			if(disposing && (_components != null))
			{
				_components.Dispose();
			}

			base.Dispose(disposing);
		}

		// Private Methods
		private void InitializeComponents()
		{
			_buttonCancel     = new Button();
			_buttonOK         = new Button();
			_labelName        = new Label();
			_textBoxName      = new TextBox();
			_buttonBrowse     = new Button();
			_labelLanguage    = new Label();
			_comboBoxLanguage = new ComboBox();
			// Layout stays suspended while the controls are built and added, then runs once at the
			// end.
			SuspendLayout();
			// 
			// labelName
			// 
			_labelName.AutoSize = true;
			_labelName.Location = new System.Drawing.Point(9, 12);
			_labelName.Name     = "lblName";
			_labelName.TabIndex = 0;
			_labelName.Text     = "Save the normalization list as:";
			// 
			// txtName
			// 
			_textBoxName.Location = new System.Drawing.Point(12, 28);
			_textBoxName.Name     = "txtName";
			_textBoxName.Size     = new System.Drawing.Size(317, 20);
			_textBoxName.TabIndex = 1;
			// 
			// btnBrowse
			// 
			_buttonBrowse.Location = new System.Drawing.Point(335, 26);
			_buttonBrowse.Name     = "btnBrowse";
			_buttonBrowse.Size     = new System.Drawing.Size(75, 23);
			_buttonBrowse.TabIndex = 2;
			_buttonBrowse.Text     = "Browse...";
			_buttonBrowse.UseVisualStyleBackColor = true;
			_buttonBrowse.Click += OnButtonBrowseClick;
			// 
			// lblLanguage
			// 
			_labelLanguage.AutoSize = true;
			_labelLanguage.Location = new System.Drawing.Point(9, 54);
			_labelLanguage.Name     = "lblLanguage";
			_labelLanguage.TabIndex = 3;
			_labelLanguage.Text     = "Language:";
			// 
			// cboLanguage
			// 
			_comboBoxLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
			// The list shows each Language's EnglishName, while SelectedItem is still the Language
			// object itself.
			_comboBoxLanguage.DisplayMember = "EnglishName";
			_comboBoxLanguage.Location      = new System.Drawing.Point(12, 70);
			_comboBoxLanguage.Name          = "cboLanguage";
			_comboBoxLanguage.Size          = new System.Drawing.Size(317, 21);
			_comboBoxLanguage.TabIndex      = 4;
			// Fills the list from Language.Languages, with nothing selected at first.
			_comboBoxLanguage.Items.AddRange(Language.Languages);
			// 
			// buttonOK
			// 
			_buttonOK.Location = new System.Drawing.Point(254, 105);
			_buttonOK.Name     = "btnOk";
			_buttonOK.Size     = new System.Drawing.Size(75, 23);
			_buttonOK.TabIndex = 5;
			_buttonOK.Text     = "OK";
			_buttonOK.UseVisualStyleBackColor = true;
			_buttonOK.Click += OnButtonOKClick;
			// 
			// buttonCancel
			// 
			_buttonCancel.DialogResult = DialogResult.Cancel;
			_buttonCancel.Location     = new System.Drawing.Point(335, 105);
			_buttonCancel.Name         = "btnCancel";
			_buttonCancel.Size         = new System.Drawing.Size(75, 23);
			_buttonCancel.TabIndex     = 6;
			_buttonCancel.Text         = "Cancel";
			_buttonCancel.UseVisualStyleBackColor = true;
			// 
			// SaveForm
			// 
			AcceptButton        = _buttonOK;
			CancelButton        = _buttonCancel;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode       = AutoScaleMode.Font;
			ClientSize          = new System.Drawing.Size(421, 137);
			Controls.Add(_labelName);
			Controls.Add(_textBoxName);
			Controls.Add(_buttonBrowse);
			Controls.Add(_labelLanguage);
			Controls.Add(_comboBoxLanguage);
			Controls.Add(_buttonOK);
			Controls.Add(_buttonCancel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox     = false;
			MinimizeBox     = false;
			Name            = "SaveForm";
			Text            = "Save As";
			// OnLoad runs once, just before the first show, by which time the caller has set
			// IsSaas.
			Load += OnLoad;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
