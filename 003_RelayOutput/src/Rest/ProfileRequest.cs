/*
 * Fetches the profiles for an auth code through the base class's REST call and turns each profile
 * element in the XML reply into a BindableProfile, keeping the reply's order.
 */
using System.Collections.Generic;
using System.Xml;

namespace RelayOutput.Rest
{
    public class ProfileRequest : BaseRequest
    {
        #region Overrides

        public override string Method
        {
            get { return "Relay.Profile.GetUserProfilesRecordSettings"; }
        }

        #endregion

        public List<BindableProfile> GetProfilesForUser(string authCode)
        {
            var parameters = new Parameters();
            parameters["authCode"] = authCode;
            var response = DoRestCall(parameters);

            var xmlDoc = new XmlDocument();
            // A null resolver keeps LoadXml from resolving external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(response);

            var profileNodes = xmlDoc.GetElementsByTagName("profile");
            
            var returnList = new List<BindableProfile>();
            bool supportsImageUploads;

            bool supportsVideoUploads;

            foreach (XmlNode profileNode in profileNodes)
            {
                // The defaults are reset on each pass, with images off and video on, so one
                // profile's attributes never carry over to the next.
                supportsImageUploads = false;
                supportsVideoUploads = true;

                // A profile element with no attributes is skipped, because its title and id would
                // come from attributes.
                if (profileNode.Attributes != null && profileNode.Attributes.Count > 0)
                {
                    if (profileNode.Attributes["supportsImageUploads"] != null)
                    {
                        // bool.Parse accepts only "true" or "false", ignoring case and surrounding
                        // spaces; any other text throws FormatException.
                        supportsImageUploads = bool.Parse(profileNode.Attributes["supportsImageUploads"].InnerText);
                    }
                    if (profileNode.Attributes["supportsVideoUploads"] != null)
                    {
                        supportsVideoUploads = bool.Parse(profileNode.Attributes["supportsVideoUploads"].InnerText);
                    }

                    // Selected stays false, and a missing title or id attribute throws
                    // NullReferenceException.
                    var bindable = new BindableProfile
                    {
                        Title = profileNode.Attributes["title"].InnerText,
                        ProfileId = profileNode.Attributes["id"].InnerText,
                        SupportsImageUploads = supportsImageUploads,
                        SupportsVideoUploads = supportsVideoUploads
                    };

                    returnList.Add(bindable);
                }
            }

            return returnList;
        }
    }
}
