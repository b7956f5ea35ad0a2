/*
 * Sends a user name and password through the base class's REST call for the method named by
 * Method, then copies authCode, email and userDisplayName from the XML reply into a RelayUser.
 */
using System.Xml;

namespace RelayOutput.Rest
{
    public class AuthRequest : BaseRequest
    {
        #region Overrides

        public override string Method
        {
            get { return "Relay.Auth.Authenticate"; }
        }

        #endregion

        public bool Authenticate(string userName, string password, out RelayUser relayUser)
        {
            bool retVal = false;
            relayUser = new RelayUser();

            var parameters = new Parameters();
            parameters["userName"] = userName;
            parameters["password"] = password;

            var response = DoRestCall(parameters);

            var xmlDoc = new XmlDocument();
            // A null resolver stops LoadXml from fetching external DTDs or entities named in the
            // reply.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(response);

            var authCodeResults = xmlDoc.GetElementsByTagName("authCode");
            var emailResults = xmlDoc.GetElementsByTagName("email");
            var displayResults = xmlDoc.GetElementsByTagName("userDisplayName");

            // All three elements must be present; otherwise the out user stays empty and false is
            // returned, while malformed XML makes LoadXml throw.
            if (authCodeResults.Count > 0 && emailResults.Count > 0 && displayResults.Count > 0)
            {
                // If an element appears more than once, only the first is used.
                relayUser.AuthCode = authCodeResults[0].InnerText;
                relayUser.Email = emailResults[0].InnerText;
                relayUser.UserDisplayName = displayResults[0].InnerText;
                retVal = true;
            }

            return retVal;
        }
    }
}
