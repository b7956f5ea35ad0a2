/*
 * Sends one presentation to the local relay service without blocking the UI. BeginUpload shows
 * progress and signals the async start. A BackgroundWorker then builds the job and usage XML,
 * sends them over the named pipe and polls for the presentation URL. When the worker completes,
 * the URL is copied to the clipboard and shown in a toaster, or on an exception the error is
 * logged and a message shown. FinishAsync is called last in both cases. SetStatusReporter has to
 * be called before BeginUpload for the host's own progress display to be used.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using RelayOutput.Models;
using RelayOutput.Properties;
using RelayOutput.Services;
using RelayOutput.UI;
using SNAGITLib;

using System.Security.Permissions;
namespace RelayOutput.Uploader
{
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public class AsyncUploader
	{
		private readonly INamedPipeCommunicator _namedPipeCommunicator;
		private readonly ISnagItAsyncOutput _asyncOutput;
		private bool _isFromEditor;
		private ISnagitStatusReporterOutput _statusReporter;
		private BackgroundWorker _worker;
		private ProgressForm _progressBar;

		public AsyncUploader(ISnagItAsyncOutput asyncOutput, INamedPipeCommunicator namedPipeCommunicator)
		{
			_asyncOutput = asyncOutput;
			_namedPipeCommunicator = namedPipeCommunicator;
		}

		private void StartAsync()
		{
			if (_asyncOutput != null)
			{
				_asyncOutput.StartAsyncOutput();
			}
		}

		private void FinishAsync(bool success)
		{
			if (_asyncOutput != null)
			{
				_asyncOutput.FinishAsyncOutput(success);
			}
		}

		public void SetStatusReporter(ISnagitStatusReporterOutput statusReporter, bool bOutputFromEditor)
		{
			_statusReporter = statusReporter;
			_isFromEditor = bOutputFromEditor;
		}

		private void StartOutputProgress()
		{
			// The host reporter is used only for output from the editor; otherwise a ProgressForm
			// is shown. FinishOutputProgress still calls the reporter whenever it is set.
			if (_statusReporter != null && _isFromEditor)
			{
				_statusReporter.StartOutputProgress(false /*bCancelable*/, false /*bCancelEnabled*/);
			}
			else
			{
				_progressBar = new ProgressForm();
				_progressBar.Show();
			}
		}

		private void FinishOutputProgress(bool success, string outputUrl = "")
		{
			if (_statusReporter != null)
			{
				_statusReporter.FinishOutputProgress(success, ref outputUrl);
			}

			if (_progressBar != null)
			{
				_progressBar.Close();
				_progressBar = null;
			}
		}

		public void BeginUpload(SnagitPresentation presentation, string profileId)
		{
			var uploadArgs = new UploadArgs { Presentation = presentation, ProfileId = profileId };

			// Each call replaces _worker, and StartOutputProgress may replace _progressBar, so
			// overlapping uploads share these fields.
			_worker = new BackgroundWorker();
			_worker.DoWork += _worker_DoWork;
			_worker.RunWorkerCompleted += _worker_RunWorkerCompleted;

			StartOutputProgress();
			StartAsync();

			// RunWorkerAsync takes a single argument, so both values travel in UploadArgs.
			_worker.RunWorkerAsync(uploadArgs);
		}

		void _worker_DoWork(object sender, DoWorkEventArgs e)
		{
			var uploadArgs = (UploadArgs) e.Argument;
			string url;

			SendToRelayServer(uploadArgs.Presentation, uploadArgs.ProfileId, out url);
			e.Result = url;
		}

		void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Success only means no exception was thrown; a null or empty URL still counts as
			// success.
			var success = (e.Error == null);

			FinishOutputProgress(success, success ? (string) e.Result : string.Empty);

			if (!success)
			{
				RelayLogEvent.SendToEventLog(e.Error, EventLogEntryType.Error);
				MessageBox.Show(Resources.EX_SERIOUS_ERROR);
			}
			else
			{
				var url = (string)e.Result;
				if (!string.IsNullOrEmpty(url))
				{
					var toaster = Toaster.Instance();
					Clipboard.SetData(DataFormats.StringFormat, url);
					toaster.PresentationURL = url;
					toaster.Show(_statusReporter);
				}
			}

			FinishAsync(success);
		}

		private void SendToRelayServer(SnagitPresentation presentation, string profileId, out string presentationUrl)
		{
			presentationUrl = string.Empty;

			var readerWriter = new RelayPreferencesReaderWriter();
			var relayPreferences = readerWriter.LoadRelayPreferences();

			var xmlUserInfo = new XmlUserInfo(relayPreferences.RelayUser.AuthCode,
				relayPreferences.RelayUser.UserDisplayName, relayPreferences.RelayUser.Email);
			var jobXml = new JobXmlFactory();
			// Besides filling the XML, this copies the recordings, and it records the creation
			// time that is used below to ask for the URL.
			jobXml.CreateNewJobXml(xmlUserInfo, presentation, profileId);
			var presentationDateTime = jobXml.PresentationCreationDateTime;

			var usageDataXml = new UsageDataXmlFactory();
			var uploaderConfig = new UploaderConfig();
			usageDataXml.CreateNewUsageDataXml(uploaderConfig.UploaderVersion, Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion);

			// If the upload request is not accepted, the else branch saves the usage data to a
			// queue folder instead.
			var success = _namedPipeCommunicator.SendUploadRequest(jobXml.GetXmlAsByteArray());
			if (success)
			{
				var retry = 0;
				// The counter goes up by 100 to 10000, so there are 100 attempts with 100 ms
				// sleeps, about 10 seconds plus call time. Usage data is resent on every attempt.
				for (var i = 0; i < 10000; i = i + 100)
				{
					_namedPipeCommunicator.SendUsageData(usageDataXml.GetXmlAsByteArray());
					if (_namedPipeCommunicator.SendGetPresentationUrlRequest(presentationDateTime, out presentationUrl, out retry)
					    || retry > 0)
					{
						break;
					}

					// When Relay deletes, before it completes, we should stop trying to get the Url
					if (presentationUrl.ToLowerInvariant().StartsWith("unknown task"))
					{
						presentationUrl = null;
						break;
					}

					Thread.Sleep(100);
				}

				// Retry code 5 means the server refuses this product edition; the method returns
				// without the URL fallback below.
				if(retry==5)
				{
					MessageBox.Show("The ObsaDex Relay server you are trying to access only accepts media from enterprise versions of Snagit and Camtasia. Contact your ObsaDex Relay administrator for more details.");
					return;
				}

				// With no absolute URL, an ObsaDex login yields null, so nothing is copied.
				// Otherwise the server's hyperlink is used.
				if(!Uri.IsWellFormedUriString(presentationUrl, UriKind.Absolute))
				{
					bool? shouldUseObsaDexLogin;
					string loginUrl;
					_namedPipeCommunicator.SendGetLoginTypeRequest(out shouldUseObsaDexLogin, out loginUrl);
					// Only an explicit true gives null. A false or unknown login type uses the
					// configured hyperlink endpoint.
					presentationUrl = shouldUseObsaDexLogin == true ? null : uploaderConfig.EndpointForHyperlink;
				}
			}
			else
			{
				var appData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				var path = Path.Combine(appData, "ObsaDex\\ObsaDex Recorder\\QueuedPresentations");
				if (!Directory.Exists(path))
				{
					// This folder is used when the ObsaDex Recorder one doesn't exist. It isn't
					// checked itself.
					path = Path.Combine(appData, "ObsaDex\\Camtasia Relay\\QueuedPresentations");
				}

				// A new GUID in each file name keeps queued files from overwriting one another.
				var usageFile = Path.Combine(path, "snagit_" + Guid.NewGuid() + ".xml");
				usageDataXml.SaveJobXml(usageFile);
			}
		}

		private class UploadArgs
		{
			public SnagitPresentation Presentation;
			public string ProfileId;
		}
	}
}
