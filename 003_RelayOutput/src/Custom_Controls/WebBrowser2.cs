using System.Windows.Forms;

namespace RelayOutput.Custom_Controls
{
    /// <summary>The browser control the identity login page is shown in.</summary>
    public class WebBrowser2 : WebBrowser
    {
        public WebBrowser2()
        {
            ScriptErrorsSuppressed = true;
        }
    }
}
