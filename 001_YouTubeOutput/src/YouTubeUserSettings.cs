namespace YouTubeOutput
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;
    using YouTubeLibrary;

    public static class YouTubeUserSettings
    {
        public enum ClipboardContents
        {
            Url = 0,
            Embed = 1,
        }

        private static string _settingsDirectory;
        private static string _settingsFileName;

        static YouTubeUserSettings()
        {
            _settingsFileName = @"YouTubeOutputSettings.xml";
            // An empty string leaves the file at the drive root until a caller sets a directory.
            SettingsDirectory = string.Empty;

            // Defaults are set before any load, so properties hold usable values even if
            // LoadSettings is never called.
            SetDefaults();
        }

        /// <summary>
        /// Title for all YouTube videos.
        /// </summary>
        public static string Title { get; set; }

        /// <summary>
        /// Category for all YouTube videos.
        /// </summary>
        public static string Category { get; set; }

        /// <summary>
        /// Default contents for clipboard.
        /// </summary>
        public static ClipboardContents ClipboardContentsSetting { get; set; }

        /// <summary>
        /// Default privacy for YouTube videos.
        /// </summary>
        public static Privacy PrivacySetting { get; set; }

        /// <summary>
        /// Maximum Video length permitted for YouTube.
        /// </summary>
        public static int MaxVideoLengthInSeconds { get; set; }

        /// <summary>
        /// Maximum Video size permitted for YouTube.
        /// </summary>
        public static int MaxVideoSizeInMegabytes { get; set; }

        /// <summary>
        /// Access token used for YouTube.
        /// </summary>
        public static string AccessToken { get; set; }

        /// <summary>
        /// Refresh token used for YouTube.
        /// </summary>
        public static string RefreshToken { get; set; }

        /// <summary>
        /// Access token expiry used for YouTube.
        /// </summary>
        public static DateTime AccessTokenExpiry { get; set; }

        /// <summary>
        /// Clipboard HQ Tag
        /// </summary>
        public static bool ClipboardHDTag { get; set; }

        /// <summary>
        /// Clipboard Autoplay Tag
        /// </summary>
        public static bool ClipboardAutoplayTag { get; set; }

        /// <summary>
        /// Clipboard Loop Tag
        /// </summary>
        public static bool ClipboardLoopTag { get; set; }

        /// <summary>
        /// Clipboard FullWindow Tag
        /// </summary>
        public static bool ClipboardFullWindow { get; set; }

        public static string SettingsDirectory
        {
            // Allow only the setting of this property for testing purposes.
            set { _settingsDirectory = value; }
        }

        private static string SettingsPathWithFileName
        {
            // With the default empty directory this gives "\YouTubeOutputSettings.xml", a path at
            // the root of the current drive.
            get { return _settingsDirectory + "\\" + _settingsFileName; }
        }

        /// <summary>
        /// Loads the YouTube preferences from the configuration xml file.
        /// If the configuration file does not exist or becomes corrupted, the preferences will fall back to the deafults.
        /// </summary>
        public static void LoadSettings()
        {
            CreateSettingsDirectory();

            // If the settings file doesn't exist we'll create one.
            if (!File.Exists(SettingsPathWithFileName))
            {
                // A fresh file is written from the current in-memory values so the read below
                // always has a file to open.
                SaveSettings();
            }

            XmlTextReader xmlReader = new XmlTextReader(SettingsPathWithFileName); // Use faster reader because we don't need to validate.
            // Without a resolver, no external DTD or entity referenced by the file is fetched.
            xmlReader.XmlResolver = null;
            try
            {
                // Elements are matched by name only, so their order in the file does not matter
                // and a later duplicate overwrites an earlier one.
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        switch (xmlReader.Name)
                        {
                            case "clipboard":
                                ClipboardContentsSetting = ConvertStringToClipboardContents(xmlReader.GetAttribute("value"));
                                break;
                            case "privacy":
                                PrivacySetting = ConvertStringToPrivacy(xmlReader.GetAttribute("value"));
                                break;
                            case "category":
                                Category = xmlReader.GetAttribute("value");
                                break;
                            case "maxVideoLengthInSeconds":
                                MaxVideoLengthInSeconds = int.Parse(xmlReader.GetAttribute("value"));
                                break;
                            case "maxVideoSizeInMegabytes":
                                MaxVideoSizeInMegabytes = int.Parse(xmlReader.GetAttribute("value"));
                                break;
                            case "accessToken":
                                AccessToken = xmlReader.GetAttribute("value");
                                break;
                            case "refreshToken":
                                RefreshToken = xmlReader.GetAttribute("value");
                                break;
                            case "tokenExpiry":
                                // The expiry is written in the invariant culture's format, so it
                                // parses back whatever the user's culture is.
                                AccessTokenExpiry = DateTime.Parse(xmlReader.GetAttribute("value"), CultureInfo.InvariantCulture);
                                break;
                            case "HDTag":
                                // Only "1" means true; any other integer reads as false, and a
                                // non-numeric value throws and resets all settings.
                                ClipboardHDTag = int.Parse(xmlReader.GetAttribute("value")) == 1;
                                break;
                            case "AutoplayTag":
                                ClipboardAutoplayTag = int.Parse(xmlReader.GetAttribute("value")) == 1;
                                break;
                            case "LoopTag":
                                ClipboardLoopTag = int.Parse(xmlReader.GetAttribute("value")) == 1;
                                break;
                            case "FullWindow":
                                ClipboardFullWindow = int.Parse(xmlReader.GetAttribute("value")) == 1;
                                break;
                        }
                    }
                }

                xmlReader.Close();
            }
            catch (Exception)
            {
                // Let's be defensive, something went wrong with our config file parsing.
                xmlReader.Close();
                // Properties read before the failing element keep their parsed values until this
                // call resets every one of them.
                SetDefaults();
                // SetDefaults runs before this save, so the damaged file is replaced with defaults
                // rather than with whatever was read before the failure.
                SaveSettings(); // This will clobber the corrupted file with the default settings.
            }
        }

        public static void SaveSettings()
        {
            CreateSettingsDirectory();

            XmlTextWriter xmlWriter = new XmlTextWriter(SettingsPathWithFileName, Encoding.UTF8);
            try
            {
                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.WriteStartElement("output_config");
                xmlWriter.WriteStartElement("clipboard");
                // Enum names are written here, and ConvertStringToClipboardContents reads them
                // back by exact name.
                xmlWriter.WriteAttributeString("value", ClipboardContentsSetting.ToString());
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("privacy");
                xmlWriter.WriteAttributeString("value", PrivacySetting.ToString());
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("category");
                // Category has no default in SetDefaults, so it may be null here; on load a
                // missing attribute then sets it back to null.
                xmlWriter.WriteAttributeString("value", Category);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("maxVideoLengthInSeconds");
                xmlWriter.WriteAttributeString("value", MaxVideoLengthInSeconds.ToString());
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("maxVideoSizeInMegabytes");
                xmlWriter.WriteAttributeString("value", MaxVideoSizeInMegabytes.ToString());
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("accessToken");
                xmlWriter.WriteAttributeString("value", AccessToken);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("refreshToken");
                xmlWriter.WriteAttributeString("value", RefreshToken);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("tokenExpiry");
                // Written in the invariant culture's format; see the matching DateTime.Parse in
                // LoadSettings.
                xmlWriter.WriteAttributeString("value", AccessTokenExpiry.ToString(CultureInfo.InvariantCulture));
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("HDTag");
                // Flags are stored as 1 or 0, matching the "== 1" test in LoadSettings.
                int useHDTag = ClipboardHDTag ? 1 : 0;
                xmlWriter.WriteAttributeString("value", useHDTag.ToString());
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("AutoplayTag");
                int useAutoplayTag = ClipboardAutoplayTag ? 1 : 0;
                xmlWriter.WriteAttributeString("value", useAutoplayTag.ToString());
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("LoopTag");
                int useLoopTag = ClipboardLoopTag ? 1 : 0;
                xmlWriter.WriteAttributeString("value", useLoopTag.ToString());
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("FullWindow");
                int useFullWindow = ClipboardFullWindow ? 1 : 0;
                xmlWriter.WriteAttributeString("value", useFullWindow.ToString());
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.Close();
            }
            catch (Exception)
            {
                // If something goes wrong writing the file, close it and remove the incomplete file.
                xmlWriter.Close();
                // A partly written file would fail to load later, so it is removed and
                // LoadSettings then recreates it from the current values.
                File.Delete(SettingsPathWithFileName);
            }
        }

        private static void CreateSettingsDirectory()
        {
            // Create a directory for the settings file if it doesn't exist.
            if (!Directory.Exists(_settingsDirectory))
            {
                // Always creates the directory when it is missing, including when the path is the
                // drive root.
                Directory.CreateDirectory(_settingsDirectory + "\\");
            }
        }

        /// <summary>
        /// Returns Url when the text is not a declared name of the enum.
        /// </summary>
        private static ClipboardContents ConvertStringToClipboardContents(string clipboardSetting)
        {
            ClipboardContents clipboardContents = ClipboardContents.Url;

            // IsDefined is case-sensitive and throws on a null argument, so a missing value
            // attribute lands in the load's catch block and resets all settings; a wrongly cased
            // name falls back to Url even though Parse would accept it.
            if (Enum.IsDefined(typeof(ClipboardContents), clipboardSetting))
            {
                clipboardContents = (ClipboardContents)Enum.Parse(typeof(ClipboardContents), clipboardSetting, true);
            }

            return clipboardContents;
        }

        /// <summary>
        /// Returns Public when the text is not a declared name of the enum.
        /// </summary>
        private static Privacy ConvertStringToPrivacy(string privacySetting)
        {
            Privacy privacy = Privacy.Public;

            // A missing value attribute makes IsDefined throw and so resets all settings; any
            // unknown or wrongly cased name falls back to Public.
            if (Enum.IsDefined(typeof(Privacy), privacySetting))
            {
                privacy = (Privacy)Enum.Parse(typeof(Privacy), privacySetting, true);
            }

            return privacy;
        }

        private static void SetDefaults()
        {
            ClipboardContentsSetting = ClipboardContents.Url;
            PrivacySetting = Privacy.Public;
            MaxVideoLengthInSeconds = 900; // 15 Minutes is the default.
            MaxVideoSizeInMegabytes = 2048; // 2 Gigabytes is the default.
            AccessToken = string.Empty;
            RefreshToken = string.Empty;
            // An expiry of now marks the empty access token as already expired.
            AccessTokenExpiry = DateTime.Now;
            ClipboardHDTag = false;
            ClipboardAutoplayTag = false;
            ClipboardLoopTag = false;
            ClipboardFullWindow = false;
        }
    }
}
