/*
 * Wait dialog with no control box, showing a marquee progress bar and a description label.
 */
using System.Windows.Forms;

namespace RelayOutput.UI
{
    public partial class ProgressForm : Form
    {
        public ProgressForm()
        {
            InitializeComponent();
        }
    }
}
