// Stand-in for the maker's YouTubeLibrary, whose video service can't be had here. It does the
// work on a local store, the folder the setting YOUTUBE_STANDIN_STORE names (default: a folder
// in the temp folder):
// - sign-in: GetOAuthUrl gives the consent page; its "allow" link leads to the callback with a
//   fresh code, which AuthenticateUser(query) exchanges for tokens kept in the store with an
//   expiry. Where no browser engine can show that page, the setting YOUTUBE_STANDIN_CONSENT
//   ("allow" or "deny") gives the consent's answer at once, as the service does for a user who
//   already answered.
// - upload: copies the video in chunks into the store's videos folder, raising progress, then
//   completion; a cancel stops it and reports it cancelled.
// - the account (account.xml in the store: name and channel; no channel is an unlinked account).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;

namespace YouTubeLibrary
{
    public enum Privacy
    {
        Public,
        Private,
        Unlisted
    }

    public class AuthenticationFailedException : Exception
    {
        public AuthenticationFailedException(string message) : base(message) { }
    }

    public class UploadFailedException : Exception
    {
        public UploadFailedException(string message, Exception inner) : base(message, inner) { }
    }

    public class GetUrlFailedException : Exception
    {
        public GetUrlFailedException(string message) : base(message) { }
    }

    public class GetEmbedCodeFailedException : Exception
    {
        public GetEmbedCodeFailedException(string message) : base(message) { }
    }

    public delegate void UploadProgressEventHandler(double progress);

    public delegate void UploadCompletedEventHandler(YouTubeLib lib, Exception error, bool wasCancelled);

    public class YouTubeLib
    {
        public const string StoreSetting = "YOUTUBE_STANDIN_STORE";
        public const string ConsentSetting = "YOUTUBE_STANDIN_CONSENT";
        private const int ChunkBytes = 256 * 1024;
        private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);

        private readonly string _clientId;
        private volatile bool _cancelRequested;
        private string _videoId;

        public YouTubeLib(string applicationName, string developerKey, string clientId, string clientSecret)
        {
            _clientId = clientId;
        }

        public event UploadProgressEventHandler UploadProgressHandler;

        public event UploadCompletedEventHandler UploadCompletedHandler;

        public string AccessToken { get; private set; }

        public string RefreshToken { get; private set; }

        public DateTime TokenExpiry { get; private set; }

        public bool IsAuthenticated
        {
            get { return !string.IsNullOrEmpty(AccessToken) && TokenExpiry > DateTime.Now && Tokens().Any(t => (string)t.Attribute("access") == AccessToken); }
        }

        private static string Store
        {
            get
            {
                var store = Environment.GetEnvironmentVariable(StoreSetting);
                return Directory.CreateDirectory(string.IsNullOrEmpty(store) ? Path.Combine(Path.GetTempPath(), "youtube-standin") : store).FullName;
            }
        }

        private static string TokensFile { get { return Path.Combine(Store, "tokens.xml"); } }

        private static XElement LoadTokens()
        {
            return File.Exists(TokensFile) ? XElement.Load(TokensFile) : new XElement("tokens");
        }

        private static IEnumerable<XElement> Tokens()
        {
            return LoadTokens().Elements();
        }

        private static XElement Account()
        {
            var file = Path.Combine(Store, "account.xml");
            if (!File.Exists(file))
                new XElement("account", new XAttribute("name", Environment.UserName), new XAttribute("channel", Environment.UserName)).Save(file);
            return XElement.Load(file);
        }

        public static Dictionary<string, string> GetCategories()
        {
            return new Dictionary<string, string>
            {
                { "Education", "27" }, { "Entertainment", "24" }, { "Film & Animation", "1" }, { "Gaming", "20" },
                { "Howto & Style", "26" }, { "Music", "10" }, { "People & Blogs", "22" }, { "Science & Technology", "28" }
            };
        }

        /// <summary>The consent page, which leads back to callbackUrl with a code or an error.</summary>
        public string GetOAuthUrl(string callbackUrl)
        {
            var code = Guid.NewGuid().ToString("N");
            var tokens = LoadTokens();
            tokens.Add(new XElement("code", new XAttribute("value", code)));
            tokens.Save(TokensFile);

            var allow = callbackUrl + "/?code=" + code;
            var deny = callbackUrl + "/?error=access_denied";
            switch (Environment.GetEnvironmentVariable(ConsentSetting))
            {
                case "allow": return allow;
                case "deny": return deny;
            }
            var page = Path.Combine(Store, "consent.html");
            File.WriteAllText(page, string.Format("<html><body><p>Let application {0} upload videos for {1}?</p><p><a href=\"{2}\">Allow</a> <a href=\"{3}\">Deny</a></p></body></html>",
                HttpUtility.HtmlEncode(_clientId), HttpUtility.HtmlEncode((string)Account().Attribute("name")), allow, deny));
            return new Uri(page).AbsoluteUri;
        }

        /// <summary>Exchanges the code in the callback's query for tokens.</summary>
        public bool AuthenticateUser(string query)
        {
            var code = HttpUtility.ParseQueryString(query ?? string.Empty)["code"];
            var tokens = LoadTokens();
            var issued = tokens.Elements("code").FirstOrDefault(c => (string)c.Attribute("value") == code);
            if (issued == null)
                return false;
            issued.Remove();
            Issue(tokens, Guid.NewGuid().ToString("N"));
            return true;
        }

        /// <summary>
        /// Signs in with saved tokens: a live access token as it is, an expired one through its
        /// refresh token.
        /// </summary>
        public bool AuthenticateUser(string accessToken, string refreshToken, DateTime tokenExpiry)
        {
            var tokens = LoadTokens();
            var known = tokens.Elements("token").FirstOrDefault(t => !string.IsNullOrEmpty(accessToken) && (string)t.Attribute("access") == accessToken);
            if (known != null && tokenExpiry > DateTime.Now)
            {
                AccessToken = accessToken;
                RefreshToken = refreshToken;
                TokenExpiry = tokenExpiry;
                return true;
            }
            if (string.IsNullOrEmpty(refreshToken) || !tokens.Elements("token").Any(t => (string)t.Attribute("refresh") == refreshToken))
            {
                AccessToken = null;
                return false;
            }
            Issue(tokens, refreshToken);
            return true;
        }

        private void Issue(XElement tokens, string refreshToken)
        {
            tokens.Elements("token").Where(t => (string)t.Attribute("refresh") == refreshToken).Remove();
            AccessToken = Guid.NewGuid().ToString("N");
            RefreshToken = refreshToken;
            TokenExpiry = DateTime.Now + TokenLifetime;
            tokens.Add(new XElement("token", new XAttribute("access", AccessToken), new XAttribute("refresh", RefreshToken)));
            tokens.Save(TokensFile);
        }

        public void ClearAuthentication()
        {
            var tokens = LoadTokens();
            tokens.Elements("token").Where(t => (string)t.Attribute("refresh") == RefreshToken).Remove();
            tokens.Save(TokensFile);
            AccessToken = null;
            RefreshToken = null;
        }

        public bool IsUnlinkedAccount()
        {
            return string.IsNullOrEmpty((string)Account().Attribute("channel"));
        }

        public string GetUserName()
        {
            return (string)Account().Attribute("name");
        }

        public void CancelUpload()
        {
            _cancelRequested = true;
        }

        /// <summary>Uploads the video, raising progress after each chunk and then completion.</summary>
        public void UploadVideo(string fileName, string title, string category, Privacy privacy, string contentType)
        {
            if (!IsAuthenticated)
                throw new AuthenticationFailedException("Not signed in.");

            _cancelRequested = false;
            var id = Guid.NewGuid().ToString("N").Substring(0, 11);
            var videos = Directory.CreateDirectory(Path.Combine(Store, "videos")).FullName;
            var target = Path.Combine(videos, id + Path.GetExtension(fileName));
            try
            {
                using (var source = File.OpenRead(fileName))
                using (var destination = File.Create(target))
                {
                    var buffer = new byte[ChunkBytes];
                    int read;
                    while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (_cancelRequested)
                            break;
                        destination.Write(buffer, 0, read);
                        if (UploadProgressHandler != null)
                            UploadProgressHandler((double)destination.Length / Math.Max(1, source.Length));
                    }
                }
            }
            catch (IOException ex)
            {
                throw new UploadFailedException("The video could not be uploaded.", ex);
            }

            if (_cancelRequested)
            {
                File.Delete(target);
            }
            else
            {
                new XElement("video", new XAttribute("id", id), new XElement("title", title), new XElement("category", category),
                    new XElement("privacy", privacy), new XElement("contentType", contentType)).Save(Path.Combine(videos, id + ".xml"));
                _videoId = id;
            }
            if (UploadCompletedHandler != null)
                UploadCompletedHandler(this, null, _cancelRequested);
        }

        public string GetUploadUrl(bool hd, bool autoplay, bool loop, bool fullWindow)
        {
            if (_videoId == null)
                throw new GetUrlFailedException("No video has been uploaded.");
            return fullWindow
                ? "https://www.youtube.com/v/" + _videoId + "?fs=1" + Flags(hd, autoplay, loop)
                : "https://www.youtube.com/watch?v=" + _videoId + Flags(hd, false, false);
        }

        public string GetEmbedCode(bool hd, bool autoplay, bool loop)
        {
            if (_videoId == null)
                throw new GetEmbedCodeFailedException("No video has been uploaded.");
            return "<iframe width=\"640\" height=\"360\" src=\"https://www.youtube.com/embed/" + _videoId + "?rel=0" + Flags(hd, autoplay, loop)
                + (loop ? "&amp;playlist=" + _videoId : "") + "\" frameborder=\"0\" allowfullscreen></iframe>";
        }

        private static string Flags(bool hd, bool autoplay, bool loop)
        {
            return (hd ? "&hd=1" : "") + (autoplay ? "&autoplay=1" : "") + (loop ? "&loop=1" : "");
        }
    }
}
