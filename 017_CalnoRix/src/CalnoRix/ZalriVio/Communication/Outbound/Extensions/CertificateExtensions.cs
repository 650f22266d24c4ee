using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace CalnoRix.ZalriVio.Communication.Outbound.Extensions
{
    public static class CertificateExtensions
    {
        /// <summary>
        /// The certificate in PEM text (base64 in lines of 64), the form in which gRPC takes a
        /// trusted root.
        /// </summary>
        public static string ExportCertificate(this X509Certificate2 certificate)
        {
            var body = Convert.ToBase64String(certificate.Export(X509ContentType.Cert));
            var pem = new StringBuilder("-----BEGIN CERTIFICATE-----\n");
            for (var i = 0; i < body.Length; i += 64)
            {
                pem.Append(body, i, Math.Min(64, body.Length - i)).Append('\n');
            }
            return pem.Append("-----END CERTIFICATE-----\n").ToString();
        }
    }
}
