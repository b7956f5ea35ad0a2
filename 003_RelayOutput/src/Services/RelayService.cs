/*
 * Wraps four server methods behind typed calls. Each builds a parameter dictionary, sends it
 * through the injected REST client and reads the XML reply by tag name, taking the first match
 * anywhere in the document. A reply that lacks an expected tag gives an empty or default result
 * rather than an exception, but malformed XML still throws from LoadXml. ChangeDestination only
 * asks the client to reload its endpoint.
 */
using System.Xml;
using RelayOutput.Models;
using RelayOutput.Rest;

namespace RelayOutput.Services
{
    public class RelayService : IRelayService
    {
        private readonly IRelayRestClient _relayRestClient;

        public RelayService(IRelayRestClient relayRestClient)
        {
            _relayRestClient = relayRestClient;
        }

        /// <summary>
        /// Returns true only when the reply carries authCode, email and userDisplayName; otherwise
        /// the out user stays the empty RelayUser created at the start.
        /// </summary>
        public bool Authenticate(string userName, string password, out RelayUser relayUser)
        {
            bool authenticationSuccessful = false;
            relayUser = new RelayUser();

            // Build REST parameter list.
            var relayRestParameters = new RelayRestParameters();
            relayRestParameters["userName"] = userName;
            relayRestParameters["password"] = password;

            // Perform REST call
            var xmlOut = _relayRestClient.DoRestCall("Relay.Auth.Authenticate", relayRestParameters);

            // Read response into RelayUser
            var responseDocument = new XmlDocument();
            // Stops the parser from fetching external entities or DTDs named in the reply.
            responseDocument.XmlResolver = null;
            responseDocument.LoadXml(xmlOut);

            var authCodeNodes = responseDocument.GetElementsByTagName("authCode");
            var emailNodes = responseDocument.GetElementsByTagName("email");
            var userDisplayNameNodes = responseDocument.GetElementsByTagName("userDisplayName");

            if (authCodeNodes.Count > 0 && emailNodes.Count > 0 && userDisplayNameNodes.Count > 0)
            {
                relayUser.AuthCode = authCodeNodes[0].InnerText;
                relayUser.Email = emailNodes[0].InnerText;
                relayUser.UserDisplayName = userDisplayNameNodes[0].InnerText;
                authenticationSuccessful = true;
            }

            return authenticationSuccessful;
        }

        /// <summary>
        /// A null input returns an empty RelayUser without contacting the server, as does a reply
        /// without authCode; with authCode, the user is built from the identity user and given the
        /// server's code.
        /// </summary>
        public RelayUser ConvertTechSmithIdentityUserToRelayUser(ObsaDexIdentityUser techSmithIdentityUser)
        {
            var relayUser = new RelayUser();

            if (techSmithIdentityUser != null)
            {
                // Build REST parameter list.
                var relayRestParameters = new RelayRestParameters();
                relayRestParameters["oAuthToken"] = techSmithIdentityUser.Token;

                // Perform REST call
                var xmlOut = _relayRestClient.DoRestCall("Relay.Auth.GetAuthCodeForOAuthToken", relayRestParameters);

                // Read response into RelayUser
                var responseDocument = new XmlDocument();
                responseDocument.XmlResolver = null;
                responseDocument.LoadXml(xmlOut);

                var authCodeNodes = responseDocument.GetElementsByTagName("authCode");

                if (authCodeNodes.Count > 0)
                {
                    relayUser = RelayUser.CreateFromTechSmithUser(techSmithIdentityUser);
                    relayUser.AuthCode = authCodeNodes[0].InnerText;
                }
            }

            return relayUser;
        }

        /// <summary>
        /// Only profile elements that have attributes are kept; title and id are read without
        /// checks, so each kept profile must carry both.
        /// </summary>
        public RelayProfiles GetProfilesForUser(string authCode)
        {
            // Build REST parameter list.
            var relayRestParameters = new RelayRestParameters();
            relayRestParameters["authCode"] = authCode;

            // Perform REST call
            var xmlOut = _relayRestClient.DoRestCall("Relay.Profile.GetUserProfilesRecordSettings", relayRestParameters);

            var responseDocument = new XmlDocument();
            responseDocument.XmlResolver = null;
            responseDocument.LoadXml(xmlOut);

            var profileNodes = responseDocument.GetElementsByTagName("profile");

            var profiles = new RelayProfiles();
            foreach (XmlNode profileNode in profileNodes)
            {
                // Defaults when an attribute is absent: images off, videos on; present values go
                // through bool.Parse, which takes true or false in any case and throws on anything
                // else.
                var supportsImageUploads = false;
                var supportsVideoUploads = true;

                if ( (profileNode.Attributes != null) && (profileNode.Attributes.Count > 0) )
                {
                    if (profileNode.Attributes["supportsImageUploads"] != null)
                        supportsImageUploads = bool.Parse(profileNode.Attributes["supportsImageUploads"].InnerText);

                    if (profileNode.Attributes["supportsVideoUploads"] != null)
                        supportsVideoUploads = bool.Parse(profileNode.Attributes["supportsVideoUploads"].InnerText);

                    var profile = new BindableProfile
                                      {
                                          Title = profileNode.Attributes["title"].InnerText, 
                                          ProfileId = profileNode.Attributes["id"].InnerText, 
                                          SupportsImageUploads = supportsImageUploads, 
                                          SupportsVideoUploads = supportsVideoUploads
                                      };
                    profiles.Add(profile);
                }
            }

            return profiles;
        }


        /// <summary>
        /// ClassicRelay comes back when useTechSmithLogin is missing, is not exactly True, or
        /// arrives without TechSmithLoginUrl; in each of these cases loginUrl stays empty.
        /// </summary>
        public LoginTypes GetLoginType(out string loginUrl)
        {
            loginUrl = string.Empty;
            var relayRestParameters = new RelayRestParameters();

            var xmlOut = _relayRestClient.DoRestCall("Relay.Info.GetLoginType", relayRestParameters);
            var responseDocument = new XmlDocument();
            responseDocument.XmlResolver = null;
            responseDocument.LoadXml(xmlOut);

            var useTechSmithLoginNodes = responseDocument.GetElementsByTagName("useTechSmithLogin");

            // This is to allow backwards compatibility
            if (useTechSmithLoginNodes.Count <= 0)
                return LoginTypes.ClassicRelay;

            var useTechSmithLogin = useTechSmithLoginNodes[0].InnerText;

            // Case-sensitive, so true or TRUE falls through to ClassicRelay.
            if (useTechSmithLogin == "True")
            {
                var techSmithLoginUrlNodes = responseDocument.GetElementsByTagName("TechSmithLoginUrl");

                if (techSmithLoginUrlNodes.Count > 0)
                {
                    loginUrl = techSmithLoginUrlNodes[0].InnerText;

                    return LoginTypes.TechSmithLogin;
                }
            }

            // Otherwise, we have a bad value in the useTechSmithLoginNodes (an integration point might have not been set correctly)
            return LoginTypes.ClassicRelay;
        }

        /// <summary>
        /// Takes effect on the next call, which reads endpoint and key from a new config object.
        /// </summary>
        public void ChangeDestination()
        {
            // Refresh the uploader endpoint
            _relayRestClient.RefreshEndpoint();
        }
    }
}
