using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using CommonUtilAssembly;
using SNAGITLib;
using YouTubeOutput.Properties;

namespace YouTubeOutput
{
    /// <summary>What the plug-in does once an upload is done: the clipboard and the toaster.</summary>
    public static class ToasterAndClipboardManager
    {
        public static string UploadUrl { get; set; }

        public static string EmbedCode { get; set; }

        /// <summary>Puts the URL or the embed code on the clipboard, as the user chose.</summary>
        public static void PutContentOnClipboard()
        {
            var content = YouTubeUserSettings.ClipboardContentsSetting == YouTubeUserSettings.ClipboardContents.Embed ? EmbedCode : UploadUrl;
            Clipboard.SetText(content);
        }

        /// <summary>Through the host's reporter when there is one, else the plug-in's own toaster.</summary>
        public static void ShowToaster(ISnagitStatusReporterOutput statusReporter)
        {
            var caption = Resources.TOASTER_CAPTION;
            var text = Resources.TOASTER_TEXT;
            var icon = Path.Combine(COutput.PackageDirectory, "youtube.ico");
            if (statusReporter != null)
            {
                var url = UploadUrl;
                statusReporter.ShowToaster(ref caption, ref text, ref icon, true, ref url);
            }
            else
            {
                ToasterWrapper.DisplayToaster(caption, text, icon, () => Process.Start(UploadUrl));
            }
        }
    }
}
