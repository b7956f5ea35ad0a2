/*
 * A small notice dialog with one message and an OK button. The button sets DialogResult.OK and is
 * the AcceptButton, so Enter or a click closes the dialog when it is shown modally.
 */
using System.Drawing;
using System.Windows.Forms;
using YouTubeOutput.Properties;

namespace YouTubeOutput
{
    /// <summary>Tells the user that the signed-in account has no channel to upload to.</summary>
    public class UnlinkedAccountForm : Form
    {
        public UnlinkedAccountForm()
        {
            Text = Resources.UNLINKED_TITLE;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // TopMost keeps the notice above other windows, including the host's.
            TopMost = true;
            ClientSize = new Size(360, 110);

            Controls.Add(new Label { Text = Resources.UNLINKED_MESSAGE, Location = new Point(12, 12), Size = new Size(336, 56) });
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(273, 76), Size = new Size(75, 23) };
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
