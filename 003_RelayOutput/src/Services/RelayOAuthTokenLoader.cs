/*
 * Lazily loads an identity user from a fixed per-user file under local application data. The
 * file's bytes go through the Unprotect extension and are then XML-deserialized. The
 * ObsaDexIdentityUser getter reads only while no user is cached, and the file is deleted
 * afterwards whether or not reading worked. A file therefore yields at most one user: if it held
 * nothing usable, the next access finds no file and sets IntegratedTechSmithIdentity back to
 * false.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using RelayOutput.Models;

namespace RelayOutput.Services
{
    public class RelayOAuthTokenLoader : IRelayOAuthTokenLoader
    {
        public bool IntegratedTechSmithIdentity { get; set; }

        private ObsaDexIdentityUser _techSmithIdentityUser;

        public ObsaDexIdentityUser ObsaDexIdentityUser
        {
            get
            {
                if (_techSmithIdentityUser == null)
                    ReadObsaDexIdentityUser();

                return _techSmithIdentityUser;
            }
        }

        private void ReadObsaDexIdentityUser()
        {
            ObsaDexIdentityUser output = null;

            var filename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TechSmith", "Snagit", "{C1B6459E-3DAB-4E81-94DC-69729ADD3CC6}");

            try
            {
                IntegratedTechSmithIdentity = false;

                if (File.Exists(filename))
                {
                    IntegratedTechSmithIdentity = true;

                    var protectedData = File.ReadAllBytes(filename);

                    var xml = protectedData.Unprotect();

                    if (!string.IsNullOrWhiteSpace(xml))
                    {
                        var serializer = new XmlSerializer(typeof(ObsaDexIdentityUser));

                        using (TextReader textReader = new StringReader(xml))
                            output = serializer.Deserialize(textReader) as ObsaDexIdentityUser;
                    }
                }
            }
            finally
            {
                // Runs even when reading, unprotecting or deserializing throws, so the file is
                // consumed and the exception still propagates; deleting a file that does not exist
                // is not an error.
                File.Delete(filename);
            }

            if (output != null)
                _techSmithIdentityUser = output;
        }
    }
}
