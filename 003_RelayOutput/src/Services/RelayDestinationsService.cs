using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using RelayOutput.Models;

namespace RelayOutput.Services
{
    /// <summary>
    /// Asks the directory service which relay servers an identity user may send to. It answers
    /// <c>&lt;destinations&gt;&lt;destination name="" endpoint="" teamId="" /&gt;...&lt;/destinations&gt;</c>.
    /// </summary>
    public class RelayDestinationsService : IRelayDestinationsService
    {
        public const string DirectoryServiceUrl = "https://relay-directory.obsadex.example/destinations";

        /// <summary>The setting (an environment variable) that points the service elsewhere.</summary>
        public const string DirectoryServiceUrlSetting = "RELAY_DIRECTORY_SERVICE_URL";

        public IList<RelayDestination> GetDestinations(string oAuthToken)
        {
            // An unset or empty variable falls back to DirectoryServiceUrl.
            var url = Environment.GetEnvironmentVariable(DirectoryServiceUrlSetting);
            var request = WebRequest.Create(string.IsNullOrEmpty(url) ? DirectoryServiceUrl : url);
            // Without a token, the request goes out with no Authorization header.
            if (!string.IsNullOrEmpty(oAuthToken))
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + oAuthToken;

            var document = new XmlDocument();
            // With no resolver, DTDs and external entities named in the response are not fetched.
            document.XmlResolver = null;
            // A network failure or an error status throws WebException, which is not caught here.
            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
                document.Load(stream);

            var destinations = new List<RelayDestination>();
            // Matches destination elements at any depth. A missing attribute reads as an empty
            // string, and a response with no elements gives an empty list.
            foreach (XmlElement node in document.GetElementsByTagName("destination"))
            {
                destinations.Add(new RelayDestination
                {
                    Name = node.GetAttribute("name"),
                    Endpoint = node.GetAttribute("endpoint"),
                    TeamId = node.GetAttribute("teamId")
                });
            }
            return destinations;
        }
    }
}
