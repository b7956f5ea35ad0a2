/*
 * Loads the saved upload options into the dialog's controls when it is built, lets the user edit
 * them, and writes them back to YouTubeUserSettings only when OK passes the title check. The
 * constructor fills the controls. The OK handler reloads the stored settings, overwrites them from
 * the controls and persists them. The two CheckedChanged handlers keep the autoplay and loop boxes
 * enabled only while full-window or embed-code output is selected. Cancel closes without saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace YouTubeOutput
{
    public partial class UploadForm : Form
    {
        /// <summary>
        /// Placed in the title box each time the controls are filled; the saved title is not read
        /// back into the box.
        /// </summary>
        private readonly string _defaultTitle;

        public UploadForm(string defaultTitle)
        {
            InitializeComponent();
            _defaultTitle = defaultTitle;
            // Must come after InitializeComponent, because it writes to the controls that call
            // creates; checking the embed radio here also fires its CheckedChanged handler, so the
            // embed layout applies from the start.
            UseSavedSettings();
        }

        private void UseSavedSettings()
        {
            tbTitle.Text = _defaultTitle;

            // DataSource is cleared before Items.Clear because a ComboBox's Items cannot be
            // changed while it is data-bound.
            cbCategories.DataSource = null;
            cbCategories.Items.Clear();
            cbCategories.DataSource = new BindingSource(YouTubeLibrary.YouTubeLib.GetCategories(), null);
            // Each item shows its Key, and its Value is what SaveCurrentSettings stores as the
            // category; if no Value matches the saved category, the selection binding gave the
            // combo is kept.
            cbCategories.DisplayMember = "Key";
            cbCategories.ValueMember = "Value";
            for (var i = 0; i < cbCategories.Items.Count; i++)
            {
                // The cast requires every item from GetCategories to be a KeyValuePair<string,
                // string>.
                var category = ((KeyValuePair < string, string>) cbCategories.Items[i]);
                if ( category.Value == YouTubeUserSettings.Category)
                {
                    cbCategories.SelectedIndex = i;
                    break;
                }
            }

            HDCheckBox.Checked = YouTubeUserSettings.ClipboardHDTag;
            AutoplayCheckBox.Checked = YouTubeUserSettings.ClipboardAutoplayTag;
            LoopCheckBox.Checked = YouTubeUserSettings.ClipboardLoopTag;
            FullWindowCheckBox.Checked = YouTubeUserSettings.ClipboardFullWindow;

            var clipboardContents = YouTubeUserSettings.ClipboardContentsSetting;
            var privacySetting = YouTubeUserSettings.PrivacySetting;

            // A clipboard or privacy value that matches no case leaves every radio button in that
            // group unchecked.
            switch (clipboardContents)
            {
                case YouTubeUserSettings.ClipboardContents.Url:
                    radioURL.Checked = true;
                    break;

                case YouTubeUserSettings.ClipboardContents.Embed:
                    radioEmbedCode.Checked = true;
                    break;
            }

            switch (privacySetting)
            {
                case YouTubeLibrary.Privacy.Public:
                    radioPublic.Checked = true;
                    break;

                case YouTubeLibrary.Privacy.Private:
                    radioPrivate.Checked = true;
                    break;

                case YouTubeLibrary.Privacy.Unlisted:
                    radioUnlisted.Checked = true;
                    break;
            }
        }

        private bool SaveCurrentSettings()
        {
            // An empty title shows the red required markers and returns false before any setting
            // is written; a title made only of spaces passes.
            if (String.IsNullOrEmpty(tbTitle.Text))
            {
                labelAsterisk.Visible = true;
                labelTitleRequired.Visible = true;
                return false;
            }

            YouTubeUserSettings.Title = tbTitle.Text;
            YouTubeUserSettings.Category = cbCategories.SelectedValue.ToString();

            // Url is the fallback when neither radio button is checked, as Public is for privacy
            // below.
            var clipboardContents = YouTubeUserSettings.ClipboardContents.Url;
            if (radioURL.Checked)
            {
                clipboardContents = YouTubeUserSettings.ClipboardContents.Url;
            }
            else if ( radioEmbedCode.Checked)
            {
                clipboardContents = YouTubeUserSettings.ClipboardContents.Embed;
            }

            YouTubeUserSettings.ClipboardHDTag = HDCheckBox.Checked;
            // Full-window is stored only with URL output, and autoplay and loop only while their
            // boxes are enabled, so a checked box that is hidden or greyed out saves as false;
            // with URL selected and full-window off, autoplay saves false even if ticked.
            YouTubeUserSettings.ClipboardFullWindow = radioURL.Checked && FullWindowCheckBox.Checked;
            YouTubeUserSettings.ClipboardAutoplayTag = AutoplayCheckBox.Enabled && AutoplayCheckBox.Checked;
            YouTubeUserSettings.ClipboardLoopTag = LoopCheckBox.Enabled && LoopCheckBox.Checked;

            var privacySetting = YouTubeLibrary.Privacy.Public;
            if (radioPublic.Checked)
            {
                privacySetting = YouTubeLibrary.Privacy.Public;
            }
            else if ( radioPrivate.Checked)
            {
                privacySetting = YouTubeLibrary.Privacy.Private;
            }
            else if ( radioUnlisted.Checked)
            {
                privacySetting = YouTubeLibrary.Privacy.Unlisted;
            }

            YouTubeUserSettings.ClipboardContentsSetting = clipboardContents;
            YouTubeUserSettings.PrivacySetting = privacySetting;

            YouTubeUserSettings.SaveSettings();
            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            YouTubeUserSettings.LoadSettings();
            // OK is set only here, after the title check: Mono closes a modal dialog as soon as
            // its DialogResult is set, before the button's Click handler runs.
            if (SaveCurrentSettings())
                DialogResult = DialogResult.OK;
            else
                DialogResult = DialogResult.None;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FullWindowCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Both handlers apply the same rule, so whichever control changes, autoplay and loop
            // are enabled exactly when full-window is checked or embed code is selected.
            LoopCheckBox.Enabled = FullWindowCheckBox.Checked || radioEmbedCode.Checked;
            AutoplayCheckBox.Enabled = FullWindowCheckBox.Checked || radioEmbedCode.Checked;
        }

        private void radioEmbedCode_CheckedChanged(object sender, EventArgs e)
        {
            LoopCheckBox.Enabled = FullWindowCheckBox.Checked || radioEmbedCode.Checked;
            AutoplayCheckBox.Enabled = FullWindowCheckBox.Checked || radioEmbedCode.Checked;

            // Embed output hides the full-window box and moves autoplay and loop 18 pixels left
            // and 23 up into its space; leaving embed moves them back. Because the moves are
            // relative, the two branches must stay exact inverses.
            FullWindowCheckBox.Visible = !radioEmbedCode.Checked;
            if (radioEmbedCode.Checked)
            {
                AutoplayCheckBox.Location = new Point(AutoplayCheckBox.Location.X - 18,AutoplayCheckBox.Location.Y - 23);
                LoopCheckBox.Location = new Point(LoopCheckBox.Location.X - 18,LoopCheckBox.Location.Y - 23);
            }
            else
            {
                AutoplayCheckBox.Location = new Point(AutoplayCheckBox.Location.X + 18, AutoplayCheckBox.Location.Y + 23);
                LoopCheckBox.Location = new Point(LoopCheckBox.Location.X + 18, LoopCheckBox.Location.Y + 23);
            }
        }

        private void LicenseLinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Marks the link visited, then opens the terms page with the shell's default handler.
            LicenseLinkLabel.LinkVisited = true;
            Process.Start("http://www.youtube.com/t/terms");
        }
    }
}
