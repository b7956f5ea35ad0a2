/*
 * Exercises the video-site plug-in through COutput and its static settings, manager and form
 * classes. xunit builds a new instance for each test, and the constructor points the library's
 * store at a fresh temporary folder, so the account and uploaded videos of one test stay apart
 * from another's. Whether sign-in succeeds is controlled by the consent environment variable that
 * SignIn sets. Settings such as the access token are static and carry over between tests, so tests
 * clear them first where it matters. All WinForms work runs through RelayStandIns.OnUiThread,
 * where timers fill in or close the forms the plug-in shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HostExample;
using Xunit;
using YouTubeLibrary;
using YouTubeOutput;

namespace Tests
{
    /// <summary>The video-site plug-in's jobs through its own classes as its entry class joins them.</summary>
    [Collection("relay")]
    public class YouTubeOutputTests
    {
        private readonly string _store = TestSupport.NewTempDir();

        public YouTubeOutputTests()
        {
            // Set before any plug-in code runs in this test, so the library reads and writes this
            // test's store.
            Environment.SetEnvironmentVariable(YouTubeLib.StoreSetting, _store);
        }

        private static Host NewHost(string settingsXml = null)
        {
            var preferences = TestSupport.NewTempDir();
            if (settingsXml != null)
                File.WriteAllText(Path.Combine(preferences, "YouTubeOutputSettings.xml"), settingsXml);
            // The host loads the plug-in from COutput's assembly, over its own preferences folder.
            return new Host(typeof(COutput).Assembly, preferences);
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches child controls recursively; Single throws when the name is missing or
            // occurs more than once.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static bool SignIn(string consent)
        {
            // The consent value decides how sign-in ends; "allow" and "deny" are the two values
            // these tests use.
            Environment.SetEnvironmentVariable(YouTubeLib.ConsentSetting, consent);
            var signedIn = false;
            // Runs on the UI thread because sign-in may show forms, and reports whether
            // credentials were set.
            RelayStandIns.OnUiThread(() => signedIn = YouTubeManager.Instance().AuthenticateAndSetCredentials());
            return signedIn;
        }

        [Fact]
        public void Output_SignsIn_AsksForTheDetails_AndHandsTheVideoToTheUpload()
        {
            var host = NewHost();
            host.CaptureFile = Path.Combine(TestSupport.NewTempDir(), "capture.mp4");
            // 1000 zero bytes, so the stored upload's size can be checked at the end.
            File.WriteAllBytes(host.CaptureFile, new byte[1000]);
            var output = host.CreateOutput<COutput>();
            // The token is cleared so that Output has to sign in again.
            YouTubeUserSettings.AccessToken = string.Empty;
            Environment.SetEnvironmentVariable(YouTubeLib.ConsentSetting, "allow");

            RelayStandIns.OnUiThread(() =>
            {
                // On each tick the timer fills in the title and presses OK on the upload form. A
                // message box is closed through BeginInvoke, and the timer then stops.
                var answer = new Timer { Interval = 200 };
                answer.Tick += (sender, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (form is UploadForm)
                        {
                            Find<TextBox>(form, "tbTitle").Text = "My demo";
                            Find<Button>(form, "btnOK").PerformClick();
                        }
                        else if (form.GetType().Name == "MessageBoxForm")
                        {
                            // Under Mono the upload's first progress callback fails (no
                            // Dispatcher.Invoke(Action)) and the plug-in says so.
                            form.BeginInvoke(new Action(form.Close));
                            answer.Stop();
                        }
                    }
                };
                answer.Start();
                // Output returns while the upload continues asynchronously; OnUiThread pumps
                // messages until host.AsyncRunning turns false.
                output.Output();
            }, () => host.AsyncRunning, () => { });

            Assert.Equal("My demo", YouTubeUserSettings.Title);
            Assert.NotEmpty(YouTubeUserSettings.AccessToken);
            // The store's videos folder holds exactly one .mp4 of 1000 bytes, the capture's
            // contents.
            Assert.Equal(1000, new FileInfo(Directory.GetFiles(Path.Combine(_store, "videos"), "*.mp4").Single()).Length);
        }

        [Fact]
        public void Output_StopsAtAnAccountWithoutAChannel()
        {
            var host = NewHost();
            host.CaptureFile = Path.Combine(TestSupport.NewTempDir(), "capture.mp4");
            File.WriteAllBytes(host.CaptureFile, new byte[10]);
            var output = host.CreateOutput<COutput>();
            // Signing in first means the only thing left to stop Output is the account check.
            SignIn("allow");
            // The account has a name but an empty channel attribute.
            File.WriteAllText(Path.Combine(_store, "account.xml"), "<account name=\"ann\" channel=\"\" />");
            var shown = new List<string>();

            RelayStandIns.OnUiThread(() =>
            {
                var answer = new Timer { Interval = 200 };
                answer.Tick += (sender, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // Records the type of every open form before closing it; Distinct below
                        // means the same form seen on several ticks counts once.
                        shown.Add(form.GetType().Name);
                        form.Close();
                    }
                };
                answer.Start();
                output.Output();
                // Output returns synchronously here, so the timer can be stopped straight after
                // it.
                answer.Stop();
            });

            Assert.Equal(new[] { "UnlinkedAccountForm" }, shown.Distinct());
            Assert.False(host.AsyncRunning);
            // No videos folder means no upload took place.
            Assert.False(Directory.Exists(Path.Combine(_store, "videos")));
        }

        [Fact]
        public void SignIn_ACallbackWithAnError_Refuses_AnotherSignsInWithItsQuery()
        {
            NewHost().CreateOutput<COutput>();
            YouTubeUserSettings.AccessToken = string.Empty;

            // A denied callback must fail sign-in and leave the token empty.
            Assert.False(SignIn("deny"));
            Assert.Empty(YouTubeUserSettings.AccessToken);

            // A later allowed callback signs in and sets the token, and SetCredentials then
            // succeeds.
            Assert.True(SignIn("allow"));
            Assert.NotEmpty(YouTubeUserSettings.AccessToken);
            Assert.True(YouTubeManager.Instance().SetCredentials());
        }

        [Fact]
        public void SignOut_ForgetsTheTokens_AndTheUserNameComesFromTheAccount()
        {
            NewHost().CreateOutput<COutput>();
            SignIn("allow");
            var manager = YouTubeManager.Instance();

            // The user name reported matches the operating system's user name.
            Assert.Equal(Environment.UserName, manager.GetUserName());
            manager.ClearCredentials();

            Assert.Empty(YouTubeUserSettings.AccessToken);
            // Once credentials are cleared, there are no stored tokens left to set.
            Assert.False(manager.SetCredentials());
        }

        [Fact]
        public void Settings_RoundTripInThePreferencesFolder_AndADamagedFileFallsBackToDefaults()
        {
            var host = NewHost();
            host.CreateOutput<COutput>();
            YouTubeUserSettings.PrivacySetting = Privacy.Unlisted;
            YouTubeUserSettings.ClipboardContentsSetting = YouTubeUserSettings.ClipboardContents.Embed;
            YouTubeUserSettings.Category = "27";
            YouTubeUserSettings.ClipboardLoopTag = true;
            // Writes the changed values to YouTubeOutputSettings.xml in the host's preferences
            // folder.
            YouTubeUserSettings.SaveSettings();

            // Creating the output again reloads the saved settings into the static properties.
            host.CreateOutput<COutput>();

            Assert.Equal(Privacy.Unlisted, YouTubeUserSettings.PrivacySetting);
            Assert.Equal(YouTubeUserSettings.ClipboardContents.Embed, YouTubeUserSettings.ClipboardContentsSetting);
            Assert.Equal("27", YouTubeUserSettings.Category);
            Assert.True(YouTubeUserSettings.ClipboardLoopTag);

            var settingsFile = Path.Combine(host.PreferencesDir, "YouTubeOutputSettings.xml");
            // This file sets privacy to Private and HDTag to yes, and leaves out every other
            // setting.
            File.WriteAllText(settingsFile, "<output_config><privacy value=\"Private\" /><HDTag value=\"yes\" /></output_config>");
            host.CreateOutput<COutput>();

            // The whole file is taken as defaults: privacy reads Public despite the file's
            // Private, and the loop tag is false.
            Assert.Equal(Privacy.Public, YouTubeUserSettings.PrivacySetting);
            Assert.False(YouTubeUserSettings.ClipboardLoopTag);
            // The file is rewritten with the defaults, so HDTag is now 0.
            Assert.Contains("<HDTag value=\"0\" />", File.ReadAllText(settingsFile));
        }

        [Fact]
        public void UploadForm_AnEmptyTitle_KeepsTheDialogOpenWithTheAsteriskAndMessage()
        {
            NewHost().CreateOutput<COutput>();
            RelayStandIns.OnUiThread(() =>
            {
                // An empty starting title, so pressing OK hits the required-title check.
                using (var form = new UploadForm(string.Empty))
                {
                    form.Show();
                    Find<Button>(form, "btnOK").PerformClick();

                    // The dialog stays open with no result, and both the asterisk and the message
                    // label are shown.
                    Assert.True(form.Visible);
                    Assert.Equal(DialogResult.None, form.DialogResult);
                    Assert.True(Find<Label>(form, "labelAsterisk").Visible);
                    Assert.True(Find<Label>(form, "labelTitleRequired").Visible);
                    form.Close();
                }
            });
        }

        /// <summary>
        /// Row 1 (URL with full window) stores all three flags. Row 2 (embed code with full window)
        /// does not store full window but keeps autoplay and loop. Row 3 (URL without full window)
        /// stores none of them, even though autoplay and loop were checked.
        /// </summary>
        [Theory]
        [InlineData(false, true, true, true, true)]
        [InlineData(true, true, false, true, true)]
        [InlineData(false, false, false, false, false)]
        public void UploadForm_StoresFullWindowOnlyForUrls_AndAutoplayAndLoopOnlyWhileEnabled(
            bool embed, bool fullWindow, bool storedFullWindow, bool storedAutoplay, bool storedLoop)
        {
            NewHost().CreateOutput<COutput>();
            RelayStandIns.OnUiThread(() =>
            {
                using (var form = new UploadForm("Title"))
                {
                    form.Show();
                    Find<RadioButton>(form, embed ? "radioEmbedCode" : "radioURL").Checked = true;
                    Find<CheckBox>(form, "FullWindowCheckBox").Checked = fullWindow;
                    Find<CheckBox>(form, "AutoplayCheckBox").Checked = true;
                    Find<CheckBox>(form, "LoopCheckBox").Checked = true;
                    Find<Button>(form, "btnOK").PerformClick();
                    // OK succeeds because the title is not empty, and only then are the choices
                    // stored.
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
            });

            Assert.Equal(storedFullWindow, YouTubeUserSettings.ClipboardFullWindow);
            Assert.Equal(storedAutoplay, YouTubeUserSettings.ClipboardAutoplayTag);
            Assert.Equal(storedLoop, YouTubeUserSettings.ClipboardLoopTag);
            Assert.Equal(embed ? YouTubeUserSettings.ClipboardContents.Embed : YouTubeUserSettings.ClipboardContents.Url, YouTubeUserSettings.ClipboardContentsSetting);
        }

        [Fact]
        public void Completion_PutsTheChosenContentOnTheClipboard_AndShowsTheHostsToaster()
        {
            var host = NewHost();
            host.CreateOutput<COutput>();
            ToasterAndClipboardManager.UploadUrl = "https://www.youtube.com/watch?v=abc";
            ToasterAndClipboardManager.EmbedCode = "<iframe src=\"https://www.youtube.com/embed/abc\"></iframe>";
            var console = new StringWriter();
            // The host writes its calls to the console as "host: ..." lines, so console output is
            // captured to check them.
            Console.SetOut(console);
            string urlOnClipboard = null, embedOnClipboard = null;

            RelayStandIns.OnUiThread(() =>
            {
                YouTubeUserSettings.ClipboardContentsSetting = YouTubeUserSettings.ClipboardContents.Url;
                // With Url chosen, the clipboard receives UploadUrl; with Embed chosen, it
                // receives EmbedCode. Each is read back straight after being put there.
                ToasterAndClipboardManager.PutContentOnClipboard();
                urlOnClipboard = Clipboard.GetText();
                YouTubeUserSettings.ClipboardContentsSetting = YouTubeUserSettings.ClipboardContents.Embed;
                ToasterAndClipboardManager.PutContentOnClipboard();
                embedOnClipboard = Clipboard.GetText();
                // HostProxy.Call invokes ShowToaster by name, passing the host proxy.
                HostProxy.Call(typeof(ToasterAndClipboardManager), "ShowToaster", host.Proxy);
            });

            // Console output is restored to standard output, so later tests write to the real
            // console.
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            Assert.Equal(ToasterAndClipboardManager.UploadUrl, urlOnClipboard);
            Assert.Equal(ToasterAndClipboardManager.EmbedCode, embedOnClipboard);
            Assert.Contains("host: toaster \"Uploaded to YouTube\"", console.ToString());
            Assert.Contains("watch?v=abc", console.ToString());
        }

        [Fact]
        public void Progress_GoesToTheHostFromTheEditor_ElseToTheProgressWindow()
        {
            var host = NewHost();
            host.CreateOutput<COutput>();
            var manager = YouTubeManager.Instance();
            var console = new StringWriter();
            Console.SetOut(console);
            var windowShown = false;

            RelayStandIns.OnUiThread(() =>
            {
                // With true, progress goes to the host: 0.375 is reported as "37%", truncated, not
                // rounded.
                HostProxy.Call(manager, "SetStatusReporter", host.Proxy, true);
                manager.StartOutputProgress();
                manager.ReportOutputProgress(0.375);
                manager.FinishOutputProgress(true, "url");

                // With false, progress goes to the plug-in's own progress window, which must be
                // visible right after StartOutputProgress.
                HostProxy.Call(manager, "SetStatusReporter", host.Proxy, false);
                manager.StartOutputProgress();
                windowShown = Application.OpenForms.OfType<YouTubeOutput.ProgressBar>().Any(f => f.Visible);
                manager.ReportOutputProgress(0.5);
                // Finishing closes the window; DoEvents lets the close messages run before the
                // check that no progress window is left.
                manager.FinishOutputProgress(false);
                Application.DoEvents();
            });

            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            Assert.Contains("host: progress 37%", console.ToString());
            // Progress reported through the window never reaches the host.
            Assert.DoesNotContain("host: progress 50%", console.ToString());
            Assert.True(windowShown);
            Assert.Empty(Application.OpenForms.OfType<YouTubeOutput.ProgressBar>());
        }
    }
}
