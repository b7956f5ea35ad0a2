/*
 * Shared coordinator between the host's output interfaces and YouTubeLib: it signs the user in
 * through OAuth, keeps the tokens in YouTubeUserSettings, runs uploads and routes progress either
 * to the host's status reporter or to a standalone ProgressBar window. BeginUpload has a
 * DoWorkEventArgs signature so it can serve as a BackgroundWorker handler; the library then
 * reports back through UploadProgress and UploadCompleted, which marshal UI work onto
 * UiDispatcher. A completed upload hands the URL and embed code to ToasterAndClipboardManager for
 * the clipboard and a toast, then ends both the progress display and the host's async output.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using TechSmith.Forms;
using YouTubeLibrary;
using YouTubeOutput.Properties;
using SNAGITLib;
using Font = System.Drawing.Font;

namespace YouTubeOutput
{
    public class YouTubeManager
    {
        /// <summary>
        /// UploadProgress and UploadCompleted call Invoke on this, so it must be set before an
        /// upload reports back, or those calls throw NullReferenceException.
        /// </summary>
        public System.Windows.Threading.Dispatcher UiDispatcher;

        private const string ApplicationName = "Snagit YouTube Output";
        private const string DeveloperKey = "YOUR_DEVELOPER_KEY";
        private const string OAuthClientId = "YOUR_OAUTH_CLIENT_ID";
        private const string OAuthClientSecret = "YOUR_OAUTH_CLIENT_SECRET";
        /// <summary>
        /// Redirect target for OAuth; AuthenticateAndSetCredentials intercepts any navigation whose
        /// address starts with this prefix instead of loading it.
        /// </summary>
        private const string OAuthCallbackUrl = "http://localhost";
        private const string MP4ContentType = "video/mp4";

        /// <summary>
        /// Together with _statusReporter this picks the progress route: the host reporter is used
        /// only when both are set, otherwise the ProgressBar window.
        /// </summary>
        private bool _isFromEditor = false;
        private ISnagitStatusReporterOutput _statusReporter = null;
        private ISnagItAsyncOutput _asyncOutput = null;
        private ProgressBar _uploadProgressBar = null;
        private readonly YouTubeLib _youTubeLibrary;

        /// <summary>
        /// Created by the first call to Instance and reused after that.
        /// </summary>
        private static YouTubeManager _theInstance = null;

        public void SetStatusReporter(ISnagitStatusReporterOutput statusReporter, bool bOutputFromEditor)
        {
            _statusReporter = statusReporter;
            _isFromEditor = bOutputFromEditor;
        }

        public void StartOutputProgress()
        {
            // Start and report use the reporter only for editor output, but FinishOutputProgress
            // calls the reporter whenever one is set.
            if (_statusReporter != null && _isFromEditor)
            {
                _statusReporter.StartOutputProgress(true, true);
            }
            else
            {
                // The null check stops repeated starts from opening a second window; the window's
                // cancel event calls CancelUpload.
                if (_uploadProgressBar == null)
                {
                    _uploadProgressBar = new ProgressBar();
                    _uploadProgressBar.OnCancelProgress += CancelUpload;
                    _uploadProgressBar.Show();
                }
            }
        }

        public void ReportOutputProgress(double progress)
        {
            if (_statusReporter != null && _isFromEditor)
            {
                // The reporter takes a whole percent: a fraction of 0.456 gives (int)45.6 = 45,
                // truncated, not rounded.
                _statusReporter.ReportOutputProgress((int)(progress * 100) );
            }
            else
            {
                if (_uploadProgressBar != null)
                {
                    var progressDelegate = new ProgressBar.ReportProgressEvent(_uploadProgressBar.ReportProgress);
                    _uploadProgressBar.Invoke(progressDelegate, progress);
                }
            }
        }

        public void FinishOutputProgress(bool success, string outputUrl = "")
        {
            if (_statusReporter != null)
            {
                // outputUrl is passed by ref, so the reporter may change this local copy; the
                // change does not reach the caller.
                _statusReporter.FinishOutputProgress(success, ref outputUrl);
            }
            if (_uploadProgressBar != null)
            {
                // Closing and clearing run on the window's own thread; clearing the field lets the
                // next StartOutputProgress create a fresh window.
                _uploadProgressBar.Invoke(new MethodInvoker(() =>
                    {
                        _uploadProgressBar.Close();
                        _uploadProgressBar = null;
                    }));
            }
        }

        public static YouTubeManager Instance()
        {
            return _theInstance ?? (_theInstance = new YouTubeManager());
        }

        private YouTubeManager()
        {
            _asyncOutput = null;
            _uploadProgressBar = null;
            #pragma warning disable 612,618
            _youTubeLibrary = new YouTubeLib(ApplicationName, DeveloperKey, OAuthClientId, OAuthClientSecret);
            #pragma warning restore 612,618
            _youTubeLibrary.UploadProgressHandler += UploadProgress;
            _youTubeLibrary.UploadCompletedHandler += UploadCompleted;
        }

        public void BeginUpload(object sender, DoWorkEventArgs e)
        {
            // A null argument leaves the filename empty, and that empty name is still passed to
            // UploadVideo.
            var filename = String.Empty;
            if (e.Argument != null)
            {
                filename = (string)e.Argument;
            }

            try
            {
                // Stored tokens are applied before each upload; only exceptions from here are
                // handled, not AuthenticateUser's return value.
                _youTubeLibrary.AuthenticateUser(YouTubeUserSettings.AccessToken, YouTubeUserSettings.RefreshToken, YouTubeUserSettings.AccessTokenExpiry);
                _youTubeLibrary.UploadVideo(filename, YouTubeUserSettings.Title, YouTubeUserSettings.Category, YouTubeUserSettings.PrivacySetting, MP4ContentType);
            }
            catch (AuthenticationFailedException)
            {
                // Every failure path shows a message, then ends both the progress display and the
                // async output as failed; the specific exception types must come before the
                // general catch.
                TopMostMessageBox.Show(Resources.ERROR_AUTHENTICATION_FAILED, Resources.ERROR_TITLE);
                CleanUpFailure();
            }
            catch (UploadFailedException)
            {
                TopMostMessageBox.Show(Resources.ERROR_UPLOAD_FAILED, Resources.ERROR_TITLE);
                CleanUpFailure();
            }
            catch (Exception ex)
            {
                TopMostMessageBox.Show(ex.Message);
                CleanUpFailure();
            }
        }

        public void CancelUpload()
        {
            if (_youTubeLibrary != null)
            {
                _youTubeLibrary.CancelUpload();
            }
        }

        public bool SetCredentials()
        {
            // Re-authenticates from the stored tokens with no browser prompt and returns the
            // library's result.
            return _youTubeLibrary.AuthenticateUser(YouTubeUserSettings.AccessToken, YouTubeUserSettings.RefreshToken, YouTubeUserSettings.AccessTokenExpiry);
        }

        public bool AuthenticateAndSetCredentials()
        {
            var oAuthUri = new Uri(_youTubeLibrary.GetOAuthUrl(OAuthCallbackUrl));

            // The modal browser navigates to the library's OAuth address on load, then checks
            // every navigation it makes.
            using var browserDialog = new WebBrowserThatFiresNavigatingForRedirects {Text = Resources.OAUTH_FORM_TITLE};
            browserDialog.Load += (sender, e) =>
                                      {
                                          browserDialog.Navigate(oAuthUri);
                                      };
            browserDialog.Navigating += (sender, e) =>
                                            {
                                                var responseUri = e.Url.ToString();
                                                // A redirect to the callback prefix is cancelled so
                                                // no page loads; an address containing "error"
                                                // closes the dialog as Cancel, and any other address
                                                // passes its query string to the library and closes
                                                // it as OK, since setting DialogResult ends the
                                                // modal dialog.
                                                if (responseUri.StartsWith(OAuthCallbackUrl))
                                                {
                                                    e.Cancel = true;
                                                    browserDialog.HideBrowser();
                                                    if (responseUri.Contains("error"))
                                                    {
                                                        browserDialog.DialogResult = DialogResult.Cancel;
                                                    }
                                                    else
                                                    {
                                                        _youTubeLibrary.AuthenticateUser(e.Url.Query);
                                                        browserDialog.DialogResult = DialogResult.OK;
                                                    }
                                                }
                                            };

            if (browserDialog.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }

            // Tokens are saved even if the library is not authenticated; the return value tells
            // the caller whether sign-in succeeded.
            YouTubeUserSettings.AccessToken = _youTubeLibrary.AccessToken;
            YouTubeUserSettings.RefreshToken = _youTubeLibrary.RefreshToken;
            YouTubeUserSettings.AccessTokenExpiry = _youTubeLibrary.TokenExpiry;
            YouTubeUserSettings.SaveSettings();

            return _youTubeLibrary.IsAuthenticated;
        }

        public bool CheckUnlinkedAccount()
        {
            // For an unlinked account a modal notice is shown, and true is returned after the user
            // closes it.
            if (_youTubeLibrary.IsUnlinkedAccount())
            {
                using var unlinkedAccountForm = new UnlinkedAccountForm();
                unlinkedAccountForm.ShowDialog();
                return true;
            }
            return false;
        }

        public void ClearCredentials()
        {
            _youTubeLibrary.ClearAuthentication();

            YouTubeUserSettings.AccessToken = String.Empty;
            YouTubeUserSettings.RefreshToken = String.Empty;
            // Setting the expiry to now makes the cleared token read as already expired.
            YouTubeUserSettings.AccessTokenExpiry = DateTime.Now;
            YouTubeUserSettings.SaveSettings();
        }

        public string GetUserName()
        {
            return _youTubeLibrary.GetUserName();
        }

        private void CleanUpFailure()
        {
            // The progress display is closed as failed with no URL before the async output is
            // ended.
            FinishOutputProgress(false, "");
            FinishAsync(false);
        }

        public void SetupAsync(ISnagItAsyncOutput asyncSnagitOutput)
        {
            // Storing the interface starts async output at once; a null argument makes StartAsync
            // and FinishAsync do nothing.
            _asyncOutput = asyncSnagitOutput;
            StartAsync();
        }

        public void StartAsync()
        {
            if (_asyncOutput != null)
            {
                _asyncOutput.StartAsyncOutput();
            }
        }

        public void FinishAsync(bool success)
        {
            if (_asyncOutput != null)
            {
                _asyncOutput.FinishAsyncOutput(success);
            }
        }

        /// <summary>
        /// Marshals UI work through UiDispatcher. A cancel skips the clipboard and toast and ends
        /// as failed, without the error message.
        /// </summary>
        private void UploadCompleted(YouTubeLib lib, Exception error, bool wasCancelled)
        {
            // A cancel or any error counts as failure; only a clean completion builds the URL and
            // embed code.
            bool success = (error == null) && !wasCancelled;
            if (success)
            {
                try
                {
                    bool hd = YouTubeUserSettings.ClipboardHDTag;
                    bool autoplay = YouTubeUserSettings.ClipboardAutoplayTag;
                    bool loop = YouTubeUserSettings.ClipboardLoopTag;
                    bool fullWindow = YouTubeUserSettings.ClipboardFullWindow;
                    // Both strings come from the saved tag settings: with HD on and loop off, both
                    // calls get hd=true and loop=false, while the embed code takes no full-window
                    // flag.
                    ToasterAndClipboardManager.UploadUrl = lib.GetUploadUrl(hd, autoplay, loop, fullWindow);
                    ToasterAndClipboardManager.EmbedCode = lib.GetEmbedCode(hd, autoplay, loop);
                    // Reports 1.0 so the progress display shows completion before the clipboard
                    // and toast steps.
                    UploadProgress(1.0);
                    UiDispatcher.Invoke(new System.Action(ToasterAndClipboardManager.PutContentOnClipboard));
                    UiDispatcher.Invoke(new System.Action(() => ToasterAndClipboardManager.ShowToaster(_statusReporter)));
                }
                catch (GetUrlFailedException)
                {
                    // Failing to build either string turns the whole result into a failure, so the
                    // error message shows and progress ends as failed even though the upload
                    // itself completed.
                    success = false;
                }
                catch (GetEmbedCodeFailedException)
                {
                    success = false;
                }
            }

            if( !success)
            {
                if (!wasCancelled)
                    TopMostMessageBox.Show( Resources.ERROR_UPLOAD_FAILED, Resources.ERROR_TITLE);
                UiDispatcher.Invoke(new System.Action(() => FinishOutputProgress(false)));
            }
            else
            {
                UiDispatcher.Invoke(new System.Action(() => FinishOutputProgress(true, ToasterAndClipboardManager.UploadUrl)));
            }
            // Async output is ended on the calling thread, after the progress finish has run on
            // the UI thread.
            FinishAsync(success);
        }

        private void UploadProgress(double percentProgress)
        {
            // Dispatcher.Invoke blocks the calling thread until ReportOutputProgress has run on
            // the UI thread; the value is a fraction where 1.0 means complete.
            UiDispatcher.Invoke(new System.Action(() => ReportOutputProgress(percentProgress)));
        }
    }
}
