/*
 * Reads the uploader service's settings (default endpoint, endpoint list and uploader version)
 * from an XML config file and picks an endpoint that answers. The file is looked for first under
 * the common application data folder, then beside the service executable named by the registry
 * ImagePath value. Each public member that needs the settings reloads the file on every access.
 * Endpoints are probed with HTTP HEAD requests, the default first and then the listed ones in
 * order.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using Microsoft.Win32;

namespace RelayOutput
{
	using System.IO;
	using Path = System.IO.Path;

	public class RelayUploaderConfig
	{
		readonly public string ApiKey = "YOUR_API_KEY";
		readonly public string ApiVersion = "2.0.0";
		public string ComputerName { get { return Environment.MachineName; } }
		private string _uploaderVersion;
		private string _defaultEndpoint;
		private List<string> _endpoints;

		public string UploaderVersion
		{
			get { LoadDataFromUploaderConfig(); return _uploaderVersion; }
		}

		public string EndpointForHyperlink
		{
			get { LoadDataFromUploaderConfig(); return GetAvailableEndpoint().ToLower().Replace("rest.ashx", ""); }
		}

		public string Endpoint
		{
			get { LoadDataFromUploaderConfig(); return GetAvailableEndpoint(); }
		}

		private string GetAvailableEndpoint()
		{
			//First, try the default endpoint:
			try
			{
				// Any response counts as reachable, while GetResponse throws WebException on
				// failures and HTTP error statuses, so those fall through to the list; other
				// exceptions, such as from a malformed URI, reach the caller.
				var req = WebRequest.Create(_defaultEndpoint);
				req.Method = "HEAD";
				var resp = req.GetResponse();
				resp.Close();
				return _defaultEndpoint;
			}
			catch (WebException)
			{
				//Do nothing
			}

			//If the default endpoint takes too long or throws an exception, try any other endpoint:
			if (_endpoints.Count > 0)
			{
				for (int i = 0; i < _endpoints.Count; i++)
				{
					try
					{
						var req = WebRequest.Create(_endpoints[i]);
						req.Method = "HEAD";
						var resp = req.GetResponse();
						resp.Close();
						// Promotes the answering endpoint to default, but the next property access
						// reloads the file and restores the file's default.
						_defaultEndpoint = _endpoints[i];
						return _endpoints[i];
					}
					catch (WebException)
					{
						//Do nothing
					}
				}
			}

			//We couldn't even reach our lowest priority endpoint.
			//Return the default endpoint, and let the calling function handle any errors.
			return _defaultEndpoint;
		}

		public bool IsUploaderConfigured()
		{
			LoadDataFromUploaderConfig();
			return !(string.IsNullOrEmpty(_defaultEndpoint)) && _endpoints.Count > 0;
		}

		private void LoadDataFromUploaderConfig()
		{
			//check to see if the service is installed.  if it's not, we can't continue anyway.
			RegistryKey relayUploaderServiceKey = RelayConfiguration.GetRelayUploaderServiceRegKey();
			// Without the service key nothing is read and the fields keep their earlier values.
			if (relayUploaderServiceKey == null) return;

			// The common file wins; the legacy file is read only when the common one is missing or
			// incomplete.
			if (LoadDataFromCommonUploaderConfig()) return;
			if (LoadDataFromLegacyUploaderConfig(relayUploaderServiceKey)) return;
		}

		private bool LoadDataFromLegacyUploaderConfig(RegistryKey relayUploaderServiceKey)
		{
			string configPath = relayUploaderServiceKey.GetValue("ImagePath") as string;
			if (configPath == null) return false;
			// Strips the service switch and quotes from the registered command line, then swaps
			// .exe for .config to find the file next to the executable.
			configPath = configPath.Replace("/service", "").Replace("\"", "");
			configPath = configPath.Replace(".exe", ".config");
			return ReadUploaderConfigFile(configPath);
		}

		private bool LoadDataFromCommonUploaderConfig()
		{
			string configPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			configPath = Path.Combine(configPath, "ObsaDex");
			configPath = Path.Combine(configPath, "Uploader");
			configPath = Path.Combine(configPath, "UploaderService.config");
			return ReadUploaderConfigFile(configPath);
		}

		private string CommonUploaderLocation()
		{
			var folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86);
			var path = Path.Combine(folder, "ObsaDex Shared");
			path = Path.Combine(path, "Uploader");
			path = Path.Combine(path, "UploaderService.exe");
			return path;
		}

		public bool IsProperUploaderInstalled()
		{
			// When the shared executable is absent, the registry is not consulted at all.
			bool commonUploaderIsInstalled = File.Exists(CommonUploaderLocation());

			//If the common uploader does not exist, assume correct uploader is installed:
			if (!commonUploaderIsInstalled)
			{
				return true;
			}

			//Both uploaders exists.  Check registry to determine which uploader is intalled:
			RegistryKey relayUploaderServiceKey = RelayConfiguration.GetRelayUploaderServiceRegKey();
			if (relayUploaderServiceKey == null)
			{
				return false;
			}
			string configPath = relayUploaderServiceKey.GetValue("ImagePath") as string;
			if (configPath == null)
			{
				return false;
			}

			configPath = configPath.Replace("/service", "").Replace("\"", "");
			// Case and surrounding whitespace are ignored, which also absorbs the space left where
			// the switch was removed.
			return (CommonUploaderLocation().ToLower().Trim() == configPath.ToLower().Trim());
		}

		private bool ReadUploaderConfigFile(string configPath)
		{
			if (!File.Exists(configPath)) return false;

			//read the config file for the uploader:
			var configDoc = new XmlDocument();
			configDoc.XmlResolver = null;
			configDoc.Load(configPath);

			// Tags match anywhere by exact name, so DefaultEndpoint elements are not counted among
			// the Endpoint ones below, and only the first DefaultEndpoint is used.
			XmlNodeList nodes = configDoc.GetElementsByTagName("DefaultEndpoint");
			if (nodes.Count > 0)
			{
				_defaultEndpoint = nodes[0].InnerText;
			}

			nodes = configDoc.GetElementsByTagName("Endpoint");
			// The list is rebuilt on every read, while the default and version keep earlier values
			// when their elements are missing.
			_endpoints = new List<string>();
			for (int i = 0; i < nodes.Count; i++)
			{
				_endpoints.Add(nodes[i].InnerText);
			}

			nodes = configDoc.GetElementsByTagName("UploaderVersion");
			if (nodes.Count > 0)
			{
				_uploaderVersion = nodes[0].InnerText;
			}
			// Success needs at least one endpoint and a non-empty version, and the fields are
			// overwritten even when this returns false.
			return !(_endpoints.Count <= 0 || string.IsNullOrEmpty(_uploaderVersion));
		}
	}
}
