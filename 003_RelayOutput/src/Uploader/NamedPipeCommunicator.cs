/*
 * Talks to a local service over the named pipe RelayUploaderService and interprets its replies.
 * Every public method hands a request buffer to SendRequest, which connects, writes once and reads
 * one reply, decoded as UTF-16 and cut at the first NUL. Login-type replies are XML in one of two
 * layouts, presentation URL replies are semicolon-separated key=value pairs, and upload and usage
 * replies must be exactly SUCCESS. A shared instance is available through GetInstance.
 */
using System;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Xml;
using RelayOutput.Services;

namespace RelayOutput.Uploader
{
	public class NamedPipeCommunicator : INamedPipeCommunicator
	{
		private readonly IUploaderConfig _uploaderConfig;

		static readonly NamedPipeCommunicator _instance = new NamedPipeCommunicator();

		public static NamedPipeCommunicator GetInstance()
		{
			return _instance;
		}

		private NamedPipeCommunicator()
		{
		}

		public NamedPipeCommunicator(IUploaderConfig uploaderConfig)
		{
			_uploaderConfig = uploaderConfig;
		}

		#region Public methods 

		public bool SendGetLoginTypeRequest(out bool? shouldUseObsaDexLogin, out string obsaDexLoginUrl)
		{
			shouldUseObsaDexLogin = null;
			obsaDexLoginUrl = null;

			var pipeRequest = new PipeRequest("GetLoginType", string.Empty);
			string response = string.Empty;

			// The newer ObsaDexLogin format is tried first, then the legacy "rsp" format. A
			// format counts only if it yields both values.
			if (SendRequest(pipeRequest.GetBuffer(), ref response))
			{
				try
				{
					var xmlDocument = new XmlDocument();
					xmlDocument.XmlResolver = null;
					xmlDocument.LoadXml(response);

					// The legacy parser runs only if the first fails, and both write the same
					// variables, so a value found by one can combine with one found by the other;
					// for example, a reply with only the enabled flag in the newer layout and only
					// the URL in the legacy one still succeeds.
					if (!ParseGetLoginTypeResponse(xmlDocument, ref shouldUseObsaDexLogin, ref obsaDexLoginUrl) 
						&& !ParseLegacyGetLoginTypeResponse(xmlDocument, ref shouldUseObsaDexLogin, ref obsaDexLoginUrl))
					{
						return false;
					}
				}
				catch (XmlException ex)
				{
					RelayLogEvent.SendToEventLog(ex, System.Diagnostics.EventLogEntryType.Error);
					RelayLogEvent.SendToEventLog(ex, System.Diagnostics.EventLogEntryType.Warning);
					return false;
				}
			}

			// True only when both the flag and the URL were found; a failed send leaves both null
			// and gives false.
			return shouldUseObsaDexLogin == null ? false : obsaDexLoginUrl != null;
		}

		private static bool ParseLegacyGetLoginTypeResponse(XmlDocument xmlDocument, ref bool? shouldUseObsaDexLogin, ref string obsaDexLoginUrl)
		{
			XmlNodeList nodes = xmlDocument.GetElementsByTagName("rsp");

			if (nodes.Count > 0)
			{
				var info = nodes[0].ChildNodes;

				foreach (XmlNode xmlNode in info)
				{
					if (xmlNode.Name == "useObsaDexLogin")
					{
						// bool.Parse accepts true or false in any case; other text raises
						// FormatException, which is not caught by the XmlException handler.
						shouldUseObsaDexLogin = bool.Parse(xmlNode.FirstChild.Value);
					}
					else if (xmlNode.Name == "ObsaDexLoginUrl")
					{
						obsaDexLoginUrl = xmlNode.FirstChild.Value;
					}
				}
			}

			return shouldUseObsaDexLogin == null ? false : obsaDexLoginUrl != null;
		}

		private static bool ParseGetLoginTypeResponse(XmlDocument xmlDocument, ref bool? shouldUseObsaDexLogin, ref string obsaDexLoginUrl)
		{
			XmlNodeList loginNodeList = xmlDocument.GetElementsByTagName("ObsaDexLogin");

			if (loginNodeList.Count > 0)
			{
				var loginInformation = loginNodeList[0].ChildNodes;

				foreach (XmlNode xmlNode in loginInformation)
				{
					if (xmlNode.Name == "Enabled")
					{
						shouldUseObsaDexLogin = bool.Parse(xmlNode.FirstChild.Value);
					}
					else if (xmlNode.Name == "LoginPage")
					{
						obsaDexLoginUrl = xmlNode.FirstChild.Value;
					}
				}
			}

			return shouldUseObsaDexLogin == null ? false : obsaDexLoginUrl != null;
		}

		public bool SendGetPresentationUrlRequest(string presentationCreationDateTime, out string presentationUrl, out int errorCode)
		{
			presentationUrl = string.Empty;
			errorCode = 0;

			var pipeRequest = new PipeRequest("GetPresentationUrl", presentationCreationDateTime);
			string response = string.Empty;

			if (SendRequest(pipeRequest.GetBuffer(), ref response))
			{
				if (!string.IsNullOrEmpty(response))
				{
					var stringResponse = response.Split(';');
					var stringsWithData = stringResponse.Where(item => !string.IsNullOrEmpty(item));
					var responseDictionary = stringsWithData
						.Select(item => item.Split(new[] { '=' }, 2))
						.ToDictionary(item => item[0], item => item[1]);

					// A missing key throws KeyNotFoundException, and errorCode is set even when
					// the URL then fails the check below.
					errorCode = Int32.Parse(responseDictionary["ErrorCode"]);
					presentationUrl = responseDictionary["PresentationUrl"];
					return Uri.IsWellFormedUriString(presentationUrl, UriKind.Absolute);
				}
			}

			return false;
		}

		public bool SendUploadRequest(byte[] bytes)
		{
			string response = string.Empty;
			// The comparison is exact and case-sensitive, applied after the reply is cut at its
			// first NUL.
			return SendRequest(bytes, ref response) && response == "SUCCESS";
		}

		public bool SendUsageData(byte[] bytes)
		{
			string response = string.Empty;
			return SendRequest(bytes, ref response) && response == "SUCCESS";
		}
		#endregion

		private bool SendRequest(byte[] bytes, ref string response)
		{
			bool success = false;
			try
			{
				using (var pipe = new NamedPipeClientStream(".", "RelayUploaderService", PipeDirection.InOut))
				{
					// The timeout is 60 milliseconds; a TimeoutException lands in the general
					// handler and yields false.
					pipe.Connect(60);
					pipe.Write(bytes, 0, bytes.Length);

					var respBytes = new byte[PipeRequest.PIPEBUFFERBYTES];
					// A single Read takes whatever the server has written, up to PIPEBUFFERBYTES
					// bytes.
					int bytesRead = pipe.Read(respBytes, 0, respBytes.Length);

					if (bytesRead > 0)
					{
						response = Encoding.Unicode.GetString(respBytes, 0, bytesRead);

						//If the string contains any "\0" trim the string at the first "\0":
						int breaker = response.IndexOf('\0');
						if (breaker != -1)
						{
							// Drops NUL padding, so a reply of "SUCCESS" followed by zero bytes
							// compares equal to SUCCESS.
							response = response.Remove(breaker);
						}

						success = true;
					}

					pipe.Close();
				}
			}
			catch (Exception ex)
			{
				// Any exception is logged and the method returns false, leaving response as the
				// caller passed it.
				RelayLogEvent.SendToEventLog(ex, System.Diagnostics.EventLogEntryType.Error);
				// If the service has crashed or something, there won't be any server listening.  
				// However, we don't necessarily want to fail just because it didn't work.  We just want our status poller loop to fail.
			}

			return success;
		}
	}
}
