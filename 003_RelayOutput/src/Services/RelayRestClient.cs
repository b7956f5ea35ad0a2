/*
 * Sends one signed REST call as a multipart form POST and returns the raw response text.
 * DoRestCall adds method, key, version and machine name to the caller's dictionary and signs the
 * full set with CalculateCallSignature. It then builds the body and writes it in chunks. The
 * endpoint and key come from an UploaderConfig whose getters reload settings from disk on each
 * read, and RefreshEndpoint swaps in a new instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Win32;

namespace RelayOutput.Services
{
    public class RelayRestClient : IRelayRestClient
    {
        private IUploaderConfig _uploaderConfig = new UploaderConfig();
        /// <summary>
        /// Separates form parts; values are written unescaped, so this text must not occur inside
        /// any value.
        /// </summary>
        const string Boundary = "REST_MIME_20120113035713";

        public string DoRestCall(string method, RelayRestParameters relayRestParameters)
        {
            if (string.IsNullOrEmpty(_uploaderConfig.Endpoint))
                throw new SnagitRelayException("No Fabrikam Relay Server is available.");

            // Build parameter list.
            relayRestParameters["method"] = method;
            relayRestParameters["apiKey"] = _uploaderConfig.ApiKey;
            relayRestParameters["clientVersion"] = _uploaderConfig.ApiVersion;
            relayRestParameters["computerName"] = _uploaderConfig.ComputerName;
            // Signed after the four added fields so they are covered, and before callSignature is
            // stored so it is not hashed into itself; the caller's dictionary is changed in place.
            relayRestParameters["callSignature"] = CalculateCallSignature(relayRestParameters);

            string str = "";
            // Each pair becomes one part: boundary line, Content-Disposition header, blank line,
            // value; two keys give two parts and then the closing boundary with trailing dashes.
            foreach (string key in relayRestParameters.Keys)
            {
                // add boundry
                str += "--" + Boundary + "\r\n";
                // add content description
                str += "Content-Disposition: form-data; name=\"" + key + "\"\r\n";
                str += "\r\n";
                // add value
                var value = relayRestParameters[key];
                str += value + "\r\n";
            }
            // add closing boundry
            str += "--" + Boundary + "--\r\n";

            // Process-wide: this and later requests send the body without first waiting for a
            // 100-Continue reply.
            ServicePointManager.Expect100Continue = false;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_uploaderConfig.Endpoint);
            request.ServerCertificateValidationCallback =
                delegate(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
                {
                    // Accepts the certificate when there are no policy errors or when the config's
                    // IgnoreSslCertificateErrors text reads true.
                    return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None || _uploaderConfig.IgnoreSsl;
                };

            UTF8Encoding encoding = new UTF8Encoding();
            byte[] postData = encoding.GetBytes(str);
            request.Method = "POST";
            request.KeepAlive = false;
            // In milliseconds, so about 2.8 hours before the request or response wait gives up.
            request.Timeout = 10000000;
            request.ContentType = "multipart/form-data; boundary=\"" + Boundary + "\"";
            request.ContentLength = postData.Length;

            using (var output = request.GetRequestStream())
            {
                const int MinChunkSize = 51200;
                // Use 1% for the chunking, but no smaller than the min chunk.
                var chunkSize = Math.Max(postData.Length / 100, MinChunkSize);

                // The chunk is one hundredth of the body, but at least 51200 bytes: a 3,000-byte
                // body goes in one write, a 10,000,000-byte body in 100 writes of 100,000.
                for (int i = 0; i < postData.Length; i += chunkSize)
                {
                    var size = Math.Min(chunkSize, postData.Length - i);
                    output.Write(postData, i, size);
                }
            }

            // Get response
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string responseString;
            // GetResponse throws WebException on an error status, so only successful replies reach
            // here; the text is decoded as UTF-8 whatever charset the reply declares.
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), new UTF8Encoding()))
            {
                 responseString = reader.ReadToEnd();
            }
            
            return responseString;

        }

        public void RefreshEndpoint()
        {
            _uploaderConfig = new UploaderConfig();
        }

        /// <summary>
        /// SHA-1 over the secret, then each key and its URL-encoded value in sorted key order,
        /// returned as hex by ToHexString. For apiKey=K and method=M the hashed text is the secret,
        /// then apiKey plus encoded K, then method plus encoded M.
        /// </summary>
        protected string CalculateCallSignature(RelayRestParameters relayRestParameters)
        {
            // Sort parameter keys by alphabetical order
            string[] keys = new string[relayRestParameters.Count];
            relayRestParameters.Keys.CopyTo(keys, 0);
            Array.Sort(keys);

            // Start with the app secret.
            string sig = "YOUR_APP_SECRET";

            foreach (string key in keys)
            {
                // Ignore callSignature.
                if (key != "callSignature")
                {
                    // UrlEncode the value.
                    string val = relayRestParameters[key].UrlEncode();

                    // Append to signature string.
                    sig += key + val;
                }
            }

            HashAlgorithm hashAlgorithm = new SHA1CryptoServiceProvider();

            Encoding encoder = new UTF8Encoding();
            byte[] bytesSig = hashAlgorithm.ComputeHash(encoder.GetBytes(sig));

            // Convert hash to hex string, and return.
            return bytesSig.ToHexString();
        }

    }

}
