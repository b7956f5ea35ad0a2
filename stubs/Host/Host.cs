// Part of the host example: the host object the capture program hands a plug-in. Through
// HostProxy it is the plug-in's ISnagIt (its current capture is CaptureFile), ISnagItAsyncOutput,
// ISnagitStatusReporterOutput (it prints the progress), the image options and the output
// preferences (the plug-in's folder and PreferencesDir).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace HostExample
{
    public class Host
    {
        private const int ImageDocument = 0, VideoDocument = 1, PngFileType = 5;

        public readonly object Proxy;
        private readonly Assembly _plugin;
        public string CaptureFile;
        public bool AsyncRunning;
        public bool FromEditor = true;

        public Host(Assembly plugin, string preferencesDir)
        {
            _plugin = plugin;
            PreferencesDir = Path.GetFullPath(preferencesDir);
            Proxy = HostProxy.Create(plugin, this, "ISnagIt", "ISnagItAsyncOutput", "ISnagitStatusReporterOutput",
                "ISnagItOutputImageOptions", "ISnagItImageFileTypeOptions", "SnagItOutputPreferences");
        }

        public string PackageDir { get { return Path.GetDirectoryName(_plugin.Location); } }
        public string PreferencesDir { get; private set; }

        public int ParentWindowHandle { get { return 0; } }
        public int CurrentDocumentType
        {
            get { return CaptureFile != null && CaptureFile.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase) ? VideoDocument : ImageDocument; }
        }
        public bool IsOutputFromEditor { get { return FromEditor; } }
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
        public T CreateOutput<T>() where T : new()
        {
            // The host's own data folder, where it leaves the identity file for the plug-ins.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TechSmith", "Snagit"));
            var output = new T();
            HostProxy.Call(output, "InitializeComponent", Proxy, null, 0);
            HostProxy.Call(output, "SetComponentCategoryPreferences", Proxy);
            return output;
        }
    }
}
