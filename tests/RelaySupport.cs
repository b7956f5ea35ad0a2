/*
 * Starts, once for all the test classes in the "relay" collection, the external processes those
 * tests need. xunit builds RelayStandIns as the collection fixture. Its constructor points the
 * destinations directory at the local server, registers the uploader service, launches the relay
 * server under mono, polls until it answers, and then starts the uploader. The static members
 * serve any test: InstallUploader re-registers the uploader with another endpoint, OnUiThread
 * queues work on one shared STA thread and waits for it, and CreateViewModel builds
 * RelayDestinationViewModel from the services it is given.
 */
using System;
using System.Collections.Concurrent;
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
    /// <summary>
    /// The class body is empty; its ICollectionFixture interface makes xunit create one
    /// RelayStandIns for the whole collection and dispose it after the collection's last test.
    /// </summary>
    [CollectionDefinition("relay")]
    public class RelayCollection : ICollectionFixture<RelayStandIns> { }

    /// <summary>The relay server and uploader service stand-ins, started once for the relay tests.</summary>
    public class RelayStandIns : IDisposable
    {
        /// <summary>
        /// This port is used by the server's command line, by Endpoint, by the destinations URL,
        /// and by the port substituted into the server's data.
        /// </summary>
        public const int Port = 18765;
        public static readonly string Endpoint = "http://127.0.0.1:" + Port + "/rest.ashx";
        /// <summary>
        /// Resolved from the repository root, so the built stub programs are found from any test
        /// output folder.
        /// </summary>
        private static readonly string Stubs = Path.Combine(TestSupport.RepoRoot, "stubs");
        private readonly Process _server;
        private Process _uploader;

        public RelayStandIns()
        {
            // Set before any destinations lookup, so the plug-in's directory service asks the
            // local server.
            Environment.SetEnvironmentVariable(RelayDestinationsService.DirectoryServiceUrlSetting, "http://127.0.0.1:" + Port + "/destinations");
            // The recorder's queue folder, which its installer makes.
            Directory.CreateDirectory("/usr/share/ObsaDex/ObsaDex Recorder/QueuedPresentations");
            // Registers the uploader service with Endpoint before it starts.
            InstallUploader(Endpoint);
            var data = Path.Combine(TestSupport.NewTempDir(), "relay-data.xml");
            File.WriteAllText(data, File.ReadAllText(Path.Combine(Stubs, "relay-data.xml")).Replace("127.0.0.1:8765", "127.0.0.1:" + Port));
            // Arguments: the port, the rewritten data file, and a fresh working folder, with both
            // paths quoted in case they hold spaces.
            _server = Start("RelayServer", Port + " \"" + data + "\" \"" + TestSupport.NewTempDir() + "\"");
            // Polls up to 100 times, 100 ms apart (about 10 seconds). A WebException means the
            // server is not listening yet; once the loop ends, start-up carries on either way.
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
            // Runs the program's Debug net48 build under mono. Output is redirected and read
            // asynchronously, so a full pipe buffer cannot block the child.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            var process = Process.Start(info);
            process.BeginOutputReadLine();
            return process;
        }

        /// <summary>Registers the uploader service with this endpoint (none: not configured).</summary>
        public static void InstallUploader(string endpoint)
        {
            // Waits for the install run to exit, so the registration is in place when this
            // returns; the Process object is disposed afterwards.
            using (var install = Start("UploaderService", "install " + endpoint))
                install.WaitForExit();
        }

        public void StartUploader()
        {
            _uploader = Start("UploaderService", "");
            // A fixed one-second pause gives the uploader time to start listening; there is no
            // readiness check.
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
        /// Work queued for the UI thread; the collection also serves as the lock that guards thread
        /// creation.
        /// </summary>
        private static readonly BlockingCollection<Action> UiWork = new BlockingCollection<Action>();
        private static Thread _uiThread;

        /// <summary>
        /// Runs body on the tests' one UI thread (an STA thread; Mono's WinForms posts back only to
        /// the first thread that used it), pumping its messages while the host's async output
        /// runs; then after runs there.
        /// </summary>
        public static void OnUiThread(Action body, Func<bool> asyncRunning, Action after)
        {
            // Under the lock, at most one UI thread is ever created, even when tests call this
            // concurrently.
            lock (UiWork)
            {
                if (_uiThread == null)
                {
                    _uiThread = new Thread(() =>
                    {
                        // With a WinForms synchronization context, async continuations started on
                        // this thread post back to it.
                        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                        // GetConsumingEnumerable blocks while the queue is empty and is never
                        // completed, so the loop runs for the life of the process; IsBackground
                        // keeps it from holding the process open.
                        foreach (var work in UiWork.GetConsumingEnumerable()) work();
                    }) { IsBackground = true };
                    // STA is needed for WinForms pieces such as the clipboard and the WebBrowser
                    // control.
                    _uiThread.SetApartmentState(ApartmentState.STA);
                    _uiThread.Start();
                }
            }

            // The error and the done event carry the outcome from the UI thread back to the
            // calling test thread.
            Exception error = null;
            var done = new ManualResetEventSlim();
            UiWork.Add(() =>
            {
                try
                {
                    body();
                    var started = DateTime.Now;
                    // After body, messages are pumped every 10 ms while the host's async work is
                    // still running, for at most 60 seconds; then after runs.
                    while (asyncRunning() && DateTime.Now - started < TimeSpan.FromSeconds(60))
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    after();
                }
                catch (Exception ex) { error = ex; }
                done.Set();
            });
            // The 90-second wait is longer than the 60-second pump limit plus ordinary body time.
            Assert.True(done.Wait(90000), "the UI thread did not finish");
            if (error != null) throw new Exception("on the UI thread", error);
            // If pumping stopped at the 60-second limit, the async output is still running, and
            // the test fails here.
            Assert.False(asyncRunning(), "the output did not finish");
        }

        /// <summary>Runs body on the tests' UI thread.</summary>
        public static void OnUiThread(Action body)
        {
            // For work that starts nothing asynchronous: no pumping after body, and nothing runs
            // afterwards.
            OnUiThread(body, () => false, () => { });
        }

        /// <summary>The view model as COutput creates it, over the host object and these services.</summary>
        public static RelayDestinationViewModel CreateViewModel(HostExample.Host host, IRelayService relayService,
            IRelayDestinationsService destinationsService, IRelayOAuthTokenLoader tokenLoader, RelayDestinationViewModel.RelayStateGroup state)
        {
            // One UploaderConfig is shared by the pipe communicator and the view model.
            var uploaderConfig = new UploaderConfig();
            // The arguments are matched to a constructor at run time, so a change in their order
            // or types surfaces as a MissingMethodException, not as a build error.
            return (RelayDestinationViewModel)Activator.CreateInstance(typeof(RelayDestinationViewModel), host.Proxy,
                new RelayDestinationsFileWriter(), destinationsService, new RelayOutput.Uploader.NamedPipeCommunicator(uploaderConfig),
                new RelayPreferencesReaderWriter(), relayService, tokenLoader, uploaderConfig, state);
        }
    }
}
