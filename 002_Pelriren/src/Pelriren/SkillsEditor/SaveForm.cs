/*
 * Shows a Save As dialog that takes a trimmed list name and a language from Language.Languages. It
 * then passes the name, the language's two-letter code and false to SetSkillsData on the open
 * SaasForm, which does the saving.
 */
using System;
using System.Windows.Forms;

namespace Pelriren.SkillsEditor
{
    /// <summary>
    /// Save As for the SaaS account: asks a list name and a language, then uploads the open skills
    /// data set through the open SaasForm.
    /// </summary>
    public class SaveForm : Form
    {
        private System.ComponentModel.IContainer components;
        private Label label1;
        private TextBox tbName;
        private Label label2;
        private ComboBox cbLanguage;
        private Button btnOk;
        private Button btnCancel;

        #region Constructor
        public SaveForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Button Events
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Both are required, as the account ID and service key are.
            if (String.IsNullOrEmpty(tbName.Text.Trim()))
            {
                MessageBox.Show("Please enter a list name.", "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The box is a DropDownList, so no text can be typed, and SelectedItem stays null
            // until a language is picked.
            if (cbLanguage.SelectedItem == null)
            {
                MessageBox.Show("Please select a language.", "Pelriren Skills Editor", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The dialog must be used while a form named SaasForm is open, because the data goes
            // to that instance.
            var saasForm = Application.OpenForms["SaasForm"] as SaasForm;
            // The box shows EnglishName, but only the two-letter code is passed on, and the name
            // is trimmed again so that no spaces reach the list name.
            saasForm.SetSkillsData(tbName.Text.Trim(), ((Language)cbLanguage.SelectedItem).TwoLetterISOLanguageName, false);

            // Cancel needs no handler: btnCancel's DialogResult closes the dialog with Cancel.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        #endregion

        #region Disposer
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
            this.label1 = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbLanguage = new System.Windows.Forms.ComboBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 10);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "List name:";
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(12, 26);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(317, 20);
            this.tbName.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 52);
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            this.label2.Text = "Language:";
            // 
            // cbLanguage
            // 
            this.cbLanguage.DisplayMember = "EnglishName";
            this.cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguage.Location = new System.Drawing.Point(12, 68);
            this.cbLanguage.Name = "cbLanguage";
            this.cbLanguage.Size = new System.Drawing.Size(317, 21);
            this.cbLanguage.TabIndex = 3;
            this.cbLanguage.Items.AddRange(Language.Languages);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(173, 104);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(254, 104);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // SaveForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(341, 137);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbLanguage);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveForm";
            this.Text = "Save As";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
