using System;
using System.IO;
using System.Xml;
using RelayOutput.Models;

namespace RelayOutput.Services
{
    /// <summary>
    /// Writes the chosen destination into the uploader's UploaderService.config, the file
    /// UploaderConfig reads: DefaultEndpoint, Endpoint and TeamId.
    /// </summary>
    public class RelayDestinationsFileWriter : IRelayDestinationsFileWriter
    {
        public void WriteDestination(RelayDestination destination)
        {
            var path = ConfigFilePath();
            var document = new XmlDocument();
            document.XmlResolver = null;
            if (File.Exists(path))
            {
                document.Load(path);
            }
            else
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                document.AppendChild(document.CreateElement("UploaderService"));
            }

            SetElement(document, "DefaultEndpoint", destination.Endpoint);
            SetElement(document, "Endpoint", destination.Endpoint);
            SetElement(document, "TeamId", destination.TeamId);
            document.Save(path);
        }

        private static void SetElement(XmlDocument document, string name, string value)
        {
            var nodes = document.GetElementsByTagName(name);
            var element = nodes.Count > 0 ? nodes[0] : document.DocumentElement.AppendChild(document.CreateElement(name));
            element.InnerText = value ?? string.Empty;
        }

        /// <summary>
        /// The shared config when it exists, else the one beside the service's program, in the
        /// order UploaderConfig reads them.
        /// </summary>
        private static string ConfigFilePath()
        {
            var common = UploaderConfig.CommonUploaderConfigPath();
            if (File.Exists(common))
                return common;

            using (var serviceKey = RelayConfiguration.GetRelayUploaderServiceRegKey())
            {
                return (serviceKey == null ? null : UploaderConfig.LegacyUploaderConfigPath(serviceKey)) ?? common;
            }
        }
    }
}
