using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RelayOutput;
using RelayOutput.Models;
using RelayOutput.Services;
using RelayOutput.Uploader;
using RelayOutput.ViewModels;
using Xunit;

namespace Tests
{
    /// <summary>The relay plug-in's network jobs against the relay server and uploader service stand-ins.</summary>
    [Collection("relay")]
    public class RelayNetworkTests
    {
        private readonly RelayStandIns _standIns;

        public RelayNetworkTests(RelayStandIns standIns)
        {
            _standIns = standIns;
        }

        [Fact]
        public void SignIn_WithTheRightPassword_GivesTheUserAndTheirProfiles()
        {
            var relayService = new RelayService(new RelayRestClient());
            RelayUser user;

            Assert.True(relayService.Authenticate("ann", "secret", out user));
            Assert.Equal("Ann Example", user.UserDisplayName);
            var profiles = relayService.GetProfilesForUser(user.AuthCode);
            Assert.Equal(new[] { "10", "11" }, profiles.Select(p => p.ProfileId));
            Assert.False(profiles[1].SupportsVideoUploads);
            // The calls' certificate check is their own: the process-wide one is left as it was.
            Assert.Null(System.Net.ServicePointManager.ServerCertificateValidationCallback);
        }

        [Fact]
        public void SignIn_WithAWrongPassword_IsRefused()
        {
            RelayUser user;

            Assert.False(new RelayService(new RelayRestClient()).Authenticate("ann", "wrong", out user));
            // On refusal the out value is still set, but it carries no auth code.
            Assert.Null(user.AuthCode);
        }

        [Fact]
        public void PipeRequests_UploadAJob_ThenItsUrlComesBack()
        {
            var pipe = new NamedPipeCommunicator(new UploaderConfig());
            RelayUser user;
            new RelayService(new RelayRestClient()).Authenticate("ann", "secret", out user);
            var capture = Path.Combine(TestSupport.NewTempDir(), "clip.mp4");
            File.WriteAllText(capture, "video");
            var presentation = new SnagitPresentation { Title = "Demo", Description = "A demo" };
            presentation.RecordingFiles.Add(new SnagitFile { Path = capture, FileType = RelayFileType.ScreenRecordingFile });
            var job = new JobXmlFactory();
            job.CreateNewJobXml(new XmlUserInfo(user.AuthCode, user.UserDisplayName, user.Email), presentation, "10");
            var usage = new UsageDataXmlFactory();
            usage.CreateNewUsageDataXml("4.0.2", "1.0");
            bool? identityLogin;
            string loginPage, url;
            int errorCode;

            Assert.True(pipe.SendGetLoginTypeRequest(out identityLogin, out loginPage));
            Assert.False(identityLogin);
            Assert.True(pipe.SendUploadRequest(job.GetXmlAsByteArray()));
            Assert.True(pipe.SendUsageData(usage.GetXmlAsByteArray()));
            Assert.True(pipe.SendGetPresentationUrlRequest(job.PresentationCreationDateTime, out url, out errorCode));
            Assert.StartsWith("http://127.0.0.1:18765/presentations/", url);
            Assert.Contains("<h1>Demo</h1>", new System.Net.WebClient().DownloadString(url));
        }

        [Fact]
        public void Submit_SignsInThroughTheClassicForm_UploadsThePng_PutsItsUrlOnTheClipboard()
        {
            var host = new HostExample.Host(typeof(COutput).Assembly, TestSupport.NewTempDir());
            host.CaptureFile = Path.Combine(TestSupport.NewTempDir(), "capture.png");
            using (var bitmap = new System.Drawing.Bitmap(300, 250))
            {
                // Random pixels, so that the capture stays a few hundred kilobytes as a PNG.
                var random = new Random(1);
                for (var x = 0; x < bitmap.Width; x++)
                    for (var y = 0; y < bitmap.Height; y++)
                        bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(random.Next() | unchecked((int)0xFF000000)));
                bitmap.Save(host.CaptureFile);
            }
            var output = host.CreateOutput<COutput>();
            var console = new StringWriter();
            // Standard output is captured so the host's log lines can be checked; it is put back
            // on a new auto-flushing writer before the assertions.
            Console.SetOut(console);
            string clipboard = null;

            RelayStandIns.OnUiThread(() =>
            {
                var viewModel = RelayStandIns.CreateViewModel(host, new RelayService(new RelayRestClient()), new RelayDestinationsService(),
                    new RelayOAuthTokenLoader(), RelayDestinationViewModel.RelayStateGroup.SubmitState);
                // A WinForms timer ticks on this thread's message loop. It is started before
                // GetDestinationsOnInitialLoad, which the test expects to open the login form. It
                // stops on the first tick that finds the form, so the credentials are entered only
                // once.
                var signIn = new Timer { Interval = 200 };
                signIn.Tick += (sender, e) =>
                {
                    var form = Application.OpenForms.OfType<RelayOutput.UI.RelayLoginForm>().FirstOrDefault();
                    if (form == null) return;
                    signIn.Stop();
                    form.Controls["userName"].Text = "ann";
                    form.Controls["password"].Text = "secret";
                    ((Button)form.Controls["LogInButton"]).PerformClick();
                };
                signIn.Start();

                viewModel.GetDestinationsOnInitialLoad();
                Assert.Equal(new[] { "Lectures & talks", "Screenshots" }, viewModel.Profiles.Select(p => p.Title));
                // The second profile, Screenshots with id 11, is the one the output menu data is
                // expected to name afterwards.
                viewModel.SelectedProfile = viewModel.Profiles[1];
                viewModel.Title = "Screen";
                viewModel.SubmitCommand.Execute(null);
                Assert.True(viewModel.DialogResult);
            }, () => host.AsyncRunning, () => clipboard = Clipboard.GetText());

            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            Assert.StartsWith("http://127.0.0.1:18765/presentations/", clipboard);
            // The /file page must return exactly the PNG's bytes, showing that the upload did not
            // alter the capture.
            Assert.Equal(File.ReadAllBytes(host.CaptureFile), new System.Net.WebClient().DownloadData(clipboard + "/file"));
            Assert.Contains("host: toaster \"Sent to ObsaDex Relay\"", console.ToString());
            Assert.Contains("host: async output finished, succeeded=True", console.ToString());
            Assert.Contains("Send using profile: Screenshots\" id=\"11\"", output.GetOutputMenuData());
        }

        [Fact]
        public void Upload_WhenTheUploaderServiceIsDown_QueuesThePresentation()
        {
            // Only the change in the file count is checked, so files already queued by earlier
            // runs do not matter.
            var queue = "/usr/share/ObsaDex/ObsaDex Recorder/QueuedPresentations";
            var queuedBefore = Directory.GetFiles(queue).Length;
            var host = new HostExample.Host(typeof(COutput).Assembly, TestSupport.NewTempDir());
            host.CreateOutput<COutput>();
            var capture = Path.Combine(TestSupport.NewTempDir(), "clip.mp4");
            File.WriteAllText(capture, "video");
            var presentation = new SnagitPresentation { Title = "Offline" };
            presentation.RecordingFiles.Add(new SnagitFile { Path = capture, FileType = RelayFileType.ScreenRecordingFile });
            // With the uploader down, the pipe request cannot be answered. The finally block
            // restarts it so that later tests in the collection still find it.
            _standIns.StopUploader();
            try
            {
                RelayStandIns.OnUiThread(() =>
                {
                    var uploader = (AsyncUploader)Activator.CreateInstance(typeof(AsyncUploader), host.Proxy, new NamedPipeCommunicator(new UploaderConfig()));
                    uploader.BeginUpload(presentation, "10");
                }, () => host.AsyncRunning, () => { });
            }
            finally
            {
                _standIns.StartUploader();
            }
            // Exactly one new queued presentation is expected for the one failed upload.
            Assert.Equal(queuedBefore + 1, Directory.GetFiles(queue).Length);
        }
    }
}
