/*
 * A WebClient that puts one shared cookie container and a 30-second timeout on each HTTP request,
 * so cookies a response sets are sent again on later calls from the same instance.
 */
using System;
using System.Net;

namespace Valvobex.Login.Common
{
    /// <summary>
    /// Cookie enabled WebClient that keeps its cookies across requests
    /// </summary>
    public class ExtendedWebClient : WebClient
    {

        public ExtendedWebClient()
        {
            // Both settings go on the process-wide ServicePointManager, so they reach every
            // request in the process, and each new instance adds another handler.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += (ValidateRemoteCertificate);
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            this.CookieContainer = new CookieContainer();
        }

        private bool ValidateRemoteCertificate(
            object sender,
            System.Security.Cryptography.X509Certificates.X509Certificate certificate,
            System.Security.Cryptography.X509Certificates.X509Chain chain,
            System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // A certificate is accepted only with no policy errors; otherwise its subject and
            // error flags are logged and it is rejected.
            if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                return true;

            System.Console.WriteLine("X509Certificate [{0}] Policy Error: '{1}'",
                certificate.Subject,
                sslPolicyErrors.ToString());

            return false;
        }

        public CookieContainer CookieContainer { get; set; }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest request = base.GetWebRequest(uri);
            if (request is HttpWebRequest)
            {
                (request as HttpWebRequest).CookieContainer = this.CookieContainer;
                (request as HttpWebRequest).Timeout = 30000;
            }
            return request;
        }
        /// <summary>
        /// Builds the request through the override above, so the shared cookies and timeout apply,
        /// then returns the raw response.
        /// </summary>
        public WebResponse GetWebResponse(Uri uri)
        {
            return base.GetWebResponse(GetWebRequest(uri));
        }
    }
}
