/*
 * Holds the shared string constants used across the setup code: the default install folder, names
 * of bootstrapper variables that toggle UI panels and carry settings, feature identifiers, the
 * command-line key and values that drive the extra-steps program, and Windows Installer product
 * codes. The extra-steps program reads ExtraStepsState and ExtraStepsInstallState from here. Its
 * removal list is built from the three versioned product codes, so changing those values changes
 * which installs get removed.
 */
namespace SnagitBA
{
    public static class Constants
    {
        /// <summary>
        /// Relative path with no drive or leading separator.
        /// </summary>
        public const string DEFAULT_INSTALL_DIRECTORY = @"ObsaDex\Snagit 12";
        /// <summary>
        /// Bracketed Windows Installer property-reference form, which resolves to the 32-bit
        /// Program Files folder.
        /// </summary>
        public const string PROGRAM_FILES_FOLDER = @"[ProgramFilesFolder]";

        // MainPage panels
        public const string MainPage_InstallVisible = "MainPage_InstallVisible";
        public const string MainPage_ModifyRepairUninstallVisible = "MainPage_ModifyRepairUninstallVisible";
        public const string MainPage_ProgressVisible = "MainPage_ProgressVisible";
        public const string MainPage_SnagitIsRunningVisible = "MainPage_SnagitIsRunningVisible";
        public const string MainPage_ErrorVisible = "MainPage_ErrorVisible";
        public const string MainPage_FinishedVisible = "MainPage_FinishedVisible";

        // Install panels
        public const string Install_InstallPanelVisible = "Install_InstallPanelVisible";
        public const string Install_OptionsPanelVisible = "Install_OptionsPanelVisible";

        // ModifyRepairUninstall panels
        public const string ModifyRepairUninstall_MainPageVisible = "ModifyRepairUninstall_MainPageVisible";
        public const string ModifyRepairUninstall_RemovePageVisible = "ModifyRepairUninstall_RemovePageVisible";
        public const string ModifyRepairUninstall_ModifyPageVisible = "ModifyRepairUninstall_ModifyPageVisible";

        /// <summary>
        /// The BA variable name for the SOLVOFEN_BA INSTALLDIR, which is unescaped.
        /// </summary>
        public const string INSTALLDIR = "INSTALLDIR";

        // Setting defaults in the bootstrapper application
        public const string SOLVOFEN_START_NOW = "SOLVOFEN_START_NOW";
        public const string SOLVOFEN_DESKTOP_LINK = "SOLVOFEN_DESKTOP_LINK";
        public const string SOLVOFEN_START_AUTO = "SOLVOFEN_START_AUTO";
        public const string SOLVOFEN_DATA_STORE = "SOLVOFEN_DATA_STORE";
        public const string SOLVOFEN_TUDI_OPTIN = "SOLVOFEN_TUDI_OPTIN";
        public const string SOLVOFEN_BOOTSTRAPPER_INTERNAL_STATE = "SOLVOFEN_BOOTSTRAPPER_INTERNAL_STATE";
        /// <summary>
        /// Values held in SOLVOFEN_BOOTSTRAPPER_INTERNAL_STATE.
        /// </summary>
        public const string InternalState_Install = "Install";
        /// <summary>
        /// Capitalised, unlike the lowercase extra-steps values below, so the two sets cannot be
        /// compared to each other directly.
        /// </summary>
        public const string InternalState_Uninstall = "Uninstall";
        public const string InternalState_Modify = "Modify";
        public const string InternalState_Repair = "Repair";
        public const string InternalState_Cancel = "Cancel";

        // Feature info
        public const string SOLVOFEN_FEATURE_PRINTER = "SOLVOFEN_FEATURE_PRINTER";
        public const string SOLVOFEN_FEATURE_EXPLORERMENU = "SOLVOFEN_FEATURE_EXPLORERMENU";
        public const string SOLVOFEN_FEATURE_SHARED_LIBRARY_ALLOW = "SOLVOFEN_FEATURE_SHARED_LIBRARY_ALLOW";
        public const string SOLVOFEN_FEATURE_WORDACCESSORY = "SOLVOFEN_FEATURE_WORDACCESSORY";
        public const string SOLVOFEN_FEATURE_EXCELACCESSORY = "SOLVOFEN_FEATURE_EXCELACCESSORY";
        public const string SOLVOFEN_FEATURE_POWERPOINTACCESSORY = "SOLVOFEN_FEATURE_POWERPOINTACCESSORY";
        public const string SOLVOFEN_FEATURE_SCREENCASTACCESSORY = "SOLVOFEN_FEATURE_SCREENCASTACCESSORY";
        public const string SOLVOFEN_FEATURE_CAMTASIASTUDIOACCESSORY = "SOLVOFEN_FEATURE_CAMTASIASTUDIOACCESSORY";
        public const string SOLVOFEN_FEATURE_YOUTUBEACCESSORY = "SOLVOFEN_FEATURE_YOUTUBEACCESSORY";
        public const string SOLVOFEN_FEATURE_GOOGLEDRIVEACCESSORY = "SOLVOFEN_FEATURE_GOOGLEDRIVEACCESSORY";
        public const string SOLVOFEN_FEATURE_DROPBOXACCESSORY = "SOLVOFEN_FEATURE_DROPBOXACCESSORY";
        public const string SOLVOFEN_FEATURE_ONENOTE2013ACCESSORY = "SOLVOFEN_FEATURE_ONENOTE2013ACCESSORY";
        public const string SOLVOFEN_FEATURE_RELAYACCESSORY = "SOLVOFEN_FEATURE_RELAYACCESSORY";
        public const string Images = "Images";
        public const string SnagIt_Printer_Files = "SnagIt_Printer_Files";
        public const string SnagIt_Printer = "SnagIt_Printer";
        public const string Explorer_Menu_Extension = "Explorer_Menu_Extension";
        public const string Allow_Shared_Library = "Allow_Shared_Library";
        /// <summary>
        /// Some of these values differ from their constant names in spelling or case, so lookups
        /// must go through the constant rather than a retyped name.
        /// </summary>
        public const string Accessory_Word = "Accessory_Word";
        public const string Accessory_Excel = "Accessory_Excel";
        public const string Accessory_PowerPoint = "Accessory_PowerPoint";
        public const string Accessory_Screencast = "Accessory_Screeencast";
        public const string Accessory_CamtasiaStudio = "Accessory_CS";
        public const string Accessory_YouTube = "Accessory_Youtube";
        public const string Accessory_GoogleDrive = "Accessory_GoogleDrive";
        public const string Accessory_Dropbox = "Accessory_Dropbox";
        public const string Accessory_OneNote2013 = "Accessory_OneNote2013";
        public const string Accessory_Relay = "Accessory_Relay";
        /// <summary>
        /// Same name as the Windows Installer property that is set on a product being removed by a
        /// major upgrade.
        /// </summary>
        public const string UPGRADINGPRODUCTCODE = "UPGRADINGPRODUCTCODE";
        public const string UPGRADE_1 = "UPGRADE_1";

        // Extra Steps
        public const string ExtraStepsState = "ExtraStepsState";
        /// <summary>
        /// The only value that triggers removal; any other value, including the uninstall and
        /// repair values below, makes the program exit 0 without removing anything.
        /// </summary>
        public const string ExtraStepsInstallState = "install";
        public const string ExtraStepsUninstallState = "uninstall";
        public const string ExtraStepsRepairState = "repair";

        // For detection of previous Snagit versions:
        public const string SnagitInstallerPackageId = "SnagitInstaller";

        // Here is what I need from both wix-artifacts.g.cs and bootstrapper.g.cs
        public const string ProductCode = "{C2EB218C-43B2-4373-B558-01810397A343}";
        /// <summary>
        /// Braced GUIDs passed verbatim to msiexec /X and appended to the uninstall registry path,
        /// where Windows Installer names each product's subkey by its braced code.
        /// </summary>
        public const string ProductCode12_1_1 = "{0C597EE3-78EE-4483-9C67-35C468A41CA7}";
        public const string ProductCode12_2_2 = "{B889A6E2-8AE7-4B1E-A64F-E47542681E0C}";
        public const string ProductCode12_3 = "{0000C744-8036-4FA2-8880-94FEEDABA078}";

    }
}
