using System;
using System.Windows.Forms;

namespace YouTubeOutput
{
    /// <summary>
    /// A window around a WebBrowser whose Navigating event fires for every address the browser
    /// goes to: the one it is sent to, the ones a page leads to, and server redirects, which
    /// the WebBrowser control itself reports only as Navigated.
    /// </summary>
    public class WebBrowserThatFiresNavigatingForRedirects : Form
    {
        private readonly WebBrowser _browser;
        private Uri _lastNavigating;

        public event WebBrowserNavigatingEventHandler Navigating;

        public WebBrowserThatFiresNavigatingForRedirects()
        {
            ClientSize = new System.Drawing.Size(800, 600);
            StartPosition = FormStartPosition.CenterScreen;
            _browser = new WebBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };
            _browser.Navigating += (sender, e) => OnNavigating(e);
            _browser.Navigated += (sender, e) =>
            {
                if (e.Url != _lastNavigating)
                    OnNavigating(new WebBrowserNavigatingEventArgs(e.Url, string.Empty));
            };
            Controls.Add(_browser);
        }

        public void Navigate(Uri uri)
        {
            var e = new WebBrowserNavigatingEventArgs(uri, string.Empty);
            OnNavigating(e);
            if (!e.Cancel)
                _browser.Navigate(uri);
        }

        public void HideBrowser()
        {
            _browser.Visible = false;
        }

        private void OnNavigating(WebBrowserNavigatingEventArgs e)
        {
            _lastNavigating = e.Url;
            if (Navigating != null)
                Navigating(this, e);
        }
    }
}
