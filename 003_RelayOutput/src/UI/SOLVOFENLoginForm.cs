/*
 * Runs a web login inside a dialog and turns the page's final redirect into saved user
 * credentials. When the form loads it builds the login address, shows a loading spinner over the
 * embedded browser and watches every navigation. A navigation whose address contains
 * "success=true" or "error=" ends the dialog. On error it shows the message and returns Cancel.
 * Otherwise it copies the auth code, user name, email and display name from the query string into
 * the preferences, saves them and returns OK. The back and forward buttons follow the browser's
 * history through UpdateUI.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CommonUtilAssembly;
using RelayOutput.Custom_Controls;
using RelayOutput.Models;
using RelayOutput.Properties;
using RelayOutput.Services;
using WebBrowser2 = RelayOutput.Custom_Controls.WebBrowser2;

using System.Security.Permissions;
namespace RelayOutput.UI
{
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public class SOLVOFENLoginForm : Form
	{
		private readonly WebBrowser2 _browser;

		private IContainer components;
		private Button backButton;
		private Button forwardButton;
		private Button cancelButton;
		private Panel panel1;

		public SOLVOFENLoginForm(RelayPreferences relayPreferences, string loginUrl)
		{
			_browser = new WebBrowser2();
			InitializeComponent();

			// The panel is never shown; it only gives the browser its 400x459 size, which leaves
			// the strip at y=465 free for the buttons.
			panel1.Visible = false;
			
			_browser.Size = panel1.Size;
			_browser.Navigated += UpdateUI;
			

			Controls.Add(_browser);

			Load += (sender, args) =>
			        {
			        	// The two constants are appended directly to loginUrl with no separator,
			        	// so loginUrl must already end where they belong.
			        	var authUrl = new Uri(loginUrl + Constants.ObsaDexRelayAPIKey + Constants.ObsaDexSnagitProductKey);
			        	
						var loadingSpinner = new LoadingSpinnerWebpage(authUrl.ToString(), _browser);
						loadingSpinner.Show();

			        	// This handler runs in addition to UpdateUI. The match is
			        	// case-insensitive, but the tokens are split from the original-case
			        	// address, so values keep their case.
			        	_browser.Navigated += (browserSender, navigatedEvent) =>
			        	                 	{
			        	                 		var navigatedUrl = navigatedEvent.Url.ToString();
			        	                 		var lowerCaseNavigatedUrl = navigatedUrl.ToLowerInvariant();
												if (lowerCaseNavigatedUrl.Contains("success=true") || lowerCaseNavigatedUrl.Contains("error="))
												{
													var tokens = new System.Collections.Generic.List<string>(navigatedUrl.Split('?', '&'));

													// A missing error token is normal on success, so it
													// is not logged.
													var error = GetToken(tokens, "error", false);
													if (!string.IsNullOrEmpty(error))
													{
														MessageBox.Show(error);
														DialogResult = DialogResult.Cancel;
													}
													else
													{
														relayPreferences.RelayUser.AuthCode = GetToken(tokens, "authcode", true);
														relayPreferences.RelayUser.UserName = GetToken(tokens, "username", true);
														relayPreferences.RelayUser.Email = GetToken(tokens, "email", true);
														relayPreferences.RelayUser.UserDisplayName = GetToken(tokens, "displayname", true);

														var readerWriter = new RelayPreferencesReaderWriter();
														readerWriter.SaveRelayPreferences(relayPreferences);

														DialogResult = DialogResult.OK;
													}
													// Both branches end here, so the first matching
													// navigation always closes the dialog.
													Close();
												}
			        	                 	};
			        };
		}

		private void backButton_Click(object sender, EventArgs e)
		{
			_browser.GoBack();
		}

		private void forwardButton_Click(object sender, EventArgs e)
		{
			_browser.GoForward();
		}

		/// <summary>
		/// Keeps the arrow buttons enabled only while the browser has history in that direction.
		/// </summary>
		private void UpdateUI(object sender, WebBrowserNavigatedEventArgs e)
		{
			backButton.Enabled = _browser.CanGoBack;
			forwardButton.Enabled = _browser.CanGoForward;
		}

		string GetToken(System.Collections.Generic.IEnumerable<string> s, string token, bool logWhenError)
		{
			try
			{
				// This is a prefix match and the first match wins. "authcode=abc" gives "abc", but
				// "authcode=a=b" splits into three parts and gives null. With no match, First
				// throws InvalidOperationException, which is caught below, so the result is null.
				var tokens = s.First(str => str.StartsWith(token)).Split('=');
				if (tokens.Count() == 2)
					return tokens[1];
			}
			catch (InvalidOperationException ex)
			{
				if (logWhenError)
				{
					RelayLogEvent.SendToEventLog(ex, EventLogEntryType.Error);
				}
			}
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			backButton = new Button();
			forwardButton = new Button();
			cancelButton = new Button();
			panel1 = new Panel();
			SuspendLayout();

			backButton.Location = new Point(12, 465);
			backButton.Name = "backButton";
			backButton.Size = new Size(40, 23);
			backButton.TabIndex = 1;
			backButton.Text = "<";
			backButton.UseVisualStyleBackColor = true;
			backButton.Click += backButton_Click;

			forwardButton.Location = new Point(58, 465);
			forwardButton.Name = "forwardButton";
			forwardButton.Size = new Size(40, 23);
			forwardButton.TabIndex = 2;
			forwardButton.Text = ">";
			forwardButton.UseVisualStyleBackColor = true;
			forwardButton.Click += forwardButton_Click;

			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(313, 465);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new Size(75, 23);
			cancelButton.TabIndex = 3;
			cancelButton.Text = "&Cancel";
			cancelButton.UseVisualStyleBackColor = true;

			panel1.Location = new Point(0, 0);
			panel1.Name = "panel1";
			panel1.Size = new Size(400, 459);
			panel1.TabIndex = 4;

			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(400, 500);
			Controls.Add(panel1);
			Controls.Add(cancelButton);
			Controls.Add(forwardButton);
			Controls.Add(backButton);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			Name = "SOLVOFENLoginForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Login";
			ResumeLayout(false);
		}
	}
}
