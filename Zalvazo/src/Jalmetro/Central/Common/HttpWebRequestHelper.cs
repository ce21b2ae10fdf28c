using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace Jalmetro.Central.Common
{
    using System.IO.Compression;

    /// <summary>
    /// Every request built here has the configured user agent, the user's proxy settings,
    /// keep-alive turned off, and no "Expect: 100-continue" handshake.
    /// </summary>
    public sealed class HttpWebRequestHelper
    {
        /// <summary>
        /// If you want to specify a specific user agent, do it here.
        /// </summary>
        public static string UserAgent = string.Empty;

        public static WebRequest Create(Uri RequestUri)
        {
            return CreateWebRequest(RequestUri);
        }

        public static WebRequest Create(string requestUriString)
        {
            return CreateWebRequest(new Uri(requestUriString));
        }

        public static WebRequest CreateDefault(Uri RequestUri)
        {
            return CreateWebRequest(RequestUri);
        }


        /// <summary>
        /// Standard web request creation. This also sets the proxy for the request
        /// that was specified by the user in the Settings.
        /// </summary>
        /// <param name="RequestUri">URI of where we will request data from.</param>
        /// <returns>WebRequest</returns>
        private static WebRequest CreateWebRequest(Uri RequestUri)
        {
            // The cast means only http and https addresses are accepted.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(RequestUri);
            webRequest.UserAgent = UserAgent;
            webRequest.KeepAlive = false;

            if (Settings.ProxySettingsEnabled)
                webRequest.KeepAlive = false;

            // There is a remote chance that we may not be able to verify the server cert
            // if the user has problems with their chain settings, or if their time is off.
            // so we name sure that the GoDaddy root cert is specified for this request:

            try
            {
                // The certificate file is optional. If it is missing or cannot be read, that is
                // only logged and the request still goes ahead.
                string pemPath = Path.Combine(Utils.CurrentFolder, "godaddy_class2_root.cer");
                if (File.Exists(pemPath))
                {
                    X509Certificate cert = X509Certificate.CreateFromCertFile(pemPath);
                    if (cert != null)
                    {
                        webRequest.ClientCertificates.Add(cert);
                    }
                }
            }
            catch (Exception ex)
            {
                SDCDebug.WriteLine("Failed to add custom certifcate for http: " + ex.Message);
            }

            webRequest.Proxy = SetProxy(RequestUri.ToString());
            // Turning this off makes POST bodies go out at once instead of waiting for a 100
            // reply, which some proxies never send.
            webRequest.ServicePoint.Expect100Continue = false;

            return webRequest;
        }

        public static HttpWebResponse GetResponse(WebRequest request, bool GZipEnabled)
        {
            if (request == null)
                return null;

            if (GZipEnabled)
            {
                try
                {
                    // Adding the header can throw once the request has started. The error is
                    // swallowed, and the reply then simply arrives uncompressed.
                    request.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate");
                }
                catch
                {
                }
            }

            return (HttpWebResponse) request.GetResponse();
        }

        public static Stream GetResponseStream(WebRequest request)
        {
            return GetResponseStream(request, false);
        }

        public static Stream GetResponseStream(WebRequest request, bool GZipEnabled)
        {
            if (request == null)
                return null;

            if (GZipEnabled)
            {
                try
                {
                    request.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate");
                }
                catch
                {
                }
            }

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            return GetResponseStream(response);
        }

        public static Stream GetResponseStream(HttpWebResponse response)
        {
            if (response == null)
                return null;

            Stream s = response.GetResponseStream();

            // The stream is wrapped according to the Content-Encoding the server reports, not the
            // header that was asked for. Any other encoding is returned raw.
            if(response.ContentEncoding.ToLower().Contains("gzip"))
            {
                s = new GZipStream(s, CompressionMode.Decompress);
            }
            else if(response.ContentEncoding.ToLower().Contains("deflate"))
            {
                s = new DeflateStream(s, CompressionMode.Decompress);
            }

            return s;
        }

        /// <summary>
        /// Unlike GetResponse, this does not catch a failure to add the header.
        /// </summary>
        public static HttpWebResponse GetWebResponse(HttpWebRequest request, bool GZipEnabled)
        {
            if (request == null)
                return null;

            if (GZipEnabled)
            {
                request.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate");
            }

            return (HttpWebResponse)request.GetResponse();
        }

        /// <summary>
        /// Configures the request so that the proxy specified in the Settings
        /// are setup with the request.
        /// </summary>
        /// <param name="requstUriString">Where the request is going to</param>
        /// <returns>WebProxy</returns>
        private static WebProxy SetProxy(string requstUriString)
        {
            SDCDebug.WriteLine("Impulse: WebRequest:" + requstUriString);

            WebProxy px = new WebProxy();
            // A custom proxy is used only when it is enabled and an address is set. Example:
            // address "proxy" with port 8080 gives "proxy:8080", and local addresses bypass it.
            if (Settings.ProxySettingsEnabled && Settings.ProxyAddress.Length != 0)
            {
                px = new WebProxy(Settings.ProxyAddress + ":" + Settings.ProxyPort, true);
                if (Settings.ProxyUserName.Length != 0)
                {
                    NetworkCredential nc = new NetworkCredential(Settings.ProxyUserName, Settings.ProxyPassword,string.Empty);
                    px.Credentials = nc;
                }
            }
            else
            {
                // Otherwise an empty WebProxy carrying the user's default network credentials is
                // returned.
                px.Credentials = CredentialCache.DefaultNetworkCredentials;
            }

            return px;
        }
    }
}
