/*
 * Persists RelayPreferences as XML in RelayOutputSettings.xml inside the static SettingsDirectory.
 * That directory must be assigned before any instance is created, because the constructor already
 * loads the file. Loading creates the directory and writes fresh defaults when the file is absent.
 * An unparsable file is deleted and replaced by saved defaults.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using RelayOutput.Models;

namespace RelayOutput.Services
{
    public class RelayPreferencesReaderWriter : IRelayPreferencesReaderWriter
    {
        /// <summary>
        /// Shared by every instance; while it is null, building the path and creating the directory
        /// throw.
        /// </summary>
        public static string SettingsDirectory { get; set; } 

        private static string SettingsFileName
        {
            get { return "RelayOutputSettings.xml"; }
        }

        private static string SettingsPathWithFileName
        {
            get { return System.IO.Path.Combine(SettingsDirectory, SettingsFileName); }
        }

        public RelayPreferencesReaderWriter() 
        {
            LoadRelayPreferences();
        }

        public RelayPreferences LoadRelayPreferences()
        {
            RelayPreferences relayPreferences = null;

            CreateSettingsDirectory();
            if (!File.Exists(SettingsPathWithFileName))
            {
                SaveRelayPreferences(relayPreferences = new RelayPreferences());
            }
            else
            {
                try
                {
                    var serializer = new XmlSerializer(typeof (RelayPreferences));

                    using (TextReader textReader = new StreamReader(SettingsPathWithFileName))
                    {
                        relayPreferences = (RelayPreferences) serializer.Deserialize(textReader);
                    }
                }

                // The settings file is invalid - just delete it
                catch (Exception)
                {
                    // Any read or deserialization failure lands here, so a corrupt file costs the
                    // stored settings but does not stop loading.
                    File.Delete(SettingsPathWithFileName);
                    SaveRelayPreferences(relayPreferences = new RelayPreferences());
                }
            }

            return relayPreferences;
        }

        public void SaveRelayPreferences(RelayPreferences relayPreferences)
        {
            CreateSettingsDirectory();
            // A null argument writes nothing and leaves any existing file untouched.
            if (relayPreferences != null)
            {
                var serializer = new XmlSerializer(typeof (RelayPreferences));

                // StreamWriter truncates the file, so each save replaces the whole document.
                using (TextWriter textWriter = new StreamWriter(SettingsPathWithFileName))
                {
                    serializer.Serialize(textWriter, relayPreferences);
                }
            }
        }

        private void CreateSettingsDirectory()
        {
            if (!Directory.Exists(SettingsDirectory))
            {
                Directory.CreateDirectory(SettingsDirectory);
            }
        }
    }
}
