/*
 * A modal login dialog. A click checks that both fields are filled, disables the button and runs
 * authentication on a BackgroundWorker. The worker writes the user details and profiles into the
 * RelayPreferences object passed in by the caller. The completion handler runs on the UI thread:
 * it reports an error, or it saves the preferences and closes with OK once the user is
 * authenticated.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using RelayOutput.Models;
using RelayOutput.Properties;
using RelayOutput.Services;

namespace RelayOutput.UI
{
	public class RelayLoginForm : Form
	{
		private class BackgroundWorkerAuthInfo
		{
			public string Username { get; set; }
			public string Password { get; set; }
		}

		private BackgroundWorker _backgroundWorker;
		/// <summary>
		/// The caller's object is changed in place by the worker, so the caller sees the login
		/// result even without reading DialogResult.
		/// </summary>
		private readonly RelayPreferences _relayPreferences;

		private IContainer components;
		private PictureBox pictureBox1;
		private Button cancel;
		private Button LogInButton;
		private TextBox password;
		private TextBox userName;
		private Label label1;
		private Label label2;

		public RelayLoginForm(RelayPreferences relayPreferences)
		{
			_relayPreferences = relayPreferences;
			InitializeComponent();
			InitializeBackgroundWorker();

			userName.SelectAllIfTabbedTo();
			password.SelectAllIfTabbedTo();
		}

		private void InitializeBackgroundWorker()
		{
			_backgroundWorker = new BackgroundWorker { WorkerReportsProgress = true };

			_backgroundWorker.DoWork += _backgroundWorker_DoWork;
			_backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
		}

		private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			var worker = (BackgroundWorker)sender;

			var authInfo = e.Argument as BackgroundWorkerAuthInfo;
			if (authInfo == null)
			{
				throw new ArgumentException("BackgroundWorkerAuthInfo not passed to BackgroundWorker.RunWorkerAsync");
			}

			// No ProgressChanged handler is attached, so these progress reports have no visible
			// effect.
			worker.ReportProgress(0);

			var relayService = new RelayService(new RelayRestClient());
			var relayUser = new RelayUser();

			if (relayService.Authenticate(authInfo.Username, authInfo.Password, out relayUser))
			{
				worker.ReportProgress(1);
				_relayPreferences.RelayUser.UserName = authInfo.Username;
				_relayPreferences.Profiles = relayService.GetProfilesForUser(relayUser.AuthCode);
			}
			else
			{
				// On failure the user name is cleared, but the lines below still copy whatever the
				// failed call left in relayUser.
				_relayPreferences.RelayUser.UserName = string.Empty;
			}

			_relayPreferences.RelayUser.AuthCode = relayUser.AuthCode;
			_relayPreferences.RelayUser.Email = relayUser.Email;
			_relayPreferences.RelayUser.UserDisplayName = relayUser.UserDisplayName;
		}

		private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			LogInButton.Enabled = true;
			// An exception thrown in DoWork, including the ArgumentException above, arrives here
			// as e.Error.
			if (e.Error != null)
			{
				if (e.Error is SnagitRelayException)
				{
					MessageBox.Show(e.Error.Message);
				}
				else if (e.Error is WebException)
				{
					Utils.DisplayWebExceptionErrorMessage((WebException)e.Error);
				}
				else
				{
					MessageBox.Show(Resources.EX_DEFAULT);
				}

				return;
			}

			var preferencesReaderWriter = new RelayPreferencesReaderWriter();
			// IsAuthenticated decides the outcome after the worker has filled in the fields, so
			// the preferences are saved only on success.
			if(_relayPreferences.IsAuthenticated())
			{
				preferencesReaderWriter.SaveRelayPreferences(_relayPreferences);
				DialogResult = DialogResult.OK;
				Close();
			}
			else
			{
				MessageBox.Show(Resources.LOGIN_STATUS_FAILED);
			}
		}

		private void logInButton_Click(object sender, EventArgs e)
		{
			if(string.IsNullOrEmpty(userName.Text) || string.IsNullOrEmpty(password.Text))
			{
				MessageBox.Show(Resources.LOGIN_STATUS_EMPTY);
				return;
			}

			// The button stays disabled until completion. Calling RunWorkerAsync again while the
			// worker is busy would throw InvalidOperationException.
			LogInButton.Enabled = false;

			var info = new BackgroundWorkerAuthInfo {Username = userName.Text, Password = password.Text};

			_backgroundWorker.RunWorkerAsync(info);
		}

		private void cancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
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
			this.password = new System.Windows.Forms.TextBox();
			this.userName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.LogInButton = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.cancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// password
			// 
			this.password.Location = new System.Drawing.Point(69, 133);
			this.password.Name = "password";
			this.password.Size = new System.Drawing.Size(268, 20);
			this.password.TabIndex = 2;
			this.password.UseSystemPasswordChar = true;
			// 
			// userName
			// 
			this.userName.Location = new System.Drawing.Point(69, 94);
			this.userName.Name = "userName";
			this.userName.Size = new System.Drawing.Size(268, 20);
			this.userName.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(66, 78);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(58, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Username:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(66, 117);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Password:";
			// 
			// LogInButton
			// 
			this.LogInButton.Location = new System.Drawing.Point(181, 159);
			this.LogInButton.Name = "LogInButton";
			this.LogInButton.Size = new System.Drawing.Size(75, 23);
			this.LogInButton.TabIndex = 3;
			this.LogInButton.Text = global::RelayOutput.Properties.Resources.LOGIN_LOGIN;
			this.LogInButton.UseVisualStyleBackColor = true;
			this.LogInButton.Click += new System.EventHandler(this.logInButton_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::RelayOutput.Properties.Resources.form_banner;
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(400, 60);
			this.pictureBox1.TabIndex = 8;
			this.pictureBox1.TabStop = false;
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(262, 159);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(75, 23);
			this.cancel.TabIndex = 4;
			this.cancel.Text = global::RelayOutput.Properties.Resources.LOGIN_CANCEL;
			this.cancel.UseVisualStyleBackColor = true;
			this.cancel.Click += new System.EventHandler(this.cancel_Click);
			// 
			// RelayLoginForm
			// 
			this.AcceptButton = this.LogInButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(400, 205);
			this.Controls.Add(this.password);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.userName);
			this.Controls.Add(this.LogInButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.Name = "RelayLoginForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ObsaDex Relay Login";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
