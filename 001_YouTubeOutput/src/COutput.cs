using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Threading;
using SNAGITLib;

namespace YouTubeOutput
{
	/// <summary>
	/// COM entry point the host calls to send its current video to the video site.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("5B1C7E2A-3D4F-4A6B-8C9D-0E1F2A3B4C5D")]
	[ComVisible(true)]
	public class COutput : MarshalByRefObject, IComponentInitialize, IComponentTerminate, IOutput2, IOutput, IComponentWantsCategoryPreferences
	{
		/// <summary>
		/// Static, so the value set from the host's preferences is shared by all instances in the
		/// process.
		/// </summary>
		public static string PackageDirectory = "";

		private ISnagIt _pSnagIt;

		[ComVisible(true)]
		public void InitializeComponent(object obj, IComponent component, componentInitializeType type)
		{
			_pSnagIt = obj as ISnagIt;
		}

		[ComVisible(true)]
		public void TerminateComponent(componentTerminateType termType)
		{
		}

		[ComVisible(true)]
		public void SetComponentCategoryPreferences(SnagItOutputPreferences prefs)
		{
			PackageDirectory = prefs.PackageDir;
			// The settings directory must be set before loading so that the settings are read
			// from the host-supplied location.
			YouTubeUserSettings.SettingsDirectory = prefs.PreferencesDir;
			YouTubeUserSettings.LoadSettings();
		}

		/// <summary>
		/// Signs in, asks for the upload's details, then uploads the host's video on a
		/// BackgroundWorker; the host's async output ends when the upload does.
		/// </summary>
		[ComVisible(true)]
		public void Output()
		{
			var youTubeManager = YouTubeManager.Instance();
			if (!youTubeManager.SetCredentials() && !youTubeManager.AuthenticateAndSetCredentials())
			{
				return;
			}

			if (youTubeManager.CheckUnlinkedAccount())
			{
				return;
			}

			using (var uploadForm = new UploadForm(string.Empty))
			{
				if (uploadForm.ShowDialog() != DialogResult.OK)
				{
					return;
				}
			}

			var videoPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mp4");
			_pSnagIt.SaveCurrentDocument(videoPath);

			youTubeManager.UiDispatcher = Dispatcher.CurrentDispatcher;
			youTubeManager.SetStatusReporter(_pSnagIt as ISnagitStatusReporterOutput, _pSnagIt.IsOutputFromEditor);
			youTubeManager.SetupAsync(_pSnagIt as ISnagItAsyncOutput);
			youTubeManager.StartOutputProgress();

			var worker = new System.ComponentModel.BackgroundWorker();
			worker.DoWork += youTubeManager.BeginUpload;
			worker.RunWorkerAsync(videoPath);
		}

		[ComVisible(true)]
		public void CancelOutput()
		{
			YouTubeManager.Instance().CancelUpload();
		}
	}
}
