/*
 * Supplies REST settings: fixed key and version strings, the machine name, and the endpoint, team,
 * version and certificate flag read from an XML config. Each settings getter calls
 * LoadDataFromUploaderConfig, which needs the uploader service registry key. It reads the shared
 * config under common application data first and falls back to a path derived from the service's
 * ImagePath. Fields keep their last values when the key or a tag is missing, so one load can
 * combine values from both files.
 */
using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Xml;
using Microsoft.Win32;

namespace RelayOutput.Services
{
    public class UploaderConfig : IUploaderConfig
    {
        string _uploaderVersion;
        string _defaultEndpoint;
        string _endpoint;
        string _teamId;
        bool _ignoreSsl;

        public string ApiKey
        {
            get { return "YOUR_API_KEY"; }
        }

        public string ApiVersion
        {
            get { return "2.0.0"; }
        }

        public string ComputerName
        {
            get { return Environment.MachineName; }
        }

        public string UploaderVersion
        {
            get { LoadDataFromUploaderConfig(); return _uploaderVersion; }
        }

        public string EndpointForHyperlink
        {
            get { LoadDataFromUploaderConfig(); return _endpoint.ToLower().Replace("rest.ashx", ""); }
        }

        public string Endpoint
        {
            get { LoadDataFromUploaderConfig(); return _endpoint; }
        }

        public string TeamId
        {
            get { LoadDataFromUploaderConfig(); return _teamId; }
        }

        public bool IgnoreSsl
        {
            get { LoadDataFromUploaderConfig(); return _ignoreSsl; }
        }

        public bool IsUploaderConfigured()
        {
            LoadDataFromUploaderConfig();
            // Needs DefaultEndpoint and Endpoint, while ReadUploaderConfigFile's success test
            // needs Endpoint and UploaderVersion instead.
            return !String.IsNullOrEmpty(_defaultEndpoint) && !String.IsNullOrEmpty(_endpoint);
        }

        /// <summary>
        /// Read the endpoint settings from the uploader config file.
        /// </summary>
        public void LoadDataFromUploaderConfig()
        {
            RegistryKey relayUploaderServiceKey = RelayConfiguration.GetRelayUploaderServiceRegKey();

            // Without the service key neither file is read, not even the shared one, and earlier
            // values stay.
            if (relayUploaderServiceKey == null)
                return;

            // The legacy file is read only when the shared one is missing or lacks Endpoint or
            // UploaderVersion; tags already taken from the shared file stay unless the legacy file
            // repeats them.
            if (!LoadDataFromCommonUploaderConfig())
            {
                LoadDataFromLegacyUploaderConfig(relayUploaderServiceKey);
            }
        }

        private bool LoadDataFromLegacyUploaderConfig(RegistryKey relayUploaderServiceKey)
        {
            string path = LegacyUploaderConfigPath(relayUploaderServiceKey);
            if (path == null)
                return false;

            return ReadUploaderConfigFile(path);
        }

        /// <summary>The config beside the service's program, or null when the key names none.</summary>
        internal static string LegacyUploaderConfigPath(RegistryKey relayUploaderServiceKey)
        {
            string path = relayUploaderServiceKey.GetValue("ImagePath") as string;
            if (path == null)
                return null;
            // Removes the /service switch and quotes, then maps each case-sensitive .exe to
            // .config, so C:\U\Svc.exe becomes C:\U\Svc.config.
            path = path.Replace("/service", "").Replace("\"", "");
            return path.Replace(".exe", ".config");
        }

        private bool LoadDataFromCommonUploaderConfig()
        {
            return ReadUploaderConfigFile(CommonUploaderConfigPath());
        }

        /// <summary>The shared config, which is read before the legacy one.</summary>
        internal static string CommonUploaderConfigPath()
        {
            var appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var techSmithFolder = Path.Combine(appDataFolder, "TechSmith");
            var uploaderFolder = Path.Combine(techSmithFolder, "Uploader");
            var uploaderServiceConfigFilePath = Path.Combine(uploaderFolder, "UploaderService.config");

            return uploaderServiceConfigFilePath;
        }

        private string CommonUploaderLocation()
        {
            // Executable location under common program files, apart from CommonUploaderConfigPath,
            // which uses common application data.
            var appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86);
            var techSmithFolder = Path.Combine(appDataFolder, "TechSmith Shared");
            var uploaderFolder = Path.Combine(techSmithFolder, "Uploader");
            var uploaderServiceExeFilePath = Path.Combine(uploaderFolder, "UploaderService.exe");
            return uploaderServiceExeFilePath;
        }

        public bool IsProperUploaderInstalled()
        {
            var isCommonConfigFound = File.Exists(CommonUploaderLocation());

            //if the common uploader folder doesn't exist
            if (!isCommonConfigFound)
                //don't worry about it - just keep using the registry location we've always found
                return true;

            //If we made it here, we were able to find the Common Uploader location

            //get the location that the registry shows us so that we can verify it's what we expect
            //  Commonly prefer the common uploader location over the legacy uploader location
            RegistryKey relayUploaderServiceKey = RelayConfiguration.GetRelayUploaderServiceRegKey();

            string path = relayUploaderServiceKey?.GetValue("ImagePath") as string;

            if (path == null)
                return false;

            // change a path like: "\"C:/Program Files (x86)/uploader/UploaderService.exe\"" /service
            // to: "C:/Program Files (x86)/uploader/UploaderService.exe"
            path = path.Replace("/service", "").Replace("\"", "");

            // Case-insensitive and ignores surrounding spaces, such as the one left once /service
            // is removed; a missing key or ImagePath has already returned false.
            return CommonUploaderLocation().ToLower().Trim() == path.ToLower().Trim();
        }

        private bool ReadUploaderConfigFile(string configPath)
        {
            // A missing file returns false and changes no field.
            if (!File.Exists(configPath))
                return false;

            var doc = new XmlDocument();
            doc.XmlResolver = null;
            // Load throws on unreadable or malformed XML; nothing here catches it, so the
            // exception reaches whichever getter started the load.
            doc.Load(configPath);

            // Get DefaultEndpoint
            var defaultEndpointNodes = doc.GetElementsByTagName("DefaultEndpoint");
            // Tags are matched anywhere in the document and only the first of each is used.
            if (defaultEndpointNodes.Count > 0)
                _defaultEndpoint = defaultEndpointNodes[0].InnerText;

            // Get Endpoint
            var endpointNodes = doc.GetElementsByTagName("Endpoint");
            if (endpointNodes.Count > 0)
                _endpoint = endpointNodes[0].InnerText;

            // Get UploaderVersion
            var uploaderVersionNodes = doc.GetElementsByTagName("UploaderVersion");
            if (uploaderVersionNodes.Count > 0)
                _uploaderVersion = uploaderVersionNodes[0].InnerText;

            // Get TeamId
            var teamIdNodes = doc.GetElementsByTagName("TeamId");
            if (teamIdNodes.Count > 0)
                _teamId = teamIdNodes[0].InnerText;

            // Get IgnoreSslCertificateErrors
            var ignoreSslNodes = doc.GetElementsByTagName("IgnoreSslCertificateErrors");
            // Only the text true, in any case, turns it on; a tag with other text turns it off,
            // and an absent tag keeps the earlier value.
            if (ignoreSslNodes.Count > 0)
                _ignoreSsl = ignoreSslNodes[0].InnerText.Equals("true", StringComparison.CurrentCultureIgnoreCase);

            // Counts values kept from an earlier read, so an older Endpoint or UploaderVersion can
            // make this true.
            return !String.IsNullOrEmpty(_endpoint) && !String.IsNullOrEmpty(_uploaderVersion);
        }
    }
}
