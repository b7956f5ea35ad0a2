namespace YouTubeOutput
{
    partial class UploadForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadForm));
            this.radioURL = new System.Windows.Forms.RadioButton();
            this.radioEmbedCode = new System.Windows.Forms.RadioButton();
            this.radioPublic = new System.Windows.Forms.RadioButton();
            this.radioPrivate = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.FullWindowCheckBox = new System.Windows.Forms.CheckBox();
            this.LoopCheckBox = new System.Windows.Forms.CheckBox();
            this.AutoplayCheckBox = new System.Windows.Forms.CheckBox();
            this.HDCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.radioUnlisted = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbCategories = new System.Windows.Forms.ComboBox();
            this.tbTitle = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelAsterisk = new System.Windows.Forms.Label();
            this.labelTitleRequired = new System.Windows.Forms.Label();
            this.LicenseLinkLabel = new System.Windows.Forms.LinkLabel();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioURL
            // 
            resources.ApplyResources(this.radioURL, "radioURL");
            this.radioURL.Name = "radioURL";
            this.radioURL.TabStop = true;
            this.radioURL.UseVisualStyleBackColor = true;
            // 
            // radioEmbedCode
            // 
            resources.ApplyResources(this.radioEmbedCode, "radioEmbedCode");
            this.radioEmbedCode.Name = "radioEmbedCode";
            this.radioEmbedCode.TabStop = true;
            this.radioEmbedCode.UseVisualStyleBackColor = true;
            this.radioEmbedCode.CheckedChanged += new System.EventHandler(this.radioEmbedCode_CheckedChanged);
            // 
            // radioPublic
            // 
            resources.ApplyResources(this.radioPublic, "radioPublic");
            this.radioPublic.Name = "radioPublic";
            this.radioPublic.TabStop = true;
            this.radioPublic.UseVisualStyleBackColor = true;
            // 
            // radioPrivate
            // 
            resources.ApplyResources(this.radioPrivate, "radioPrivate");
            this.radioPrivate.Name = "radioPrivate";
            this.radioPrivate.TabStop = true;
            this.radioPrivate.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.groupBox4);
            this.groupBox2.Controls.Add(this.radioEmbedCode);
            this.groupBox2.Controls.Add(this.radioURL);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.FullWindowCheckBox);
            this.groupBox4.Controls.Add(this.LoopCheckBox);
            this.groupBox4.Controls.Add(this.AutoplayCheckBox);
            this.groupBox4.Controls.Add(this.HDCheckBox);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // FullWindowCheckBox
            // 
            resources.ApplyResources(this.FullWindowCheckBox, "FullWindowCheckBox");
            this.FullWindowCheckBox.Name = "FullWindowCheckBox";
            this.FullWindowCheckBox.UseVisualStyleBackColor = true;
            this.FullWindowCheckBox.CheckedChanged += new System.EventHandler(this.FullWindowCheckBox_CheckedChanged);
            // 
            // LoopCheckBox
            // 
            resources.ApplyResources(this.LoopCheckBox, "LoopCheckBox");
            this.LoopCheckBox.Name = "LoopCheckBox";
            this.LoopCheckBox.UseVisualStyleBackColor = true;
            // 
            // AutoplayCheckBox
            // 
            resources.ApplyResources(this.AutoplayCheckBox, "AutoplayCheckBox");
            this.AutoplayCheckBox.Name = "AutoplayCheckBox";
            this.AutoplayCheckBox.UseVisualStyleBackColor = true;
            // 
            // HDCheckBox
            // 
            resources.ApplyResources(this.HDCheckBox, "HDCheckBox");
            this.HDCheckBox.Name = "HDCheckBox";
            this.HDCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.radioUnlisted);
            this.groupBox3.Controls.Add(this.radioPrivate);
            this.groupBox3.Controls.Add(this.radioPublic);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // radioUnlisted
            // 
            resources.ApplyResources(this.radioUnlisted, "radioUnlisted");
            this.radioUnlisted.Name = "radioUnlisted";
            this.radioUnlisted.TabStop = true;
            this.radioUnlisted.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cbCategories
            // 
            this.cbCategories.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCategories.FormattingEnabled = true;
            resources.ApplyResources(this.cbCategories, "cbCategories");
            this.cbCategories.Name = "cbCategories";
            // 
            // tbTitle
            // 
            resources.ApplyResources(this.tbTitle, "tbTitle");
            this.tbTitle.Name = "tbTitle";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelAsterisk);
            this.groupBox1.Controls.Add(this.labelTitleRequired);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cbCategories);
            this.groupBox1.Controls.Add(this.tbTitle);
            this.groupBox1.Controls.Add(this.label2);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // labelAsterisk
            // 
            resources.ApplyResources(this.labelAsterisk, "labelAsterisk");
            this.labelAsterisk.ForeColor = System.Drawing.Color.Red;
            this.labelAsterisk.Name = "labelAsterisk";
            // 
            // labelTitleRequired
            // 
            resources.ApplyResources(this.labelTitleRequired, "labelTitleRequired");
            this.labelTitleRequired.ForeColor = System.Drawing.Color.Red;
            this.labelTitleRequired.Name = "labelTitleRequired";
            // 
            // LicenseLinkLabel
            // 
            resources.ApplyResources(this.LicenseLinkLabel, "LicenseLinkLabel");
            this.LicenseLinkLabel.Name = "LicenseLinkLabel";
            this.LicenseLinkLabel.TabStop = true;
            this.LicenseLinkLabel.UseCompatibleTextRendering = true;
            this.LicenseLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LicenseLinkLabelLinkClicked);
            // 
            // UploadForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.LicenseLinkLabel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UploadForm";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton radioURL;
        private System.Windows.Forms.RadioButton radioEmbedCode;
        private System.Windows.Forms.RadioButton radioPublic;
        private System.Windows.Forms.RadioButton radioPrivate;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.RadioButton radioUnlisted;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbCategories;
        private System.Windows.Forms.TextBox tbTitle;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelAsterisk;
        private System.Windows.Forms.Label labelTitleRequired;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox FullWindowCheckBox;
        private System.Windows.Forms.CheckBox LoopCheckBox;
        private System.Windows.Forms.CheckBox AutoplayCheckBox;
        private System.Windows.Forms.CheckBox HDCheckBox;
        private System.Windows.Forms.LinkLabel LicenseLinkLabel;
    }
}
