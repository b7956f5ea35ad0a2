/*
 * Builds the usage-data record: CreateNewUsageDataXml overwrites the relay, OS and recorder
 * version attributes in the template. It can be sent over the pipe, where the XML is written to a
 * file and only that file's path is sent, or saved to a given path with SaveJobXml.
 */
using System;
using System.IO;
using System.Xml;

using System.Security.Permissions;
namespace RelayOutput.Uploader
{
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public class UsageDataXmlFactory : BaseXmlFactory
	{
		public void CreateNewUsageDataXml(string relayVersion, string snagitVersion)
		{
			UpdateNode("recordInfo", "relayVersion", relayVersion);
			UpdateNode("recordInfo", "systemVersion", Environment.OSVersion.Version.ToString());
			UpdateNode("recorderType", "version", snagitVersion);
		}

		protected override void GetXmlTemplate()
		{
			_xml = new XmlDocument();

			var xml = "" +
			          "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" +
			          "<userData>" +
			          "   <recordSet platform=\"win\" recordSetVersion=\"1\">" +
			          "      <presentationList>" +
			          "         <presentation platform=\"win\">" +
			          "            <recordInfo relayVersion=\"4.0.3\" platform=\"win\" systemVersion=\"6.1.7601\" />" +
			          "            <recorderType version=\"11.0.0\">SNAGIT</recorderType>" +
			          "         </presentation>" +
			          "      </presentationList>" +
			          "   </recordSet>" +
			          "</userData>";

			_xml.LoadXml(xml);
		}

		public void SaveJobXml(string path)
		{
			_xml.Save(path);
		}

		public override byte[] GetXmlAsByteArray()
		{
			var appData = RelayConfiguration.GetLocalAppPath();
			var path = Path.Combine(appData, "SubmittedLogSnagit.xml");
			// The file has a fixed name and is overwritten on every call, including each polling
			// attempt in AsyncUploader.
			File.WriteAllText(path, _xml.OuterXml);
			var pipeRequest = new PipeRequest("UsageData", path);
			
			return pipeRequest.GetBuffer();
		}
	}
}
