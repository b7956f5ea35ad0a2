// Stand-in for the maker's forms library (TechSmith.Forms): a message box that stays above
// other windows, owned by a hidden top-most window.
using System.Windows.Forms;

namespace TechSmith.Forms
{
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string text)
        {
            return Show(text, string.Empty);
        }

        public static DialogResult Show(string text, string caption)
        {
            using (var owner = new Form { TopMost = true, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual,
                Location = new System.Drawing.Point(-32000, -32000), Size = new System.Drawing.Size(1, 1) })
            {
                owner.Show();
                return MessageBox.Show(owner, text, caption);
            }
        }
    }
}
