namespace Pelriren.Normalizer.Editor;

partial class MainForm
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
        this.dgvNormalizationData = new System.Windows.Forms.DataGridView();
        this.NormalizedTerm = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.TermToNormalize = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.menuStrip1 = new System.Windows.Forms.MenuStrip();
        this.fiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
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
        this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
        this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.fileDescriptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.txtSearch = new System.Windows.Forms.TextBox();
        this.btnSearch = new System.Windows.Forms.Button();
        ((System.ComponentModel.ISupportInitialize)(this.dgvNormalizationData)).BeginInit();
        this.menuStrip1.SuspendLayout();
        this.SuspendLayout();
        // 
        // dgvNormalizationData
        // 
        this.dgvNormalizationData.AllowUserToOrderColumns = true;
        this.dgvNormalizationData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.dgvNormalizationData.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
        this.dgvNormalizationData.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
        this.dgvNormalizationData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dgvNormalizationData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
        this.NormalizedTerm,
        this.TermToNormalize});
        this.dgvNormalizationData.Location = new System.Drawing.Point(0, 31);
        this.dgvNormalizationData.Name = "dgvNormalizationData";
        this.dgvNormalizationData.Size = new System.Drawing.Size(766, 581);
        this.dgvNormalizationData.TabIndex = 0;
        this.dgvNormalizationData.Visible = false;
        this.dgvNormalizationData.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvNormalizationData_CellMouseDown);
        this.dgvNormalizationData.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvNormalizationData_CellValueChanged);
        this.dgvNormalizationData.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvNormalizationData_KeyDown);
        // 
        // NormalizedTerm
        // 
        this.NormalizedTerm.DataPropertyName = "NormalizedTerm";
        this.NormalizedTerm.HeaderText = "Normalized Term";
        this.NormalizedTerm.Name = "NormalizedTerm";
        // 
        // TermToNormalize
        // 
        this.TermToNormalize.DataPropertyName = "TermToNormalize";
        this.TermToNormalize.HeaderText = "Term to Normalize";
        this.TermToNormalize.Name = "TermToNormalize";
        // 
        // menuStrip1
        // 
        this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.fiToolStripMenuItem,
        this.editToolStripMenuItem,
        this.helpToolStripMenuItem});
        this.menuStrip1.Location = new System.Drawing.Point(0, 0);
        this.menuStrip1.Name = "menuStrip1";
        this.menuStrip1.Size = new System.Drawing.Size(766, 24);
        this.menuStrip1.TabIndex = 3;
        this.menuStrip1.Text = "menuStrip1";
        // 
        // fiToolStripMenuItem
        // 
        this.fiToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.newToolStripMenuItem,
        this.openToolStripMenuItem,
        this.saaSToolStripMenuItem,
        this.toolStripMenuItem1,
        this.saveToolStripMenuItem,
        this.saveAsToolStripMenuItem,
        this.toolStripMenuItem2,
        this.exitToolStripMenuItem});
        this.fiToolStripMenuItem.Name = "fiToolStripMenuItem";
        this.fiToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
        this.fiToolStripMenuItem.Text = "&File";
        // 
        // newToolStripMenuItem
        // 
        this.newToolStripMenuItem.Name = "newToolStripMenuItem";
        this.newToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
        this.newToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
        this.newToolStripMenuItem.Text = "&New";
        this.newToolStripMenuItem.ToolTipText = "Create a new skills data set, discaring all unsaved changes";
        this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
        // 
        // openToolStripMenuItem
        // 
        this.openToolStripMenuItem.Name = "openToolStripMenuItem";
        this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
        this.openToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
        this.openToolStripMenuItem.Text = "&Open...";
        this.openToolStripMenuItem.ToolTipText = "Open an existing skills data set";
        this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
        // 
        // saaSToolStripMenuItem
        // 
        this.saaSToolStripMenuItem.Name = "saaSToolStripMenuItem";
        this.saaSToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
        this.saaSToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
        this.saaSToolStripMenuItem.Text = "SaaS Normalizer Data...";
        this.saaSToolStripMenuItem.Click += new System.EventHandler(this.saaSToolStripMenuItem_Click);
        // 
        // toolStripMenuItem1
        // 
        this.toolStripMenuItem1.Name = "toolStripMenuItem1";
        this.toolStripMenuItem1.Size = new System.Drawing.Size(234, 6);
        // 
        // saveToolStripMenuItem
        // 
        this.saveToolStripMenuItem.Enabled = false;
        this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
        this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
        this.saveToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
        this.saveToolStripMenuItem.Text = "&Save";
        this.saveToolStripMenuItem.ToolTipText = "Save the current skills data set";
        this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
        // 
        // saveAsToolStripMenuItem
        // 
        this.saveAsToolStripMenuItem.Enabled = false;
        this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
        this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
        this.saveAsToolStripMenuItem.Text = "Save &As...";
        this.saveAsToolStripMenuItem.ToolTipText = "Save the skills data set to a new set of files";
        this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
        // 
        // toolStripMenuItem2
        // 
        this.toolStripMenuItem2.Name = "toolStripMenuItem2";
        this.toolStripMenuItem2.Size = new System.Drawing.Size(234, 6);
        // 
        // exitToolStripMenuItem
        // 
        this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
        this.exitToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
        this.exitToolStripMenuItem.Text = "E&xit";
        this.exitToolStripMenuItem.ToolTipText = "Close the application";
        this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
        // 
        // editToolStripMenuItem
        // 
        this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.deleteMenuItem,
        this.toolStripMenuItem3});
        this.editToolStripMenuItem.Name = "editToolStripMenuItem";
        this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
        this.editToolStripMenuItem.Text = "&Edit";
        this.editToolStripMenuItem.Visible = false;
        // 
        // deleteMenuItem
        // 
        this.deleteMenuItem.Name = "deleteMenuItem";
        this.deleteMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
        this.deleteMenuItem.Size = new System.Drawing.Size(131, 22);
        this.deleteMenuItem.Text = "&Delete";
        this.deleteMenuItem.ToolTipText = "Delete the current node and all of its children";
        this.deleteMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
        // 
        // toolStripMenuItem3
        // 
        this.toolStripMenuItem3.Name = "toolStripMenuItem3";
        this.toolStripMenuItem3.Size = new System.Drawing.Size(128, 6);
        // 
        // helpToolStripMenuItem
        // 
        this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.fileDescriptionsToolStripMenuItem});
        this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
        this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
        this.helpToolStripMenuItem.Text = "Help";
        // 
        // fileDescriptionsToolStripMenuItem
        // 
        this.fileDescriptionsToolStripMenuItem.Name = "fileDescriptionsToolStripMenuItem";
        this.fileDescriptionsToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
        this.fileDescriptionsToolStripMenuItem.Text = "File Descriptions";
        this.fileDescriptionsToolStripMenuItem.Click += new System.EventHandler(this.fileDescriptionsToolStripMenuItem_Click);
        // 
        // txtSearch
        // 
        this.txtSearch.Location = new System.Drawing.Point(516, 4);
        this.txtSearch.Name = "txtSearch";
        this.txtSearch.Size = new System.Drawing.Size(145, 20);
        this.txtSearch.TabIndex = 4;
        this.txtSearch.Visible = false;
        // 
        // btnSearch
        // 
        this.btnSearch.Location = new System.Drawing.Point(667, 2);
        this.btnSearch.Name = "btnSearch";
        this.btnSearch.Size = new System.Drawing.Size(75, 23);
        this.btnSearch.TabIndex = 5;
        this.btnSearch.Text = "Search";
        this.btnSearch.UseVisualStyleBackColor = true;
        this.btnSearch.Visible = false;
        this.btnSearch.Click += new System.EventHandler(this.searchBtn_Click);
        // 
        // MainForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(766, 612);
        this.Controls.Add(this.btnSearch);
        this.Controls.Add(this.txtSearch);
        this.Controls.Add(this.menuStrip1);
        this.Controls.Add(this.dgvNormalizationData);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "MainForm";
        this.Text = "Pelriren Normalizer Editor";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
        this.Load += new System.EventHandler(this.MainForm_Load);
        ((System.ComponentModel.ISupportInitialize)(this.dgvNormalizationData)).EndInit();
        this.menuStrip1.ResumeLayout(false);
        this.menuStrip1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private System.Windows.Forms.DataGridView dgvNormalizationData;
    private System.Windows.Forms.MenuStrip menuStrip1;
    private System.Windows.Forms.ToolStripMenuItem fiToolStripMenuItem;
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
    private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
    private System.Windows.Forms.DataGridViewTextBoxColumn NormalizedTerm;
    private System.Windows.Forms.DataGridViewTextBoxColumn TermToNormalize;
    private System.Windows.Forms.TextBox txtSearch;
    private System.Windows.Forms.Button btnSearch;
    private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem fileDescriptionsToolStripMenuItem;
}
