using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using log4net;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace CalnoRix.ZalriVio.Security.Certificate
{
    /// <summary>
    /// Reads certificates from the Windows certificate stores and issues certificates for a key
    /// pair.
    /// </summary>
    public static class CertificateManager
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CertificateManager));

        /// <summary>
        /// All certificates of the store that match the value, valid or not; an empty list when
        /// none does.
        /// </summary>
        public static List<X509Certificate2> ReadCertificateFromStore(string findValue, X509FindType findType, StoreName storeName, StoreLocation storeLocation)
        {
            var store = new X509Store(storeName, storeLocation);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                return store.Certificates.Find(findType, findValue, false).Cast<X509Certificate2>().ToList();
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// Issues a certificate for the key pair under the issuer name, with CN=subject as its
        /// subject, signed with the pair's own private key, which the certificate carries.
        /// Returns null when it can't be issued.
        /// </summary>
        public static X509Certificate2 GenerateCertificate(string issuerName, string subject, AsymmetricCipherKeyPair keyPair)
        {
            try
            {
                var random = new SecureRandom();
                var generator = new X509V3CertificateGenerator();
                generator.SetSerialNumber(BigInteger.ProbablePrime(120, random));
                generator.SetIssuerDN(new X509Name(issuerName));
                generator.SetSubjectDN(new X509Name("CN=" + subject));
                generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
                generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
                generator.SetPublicKey(keyPair.Public);
                var certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keyPair.Private, random));

                // Carried through a PKCS#12 blob, so the certificate holds its private key as an
                // exportable RSA key.
                var store = new Pkcs12StoreBuilder().Build();
                var entry = new X509CertificateEntry(certificate);
                store.SetKeyEntry(subject, new AsymmetricKeyEntry(keyPair.Private), new[] { entry });
                using (var stream = new MemoryStream())
                {
                    var password = Guid.NewGuid().ToString();
                    store.Save(stream, password.ToCharArray(), random);
                    return new X509Certificate2(stream.ToArray(), password, X509KeyStorageFlags.Exportable);
                }
            }
            catch (Exception e)
            {
                Log.Error($"Failed to issue certificate for '{subject}'", e);
                return null;
            }
        }
    }
}
