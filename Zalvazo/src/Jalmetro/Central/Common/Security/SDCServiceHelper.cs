/*
 * Extends the SDCService proxy so each outgoing request carries the configured user agent,
 * credentials built from Name and the decrypted Key, and the proxy settings. The base proxy calls
 * GetWebRequest for each request. It registers a process-wide certificate callback if none exists
 * yet. Then it either uses the proxy that SetProxy stores in the shared Validator.myProxy field,
 * or falls back to the default system proxy with the user's network credentials. Requests go out
 * as HTTP/1.0, and keep-alive is turned off when a custom proxy is in use.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using Jalmetro.Central.Common.Security;
using Jalmetro.Central.Common.Security.Web;

namespace Jalmetro.Central.Common.Security
{
    /// <summary>
    /// Provides methods for working with the SDC service.
    /// </summary>
    /// <example>
    /// Required! -- "You must set the reference.SDCService.Url property to the location of the webservice.asmx page"
    ///
    /// SDCServiceHepler sdc = new SDCServiceHelper();
    /// sdc.Url = "http://localhost/SDCWS/WebService.asmx";
    /// sdc.Timeout = 500000;         
    /// </example>
    public sealed class SDCServiceHelper : SDCService
    {

        #region " Private Members "

        static string Name = Constants.Connection.SDCService_Username;
        static string Key = "ENCRYPTED_SERVICE_KEY_PLACEHOLDER";

        #endregion


        /// <summary>
        /// Accepts a certificate only when SslPolicyErrors is None. A missing certificate, a name
        /// mismatch and a chain error all return false.
        /// </summary>
        public static bool OnServerCertificateValidationCallback(Object sender,    X509Certificate cert,    X509Chain chain,    SslPolicyErrors errors)        
        {            
            // Pass if valid            
            if (errors == SslPolicyErrors.None)               
            {                
                return true;            
            }                        
            
            // There's a problem with our cert            
            if (errors == SslPolicyErrors.RemoteCertificateNotAvailable)                
            {                
                // We want to definitely fail on a missing cert                
                return false;            
            }

            // Any other certificate error fails
            return false;
        }


        protected override WebRequest GetWebRequest(Uri uri)
        {
            // The cast assumes the base proxy creates an HttpWebRequest; any other request type
            // throws InvalidCastException here.
            HttpWebRequest w = (HttpWebRequest)base.GetWebRequest(uri);

            w.UserAgent = HttpWebRequestHelper.UserAgent;
            w.PreAuthenticate = true;
            w.Credentials = new NetworkCredential(Name, Encryptor.Decrypt(Key), string.Empty);

            try
            {
                // ServicePointManager is process-wide, so this callback covers every HTTPS
                // connection in the process. The null check keeps a callback that is already
                // installed, and any exception is swallowed so the request is still built.
                if (ServicePointManager.ServerCertificateValidationCallback == null) ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(OnServerCertificateValidationCallback);
            }
            catch { }
            
            if (Settings.ProxySettingsEnabled)
            {
                // SetProxy refreshes the shared Validator.myProxy from Settings only when an
                // address is configured; otherwise the value already stored there is used.
                SetProxy();
                w.Proxy = Validator.myProxy;
            }
            else
            {
                w.UseDefaultCredentials = true;

                if (w.Proxy == null) w.Proxy = WebRequest.DefaultWebProxy;
                // When no default proxy exists either, an empty WebProxy is created so the next
                // line has an object to give credentials to.
                if (w.Proxy == null) w.Proxy = new WebProxy();
                w.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
            }
            w.Credentials = new NetworkCredential(Name, Encryptor.Decrypt(Key), string.Empty);

            w.KeepAlive = true;
            if (Settings.ProxySettingsEnabled)
            {
                w.KeepAlive = false;
            }
            w.ProtocolVersion = HttpVersion.Version10;

            return w;
        }

        /// <summary>
        /// Builds the proxy URI as address plus ":" plus port, so "host" and 8080 give "host:8080".
        /// The true argument bypasses the proxy for local addresses.
        /// </summary>
        private void SetProxy()
        {
            // Do we need custom Proxy Settings
            if (Settings.ProxySettingsEnabled && Settings.ProxyAddress.Length > 0)
            {
                // Set Proxy
                Validator.myProxy = new WebProxy(Settings.ProxyAddress + ":" + Settings.ProxyPort, true);
                SDCDebug.WriteLine("Impulse: WebService: Use Custom Proxy Adress");

                // Do we need a special user name
                if (Settings.ProxyUserName.Length >0)
                {
                    CredentialCache ProxyCreds = new CredentialCache();
                    // Proxy credentials use an empty domain and are attached only when a user name
                    // is set; otherwise the new proxy has none.
                    NetworkCredential cred = new NetworkCredential(Settings.ProxyUserName, Settings.ProxyPassword, string.Empty);
                    Validator.myProxy.Credentials = cred;
                    SDCDebug.WriteLine("Impulse: WebService: Use Custom Proxy Credentials");


                }


            }

        }
    }
}
