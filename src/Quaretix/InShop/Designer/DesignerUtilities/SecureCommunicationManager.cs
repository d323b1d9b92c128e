/*
 * Records, per host, how the last TLS server certificate check turned out, so other code can ask
 * whether a site's certificate is trusted. Init hooks OnValidateCertificate into the process-wide
 * ServicePointManager callback. Each HTTPS validation of an HttpWebRequest then stores a
 * CertificateValidityEnum under the request's host in a shared concurrent table, which is created
 * on the first callback. IsValidCertificate turns its argument into a host with getDomain and
 * reads that table.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Quaretix.InShop.Designer.DesignerUtilities
{
    public enum CertificateValidityEnum
    {
        unknown,
        certificate_missing,
        certificate_invalid,
        certificate_error,
        certificate_untrusted,
        certificate_trusted
    }

    public static class SecureCommunicationManager
    {
        /// <summary>
        /// Guards Init so the handler is attached once; each extra subscription to the multicast
        /// callback would run the handler again.
        /// </summary>
        private static bool _initialized = false;
        private static ConcurrentDictionary<string, CertificateValidityEnum> _tableCertValid;

        public static void Init()
        {
            if(!_initialized)
            {
                _initialized = true;
                ServicePointManager.ServerCertificateValidationCallback += OnValidateCertificate;
            }
        }

        /// <summary>
        /// Returns unknown for an empty or unparsable argument, before any callback has run, or for
        /// a host not yet seen; otherwise it returns the most recent recorded result.
        /// </summary>
        public static CertificateValidityEnum IsValidCertificate(string domain)
        {
            string newDomain = getDomain(domain);
            if(string.IsNullOrEmpty(newDomain))
                return CertificateValidityEnum.unknown;
            if(_tableCertValid == null)
                return CertificateValidityEnum.unknown;
            if (_tableCertValid.ContainsKey(newDomain))
                return _tableCertValid[newDomain];
            else
                return CertificateValidityEnum.unknown;
        }

        private static string getDomain(string url)
        {
            try
            {
                if(!(url.StartsWith("http:") || url.StartsWith("https:") || url.StartsWith("ftp:")))
                {
                    if (!url.StartsWith("//"))
                        url = "//" + url;
                    url = "http:" + url;
                }
                var uri = new Uri(url);
                return uri.Host;
            }
            catch(Exception)
            {
                return url;
            }
        }

        /// <summary>
        /// The framework gets true only when there are no policy errors, so the table is only a
        /// side record and does not change acceptance. FTP requests and any sender other than
        /// HttpWebRequest are not recorded.
        /// </summary>
        private static bool OnValidateCertificate(Object sender, X509Certificate certificate,
            X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            //0. FtpWebRequest
            if (sender is FtpWebRequest)
                return sslPolicyErrors == SslPolicyErrors.None;

            //1. rozparsovat sender na host
            if (_tableCertValid == null)
                _tableCertValid = new ConcurrentDictionary<string, CertificateValidityEnum>();

            if(sender is HttpWebRequest)
            {
                HttpWebRequest request = sender as HttpWebRequest;
                string host = request.Address.Host;
                if(!string.IsNullOrEmpty(host))
                {
                    // Errors are compared by equality, so a combination such as a name mismatch
                    // together with chain errors matches no branch and is stored as unknown.
                    CertificateValidityEnum val = CertificateValidityEnum.unknown;
                    if (sslPolicyErrors == SslPolicyErrors.None)
                    {
                        val = CertificateValidityEnum.certificate_trusted;
                    }
                    else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNotAvailable)
                    {
                        val = CertificateValidityEnum.certificate_missing;
                    }
                    else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch)
                        val = CertificateValidityEnum.certificate_invalid;
                    else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors)
                        val = CertificateValidityEnum.certificate_untrusted;
                    
                    // If another thread adds the host between this check and AddOrUpdate,
                    // updateCertValue keeps that thread's value.
                    if(_tableCertValid.ContainsKey(host))
                    {
                        _tableCertValid[host] = val;
                    }
                    else
                        _tableCertValid.AddOrUpdate(host, val, updateCertValue);
                }
            }

            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private static CertificateValidityEnum updateCertValue(string key, CertificateValidityEnum oldValue)
        {
            return oldValue; // nemelo by nikdy nastat, update se nekona
        }
    }
}
