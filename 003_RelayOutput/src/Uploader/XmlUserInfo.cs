/*
 * Holds the auth code, name and email that JobXmlFactory writes into the job. AsyncUploader passes
 * the display name as userName.
 */
using System.Security.Permissions;
namespace RelayOutput.Uploader
{
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public class XmlUserInfo
	{
		public XmlUserInfo(string authcode, string userName, string userEmail)
		{
			Authcode = authcode;
			UserEmail = userEmail;
			UserName = userName;
		}

		public string Authcode { get; set; }
		public string UserName { get; set; }
		public string UserEmail { get; set; }
	}
}
