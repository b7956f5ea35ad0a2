// Host example: plays the capture program's part for the relay output plug-in and no more. It
// creates COutput, hands it a host object and the two folders, and calls the entry points named
// on its command line, in order:
//   RelayHost.exe PREFERENCES_DIR menu | select ID | options | output FILE | toaster ...
// The host object's current capture is FILE (an image, or a video when it ends in .mp4).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using HostExample;
using RelayOutput;

namespace RelayHost
{
    /// <summary>
    /// The host object: ISnagIt, ISnagItAsyncOutput, ISnagitStatusReporterOutput, the image
    /// options and the output preferences, through HostProxy.
    /// </summary>
    public class Host
    {
        private const int ImageDocument = 0, VideoDocument = 1, PngFileType = 5;

        public object Proxy;
        public string CaptureFile;
        public bool AsyncRunning;

        public Host(string preferencesDir)
        {
            PreferencesDir = Path.GetFullPath(preferencesDir);
            Proxy = HostProxy.Create(typeof(COutput).Assembly, this, "ISnagIt", "ISnagItAsyncOutput", "ISnagitStatusReporterOutput",
                "ISnagItOutputImageOptions", "ISnagItImageFileTypeOptions", "SnagItOutputPreferences");
        }

        public string PackageDir { get { return Path.GetDirectoryName(typeof(COutput).Assembly.Location); } }
        public string PreferencesDir { get; private set; }

        public int ParentWindowHandle { get { return 0; } }
        public int CurrentDocumentType
        {
            get { return CaptureFile != null && CaptureFile.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase) ? VideoDocument : ImageDocument; }
        }
        public bool IsOutputFromEditor { get { return false; } }
        public object OutputImageOptions { get { return Proxy; } }
        public object FileTypeOptions { get { return Proxy; } set { } }
        public int FileType { get; set; }

        public void SaveCurrentDocument(string fileName)
        {
            if (CurrentDocumentType == ImageDocument && FileType == PngFileType)
                using (var image = Image.FromFile(CaptureFile)) image.Save(fileName, ImageFormat.Png);
            else
                File.Copy(CaptureFile, fileName, true);
        }

        public void StartAsyncOutput() { AsyncRunning = true; Console.WriteLine("host: async output started"); }
        public void FinishAsyncOutput(bool bOutputSucceeded)
        {
            AsyncRunning = false;
            Console.WriteLine("host: async output finished, succeeded=" + bOutputSucceeded);
            Application.ExitThread();
        }

        public void StartOutputProgress(bool bCancelable, bool bCancelEnabled) { Console.WriteLine("host: progress started"); }
        public void ReportOutputProgress(int percent) { Console.WriteLine("host: progress " + percent + "%"); }
        public void FinishOutputProgress(bool bSucceeded, ref string outputUrl) { Console.WriteLine("host: progress finished, succeeded=" + bSucceeded + " " + outputUrl); }
        public void ShowToaster(ref string caption, ref string text, ref string icon, bool bClickable, ref string url)
        {
            Console.WriteLine("host: toaster \"" + caption + "\" " + text + " " + url);
        }

        /// <summary>Creates the plug-in's entry class and starts it as the host does.</summary>
        public COutput CreateOutput()
        {
            // The host's own data folder, where it leaves the identity file for the plug-in.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TechSmith", "Snagit"));
            var output = new COutput();
            HostProxy.Call(output, "InitializeComponent", Proxy, null, 0);
            HostProxy.Call(output, "SetComponentCategoryPreferences", Proxy);
            return output;
        }
    }

    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: RelayHost.exe PREFERENCES_DIR menu | select ID | options | output FILE | toaster ...");
                return 2;
            }

            var host = new Host(args[0]);
            var output = host.CreateOutput();
            for (var i = 1; i < args.Length; i++)
            {
                try
                {
                    Run(host, output, args, ref i);
                }
                catch (Exception ex)
                {
                    // As the host does: the plug-in's failure is reported, the host goes on.
                    Console.Error.WriteLine("host: " + args[i] + " failed: " + ex.Message);
                }
                if (host.AsyncRunning)
                    Application.Run();
            }
            return 0;
        }

        private static void Run(Host host, COutput output, string[] args, ref int i)
        {
            switch (args[i])
            {
                case "menu":
                    Console.WriteLine(output.GetOutputMenuData());
                    break;
                case "select":
                    output.SelectOutputMenuItem(args[++i]);
                    break;
                case "options":
                    output.ShowPackageOptionsUI();
                    break;
                case "output":
                    host.CaptureFile = Path.GetFullPath(args[++i]);
                    output.Output();
                    break;
                case "toaster":
                    output.ToasterClicked();
                    break;
            }
        }
    }
}
