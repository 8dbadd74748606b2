/*
 * A modal dialog that collects the paths of a taxonomies file and a skills file. Both text boxes
 * call UpdateUI on every text change, so OK stays enabled only while both paths name existing
 * files. The Browse buttons go through SelectFile, which picks its start folder from the box's
 * current path or from the static _lastPath. OK stores the skills file's folder in _lastPath and
 * closes with DialogResult.OK, and the caller then reads the paths through TaxonomiesFile and
 * SkillsFile.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Configuration;

namespace Pelriren.SkillsEditor
{
    public class OpenForm : Form
    {
        static readonly Settings settings = new Settings();

        private System.ComponentModel.IContainer components;
        private Label label2;
        private TextBox tbTaxonomiesFile;
        private TextBox tbSkillsFile;
        private Label label3;
        private Button btnTaxonomiesFile;
        private Button btnSkillsFile;
        private Panel panelCustom;
        private Button btnOk;
        private Button btnCancel;

        #region Constructor
        public OpenForm()
        {
            InitializeComponent();
            // Runs once at construction because TextChanged only fires on later edits, so the
            // button starts in the right state.
            UpdateUI();
        }

        private void OpenForm_Load(object sender, EventArgs e)
        {
            // The whole form is passed here, but only the two text boxes are passed back on
            // closing.
            settings.LoadControl(this, true);
        }

        private void OpenForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            settings.SaveControl(tbTaxonomiesFile);
            settings.SaveControl(tbSkillsFile);
        }
        #endregion

        #region Public Properties
        public string TaxonomiesFile
        {
            get { return tbTaxonomiesFile.Text; }
            set { tbTaxonomiesFile.Text = value; }
        }

        public string SkillsFile
        {
            get { return tbSkillsFile.Text; }
            set { tbSkillsFile.Text = value; }
        }
        #endregion

        #region Button Events
        private void btnOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            // Kept in memory only; SelectFile reads this back as its start folder when a box is
            // empty.
            _lastPath = Path.GetDirectoryName(tbSkillsFile.Text);
            this.Close();
        }

        private void btnTaxonomiesFile_Click(object sender, EventArgs e)
        {
            var taxonomiesFile = tbTaxonomiesFile.Text;
            tbTaxonomiesFile.Text = SelectFile(taxonomiesFile);
            // Picking another taxonomies file resets the skills box to that folder plus a trailing
            // separator, which is not an existing file, so OK turns off until a skills file is
            // chosen. Cancelling the browse dialog leaves both boxes as they were.
            if (tbTaxonomiesFile.Text != taxonomiesFile)
                tbSkillsFile.Text = Path.GetDirectoryName(tbTaxonomiesFile.Text) + Path.DirectorySeparatorChar;
        }

        private void btnSkillsFile_Click(object sender, EventArgs e)
        {
            tbSkillsFile.Text = SelectFile(tbSkillsFile.Text);
        }
        #endregion

        #region TextBox Events
        private void SomethingChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }
        #endregion

        #region Private Helpers
        /// <summary>
        /// The folder of the last skills file confirmed with OK, shared by every Open dialog of
        /// this run. The app settings are read-only, so the LastPath setting only gives its
        /// first value.
        /// </summary>
        private static string _lastPath = ConfigurationManager.AppSettings["LastPath"];

        /// <summary>
        /// Falls back to the literal folder name when the DefaultDataDirectory key is absent from
        /// the app settings.
        /// </summary>
        private readonly string DefaultDataDirectory = ConfigurationManager.AppSettings["DefaultDataDirectory"] ?? "Pelriren.SkillsEditor.Data";

        private void UpdateUI()
        {
            // File.Exists is false for an empty path or a folder, so a path ending in a separator
            // keeps OK off.
            btnOk.Enabled = File.Exists(tbTaxonomiesFile.Text) && File.Exists(tbSkillsFile.Text);
        }

        /// <summary>
        /// Returns the chosen file, or the unchanged initialFile when the dialog is cancelled, so
        /// callers can assign the result back without checking.
        /// </summary>
        private string SelectFile(string initialFile)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.CheckFileExists = true;
            fileDialog.Multiselect = false;
            // A non-empty box takes priority: its folder is used only if it exists, and _lastPath
            // is not consulted even when it doesn't. For example, a box holding C:\data\ gives
            // GetDirectoryName C:\data, so the dialog opens in the folder the taxonomies browse
            // just set.
            if (!string.IsNullOrEmpty(initialFile))
            {
                var initialDir = Path.GetDirectoryName(initialFile);
                if (!string.IsNullOrEmpty(initialDir) && Directory.Exists(initialDir))
                {
                    fileDialog.InitialDirectory = initialDir;
                }
            }
            else if (Directory.Exists(_lastPath))
            {
                fileDialog.InitialDirectory = _lastPath;
            }
            var result = initialFile;
            if (fileDialog.ShowDialog(this) == DialogResult.OK)
                result = fileDialog.FileName;
            return result;
        }
        #endregion

        #region Disposer
        /// <summary>
        /// Standard designer disposal; components stays null unless the designer adds components
        /// needing it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.tbTaxonomiesFile = new System.Windows.Forms.TextBox();
            this.tbSkillsFile = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnTaxonomiesFile = new System.Windows.Forms.Button();
            this.btnSkillsFile = new System.Windows.Forms.Button();
            this.panelCustom = new System.Windows.Forms.Panel();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panelCustom.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(-3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(121, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Select a taxonomies file:";
            // 
            // tbTaxonomiesFile
            // 
            this.tbTaxonomiesFile.Location = new System.Drawing.Point(0, 16);
            this.tbTaxonomiesFile.Name = "tbTaxonomiesFile";
            this.tbTaxonomiesFile.Size = new System.Drawing.Size(317, 20);
            this.tbTaxonomiesFile.TabIndex = 5;
            this.tbTaxonomiesFile.TextChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // tbSkillsFile
            // 
            this.tbSkillsFile.Location = new System.Drawing.Point(0, 55);
            this.tbSkillsFile.Name = "tbSkillsFile";
            this.tbSkillsFile.Size = new System.Drawing.Size(317, 20);
            this.tbSkillsFile.TabIndex = 7;
            this.tbSkillsFile.TextChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(-3, 39);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(90, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Select a skills file:";
            // 
            // btnTaxonomiesFile
            // 
            this.btnTaxonomiesFile.Location = new System.Drawing.Point(323, 14);
            this.btnTaxonomiesFile.Name = "btnTaxonomiesFile";
            this.btnTaxonomiesFile.Size = new System.Drawing.Size(75, 23);
            this.btnTaxonomiesFile.TabIndex = 8;
            this.btnTaxonomiesFile.Text = "Browse...";
            this.btnTaxonomiesFile.UseVisualStyleBackColor = true;
            this.btnTaxonomiesFile.Click += new System.EventHandler(this.btnTaxonomiesFile_Click);
            // 
            // btnSkillsFile
            // 
            this.btnSkillsFile.Location = new System.Drawing.Point(323, 53);
            this.btnSkillsFile.Name = "btnSkillsFile";
            this.btnSkillsFile.Size = new System.Drawing.Size(75, 23);
            this.btnSkillsFile.TabIndex = 9;
            this.btnSkillsFile.Text = "Browse...";
            this.btnSkillsFile.UseVisualStyleBackColor = true;
            this.btnSkillsFile.Click += new System.EventHandler(this.btnSkillsFile_Click);
            // 
            // panelCustom
            // 
            this.panelCustom.Controls.Add(this.label2);
            this.panelCustom.Controls.Add(this.tbTaxonomiesFile);
            this.panelCustom.Controls.Add(this.btnSkillsFile);
            this.panelCustom.Controls.Add(this.label3);
            this.panelCustom.Controls.Add(this.btnTaxonomiesFile);
            this.panelCustom.Controls.Add(this.tbSkillsFile);
            this.panelCustom.Location = new System.Drawing.Point(11, 10);
            this.panelCustom.Name = "panelCustom";
            this.panelCustom.Size = new System.Drawing.Size(398, 87);
            this.panelCustom.TabIndex = 11;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(253, 119);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 12;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(334, 119);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // OpenForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(418, 152);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.panelCustom);
            this.Name = "OpenForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Open";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OpenForm_FormClosing);
            this.Load += new System.EventHandler(this.OpenForm_Load);
            this.panelCustom.ResumeLayout(false);
            this.panelCustom.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
