// Stand-in for the uploader service, a separate local program that is not to be had here. It
// answers the relay plug-in on the named pipe RelayUploaderService: each connection carries one
// frame (an 80-byte UTF-16 method, then the UTF-8 payload) and gets one UTF-16 answer.
//   Upload              the job XML: sends the job's file to the relay server's /files, then
//                       publishes it there with a signed call; SUCCESS
//   UsageData           the usage file's path: reads it; SUCCESS
//   GetPresentationUrl  the job's creation date: ErrorCode=0;PresentationUrl=...;
//   GetLoginType        <ObsaDexLogin><Enabled/><LoginPage/></ObsaDexLogin>, asked of the server
// It reads the relay server's address from the UploaderService.config the plug-in reads, with
// the plug-in's own UploaderConfig and REST client.
// Usage: UploaderService.exe            serve
//        UploaderService.exe install [ENDPOINT]
//            registers the service key (its ImagePath is this program) in the registry and writes
//            UploaderService.config beside it: UploaderVersion 4.0.2 and, when given, ENDPOINT as
//            DefaultEndpoint and Endpoint.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;
using RelayOutput.Models;
using RelayOutput.Services;

namespace UploaderService
{
    internal static class Program
    {
        private const string PipeName = "RelayUploaderService";
        private const int MethodBytes = 80, FrameBytes = 102400 + MethodBytes;
        private static readonly Dictionary<string, string> Published = new Dictionary<string, string>();

        private static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "install")
            {
                Install(args.Length > 1 ? args[1] : null);
                return 0;
            }

            Console.WriteLine("uploader service on pipe " + PipeName);
            while (true)
            {
                // The next instance listens before this one is served, so that a client never
                // finds the pipe closed between two requests.
                var pipe = new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
                pipe.WaitForConnection();
                new Thread(() => Serve(pipe)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(NamedPipeServerStream pipe)
        {
            using (pipe)
            {
                var frame = new byte[FrameBytes];
                int read = 0, count;
                while (read < FrameBytes && (count = pipe.Read(frame, read, FrameBytes - read)) > 0)
                    read += count;

                var method = Encoding.Unicode.GetString(frame, 0, MethodBytes).TrimEnd('\0');
                var payload = Encoding.UTF8.GetString(frame, MethodBytes, read - MethodBytes);
                payload = payload.Substring(0, (payload + '\0').IndexOf('\0'));
                string answer;
                try
                {
                    lock (Published)
                        answer = Handle(method, payload);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    answer = "ERROR " + ex.Message;
                }
                Console.WriteLine("uploader service: " + method + " -> " + answer);
                var bytes = Encoding.Unicode.GetBytes(answer);
                pipe.Write(bytes, 0, bytes.Length);
                pipe.Flush();
            }
        }

        private static string Handle(string method, string payload)
        {
            switch (method)
            {
                case "Upload":
                    Upload(payload);
                    return "SUCCESS";
                case "UsageData":
                    Console.WriteLine("uploader service: usage data " + File.ReadAllText(payload).Length + " characters");
                    return "SUCCESS";
                case "GetPresentationUrl":
                    string url;
                    return "ErrorCode=0;PresentationUrl=" + (Published.TryGetValue(payload, out url) ? url : "Unknown task") + ";";
                case "GetLoginType":
                    string loginUrl;
                    var identityLogin = new RelayService(new RelayRestClient()).GetLoginType(out loginUrl) == LoginTypes.TechSmithLogin;
                    return new XElement("ObsaDexLogin", new XElement("Enabled", identityLogin ? "true" : "false"),
                        new XElement("LoginPage", identityLogin ? loginUrl : new UploaderConfig().Endpoint)).ToString();
                default:
                    return "ERROR unknown method";
            }
        }

        /// <summary>Publishes the job's first file on the relay server, under its creation date.</summary>
        private static void Upload(string jobXml)
        {
            var job = new XmlDocument();
            job.XmlResolver = null;
            job.LoadXml(jobXml);
            Func<string, string> text = name => job.GetElementsByTagName(name)[0].InnerText;
            var file = text("file");

            var parameters = new RelayRestParameters();
            parameters["authCode"] = text("authCode");
            parameters["profileId"] = text("profileId");
            parameters["title"] = text("title");
            parameters["description"] = text("description");
            parameters["fileName"] = Path.GetFileName(file);
            // The file goes to the relay server first, as it is; the signed call names its id.
            using (var web = new WebClient())
                parameters["fileId"] = Encoding.UTF8.GetString(web.UploadData(new Uri(new Uri(new UploaderConfig().Endpoint), "files"), File.ReadAllBytes(file)));
            var response = new XmlDocument();
            response.XmlResolver = null;
            response.LoadXml(new RelayRestClient().DoRestCall("Relay.Presentation.Publish", parameters));
            var urls = response.GetElementsByTagName("presentationUrl");
            if (urls.Count == 0)
                throw new InvalidOperationException("the relay server refused the presentation: " + response.OuterXml);
            Published[text("creationdate")] = urls[0].InnerText;
        }

        private static void Install(string endpoint)
        {
            var exe = typeof(Program).Assembly.Location;
            using (var key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\services\ObsaDex Uploader Service"))
                key.SetValue("ImagePath", "\"" + exe + "\"");
            var config = new XElement("UploaderService", new XElement("UploaderVersion", "4.0.2"));
            if (!string.IsNullOrEmpty(endpoint))
                config.Add(new XElement("DefaultEndpoint", endpoint), new XElement("Endpoint", endpoint));
            config.Save(Path.ChangeExtension(exe, ".config"));
            Console.WriteLine("installed: " + Path.ChangeExtension(exe, ".config"));
        }
    }
}
