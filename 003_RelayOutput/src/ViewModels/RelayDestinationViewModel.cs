using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using RelayOutput.Models;
using RelayOutput.Rest;
using RelayOutput.Services;
using RelayOutput.UI;
using RelayOutput.Uploader;
using SNAGITLib;

namespace RelayOutput.ViewModels
{
    /// <summary>
    /// Drives the Submit window: in SubmitState the signed-in user picks a profile, gives a title
    /// and description and submits the current capture; in ChangeDestinationState the user picks
    /// the relay server the uploader sends to. Names no WPF type, so it runs where WPF doesn't.
    /// </summary>
    public class RelayDestinationViewModel : ViewModelBase
    {
        /// <summary>
        /// Which half of the window shows. It starts from the constructor's argument.
        /// </summary>
        public enum RelayStateGroup
        {
            SubmitState,
            ChangeDestinationState
        }

        private readonly ISnagIt _snagIt;
        private readonly IRelayDestinationsFileWriter _relayDestinationsFileWriter;
        private readonly IRelayDestinationsService _relayDestinationsService;
        private readonly INamedPipeCommunicator _namedPipeCommunicator;
        private readonly IRelayPreferencesReaderWriter _relayPreferencesReaderWriter;
        private readonly IRelayService _relayService;
        private readonly IRelayOAuthTokenLoader _relayOAuthTokenLoader;

        private RelayStateGroup _activeView;
        private bool? _dialogResult;
        private BindableProfile _selectedProfile;
        private RelayDestination _selectedDestination;

        public RelayDestinationViewModel(ISnagIt snagIt, IRelayDestinationsFileWriter relayDestinationsFileWriter,
            IRelayDestinationsService relayDestinationsService, INamedPipeCommunicator namedPipeCommunicator,
            IRelayPreferencesReaderWriter relayPreferencesReaderWriter, IRelayService relayService,
            IRelayOAuthTokenLoader relayOAuthTokenLoader, IUploaderConfig uploaderConfig, RelayStateGroup relayStateGroup)
        {
            _snagIt = snagIt;
            _relayDestinationsFileWriter = relayDestinationsFileWriter;
            _relayDestinationsService = relayDestinationsService;
            _namedPipeCommunicator = namedPipeCommunicator;
            _relayPreferencesReaderWriter = relayPreferencesReaderWriter;
            _relayService = relayService;
            _relayOAuthTokenLoader = relayOAuthTokenLoader;
            _activeView = relayStateGroup;

            Profiles = new ObservableCollection<BindableProfile>();
            Destinations = new ObservableCollection<RelayDestination>();
            SubmitCommand = new DelegateCommand(Submit);
            CancelCommand = new DelegateCommand(() => DialogResult = false);
            // The view switches before the list loads. The load runs synchronously on the caller's
            // thread.
            ChangeCommand = new DelegateCommand(() => { ActiveView = RelayStateGroup.ChangeDestinationState; LoadDestinations(); });
            RefreshCommand = new DelegateCommand(LoadDestinations);
        }

        public RelayStateGroup ActiveView
        {
            get { return _activeView; }
            // The two Is... properties are computed from ActiveView, so they are raised here too,
            // or their bindings would keep the old state.
            private set
            {
                _activeView = value;
                RaisePropertyChanged("ActiveView");
                RaisePropertyChanged("IsSubmitState");
                RaisePropertyChanged("IsChangeDestinationState");
            }
        }

        public bool IsSubmitState { get { return ActiveView == RelayStateGroup.SubmitState; } }

        public bool IsChangeDestinationState { get { return ActiveView == RelayStateGroup.ChangeDestinationState; } }

        /// <summary>Set when the window should close: true after a submit, false on cancel.</summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            private set { _dialogResult = value; RaisePropertyChanged("DialogResult"); }
        }

        public ObservableCollection<BindableProfile> Profiles { get; private set; }

        public BindableProfile SelectedProfile
        {
            get { return _selectedProfile; }
            set { _selectedProfile = value; RaisePropertyChanged("SelectedProfile"); }
        }

        /// <summary>
        /// Title and Description raise no change notice. They are read only when the presentation
        /// is built.
        /// </summary>
        public string Title { get; set; }

        public string Description { get; set; }

        public ObservableCollection<RelayDestination> Destinations { get; private set; }

        public RelayDestination SelectedDestination
        {
            get { return _selectedDestination; }
            set { _selectedDestination = value; RaisePropertyChanged("SelectedDestination"); }
        }

        public ICommand SubmitCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand ChangeCommand { get; private set; }

        public ICommand RefreshCommand { get; private set; }

        private bool IsImageCapture
        {
            get { return _snagIt.CurrentDocumentType == snagDocumentType.sdtImage; }
        }

        /// <summary>Runs once the window has loaded: fills the list the starting state shows.</summary>
        public void GetDestinationsOnInitialLoad()
        {
            if (ActiveView == RelayStateGroup.ChangeDestinationState)
                LoadDestinations();
            else
                LoadProfiles();
        }

        /// <summary>Makes the chosen destination the uploader's, then goes on to submitting.</summary>
        public void AcceptDestination()
        {
            if (SelectedDestination == null)
                return;

            // Order: the destination is written, then the service is told, and only then are
            // profiles loaded, including any sign-in.
            _relayDestinationsFileWriter.WriteDestination(SelectedDestination);
            _relayService.ChangeDestination();
            ActiveView = RelayStateGroup.SubmitState;
            LoadProfiles();
        }

        /// <summary>
        /// The login form the server's login type asks for: the identity login page in a browser,
        /// or user name and password.
        /// </summary>
        public Form CreateLoginForm(RelayPreferences relayPreferences)
        {
            string loginUrl;
            // Only TechSmithLogin opens the browser form with loginUrl. Any other login type gets
            // the user name and password form.
            if (_relayService.GetLoginType(out loginUrl) == LoginTypes.TechSmithLogin)
                return new SOLVOFENLoginForm(relayPreferences, loginUrl);
            return new RelayLoginForm(relayPreferences);
        }

        private void LoadDestinations()
        {
            var identityUser = _relayOAuthTokenLoader.ObsaDexIdentityUser;
            // Cleared first so that Refresh replaces the list. If GetDestinations throws, the list
            // is left empty.
            Destinations.Clear();
            foreach (var destination in _relayDestinationsService.GetDestinations(identityUser == null ? null : identityUser.Token))
                Destinations.Add(destination);
        }

        /// <summary>
        /// Signs the user in when needed, then lists that user's profiles that take the current
        /// capture's kind. Closes the window when sign-in is cancelled.
        /// </summary>
        private void LoadProfiles()
        {
            var relayPreferences = _relayPreferencesReaderWriter.LoadRelayPreferences();
            // There are three ways through: the preferences are already signed in, the host's
            // identity user is converted and saved, or the login form is shown.
            if (!relayPreferences.IsAuthenticated())
            {
                var identityUser = _relayOAuthTokenLoader.ObsaDexIdentityUser;
                if (identityUser != null)
                {
                    relayPreferences.RelayUser = _relayService.ConvertTechSmithIdentityUserToRelayUser(identityUser);
                    _relayPreferencesReaderWriter.SaveRelayPreferences(relayPreferences);
                }
                else
                {
                    // After OK the form must have set relayPreferences.RelayUser, since its
                    // AuthCode is read below without a check.
                    using (var loginForm = CreateLoginForm(relayPreferences))
                    {
                        // Cancelling or closing the login form shuts the whole window with false,
                        // and no profiles are loaded.
                        if (loginForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            DialogResult = false;
                            return;
                        }
                    }
                }
            }

            Profiles.Clear();
            foreach (var profile in _relayService.GetProfilesForUser(relayPreferences.RelayUser.AuthCode))
            {
                // Image captures list the profiles that take images; anything else lists those
                // that take video. A profile taking neither never shows.
                if (IsImageCapture ? profile.SupportsImageUploads : profile.SupportsVideoUploads)
                    Profiles.Add(profile);
            }
            // This is null when no profile fits, and Submit then does nothing.
            SelectedProfile = Profiles.FirstOrDefault();
        }

        /// <summary>
        /// Has the host save the capture, marks the profile selected for the output menu and
        /// starts the upload. Call on the UI thread.
        /// </summary>
        private void Submit()
        {
            if (SelectedProfile == null)
                return;

            var relayPreferences = _relayPreferencesReaderWriter.LoadRelayPreferences();
            // Matched by ProfileId. A profile not yet saved is added as the selected object
            // itself.
            var savedProfile = relayPreferences.Profiles.FirstOrDefault(p => p.ProfileId == SelectedProfile.ProfileId);
            if (savedProfile == null)
                relayPreferences.Profiles.Add(savedProfile = SelectedProfile);
            savedProfile.Selected = true;
            _relayPreferencesReaderWriter.SaveRelayPreferences(relayPreferences);

            // The as casts give null where the host lacks those interfaces, and they are passed on
            // unchecked.
            var uploader = new AsyncUploader(_snagIt as ISnagItAsyncOutput, _namedPipeCommunicator);
            uploader.SetStatusReporter(_snagIt as ISnagitStatusReporterOutput, _snagIt.IsOutputFromEditor);
            // CreatePresentation saves the capture before BeginUpload is called.
            uploader.BeginUpload(CreatePresentation(), SelectedProfile.ProfileId);
            // Reached only if the save and BeginUpload return without throwing; otherwise the
            // window stays open.
            DialogResult = true;
        }

        private SnagitPresentation CreatePresentation()
        {
            var isImage = IsImageCapture;
            var file = new SnagitFile { FileType = isImage ? RelayFileType.ImageFile : RelayFileType.ScreenRecordingFile };
            // A fresh GUID name in the temp folder keeps submits apart. The name ends in .png for
            // images and .mp4 for anything else.
            file.Path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + (isImage ? ".png" : ".mp4"));
            if (isImage)
                _snagIt.OutputImageOptions.FileTypeOptions.FileType = snagImageFileType.siftPNG;
            _snagIt.SaveCurrentDocument(file.Path);

            if (isImage)
            {
                // Image.FromFile holds the file open until disposed, and using releases it before
                // the upload reads it.
                using (var image = Image.FromFile(file.Path))
                {
                    file.FileWidth = image.Width;
                    file.FileHeight = image.Height;
                }
            }

            var presentation = new SnagitPresentation { Title = Title, Description = Description };
            presentation.RecordingFiles.Add(file);
            return presentation;
        }
    }
}
