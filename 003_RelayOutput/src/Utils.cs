/*
 * Holds small WinForms helpers. One selects all of a text box's text when it gains focus from the
 * keyboard. The other shows a message chosen from a web exception's status.
 */
using System.Net;
using System.Windows.Forms;
using RelayOutput.Properties;

using System.Security.Permissions;
namespace RelayOutput
{
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public static class Utils
	{
		public static void SelectAllIfTabbedTo(this TextBox textBox)
		{
			// Each call adds another subscription, so a text box should be registered only once.
			textBox.Enter += textBox_Enter_SelectAllIfTabbedTo;
		}

		private static void textBox_Enter_SelectAllIfTabbedTo(object sender, System.EventArgs e)
		{
			var textBox = (TextBox)sender;
			// No mouse button is pressed when focus comes from the keyboard, such as Tab. A click
			// therefore leaves the caret where the user clicked.
			if (Control.MouseButtons == MouseButtons.None)
				textBox.SelectAll();
		}

		public static void DisplayWebExceptionErrorMessage(WebException webException)
		{
			// Three statuses have their own messages. All other statuses show the default one.
			switch (webException.Status)
			{
				case WebExceptionStatus.NameResolutionFailure:
					MessageBox.Show(Resources.WEBEX_SERVER_NOT_REACHABLE);
					break;
				case WebExceptionStatus.TrustFailure:
					MessageBox.Show(Resources.WEBEX_SSL_CERT_ERROR);
					break;
				case WebExceptionStatus.Timeout:
					MessageBox.Show(Resources.WEBEX_TIMEOUT);
					break;
				default:
					MessageBox.Show(Resources.WEBEX_DEFAULT_ERROR);
					break;
			}
		}
	}
}
