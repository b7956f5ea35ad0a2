/*
 * A fixed-size dialog with a caption, a bar running from 0 to 100 and a Cancel button. Callers
 * push progress into it as a fraction through ReportProgress, and subscribe to OnCancelProgress to
 * learn when the user cancels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using YouTubeOutput.Properties;

namespace YouTubeOutput
{
    /// <summary>
    /// The plug-in's own upload progress window, used when the output doesn't come from the
    /// host's editor. Its Cancel raises OnCancelProgress.
    /// </summary>
    public class ProgressBar : Form
    {
        public delegate void ReportProgressEvent(double progress);

        public delegate void CancelProgressEvent();

        public event CancelProgressEvent OnCancelProgress;

        private readonly System.Windows.Forms.ProgressBar _progressBar;
        private readonly Button _cancelButton;

        public ProgressBar()
        {
            Text = Resources.PROGRESS_TITLE;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            // With no control box the title bar has no close button, so Cancel is the only thing
            // the user can act on in this window.
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 90);

            Controls.Add(new Label { Text = Resources.PROGRESS_DESCRIPTION, Location = new Point(12, 12), AutoSize = true });
            _progressBar = new System.Windows.Forms.ProgressBar { Location = new Point(12, 34), Size = new Size(296, 20), Maximum = 100 };
            Controls.Add(_progressBar);
            _cancelButton = new Button { Text = Resources.PROGRESS_CANCEL, Location = new Point(233, 60), Size = new Size(75, 23) };
            _cancelButton.Click += CancelButtonClick;
            Controls.Add(_cancelButton);
        }

        /// <summary>Shows progress given as 0.0 to 1.0.</summary>
        public void ReportProgress(double progress)
        {
            // Scales to percent and clamps, because a Value outside 0 to Maximum throws. For
            // example, 0.456 gives 45 since the cast truncates, 1.2 gives 100, and -0.1 gives 0.
            _progressBar.Value = Math.Max(0, Math.Min(100, (int)(progress * 100)));
        }

        private void CancelButtonClick(object sender, EventArgs e)
        {
            // The button is disabled first so that repeated clicks raise OnCancelProgress only
            // once; nothing here enables it again.
            _cancelButton.Enabled = false;
            if (OnCancelProgress != null)
                OnCancelProgress();
        }
    }
}
