using System;
using System.Windows.Forms;

namespace RelayOutput.Custom_Controls
{
    /// <summary>
    /// Shows a "Loading..." page in the browser while the real page is fetched, then navigates to
    /// it.
    /// </summary>
    public class LoadingSpinnerWebpage
    {
        private readonly string _url;
        private readonly WebBrowser _browser;

        public LoadingSpinnerWebpage(string url, WebBrowser browser)
        {
            _url = url;
            _browser = browser;
        }

        public void Show()
        {
            _browser.DocumentText = "<html><body style=\"font-family:sans-serif;text-align:center;padding-top:200px\">Loading...</body></html>";
            _browser.Navigate(new Uri(_url));
        }
    }
}
