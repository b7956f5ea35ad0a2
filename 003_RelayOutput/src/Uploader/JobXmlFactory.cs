/*
 * Builds the upload job message. The template's placeholder values are overwritten with user,
 * timing and presentation data. Each recording is copied into the local recordings folder under a
 * GUID name, and a file element pointing at the copy is appended. GetXmlAsByteArray wraps the
 * whole document in an "Upload" pipe request. The caller uses PresentationCreationDateTime to
 * identify the presentation when it asks for the URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RelayOutput.Models;

using System.Security.Permissions;
namespace RelayOutput.Uploader
{
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public class JobXmlFactory : BaseXmlFactory
	{
		public string PresentationCreationDateTime { get; private set; }

		public void CreateNewJobXml(XmlUserInfo userInfo, SnagitPresentation presentation, string profileId)
		{
			// This is local time in the current culture's format. The same string is written to
			// creationdate and exposed through the property, so the two match. The uploadJob date
			// is taken by a separate DateTime.Now call.
			PresentationCreationDateTime = DateTime.Now.ToString();

			UpdateNode("userName", userInfo.UserName);
			UpdateNode("authCode", userInfo.Authcode);
			UpdateNode("trimstart", "0");
			// With trimstart 0 and trimend equal to the duration, the whole recording is kept.
			UpdateNode("trimend", presentation.Duration.ToString());
			UpdateNode("duration", presentation.Duration.ToString());
			UpdateNode("creationdate", PresentationCreationDateTime);
			UpdateNode("title", presentation.Title);
			UpdateNode("description", presentation.Description);
			UpdateNode("maxresolution", GetMaxResolution(presentation.RecordingFiles));
			UpdateNode("profileId", profileId);
			UpdateNode("presenterName", userInfo.UserName);
			UpdateNode("userEmail", userInfo.UserEmail);
			UpdateNode("uploadJob", "date", DateTime.Now.ToString());
			UpdateNode("productKey", SnagitProductKey.ProductKey);

			foreach (var snagitFile in presentation.RecordingFiles)
			{
				var fileInfo = new FileInfo(snagitFile.Path);

				var directory = RelayConfiguration.GetLocalAppRecordingsPath();
				// The copy keeps the original extension, for example a random name ending in
				// ".mp4".
				var tempName = Guid.NewGuid() + fileInfo.Extension;
				var path = Path.Combine(directory, tempName);

				string recordingPath = RelayConfiguration.GetLocalAppRecordingsPath();
				if (!Directory.Exists(recordingPath))
				{
					Directory.CreateDirectory(recordingPath);
				}
				File.Copy(snagitFile.Path, path);

				// This changes the caller's SnagitFile, so afterwards the presentation points at
				// the copy.
				snagitFile.Path = path;
				AddFilesToXML(snagitFile);
			}
		}

		protected override void GetXmlTemplate()
		{
			_xml = new XmlDocument();

			var s = "" +
			"<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" +
			"<uploaderMsg Version=\"3.0\">" +
			"  <authenticate>" +
			"    <authCode>00000000-0000-0000-0000-000000000000</authCode>" +
			"    <userName>j.doe</userName>" +
			"    <userEmail>j.doe@company.com</userEmail>" +
			"  </authenticate>" +
			"  <uploadJob date=\"Fri Mar 30 12:55:28 2012\">" +
			"    <presentation Version=\"1.0\">" +
			"      <profileId>2</profileId>" +
			"      <title>title</title>" +
			"      <description>desc</description>" +
			"      <creationdate>2012-03-30 12:52:34 -0400</creationdate>" +
			"      <duration>600000</duration>" +
			"      <maxresolution>1440x900</maxresolution>" +
			"      <diagnostics></diagnostics>" +
			"      <trimstart>0</trimstart>" +
			"      <trimend>600000</trimend>" +
			"      <files>" +
			"      </files>" +
			"      <productKey>XXXXX-XXXXX-XXXXX-XXXXX-XXXXX</productKey>" +
			"    </presentation>" +
			"    <presenterName>John Doe</presenterName>" +
			"    <presentationId>5</presentationId>" +
			"    <endpoint />" +
			"  </uploadJob>" +
			"</uploaderMsg>";

			_xml.LoadXml(s);
		}

		private static string GetMaxResolution(IEnumerable<SnagitFile> files)
		{
			var currentSize = 0;
			var maxSize = 0;
			var resolution = string.Empty;

			foreach (var file in files)
			{
				// Files are compared by pixel area: 1920x1080 (2073600) beats 1440x900 (1296000).
				// Because the comparison is strict, ties keep the earlier file. An empty list, or
				// files that all have zero area, give an empty string.
				currentSize = file.FileHeight * file.FileWidth;
				if (currentSize > maxSize)
				{
					maxSize = currentSize;
					resolution = string.Format("{0}x{1}", file.FileWidth, file.FileHeight);
				}
			}
			return resolution;
		}

		private void AddFilesToXML(SnagitFile file)
		{
			var nodeList = _xml.GetElementsByTagName("files");

			if (nodeList.Count > 0)
			{
				var fileElement = _xml.CreateElement("file");
				fileElement.InnerText = file.Path;

				var typeAttribute = CreateAttribute("type", ((int)file.FileType).ToString());
				// The order comes from the path as it is at this point, which is the copied path.
				var orderAttribute = CreateAttribute("order", GetFileSequence(file.Path));
				var widthAttribute = CreateAttribute("fileWidth", file.FileWidth.ToString());
				var heightAttribute = CreateAttribute("fileHeight", file.FileHeight.ToString());
				var durationAttribute = CreateAttribute("fileDuration", file.FileDuration.ToString());

				fileElement.Attributes.Append(typeAttribute);
				fileElement.Attributes.Append(orderAttribute);
				fileElement.Attributes.Append(widthAttribute);
				fileElement.Attributes.Append(heightAttribute);
				fileElement.Attributes.Append(durationAttribute);

				nodeList[0].AppendChild(fileElement);
			}
		}

		private static string GetFileSequence(string fileName)
		{
			var sequence = 0;

			// Reads the number between the first "(" and the next ")": "clip(3).mp4" gives "3". A
			// "(" at index 0, no ")" or a non-numeric value gives "0".
			var startIndex = fileName.IndexOf("(");
			if (startIndex > 0)
			{
				var endIndex = fileName.IndexOf(")", startIndex);
				if (endIndex > 0)
				{
					Int32.TryParse(fileName.Substring(startIndex + 1, endIndex - startIndex - 1), out sequence);
				}
			}
			return sequence.ToString();
		}

		public override byte[] GetXmlAsByteArray()
		{
			var pipeRequest = new PipeRequest("Upload", _xml.OuterXml);
			return pipeRequest.GetBuffer();
		}
	}
}
