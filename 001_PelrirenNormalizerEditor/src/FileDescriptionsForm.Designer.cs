namespace Pelriren.Normalizer.Editor
{
    partial class FileDescriptionsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileDescriptionsForm));
            this.txtFileDescriptions = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // txtFileDescriptions
            // 
            this.txtFileDescriptions.BackColor = System.Drawing.Color.White;
            this.txtFileDescriptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtFileDescriptions.Location = new System.Drawing.Point(0, 0);
            this.txtFileDescriptions.Name = "txtFileDescriptions";
            this.txtFileDescriptions.ReadOnly = true;
            this.txtFileDescriptions.Size = new System.Drawing.Size(695, 604);
            this.txtFileDescriptions.TabIndex = 0;
            this.txtFileDescriptions.Text = resources.GetString("txtFileDescriptions.Text");
            // 
            // FileDescriptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(695, 604);
            this.Controls.Add(this.txtFileDescriptions);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FileDescriptionsForm";
            this.Text = "Pelriren Normalization Editor - File Descriptions";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RichTextBox txtFileDescriptions;
    }
}
