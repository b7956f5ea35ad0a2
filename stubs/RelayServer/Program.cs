// Stand-in for the relay server, which is not to be had here. It serves, on 127.0.0.1 at the
// port given, what the relay plug-in and the uploader service ask of it:
//   POST /rest.ashx     the REST calls (multipart form, checked against its call signature)
//   POST /files         a presentation's file, as it is; answers the id that Publish names as fileId
//   GET  /destinations  the destination list for identity users
//   GET  /presentations/ID[/file]  each published presentation's page and its file
// Usage: RelayServer.exe PORT DATAFILE [STOREDIR]. DATAFILE holds the users, their profiles and
// the destinations:
//   <relay identityLoginPage="(optional: the identity login page; classic login without it)">
//     <user name="" password="" email="" displayName="" oAuthToken="">
//       <profile id="" title="" supportsImageUploads="true" supportsVideoUploads="true" /></user>
//     <destination name="" endpoint="" teamId="" /></relay>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security;
using System.Text;
using System.Xml.Linq;

namespace RelayServer
{
    public class Server
    {
        private const string AppSecret = "YOUR_APP_SECRET";
        private readonly HttpListener _listener = new HttpListener();
        private readonly XElement _data;
        private readonly string _storeDir;
        private readonly string _baseUrl;
        private readonly Dictionary<string, XElement> _authCodes = new Dictionary<string, XElement>();

        public Server(int port, string dataFile, string storeDir)
        {
            _data = XElement.Load(dataFile);
            _storeDir = storeDir;
            _baseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(_baseUrl);
        }

        public void Run()
        {
            Directory.CreateDirectory(_storeDir);
            _listener.Start();
            Console.WriteLine("relay server on " + _baseUrl + "rest.ashx");
            while (true)
            {
                var context = _listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath.Trim('/');
            if (context.Request.HttpMethod == "HEAD")
                return;
            if (path == "rest.ashx" && context.Request.HttpMethod == "POST")
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                Reply(context, "text/xml", RestCall(ParseForm(body, context.Request.ContentType)));
            }
            else if (path == "files" && context.Request.HttpMethod == "POST")
            {
                var fileId = Guid.NewGuid().ToString("N");
                using (var target = File.Create(Path.Combine(_storeDir, fileId + ".upload"))) context.Request.InputStream.CopyTo(target);
                Reply(context, "text/plain", fileId);
            }
            else if (path == "destinations")
            {
                var list = new XElement("destinations", _data.Elements("destination"));
                Reply(context, "text/xml", list.ToString());
            }
            else if (path.StartsWith("presentations/"))
            {
                var parts = path.Split('/');
                var folder = Path.Combine(_storeDir, Path.GetFileName(parts[1]));
                var job = XElement.Load(Path.Combine(folder, "presentation.xml"));
                if (parts.Length > 2)
                {
                    var bytes = File.ReadAllBytes(Path.Combine(folder, (string)job.Element("fileName")));
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    Reply(context, "text/html", string.Format("<html><head><title>{0}</title></head><body><h1>{0}</h1><p>{1}</p><p>Profile {2}, by {3}</p><p><a href=\"{4}/file\">{5}</a></p></body></html>",
                        SecurityElement.Escape((string)job.Element("title")), SecurityElement.Escape((string)job.Element("description")),
                        SecurityElement.Escape((string)job.Element("profileId")), SecurityElement.Escape((string)job.Element("user")),
                        parts[1], SecurityElement.Escape((string)job.Element("fileName"))));
                }
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        private static void Reply(HttpListenerContext context, string contentType, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.ContentType = contentType + "; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>The fields of a multipart/form-data body whose values are plain text.</summary>
        public static Dictionary<string, string> ParseForm(string body, string contentType)
        {
            var boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
            var fields = new Dictionary<string, string>();
            foreach (var part in body.Split(new[] { boundary }, StringSplitOptions.None))
            {
                var headerEnd = part.IndexOf("\r\n\r\n");
                var nameStart = part.IndexOf("name=\"");
                if (headerEnd < 0 || nameStart < 0) continue;
                var name = part.Substring(nameStart + 6, part.IndexOf('"', nameStart + 6) - nameStart - 6);
                var value = part.Substring(headerEnd + 4);
                fields[name] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
            }
            return fields;
        }

        /// <summary>
        /// SHA-1, in lower-case hex, of the app secret followed by each field but callSignature,
        /// in name order, as name and percent-encoded value.
        /// </summary>
        public static string CallSignature(Dictionary<string, string> fields)
        {
            var text = new StringBuilder(AppSecret);
            foreach (var key in fields.Keys.Where(k => k != "callSignature").OrderBy(k => k, StringComparer.Ordinal))
                text.Append(key).Append(Uri.EscapeDataString(fields[key]));
            using (var sha1 = SHA1.Create())
                return string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(text.ToString())).Select(b => b.ToString("x2")));
        }

        private string RestCall(Dictionary<string, string> fields)
        {
            string signature;
            if (!fields.TryGetValue("callSignature", out signature) || signature != CallSignature(fields))
                return Fail("Invalid call signature");

            string method;
            fields.TryGetValue("method", out method);
            Console.WriteLine("relay server: " + method);
            switch (method)
            {
                case "Relay.Auth.Authenticate":
                    var user = _data.Elements("user").FirstOrDefault(u => (string)u.Attribute("name") == Field(fields, "userName"));
                    if (user == null || (string)user.Attribute("password") != Field(fields, "password"))
                        return Fail("Invalid user name or password");
                    return SignedIn(user);
                case "Relay.Auth.GetAuthCodeForOAuthToken":
                    var tokenUser = _data.Elements("user").FirstOrDefault(u => !string.IsNullOrEmpty(Field(fields, "oAuthToken")) && (string)u.Attribute("oAuthToken") == Field(fields, "oAuthToken"));
                    return tokenUser == null ? Fail("Invalid token") : SignedIn(tokenUser);
                case "Relay.Profile.GetUserProfilesRecordSettings":
                    var profileUser = UserFor(fields);
                    return profileUser == null ? Fail("Invalid auth code") : Ok(new XElement("profiles", profileUser.Elements("profile")));
                case "Relay.Info.GetLoginType":
                    var loginPage = (string)_data.Attribute("identityLoginPage");
                    return string.IsNullOrEmpty(loginPage)
                        ? Ok(new XElement("useTechSmithLogin", "False"))
                        : Ok(new XElement("useTechSmithLogin", "True"), new XElement("TechSmithLoginUrl", loginPage));
                case "Relay.Presentation.Publish":
                    return Publish(fields);
                default:
                    return Fail("Unknown method");
            }
        }

        private string Publish(Dictionary<string, string> fields)
        {
            var user = UserFor(fields);
            if (user == null)
                return Fail("Invalid auth code");
            if (!user.Elements("profile").Any(p => (string)p.Attribute("id") == Field(fields, "profileId")))
                return Fail("Unknown profile");
            var upload = Path.Combine(_storeDir, Path.GetFileName(Field(fields, "fileId")) + ".upload");
            if (!File.Exists(upload))
                return Fail("Unknown file");

            var id = Guid.NewGuid().ToString("N");
            var folder = Directory.CreateDirectory(Path.Combine(_storeDir, id)).FullName;
            var fileName = Path.GetFileName(Field(fields, "fileName"));
            File.Move(upload, Path.Combine(folder, fileName));
            new XElement("presentation",
                new XElement("title", Field(fields, "title")), new XElement("description", Field(fields, "description")),
                new XElement("profileId", Field(fields, "profileId")), new XElement("user", (string)user.Attribute("name")),
                new XElement("fileName", fileName)).Save(Path.Combine(folder, "presentation.xml"));
            Console.WriteLine("relay server: published " + _baseUrl + "presentations/" + id);
            return Ok(new XElement("presentationUrl", _baseUrl + "presentations/" + id));
        }

        private XElement UserFor(Dictionary<string, string> fields)
        {
            XElement user;
            return _authCodes.TryGetValue(Field(fields, "authCode"), out user) ? user : null;
        }

        private string SignedIn(XElement user)
        {
            var authCode = Guid.NewGuid().ToString();
            _authCodes[authCode] = user;
            return Ok(new XElement("authCode", authCode), new XElement("email", (string)user.Attribute("email")),
                new XElement("userDisplayName", (string)user.Attribute("displayName")));
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : string.Empty;
        }

        private static string Ok(params object[] content)
        {
            return new XElement("rsp", new XAttribute("stat", "ok"), content).ToString();
        }

        private static string Fail(string message)
        {
            return new XElement("rsp", new XAttribute("stat", "fail"), new XElement("err", new XAttribute("msg", message))).ToString();
        }

        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: RelayServer.exe PORT DATAFILE [STOREDIR]");
                return 2;
            }
            new Server(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : Path.Combine(Path.GetTempPath(), "relay-server-store")).Run();
            return 0;
        }
    }
}
