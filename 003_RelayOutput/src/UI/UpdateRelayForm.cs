/*
 * Tells the user the recorder must be updated and offers a download link. The dialog texts are
 * replaced from resources when it is shown. The link displays one configured address but opens
 * another one, which is built from the upload endpoint.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using RelayOutput.Properties;
using RelayOutput.Services;

using System.Security.Permissions;
namespace RelayOutput.UI
{
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public class UpdateRelayForm : Form
	{
		private IContainer components;
		private PictureBox pictureBox1;
		private Button ok;
		private LinkLabel link;
		private Label label1;
		private GroupBox groupBox1;
		private Label label3;

		public string ActualLink
		{
			get
			{
				var uploaderConfig = new UploaderConfig();
				// "…/rest.ashx" becomes "…/clientdownload.aspx". An endpoint without "rest.ashx"
				// is returned unchanged.
				return uploaderConfig.Endpoint.Replace("rest.ashx", "clientdownload.aspx");
			}
		}

		public string VisibleLink
		{
			get
			{
				var uploaderConfig = new UploaderConfig();
				return uploaderConfig.EndpointForHyperlink;
			}
		}

		public UpdateRelayForm()
		{
			InitializeComponent();
		}

		protected override void OnShown(System.EventArgs e)
		{
			// Runs on show, so these resource strings replace the text set in InitializeComponent.
			Text = Resources.INFO_UPDATERELAY_TITLE;

			label1.Text = Resources.INFO_UPDATERELAY_TOP;
			label3.Text = Resources.INFO_UPDATERELAY_BOTTOM;

			link.Text = VisibleLink;

			base.OnShown(e);
		}

		private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start(ActualLink);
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
			pictureBox1 = new PictureBox();
			ok = new Button();
			link = new LinkLabel();
			label1 = new Label();
			groupBox1 = new GroupBox();
			label3 = new Label();
			((ISupportInitialize)pictureBox1).BeginInit();
			groupBox1.SuspendLayout();
			SuspendLayout();

			pictureBox1.Image = Resources.form_banner;
			pictureBox1.Location = new Point(0, 0);
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new Size(400, 60);
			pictureBox1.TabIndex = 9;
			pictureBox1.TabStop = false;

			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(265, 208);
			ok.Name = "ok";
			ok.Size = new Size(75, 23);
			ok.TabIndex = 10;
			ok.Text = "OK";
			ok.UseVisualStyleBackColor = true;

			link.AutoSize = true;
			link.Location = new Point(13, 63);
			link.Name = "link";
			link.Size = new Size(155, 13);
			link.TabIndex = 11;
			link.TabStop = true;
			link.Text = "http://www.recorder-portal.example";
			link.LinkClicked += link_LinkClicked;

			label1.Location = new Point(60, 85);
			label1.Name = "label1";
			label1.Size = new Size(280, 29);
			label1.TabIndex = 12;
			label1.Text = "ObsaDex Relay Recorder must be updated to version 4.0.2 or greater to use this output accessory.";

			groupBox1.Controls.Add(link);
			groupBox1.Location = new Point(53, 114);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new Size(293, 85);
			groupBox1.TabIndex = 15;
			groupBox1.TabStop = false;

			label3.Location = new Point(66, 130);
			label3.Name = "label3";
			label3.Size = new Size(268, 33);
			label3.TabIndex = 14;
			label3.Text = "Click the link below to update your ObsaDex Relay Recorder:";

			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(400, 254);
			Controls.Add(label1);
			Controls.Add(ok);
			Controls.Add(pictureBox1);
			Controls.Add(label3);
			Controls.Add(groupBox1);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			MaximizeBox = false;
			Name = "UpdateRelayForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Hide;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Update ObsaDex Relay Recorder";
			((ISupportInitialize)pictureBox1).EndInit();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			ResumeLayout(false);
		}
	}
}
