using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using RelayOutput.Services;
using RelayOutput.ViewModels;
using Xunit;

namespace Tests
{
    [CollectionDefinition("relay")]
    public class RelayCollection : ICollectionFixture<RelayStandIns> { }

    /// <summary>The relay server and uploader service stand-ins, started once for the relay tests.</summary>
    public class RelayStandIns : IDisposable
    {
        public const int Port = 18765;
        public static readonly string Endpoint = "http://127.0.0.1:" + Port + "/rest.ashx";
        private static readonly string Stubs = Path.Combine(TestSupport.RepoRoot, "stubs");
        private readonly Process _server;
        private Process _uploader;

        public RelayStandIns()
        {
            Environment.SetEnvironmentVariable(RelayDestinationsService.DirectoryServiceUrlSetting, "http://127.0.0.1:" + Port + "/destinations");
            // The recorder's queue folder, which its installer makes.
            Directory.CreateDirectory("/usr/share/ObsaDex/ObsaDex Recorder/QueuedPresentations");
            InstallUploader(Endpoint);
            var data = Path.Combine(TestSupport.NewTempDir(), "relay-data.xml");
            File.WriteAllText(data, File.ReadAllText(Path.Combine(Stubs, "relay-data.xml")).Replace("127.0.0.1:8765", "127.0.0.1:" + Port));
            _server = Start("RelayServer", Port + " \"" + data + "\" \"" + TestSupport.NewTempDir() + "\"");
            for (var i = 0; i < 100; i++)
            {
                try { new WebClient().DownloadString("http://127.0.0.1:" + Port + "/destinations"); break; }
                catch (WebException) { Thread.Sleep(100); }
            }
            StartUploader();
        }

        private static Process Start(string program, string arguments)
        {
            var exe = Path.Combine(Stubs, program, "bin", "Debug", "net48", program + ".exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            var process = Process.Start(info);
            process.BeginOutputReadLine();
            return process;
        }

        /// <summary>Registers the uploader service with this endpoint (none: not configured).</summary>
        public static void InstallUploader(string endpoint)
        {
            using (var install = Start("UploaderService", "install " + endpoint))
                install.WaitForExit();
        }

        public void StartUploader()
        {
            _uploader = Start("UploaderService", "");
            Thread.Sleep(1000);
        }

        public void StopUploader()
        {
            _uploader.Kill();
            _uploader.WaitForExit();
        }

        public void Dispose()
        {
            _server.Kill();
            _uploader.Kill();
        }

        /// <summary>
        /// Runs body on an STA thread with a message loop, as the host's UI thread; the loop ends
        /// when the host's async output finishes or body starts none.
        /// </summary>
        public static void OnUiThread(Action body, Func<bool> asyncRunning)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    body();
                    if (asyncRunning()) Application.Run();
                }
                catch (Exception ex) { error = ex; }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(60000), "the output did not finish");
            if (error != null) throw new Exception("on the UI thread", error);
        }

        /// <summary>The view model as COutput creates it, over the host object and these services.</summary>
        public static RelayDestinationViewModel CreateViewModel(RelayHost.Host host, IRelayService relayService,
            IRelayDestinationsService destinationsService, IRelayOAuthTokenLoader tokenLoader, RelayDestinationViewModel.RelayStateGroup state)
        {
            var uploaderConfig = new UploaderConfig();
            return (RelayDestinationViewModel)Activator.CreateInstance(typeof(RelayDestinationViewModel), host.Proxy,
                new RelayDestinationsFileWriter(), destinationsService, new RelayOutput.Uploader.NamedPipeCommunicator(uploaderConfig),
                new RelayPreferencesReaderWriter(), relayService, tokenLoader, uploaderConfig, state);
        }
    }
}
