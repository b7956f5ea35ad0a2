/*
 * Holds a user's token, display name and email address, serialized as XML under an
 * IdentityInformation root element with no namespace.
 */
using System;
using System.Xml.Serialization;

namespace RelayOutput
{
    [Serializable]
    [XmlRoot(Namespace = "", ElementName = "IdentityInformation")]
    public class ObsaDexIdentityUser
    {
        #region Properties

        public string Token { get; set; }

        public string DisplayName { get; set; }

        public string Email { get; set; }

        #endregion
    }
}
