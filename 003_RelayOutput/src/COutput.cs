/*
 * A COM-visible output component for a host capture application. The host first hands over its own
 * object through InitializeComponent, which is kept so later dialogs can be centred over the host
 * window. It then passes in the package and preferences folders through
 * SetComponentCategoryPreferences and asks for menu XML built from the saved profiles.
 * SelectOutputMenuItem sends the reserved account id to ShowPackageOptionsUI and every other id to
 * Output. Both paths first check the uploader's install, configuration and version, and only then
 * build the services and open their dialog.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using RelayOutput.Models;
using RelayOutput.Services;
using RelayOutput.UI;
using RelayOutput.Uploader;
using RelayOutput.ViewModels;
using SNAGITLib;
using MessageBox = System.Windows.Forms.MessageBox;

namespace RelayOutput
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("094AE5CB-62E5-4845-8ED6-617D9FE893DD")]
	[ComVisible(true)]
	public class COutput : MarshalByRefObject, IComponentInitialize, IComponentTerminate, IOutput2, IOutput, IOutputMenu, IPackageOptionsUI, IComponentWantsCategoryPreferences
	{
		/// <summary>
		/// COM activation creates the class through this public parameterless constructor.
		/// </summary>
		public COutput()
		{
		}
	    /// <summary>
	    /// This is static, so every instance shares the package folder assigned in
	    /// SetComponentCategoryPreferences.
	    /// </summary>
	    public static string PackageDirectory = "";
        private string _firstProfileId = string.Empty;

        /// <summary>
        /// This stays null until InitializeComponent runs, and it is also null if the host object
        /// does not implement ISnagIt.
        /// </summary>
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
            // Both folders come from the host. SettingsDirectory is a static that is assigned
            // before the load below runs.
            PackageDirectory = prefs.PackageDir;
            RelayPreferencesReaderWriter.SettingsDirectory = prefs.PreferencesDir;

            var preferencesReader = new RelayPreferencesReaderWriter();
            preferencesReader.LoadRelayPreferences();
        }

		/// <summary>
		/// Returns false, after showing the user some UI, when the uploader is the wrong one, is
		/// unconfigured, or is older than 4.0.2. Both checks always run, so a wrong uploader can
		/// show its message and then also the configuration dialog.
		/// </summary>
		private bool IsRelayRecorderInstalled()
		{
		    var isRelayRecorderInstalled = true;
			IUploaderConfig uploaderConfig = new UploaderConfig();
			if(!uploaderConfig.IsProperUploaderInstalled())
			{
				var preferencesReaderWriter = new RelayPreferencesReaderWriter();
				// Overwrites the saved preferences with a fresh default RelayPreferences.
				preferencesReaderWriter.SaveRelayPreferences(new RelayPreferences());

				MessageBox.Show(Properties.Resources.STATUS_WRONG_UPLOADER);

                isRelayRecorderInstalled = false;
			}

			if(!uploaderConfig.IsUploaderConfigured())
			{
				var preferencesReaderWriter = new RelayPreferencesReaderWriter();
				preferencesReaderWriter.SaveRelayPreferences(new RelayPreferences());

				var configWindow = new ConfigureUploader();
				Extensions.CenterWindowInNonWPFParent(_pSnagIt, configWindow);
				configWindow.ShowDialog();

                isRelayRecorderInstalled = false;
			}
		    else
		    {
                // check uploader version
                var isUploaderVersionTooOld = true;
                // Worked example: "4.0.10" gives 4, 0 and 10, which passes because the build is at
                // least 2. "4.0.1" fails. "4.0" has fewer than three parts and stays too old. An
                // unparsable part becomes 0, because TryParse writes 0 on failure.
                var uploaderVersion = uploaderConfig.UploaderVersion.Split('.');
                if (uploaderVersion.Length >= 3)
                {
                    int major; int.TryParse(uploaderVersion[0], out major);
                    int minor; int.TryParse(uploaderVersion[1], out minor);
                    int build; int.TryParse(uploaderVersion[2], out build);

                    if (major > 4) isUploaderVersionTooOld = false;
                    else if (major == 4 && minor > 0) isUploaderVersionTooOld = false;
                    else if (major == 4 && minor == 0 && build >= 2) isUploaderVersionTooOld = false;
                }

                if (isUploaderVersionTooOld)
                {
                    // The update form is shown modally and disposed when the block ends.
                    using var restartCountdown = new UpdateRelayForm();
                    restartCountdown.ShowDialog();

                    isRelayRecorderInstalled = false;
                }
		    }
            return isRelayRecorderInstalled;
		}

		[ComVisible(true)]
		public void Output()
		{
			IRelayOAuthTokenLoader relayOAuthTokenLoader = new RelayOAuthTokenLoader();

			UploaderConfig uploaderConfig = new UploaderConfig();
			// Check version of uploader
			bool correctUploader = uploaderConfig.IsProperUploaderInstalled();
			var isUploaderConfigured = uploaderConfig.IsUploaderConfigured();

            RelayDestinationViewModel.RelayStateGroup relayStateGroup = RelayDestinationViewModel.RelayStateGroup.SubmitState;
		    // A signed-in user with the right uploader that is merely unconfigured skips the
		    // install checks and opens straight on destination selection.
		    if(relayOAuthTokenLoader.ObsaDexIdentityUser != null && correctUploader && !isUploaderConfigured)
		    {
		        relayStateGroup = RelayDestinationViewModel.RelayStateGroup.ChangeDestinationState;
		    }
		    else
		    {
                // Any exception from the checks is logged and reported, and the output is
                // abandoned.
                try
                {
                    if (!IsRelayRecorderInstalled())
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    RelayLogEvent.SendToEventLog(ex, System.Diagnostics.EventLogEntryType.Error);
                    MessageBox.Show(Properties.Resources.STATUS_RELAYNOTINSTALLED_CORRECTLY);
                    return;
                }
            }

            // A new set of services is built on every call and injected into the view model.
            // relayStateGroup chooses the view it starts on.
            IRelayPreferencesReaderWriter relayPreferencesReaderWriter = new RelayPreferencesReaderWriter();
			IRelayRestClient relayRestClient = new RelayRestClient();
			IRelayService relayService = new RelayService(relayRestClient);
			IRelayDestinationsFileWriter relayDestinationsFileWriter = new RelayDestinationsFileWriter();
			IRelayDestinationsService relayDestinationsService = new RelayDestinationsService();
		    INamedPipeCommunicator namedPipeCommunicator = new NamedPipeCommunicator(uploaderConfig);
			var relayDestinationViewModel = new RelayDestinationViewModel(_pSnagIt, relayDestinationsFileWriter, relayDestinationsService, namedPipeCommunicator, relayPreferencesReaderWriter, relayService, relayOAuthTokenLoader, uploaderConfig, relayStateGroup);
			var submitWindow = new Submit(relayDestinationViewModel);

            Extensions.CenterWindowInNonWPFParent(_pSnagIt, submitWindow);
			submitWindow.ShowDialog();
		}

		[ComVisible(true)]
		public string GetOutputMenuData()
		{
			var preferencesReaderWriter = new RelayPreferencesReaderWriter();
			var preferences = preferencesReaderWriter.LoadRelayPreferences();

			var menuXML = new System.Text.StringBuilder();

			menuXML.Append("<menu>");

			bool hasSelectedProfile = false;
			// Reset on every menu build, then set to the first profile whose id is not empty.
			_firstProfileId = null;
			foreach(var profile in preferences.Profiles)
			{
				if (string.IsNullOrEmpty(_firstProfileId))
				{
					_firstProfileId = profile.ProfileId;
				}
				if (!profile.Selected) continue;

				// SecurityElement.Escape keeps the attributes well formed. For example, the title
				// "A & B" becomes "A &amp; B".
				menuXML.Append(string.Format("<menuitem label=\"Send using profile: {0}\" id=\"{1}\" />", System.Security.SecurityElement.Escape(profile.Title), System.Security.SecurityElement.Escape(profile.ProfileId)));
				hasSelectedProfile = true;
			}

			if (!hasSelectedProfile)
			{
				// The placeholder id "-1" appears only when no profile is selected.
				menuXML.Append(string.Format("<menuitem label=\"Send to ObsaDex Relay\" id=\"{0}\" />", "-1"));
			}

			menuXML.Append("<menuseparator />");
			// The id "0" is reserved for the account item and is matched in SelectOutputMenuItem.
			menuXML.Append(string.Format("<menuitem label=\"{0}\" id=\"{1}\" />", "Account...", "0"));

			menuXML.Append("</menu>");

            return menuXML.ToString();
		}

		[ComVisible(true)]
		public void SelectOutputMenuItem(string id)
		{
			// Any other id, whether a profile id or "-1", runs Output. The chosen id is not passed
			// on.
			if (id == "0")
			{
				ShowPackageOptionsUI();
				return;
			}
			Output();
		}

		[ComVisible(true)]
		public void ShowPackageOptionsUI()
		{
            // The account form opens only when the uploader checks pass.
            if (!IsRelayRecorderInstalled())
            {
                return;
            }

			INamedPipeCommunicator namedPipeClient = new NamedPipeCommunicator(new UploaderConfig());
			using (var accountForm = new AccountForm(namedPipeClient))
			{
				accountForm.ShowDialog();
			}
		}

        [ComVisible(true)]
        public void CancelOutput()
        {
        }

		public void ToasterClicked()
		{
			// Toaster.Instance returns a shared toaster, and its URL is shown when the host
			// reports a click.
			var toaster = Toaster.Instance();
			toaster.ShowUrl();
		}
	}
}
