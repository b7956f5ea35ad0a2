using System;
using System.IO;
using System.Xml.Serialization;
using RelayOutput.Models;

namespace RelayOutput.Services
{
    public class RelayOAuthTokenLoader : IRelayOAuthTokenLoader
    {
        public bool IntegratedTechSmithIdentity { get; set; }

        private TechSmithIdentityUser _techSmithIdentityUser;

        public TechSmithIdentityUser TechSmithIdentityUser
        {
            get
            {
                if (_techSmithIdentityUser == null)
                    ReadTechSmithIdentityUser();

                return _techSmithIdentityUser;
            }
        }

        private void ReadTechSmithIdentityUser()
        {
            TechSmithIdentityUser output = null;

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
                        var serializer = new XmlSerializer(typeof(TechSmithIdentityUser));

                        using (TextReader textReader = new StringReader(xml))
                            output = serializer.Deserialize(textReader) as TechSmithIdentityUser;
                    }
                }
            }
            finally
            {
                File.Delete(filename);
            }

            if (output != null)
                _techSmithIdentityUser = output;
        }
    }
}
