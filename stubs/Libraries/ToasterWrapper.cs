// Stand-in for the maker's shared library CommonUtilAssembly (its toaster), which is not to be
// had here: a small top-most window in the screen's lower right corner showing the caption, the
// text and the icon; a click calls the callback, and it closes by itself after a while.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CommonUtilAssembly
{
    public delegate void MyCallback();

    public static class ToasterWrapper
    {
        public const int DisplayMilliseconds = 6000;

        public static void DisplayToaster(string caption, string text, string icon, MyCallback callback)
        {
            var toaster = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                ShowInTaskbar = false,
                TopMost = true,
                StartPosition = FormStartPosition.Manual,
                ClientSize = new Size(320, 80),
                Text = caption
            };
            var area = Screen.PrimaryScreen.WorkingArea;
            toaster.Location = new Point(area.Right - toaster.Width - 8, area.Bottom - toaster.Height - 8);

            var picture = new PictureBox { Location = new Point(8, 8), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.StretchImage };
            if (File.Exists(icon))
                picture.Image = new Icon(icon).ToBitmap();
            var label = new Label { Location = new Point(48, 8), Size = new Size(264, 64), Text = text };
            toaster.Controls.Add(picture);
            toaster.Controls.Add(label);

            EventHandler clicked = (sender, e) =>
            {
                toaster.Close();
                if (callback != null)
                    callback();
            };
            label.Click += clicked;
            picture.Click += clicked;
            toaster.Click += clicked;

            var timer = new Timer { Interval = DisplayMilliseconds };
            timer.Tick += (sender, e) => toaster.Close();
            toaster.FormClosed += (sender, e) => timer.Dispose();
            timer.Start();
            toaster.Show();
        }
    }
}
