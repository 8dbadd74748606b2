/*
 * Read-only window that shows the file descriptions text from resources.
 */
using System.Windows.Forms;

namespace Pelriren.Normalizer.Editor
{
    public partial class FileDescriptionsForm : Form
    {
        public FileDescriptionsForm()
        {
            InitializeComponent();
        }
    }
}
