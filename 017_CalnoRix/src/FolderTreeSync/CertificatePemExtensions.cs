/*
 * Exports a certificate's RSA private key as PEM text. The key parameters, private ones included,
 * are taken from the certificate's RSACryptoServiceProvider, turned into a BouncyCastle key pair
 * and written by PemWriter.
 */
using System.Security.Cryptography.X509Certificates;

using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;

namespace FolderTreeSync
{
    internal static class CertificatePemExtensions
    {
        public static string ToPrivateKeyPem(this X509Certificate2 certificate)
        {
            // The cast throws when the private key is not an RSACryptoServiceProvider, and a null
            // PrivateKey fails on the ExportParameters call.
            var keyPair = DotNetUtilities.GetRsaKeyPair(((System.Security.Cryptography.RSACryptoServiceProvider)certificate.PrivateKey).ExportParameters(true));

            using (var sw = new System.IO.StringWriter())
            {
                new PemWriter(sw).WriteObject(keyPair.Private);
                return sw.ToString();
            }
        }
    }
}
