/*
 * Finds the recorder's local files folder. GetLocalAppPath tries the machine registry first, then
 * a settings XML file under common application data, then a default folder under local application
 * data. Each source is used only if the ones before it gave a null or empty path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using RelayOutput.Services;


namespace RelayOutput
{
	public class RelayConfiguration
	{

		public static string GetLocalAppPath()
		{
			var path = GetAppDataPathFromRegistry();

			if ( string.IsNullOrEmpty( path ))
			{
				path = GetAppDataPathFromXmlFile();
			}

			if (string.IsNullOrEmpty( path ))
			{
				path = GetDefaultRelayApplicationDataPath();
			}
			return path;
		}

		public static string GetLocalAppRecordingsPath()
		{
			return Path.Combine(GetLocalAppPath(), "Recordings");
		}

		/// <summary>
		/// Returns the first service key that exists under either name, or null. The caller
		/// receives the key open.
		/// </summary>
		public static RegistryKey GetRelayUploaderServiceRegKey()
		{
			var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\services\ObsaDex Uploader Service")
			          ?? Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\services\Relay Uploader Service");
			return key;
		}

		private static string GetAppDataPathFromRegistry()
		{
			string path = string.Empty;
			try
			{
				// The four keys are tried in order: the current name, its 32-bit registry view,
				// then the older name in both views.
				var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ObsaDex\ObsaDex Recorder") ??
						  Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\ObsaDex\ObsaDex Recorder") ??
						  Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ObsaDex\Camtasia Relay") ??
						  Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\ObsaDex\Camtasia Relay");

				if (key != null)
				{
					using (key)
						path = key.GetValue("RecorderFilesDirectory") as string;
				}
			}
			catch (Exception ex)
			{
				// Registry errors are logged and an empty path is returned, so the lookup falls
				// through.
				RelayLogEvent.SendToEventLog(ex, EventLogEntryType.Error);
			}

			return path;
		}


		private static string GetAppDataPathFromXmlFile()
		{
			string path = string.Empty;
			var commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

			var xmlFilePath = Path.Combine(commonAppData, @"ObsaDex\ObsaDex Recorder\ObsaDexRecorder.xml");
			if (!File.Exists(xmlFilePath))
			{
				xmlFilePath = Path.Combine(commonAppData, @"ObsaDex\Camtasia Relay\RelayRecorder.xml");
			}

			if(File.Exists(xmlFilePath))
			{
				var xdoc = new XmlDocument();
				// With a null XmlResolver, Load does not resolve external entities or DTDs.
				xdoc.XmlResolver = null;

				// Load and parse errors are not caught here, so they reach the caller of
				// GetLocalAppPath.
				xdoc.Load(xmlFilePath);

				var xmlNodeList = xdoc.GetElementsByTagName("recorderFilesDirectory");

				if(xmlNodeList.Count > 0)
				{
					// Only the first recorderFilesDirectory element is read.
					path = xmlNodeList[0].InnerText;
				}
			}

			return path;
		}

		private static string GetDefaultRelayApplicationDataPath()
		{
			var commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			string appPath = Path.Combine(commonAppData, @"ObsaDex\ObsaDex Recorder");
			if (!Directory.Exists(appPath))
			{
				// The older folder name is returned without a check that it exists.
				appPath = Path.Combine(commonAppData, @"ObsaDex\Camtasia Relay");
			}

			return appPath;
		}

	}
}
