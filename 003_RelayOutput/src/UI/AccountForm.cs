/*
 * Account dialog that shows the saved user name and can log out. Preferences are loaded when the
 * form is built, cleared by Log Out, and saved both after logout and when the form closes. When
 * the server uses browser login, logout also opens the server's logout address in a WebBrowser the
 * form owns. It also expires the cookies, HttpOnly ones included, that wininet holds for three
 * fixed sites.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using RelayOutput.Models;
using RelayOutput.Services;

namespace RelayOutput.UI
{
    public partial class AccountForm : Form
    {
        private RelayPreferences RelayPreferences { get; set; }
        private const string NOT_LOGGED_IN = "Not logged in";

        const int INTERNET_COOKIE_HTTPONLY = 0x00002000;
        private readonly INamedPipeCommunicator _namedPipeCommunicator;

        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool InternetGetCookieEx(
        string pchURL,
        string pchCookieName,
        StringBuilder pchCookieData,
        ref uint pcchCookieData,
        int dwFlags,
        IntPtr lpReserved);

        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int InternetSetCookieEx(
            string lpszURL,
            string lpszCookieName,
            string lpszCookieData,
            int dwFlags,
            IntPtr dwReserved);

        public AccountForm(INamedPipeCommunicator namedPipeCommunicator)
        {
            InitializeComponent();
            _namedPipeCommunicator = namedPipeCommunicator;
            // The reader's constructor already loads the file and creates it if needed; the
            // explicit load returns the instance this form keeps.
            var preferences = new RelayPreferencesReaderWriter();
            RelayPreferences = preferences.LoadRelayPreferences();
        }

        private void ExpireCookies(string url)
        {
            uint datasize =0 ;
            // The first call passes no buffer to learn the needed size, and the second fills a
            // buffer of that size; a failure or a zero size leaves every cookie as it is.
            bool success = InternetGetCookieEx(url, null, null, ref datasize, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero);
            if (success && datasize>0)
            {
                StringBuilder cookieData = new StringBuilder( Convert.ToInt32(datasize));
                success = InternetGetCookieEx(url, null, cookieData, ref datasize,INTERNET_COOKIE_HTTPONLY, IntPtr.Zero);
                if (!success)
                    return;

                string cookies = cookieData.ToString();
                // Pairs are joined by semicolon and space and each is split at its first equals
                // sign, so a=1; b=x=y gives a with 1 and b with x=y; entries without one are
                // skipped.
                string []cookieArray = cookies.Split(new string[]{"; "},StringSplitOptions.None);
                foreach(string cookie in cookieArray)
                {
                    int count = cookie.IndexOf('=');
                    if (count != -1)
                    {
                        string cookieName = cookie.Substring(0, count);
                        string cookieValue = cookie.Substring(count + 1);
                        // Writes the cookie again with the same name and value but an expiry in
                        // the past, which removes it.
                        InternetSetCookieEx(url, cookieName, cookieValue + "; expires = Sat,01-Jan-2000 00:00:00 GMT", INTERNET_COOKIE_HTTPONLY, IntPtr.Zero);
                    }
                }


            }
        }

        private void LogOutButton_Click(object sender, EventArgs e)
        {
            UsernameLabel.Text = NOT_LOGGED_IN;
            LogOutButton.Enabled = false;
            // Cleared first so the logged-out state is what gets saved, here at the end and again
            // on close, whatever the pipe replies.
            RelayPreferences.Clear();

            // See if we can get logout info
            bool? useTechSmithLogin;
            string loginUrl;
            if (_namedPipeCommunicator.SendGetLoginTypeRequest(out useTechSmithLogin, out loginUrl))
            {
                // The flag is nullable; null and false both skip the browser logout.
                if (useTechSmithLogin == true)
                {
                    var wb = new WebBrowser();
                    // The form owns the browser, so it is released with the form.
                    (components ?? (components = new System.ComponentModel.Container())).Add(wb);
                    // Navigation runs asynchronously; the cookie expiry below does not wait for
                    // it.
                    wb.Navigate(new Uri(loginUrl + Constants.ObsaDexRelayAPIKey + "&logout=true"));
                    ExpireCookies("https://google.com/");
                    ExpireCookies("https://twitter.com/");
                    ExpireCookies("https://facebook.com/");
                }
            }

            SaveRelayPreferences();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Runs when the form first appears, so the label reflects the preferences loaded in
            // the constructor.
            if (RelayPreferences.IsAuthenticated())
            {
                UsernameLabel.Text = RelayPreferences.RelayUser.UserName;
                LogOutButton.Enabled = true;
            }
            else
            {
                UsernameLabel.Text = NOT_LOGGED_IN;
                LogOutButton.Enabled = false;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            SaveRelayPreferences();
            base.OnFormClosed(e);
        }

        private void SaveRelayPreferences()
        {
            var relayPreferences = new RelayPreferencesReaderWriter();
            relayPreferences.SaveRelayPreferences(RelayPreferences);
        }
    }
}
