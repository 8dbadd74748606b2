/*
 * Shows a small dialog where the user names a normalization file, either by typing a path or by
 * picking one in a file browser. The chosen path is exposed through NormalizationFile. The OK
 * button is enabled only while the text box names an existing file, and this is checked again on
 * every text change. Picking a file in the browser, or clicking OK, closes the dialog with an OK
 * result. Callers can set NormalizationFile beforehand to prefill the box and read it after the
 * dialog closes.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Windows.Forms;

namespace Pelriren.Normalizer.Editor
{
	/// <summary>
	/// The outcome is reported through DialogResult: OK comes from the OK button or a successful
	/// browse, and Cancel comes from the Cancel button, whose DialogResult property closes the form
	/// without a handler.
	/// </summary>
	public class OpenForm : Form
	{
		// Private Variables
		private readonly string _defaultDataDirectory = ConfigurationManager.AppSettings["DefaultDataDirectory"]
		                                               ?? "Pelriren.Normalizer.Editor.Data";

		// Private Controls
		private IContainer _components;
		private Button     _buttonCancel;
		private Button     _buttonOK;
		private Panel      _panelCustom;
		private Label      _label2;
		private TextBox    _textBoxNormalizationFile;
		private Button     _buttonNormalizationFile;

		// Public Constructors
		public OpenForm()
		{
			InitializeComponents();
			// OK starts disabled unless the box already names an existing file, and the check runs
			// again whenever the box's text changes.
			ControlStateSelect();
			_textBoxNormalizationFile.TextChanged += (sender, e) => ControlStateSelect();
		}

		// Public Properties
		public String NormalizationFile
		{
			// Returns the box text exactly as typed, so it may be empty or name a missing file if
			// the dialog was cancelled.
			get => _textBoxNormalizationFile.Text;
			// Setting the text raises TextChanged, so the OK button's enabled state follows any
			// value assigned here.
			set => _textBoxNormalizationFile.Text = value;
		}

		// Private Methods
		private void ControlStateSelect()
		{
			// File.Exists gives false for an empty string, a bad path or a directory, so each of
			// these leaves OK disabled.
			_buttonOK.Enabled = File.Exists(_textBoxNormalizationFile.Text);
		}

		private void OnButtonOKClick(object sender, EventArgs e)
		{
			// The OK button has no DialogResult set in InitializeComponents, so the handler sets
			// it before closing.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void OnButtonNormalizationFileClick(object sender, EventArgs e)
		{
			   // If the browser is cancelled, the helper returns the current text, so the box
			   // keeps its value.
			   _textBoxNormalizationFile.Text = BrowseForNormalizationFile(_textBoxNormalizationFile.Text);
		}

		private String BrowseForNormalizationFile(String initialFile)
		{
			// CheckFileExists makes the browser reject names of files that do not exist, and
			// RestoreDirectory puts the process's current directory back afterwards.
			OpenFileDialog dialog = new OpenFileDialog
								    {
									    CheckFileExists  = true,
									    Multiselect      = false,
									    RestoreDirectory = true
								    };

			string result = initialFile;

			if(dialog.ShowDialog(this) == DialogResult.OK)
			{
				result       = dialog.FileName;
				// A successful pick ends this dialog with OK at once; the returned path is still
				// written into the box by the caller.
				DialogResult = DialogResult.OK;

				Close();
			}

			// FileName has already been copied into result, so disposing the dialog here loses
			// nothing.
			dialog.Dispose();
			return result;
		}

		// Overridden Methods
		protected override void Dispose(Boolean disposing)
		{
			// The container is released only on an explicit dispose, not from a finalizer.
			if(disposing && (_components != null))
			{
				_components.Dispose();
			}

			base.Dispose(disposing);
		}

		// Private Methods
		private void InitializeComponents()
		{
			_buttonCancel            = new Button();
			_buttonOK                = new Button();
			_panelCustom             = new Panel();
			_label2                  = new Label();
			_textBoxNormalizationFile      = new TextBox();
			_buttonNormalizationFile = new Button();
		    _panelCustom.SuspendLayout();
		    // Layout is suspended while the controls are configured and resumed only after all of
		    // them have been added.
		    SuspendLayout();
			// 
			// buttonCancel
			// 
			_buttonCancel.DialogResult = DialogResult.Cancel;
			_buttonCancel.Location     = new System.Drawing.Point(335, 73);
			_buttonCancel.Name         = "btnCancel";
			_buttonCancel.Size         = new System.Drawing.Size(75, 23);
			_buttonCancel.TabIndex     = 16;
			_buttonCancel.Text         = "Cancel";
			_buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			_buttonOK.Location = new System.Drawing.Point(254, 73);
			_buttonOK.Name     = "btnOk";
			_buttonOK.Size     = new System.Drawing.Size(75, 23);
			_buttonOK.TabIndex = 15;
			_buttonOK.Text     = "OK";
			_buttonOK.UseVisualStyleBackColor = true;
			_buttonOK.Click += OnButtonOKClick;
			// 
			// panelCustom
			// 
			_panelCustom.Controls.Add(_label2);
			_panelCustom.Controls.Add(_textBoxNormalizationFile);
			_panelCustom.Controls.Add(_buttonNormalizationFile);
			_panelCustom.Location = new System.Drawing.Point(12, 12);
			_panelCustom.Name     = "panelCustom";
			_panelCustom.Size     = new System.Drawing.Size(398, 55);
			_panelCustom.TabIndex = 14;
			// 
			// label2
			// 
			_label2.AutoSize = true;
			_label2.Location    = new System.Drawing.Point(-3, 0);
			_label2.Name        = "label2";
			_label2.Size        = new System.Drawing.Size(129, 13);
			_label2.TabIndex    = 4;
			_label2.Text        = "Select a normalization file:";
			// 
			// txtNormalizationFile
			// 
			_textBoxNormalizationFile.Location = new System.Drawing.Point(0, 16);
			_textBoxNormalizationFile.Name     = "txtNormalizationFile";
			_textBoxNormalizationFile.Size     = new System.Drawing.Size(317, 20);
			_textBoxNormalizationFile.TabIndex = 5;
			// 
			// btnNormalizationFile
			// 
			_buttonNormalizationFile.Location = new System.Drawing.Point(323, 14);
			_buttonNormalizationFile.Name     = "btnNormalizationFile";
			_buttonNormalizationFile.Size     = new System.Drawing.Size(75, 23);
			_buttonNormalizationFile.TabIndex = 8;
			_buttonNormalizationFile.Text     = "Browse...";
			_buttonNormalizationFile.UseVisualStyleBackColor = true;
			_buttonNormalizationFile.Click += OnButtonNormalizationFileClick;
			// 
			// OpenForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode       = AutoScaleMode.Font;
			ClientSize          = new System.Drawing.Size(421, 105);
			Controls.Add(_buttonCancel);
			Controls.Add(_buttonOK);
			Controls.Add(_panelCustom);
			Name      = "OpenForm";
			Text      = "Open File";
		    _panelCustom.ResumeLayout(false);
		    _panelCustom.PerformLayout();
		    ResumeLayout(false);
		}
	}
}
