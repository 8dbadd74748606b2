namespace Pelriren.Normalizer.Editor
{
	partial class SaasForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaasForm));
			this.btnClose = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnSaveAs = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnOpen = new System.Windows.Forms.Button();
			this.label6 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.btnListData = new System.Windows.Forms.Button();
			this.dgvAccountSettings = new System.Windows.Forms.DataGridView();
			this.txtServiceKey = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtAccountId = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dgvAccountSettings)).BeginInit();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(516, 361);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(69, 30);
			this.btnClose.TabIndex = 46;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btn_close_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Enabled = false;
			this.btnDelete.Location = new System.Drawing.Point(216, 361);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(69, 30);
			this.btnDelete.TabIndex = 45;
			this.btnDelete.Text = "Delete";
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnSaveAs
			// 
			this.btnSaveAs.Location = new System.Drawing.Point(145, 361);
			this.btnSaveAs.Name = "btnSaveAs";
			this.btnSaveAs.Size = new System.Drawing.Size(69, 30);
			this.btnSaveAs.TabIndex = 44;
			this.btnSaveAs.Text = "Save As...";
			this.btnSaveAs.UseVisualStyleBackColor = true;
			this.btnSaveAs.Click += new System.EventHandler(this.btnSaveAs_Click);
			// 
			// btnSave
			// 
			this.btnSave.Enabled = false;
			this.btnSave.Location = new System.Drawing.Point(74, 361);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(69, 30);
			this.btnSave.TabIndex = 43;
			this.btnSave.Text = "Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnOpen
			// 
			this.btnOpen.Enabled = false;
			this.btnOpen.Location = new System.Drawing.Point(3, 361);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(69, 30);
			this.btnOpen.TabIndex = 42;
			this.btnOpen.Text = "Open";
			this.btnOpen.UseVisualStyleBackColor = true;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// label6
			// 
			this.label6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label6.Location = new System.Drawing.Point(6, 7);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(579, 18);
			this.label6.TabIndex = 41;
			this.label6.Text = "Enter your Software as a Service Account ID and Service Key below:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 85);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(277, 13);
			this.label1.TabIndex = 40;
			this.label1.Text = "Existing Normalization Lists (select a row for more actions)";
			// 
			// btnListData
			// 
			this.btnListData.Location = new System.Drawing.Point(516, 80);
			this.btnListData.Name = "btnListData";
			this.btnListData.Size = new System.Drawing.Size(69, 23);
			this.btnListData.TabIndex = 36;
			this.btnListData.Text = "Refresh";
			this.btnListData.UseVisualStyleBackColor = true;
			this.btnListData.Click += new System.EventHandler(this.btnListData_Click);
			// 
			// dgvAccountSettings
			// 
			this.dgvAccountSettings.AllowUserToAddRows = false;
			this.dgvAccountSettings.AllowUserToDeleteRows = false;
			this.dgvAccountSettings.AllowUserToOrderColumns = true;
			this.dgvAccountSettings.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgvAccountSettings.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
			this.dgvAccountSettings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvAccountSettings.Location = new System.Drawing.Point(5, 104);
			this.dgvAccountSettings.MultiSelect = false;
			this.dgvAccountSettings.Name = "dgvAccountSettings";
			this.dgvAccountSettings.ReadOnly = true;
			this.dgvAccountSettings.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvAccountSettings.Size = new System.Drawing.Size(580, 251);
			this.dgvAccountSettings.TabIndex = 37;
			this.dgvAccountSettings.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvAccountSettings_CellClick);
			this.dgvAccountSettings.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvAccountSettings_CellDoubleClick);
			this.dgvAccountSettings.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvAccountSettings_CellMouseDown);
			this.dgvAccountSettings.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvAccountSettings_ColumnHeaderMouseClick);
			// 
			// txtServiceKey
			// 
			this.txtServiceKey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtServiceKey.Location = new System.Drawing.Point(74, 54);
			this.txtServiceKey.Name = "txtServiceKey";
			this.txtServiceKey.Size = new System.Drawing.Size(511, 20);
			this.txtServiceKey.TabIndex = 35;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 57);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 13);
			this.label3.TabIndex = 39;
			this.label3.Text = "Service Key";
			// 
			// txtAccountId
			// 
			this.txtAccountId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtAccountId.Location = new System.Drawing.Point(74, 28);
			this.txtAccountId.Name = "txtAccountId";
			this.txtAccountId.Size = new System.Drawing.Size(511, 20);
			this.txtAccountId.TabIndex = 34;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 31);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(61, 13);
			this.label2.TabIndex = 38;
			this.label2.Text = "Account ID";
			// 
			// SaasForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(590, 399);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnSaveAs);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnOpen);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnListData);
			this.Controls.Add(this.dgvAccountSettings);
			this.Controls.Add(this.txtServiceKey);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtAccountId);
			this.Controls.Add(this.label2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SaasForm";
			this.Text = "Pelriren Normalization Editor - SaaS Normalizer Data";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SaasForm_FormClosing);
			this.Load += new System.EventHandler(this.OnLoad);
			((System.ComponentModel.ISupportInitialize)(this.dgvAccountSettings)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnSaveAs;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnOpen;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnListData;
		private System.Windows.Forms.DataGridView dgvAccountSettings;
		private System.Windows.Forms.TextBox txtServiceKey;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtAccountId;
		private System.Windows.Forms.Label label2;
	}
}
