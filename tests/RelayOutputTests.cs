/*
 * Exercises the relay plug-in through the host. Each test builds a host over a fresh preferences
 * folder, which can be seeded with XML assembled by Settings and Profile. It then creates COutput
 * and drives the plug-in's menu, view model, login forms and account forms. Every class in the
 * "relay" collection shares the server and uploader processes that RelayStandIns starts once, and
 * xunit runs those classes one after another. All WinForms work goes through
 * RelayStandIns.OnUiThread, so every form lives on the same STA thread. FakeRelayService and
 * FakeTokenLoader let the view-model tests run without the relay server's REST calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using RelayOutput;
using RelayOutput.Models;
using RelayOutput.Rest;
using RelayOutput.Services;
using RelayOutput.UI;
using RelayOutput.ViewModels;
using Xunit;

namespace Tests
{
    /// <summary>The relay plug-in's jobs through its own classes as COutput joins them.</summary>
    [Collection("relay")]
    public class RelayOutputTests
    {
        /// <summary>
        /// Supplied by xunit from the collection fixture; the tests use its static members, so this
        /// instance mainly ties the class to the running processes.
        /// </summary>
        private readonly RelayStandIns _standIns;

        public RelayOutputTests(RelayStandIns standIns)
        {
            _standIns = standIns;
        }

        /// <summary>
        /// Every call gets a new temporary folder, so preferences written by one test never reach
        /// another. When XML is given, it is written as RelayOutputSettings.xml before the host
        /// exists, so the folder already holds it when the plug-in is created.
        /// </summary>
        private static HostExample.Host NewHost(string settingsXml = null)
        {
            var preferences = TestSupport.NewTempDir();
            if (settingsXml != null)
                File.WriteAllText(Path.Combine(preferences, "RelayOutputSettings.xml"), settingsXml);
            // The host loads the plug-in's types from the assembly that contains COutput.
            return new HostExample.Host(typeof(COutput).Assembly, preferences);
        }

        private static string Settings(bool authenticated, params string[] profiles)
        {
            // With authenticated set, RelayUser gets an AuthCode and a UserName, which makes
            // IsAuthenticated true; otherwise RelayUser is empty. Profile fragments are
            // concatenated in the order given, which is the order the menu lists them.
            return "<RelayPreferences><RelayUser>" + (authenticated ? "<AuthCode>code</AuthCode><UserName>ann</UserName>" : "")
                + "</RelayUser><Profiles>" + string.Concat(profiles) + "</Profiles></RelayPreferences>";
        }

        private static string Profile(string id, string title, bool selected)
        {
            // The title goes through SecurityElement.Escape so that & and quotes stay well-formed
            // XML. Selected is lower-cased because bool.ToString gives "True" or "False", while
            // XML booleans are "true" and "false".
            return "<BindableProfile><Title>" + System.Security.SecurityElement.Escape(title) + "</Title><ProfileId>" + id
                + "</ProfileId><Selected>" + selected.ToString().ToLower() + "</Selected></BindableProfile>";
        }

        [Fact]
        public void Menu_ListsEachSelectedProfileEscaped_ThenTheAccountItem()
        {
            // Profile 2 is unselected and must not appear; the first title carries & and quotes to
            // check escaping twice, once in the file and once in the menu.
            var host = NewHost(Settings(true, Profile("1", "Talks & \"demos\"", true), Profile("2", "Other", false), Profile("3", "Screens", true)));

            var menu = host.CreateOutput<COutput>().GetOutputMenuData();

            // Only selected profiles appear, in saved order, with their ProfileId as the item id.
            // The separator and the Account item with id 0 always come last. Inside the label
            // attribute, & becomes &amp; and " becomes &quot;.
            Assert.Equal("<menu><menuitem label=\"Send using profile: Talks &amp; &quot;demos&quot;\" id=\"1\" />"
                + "<menuitem label=\"Send using profile: Screens\" id=\"3\" /><menuseparator />"
                + "<menuitem label=\"Account...\" id=\"0\" /></menu>", menu);
        }

        [Fact]
        public void DamagedPreferences_ReadBackAsDefaults_AndTheMenuShowsTheGenericItem()
        {
            // Unclosed elements, so the file cannot be parsed.
            var host = NewHost("<RelayPreferences><Profiles>");

            var menu = host.CreateOutput<COutput>().GetOutputMenuData();

            // With no usable profiles, the menu falls back to one generic send item with id -1
            // ahead of the separator and the Account item.
            Assert.Equal("<menu><menuitem label=\"Send to ObsaDex Relay\" id=\"-1\" /><menuseparator /><menuitem label=\"Account...\" id=\"0\" /></menu>", menu);
            var readerWriter = new RelayPreferencesReaderWriter();
            var preferences = readerWriter.LoadRelayPreferences();
            Assert.False(preferences.IsAuthenticated());
            Assert.Empty(preferences.Profiles);

            // The file is damaged again, and the same reader/writer is asked a second time; it
            // must still come back with no profiles instead of failing.
            File.WriteAllText(Path.Combine(host.PreferencesDir, "RelayOutputSettings.xml"), "<RelayPreferences><Profiles>");
            Assert.Empty(readerWriter.LoadRelayPreferences().Profiles);
        }

        [Theory]
        [InlineData(LoginTypes.ClassicRelay, typeof(RelayLoginForm))]
        [InlineData(LoginTypes.TechSmithLogin, typeof(SOLVOFENLoginForm))]
        public void ViewModel_ChoosesTheLoginFormTheServerAsksFor(LoginTypes loginType, Type formType)
        {
            var host = NewHost();
            host.CreateOutput<COutput>();
            // FakeRelayService reports the row's login type; no destinations service is passed,
            // and the view model starts in the submit state.
            var viewModel = RelayStandIns.CreateViewModel(host, new FakeRelayService { LoginType = loginType }, null, new FakeTokenLoader(),
                RelayDestinationViewModel.RelayStateGroup.SubmitState);

            RelayStandIns.OnUiThread(() =>
            {
                // Built on the UI thread because forms must be; using disposes the form even when
                // the assertion fails.
                using (var form = viewModel.CreateLoginForm(new RelayPreferences()))
                    Assert.IsType(formType, form);
            });
        }

        [Fact]
        public void IdentityLoginForm_AnErrorAsTheFirstParameter_ShowsItAndCancels()
        {
            NewHost().CreateOutput<COutput>();
            var result = DialogResult.None;
            var messages = new List<string>();
            RelayStandIns.OnUiThread(() =>
            {
                // The login URL points at the loopback address; the navigation below is raised by
                // hand, so nothing is fetched.
                var form = new SOLVOFENLoginForm(new RelayPreferences(), "http://127.0.0.1/login");
                // DialogResult is captured at close, because the form is not looked at again after
                // the body returns.
                form.FormClosed += (sender, e) => result = form.DialogResult;
                form.Show();
                // Every 200 ms, any open form other than the login form is taken to be the message
                // box it shows; its controls' text is recorded and the box is closed.
                var answer = new Timer { Interval = 200 };
                answer.Tick += (sender, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                    {
                        messages.Add(string.Concat(box.Controls.Cast<Control>().Select(c => c.Text)));
                        box.Close();
                    }
                };
                answer.Start();
                // The browser's report of the redirect, which no engine here makes.
                typeof(WebBrowser).GetMethod("OnNavigated", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(form.Controls.OfType<RelayOutput.Custom_Controls.WebBrowser2>().Single(),
                        new object[] { new WebBrowserNavigatedEventArgs(new Uri("http://127.0.0.1/login/done?error=denied&success=false")) });
                // The body runs without a message pump of its own, so the timer can only tick
                // inside the modal box that the redirect handling opens. By the time Invoke
                // returns, that box has been closed, and disposing here stops further ticks.
                answer.Dispose();
            });

            // An error=denied query on the redirect must close the form as cancelled.
            Assert.Equal(DialogResult.Cancel, result);
            // Exactly one message box was shown, the one carrying the error.
            Assert.Single(messages);
        }

        [Fact]
        public void ViewModel_ListsOnlyTheProfilesThatTakeTheCapturesKind()
        {
            var host = NewHost(Settings(true));
            // A .png capture makes this an image output.
            host.CaptureFile = "capture.png";
            host.CreateOutput<COutput>();
            var viewModel = RelayStandIns.CreateViewModel(host, new FakeRelayService(), null, new FakeTokenLoader(),
                RelayDestinationViewModel.RelayStateGroup.SubmitState);

            viewModel.GetDestinationsOnInitialLoad();

            // FakeRelayService returns images, videos and both. Only the profiles with
            // SupportsImageUploads are kept, in their original order, and the first of them
            // becomes the selection.
            Assert.Equal(new[] { "images", "both" }, viewModel.Profiles.Select(p => p.Title));
            Assert.Equal("images", viewModel.SelectedProfile.Title);
        }

        [Fact]
        public void AcceptingADestination_MakesTheUploaderConfigured_ThenSubmitsThere()
        {
            // An empty endpoint registers the uploader service with nothing configured, which the
            // next assertion relies on.
            RelayStandIns.InstallUploader("");
            try
            {
                Assert.False(new UploaderConfig().IsUploaderConfigured());
                var host = NewHost();
                // An .mp4 capture makes this a video output, which decides the profile list
                // checked at the end.
                host.CaptureFile = "capture.mp4";
                host.CreateOutput<COutput>();
                // The identity the host leaves for the plug-in, protected for the current user.
                var identityFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TechSmith", "Snagit", "{C1B6459E-3DAB-4E81-94DC-69729ADD3CC6}");
                var identityXml = "<IdentityInformation><Token>ann-identity-token</Token><DisplayName>Ann</DisplayName><Email>ann@example.org</Email></IdentityInformation>";
                // Written with DPAPI under the current-user scope and no extra entropy, so only
                // this user's processes can read it back.
                File.WriteAllBytes(identityFile, ProtectedData.Protect(Encoding.UTF8.GetBytes(identityXml), null, DataProtectionScope.CurrentUser));
                // Real services this time, all talking to the RelayServer process on Port; the
                // view model starts in the destination-changing state.
                var viewModel = RelayStandIns.CreateViewModel(host, new RelayService(new RelayRestClient()), new RelayDestinationsService(), new RelayOAuthTokenLoader(),
                    RelayDestinationViewModel.RelayStateGroup.ChangeDestinationState);

                viewModel.GetDestinationsOnInitialLoad();
                // The second destination from the server's data is chosen before it is accepted.
                viewModel.SelectedDestination = viewModel.Destinations[1];
                viewModel.AcceptDestination();

                var uploaderConfig = new UploaderConfig();
                // Accepting must write the uploader's configuration: the endpoint of the local
                // server and the team id of the chosen destination.
                Assert.True(uploaderConfig.IsUploaderConfigured());
                Assert.Equal(RelayStandIns.Endpoint, uploaderConfig.Endpoint);
                Assert.Equal("team-2", uploaderConfig.TeamId);
                // After acceptance, the view model moves on to the submit state and loads the
                // profiles for a video capture.
                Assert.Equal(RelayDestinationViewModel.RelayStateGroup.SubmitState, viewModel.ActiveView);
                Assert.Equal(new[] { "Lectures & talks" }, viewModel.Profiles.Select(p => p.Title));
                // The saved relay user name comes from the identity's email, not from its display
                // name.
                Assert.Equal("ann@example.org", new RelayPreferencesReaderWriter().LoadRelayPreferences().RelayUser.UserName);
                // The identity file is removed once it has been read.
                Assert.False(File.Exists(identityFile));
            }
            finally
            {
                // Runs even when an assertion fails, so later tests find the uploader configured
                // with Endpoint again.
                RelayStandIns.InstallUploader(RelayStandIns.Endpoint);
            }
        }

        [Fact]
        public void UploaderCheck_ASharedUploaderThatNoServiceKeyNames_IsNotTheProperOne()
        {
            // CommonUploaderLocation is private, so it is reached by reflection to learn where the
            // shared uploader is looked for.
            var sharedUploader = (string)typeof(UploaderConfig).GetMethod("CommonUploaderLocation", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(new UploaderConfig(), null);
            Directory.CreateDirectory(Path.GetDirectoryName(sharedUploader));
            // An empty file is placed where the shared uploader is expected.
            File.WriteAllText(sharedUploader, "");
            // The service key is removed, so no service registration names that file.
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(@"SYSTEM\CurrentControlSet\services\ObsaDex Uploader Service");
            try
            {
                // A file on its own does not count as the proper uploader.
                Assert.False(new UploaderConfig().IsProperUploaderInstalled());
            }
            finally
            {
                File.Delete(sharedUploader);
                // Reinstalling writes the service key back for the tests that follow.
                RelayStandIns.InstallUploader(RelayStandIns.Endpoint);
            }
        }

        [Fact]
        public void AccountForm_ShowsTheSavedUser_AndLogOutEmptiesThePreferences()
        {
            // The saved preferences hold an authenticated user and one selected profile.
            NewHost(Settings(true, Profile("1", "Talks", true))).CreateOutput<COutput>();
            RelayStandIns.OnUiThread(() =>
            {
                // The account form talks to the uploader process over a named pipe, built from the
                // installed uploader configuration.
                using (var accountForm = new AccountForm(new RelayOutput.Uploader.NamedPipeCommunicator(new UploaderConfig())))
                {
                    accountForm.Show();
                    // Lets the form's load and layout messages run before its labels are read.
                    Application.DoEvents();
                    Assert.Equal("ann", accountForm.Controls["UsernameLabel"].Text);

                    ((Button)accountForm.Controls["LogOutButton"]).PerformClick();

                    // Logging out must update the label at once, within the same click.
                    Assert.Equal("Not logged in", accountForm.Controls["UsernameLabel"].Text);
                    accountForm.Close();
                }
            });
            // Logging out is also persisted: a fresh load finds no authentication and no profiles.
            var preferences = new RelayPreferencesReaderWriter().LoadRelayPreferences();
            Assert.False(preferences.IsAuthenticated());
            Assert.Empty(preferences.Profiles);
        }

        [Fact]
        public void UpdateRelayForm_LinksToTheConfiguredServer()
        {
            RelayStandIns.OnUiThread(() =>
            {
                using (var updateForm = new UpdateRelayForm())
                {
                    updateForm.Show();
                    Application.DoEvents();

                    Assert.Equal("http://127.0.0.1:18765/", updateForm.Controls.OfType<GroupBox>().Single().Controls["link"].Text);
                    Assert.Equal("http://127.0.0.1:18765/clientdownload.aspx", updateForm.ActualLink);
                    updateForm.Close();
                }
            });
        }

        /// <summary>
        /// Holds whatever identity user a caller assigns; until then the property is null.
        /// </summary>
        private class FakeTokenLoader : IRelayOAuthTokenLoader
        {
            public ObsaDexIdentityUser ObsaDexIdentityUser { get; set; }
        }

        /// <summary>
        /// Authenticate and the identity conversion throw, so any test that reaches them fails.
        /// GetProfilesForUser ignores the auth code and returns one image-only, one video-only and
        /// one two-kind profile. GetLoginType reports the LoginType field along with a fixed local
        /// login URL.
        /// </summary>
        private class FakeRelayService : IRelayService
        {
            public LoginTypes LoginType;

            public bool Authenticate(string userName, string password, out RelayUser relayUser) { throw new NotSupportedException(); }
            public RelayUser ConvertTechSmithIdentityUserToRelayUser(ObsaDexIdentityUser user) { throw new NotSupportedException(); }
            public void ChangeDestination() { }

            public RelayProfiles GetProfilesForUser(string authCode)
            {
                return new RelayProfiles
                {
                    new BindableProfile { Title = "images", SupportsImageUploads = true, SupportsVideoUploads = false },
                    new BindableProfile { Title = "videos", SupportsImageUploads = false, SupportsVideoUploads = true },
                    new BindableProfile { Title = "both", SupportsImageUploads = true, SupportsVideoUploads = true }
                };
            }

            public LoginTypes GetLoginType(out string loginUrl)
            {
                loginUrl = "http://127.0.0.1:18765/login";
                return LoginType;
            }
        }
    }
}
