/*
 * Lists the normalizer file names in a read-only grid and, on double-click, hands the chosen name
 * and its path to the open main window, which then loads that file's data. LoadFiles(string) fills
 * the grid and labels each entry Custom or Built-In by whether a .txt file with the same relative
 * name exists under the given folder. The parameterless overload fills the grid without that
 * column and leaves the folder empty. Picking a row also closes any open SaasForm and then this
 * form.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Pelriren.Normalizer.Editor
{
    public partial class FileForm : Form
    {
        /// <summary>
        /// Looked up by form name when this form is constructed, so the main window must already be
        /// open by then.
        /// </summary>
        private readonly MainForm _form = Application.OpenForms["MainForm"] as MainForm;
        private string _dataPath;

        public FileForm()
        {
            InitializeComponent();
        }
        public void LoadFiles(string saveToPath)
        {
            _dataPath = saveToPath;
            LoadFiles();
            var customizedFileNames = Directory.EnumerateFiles(saveToPath, "*.txt", SearchOption.AllDirectories).Select(c => c.Substring(saveToPath.Length + 1)).ToList();

            foreach (DataGridViewRow row in dgvFiles.Rows)
            {
                row.Cells[1].Value = customizedFileNames.Contains(row.Cells[0].Value.ToString()) ? "Custom" : "Built-In";
            }
            dgvFiles.Columns[1].Visible = true;
        }

        public void LoadFiles()
        {
            foreach (var fileName in NormalizerFileNames.FileNames)
            {
                dgvFiles.Rows.Add(fileName);
            }
            dgvFiles.Columns[1].Visible = false;
        }

        private void dgvFiles_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the column header, which is ignored.
            if (e.RowIndex != -1)
            {
                var normalizerFileName = dgvFiles.Rows[e.RowIndex].Cells[0].Value.ToString();
                // Empty when the grid was filled by the parameterless overload, and that empty
                // path is still passed on to GetDataFromFile.
                var normalizerFilePathAndName = !string.IsNullOrEmpty(_dataPath) ? Path.Combine(_dataPath, dgvFiles.Rows[e.RowIndex].Cells[0].Value.ToString()) : string.Empty;
                _form.NormalizerFileName = normalizerFileName;
                _form.NormalizerFilePathAndName = normalizerFilePathAndName;
                _form.EnableControls();
                _form.GetDataFromFile(normalizerFilePathAndName);
                var saasForm = Application.OpenForms["SaasForm"] as SaasForm;
                if (saasForm != null)
                {
                    saasForm.Close();
                }
                Close();
            }
        }

        private void lnkFileDescriptions_Click(object sender, EventArgs e)
        {
            FileDescriptionsForm descriptions = new FileDescriptionsForm();
            descriptions.Show();
        }       
    }
}
