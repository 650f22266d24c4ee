// Part of the Horizon REST stand-in: the self-signed certificate it serves HTTPS with, made at
// start for the address it listens on.
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace HorizonRestStandIn
{
    public static class SelfSignedCertificate
    {
        public static X509Certificate2 Create(string ipAddress)
        {
            var random = new SecureRandom();
            var keyGenerator = new RsaKeyPairGenerator();
            keyGenerator.Init(new KeyGenerationParameters(random, 2048));
            var keys = keyGenerator.GenerateKeyPair();

            var name = new X509Name("CN=" + ipAddress);
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ProbablePrime(120, random));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddDays(30));
            generator.SetPublicKey(keys.Public);
            generator.AddExtension(X509Extensions.SubjectAlternativeName, false,
                new GeneralNames(new GeneralName(GeneralName.IPAddress, ipAddress)));
            var certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private, random));

            var store = new Pkcs12StoreBuilder().Build();
            var entry = new X509CertificateEntry(certificate);
            store.SetCertificateEntry("server", entry);
            store.SetKeyEntry("server", new AsymmetricKeyEntry(keys.Private), new[] { entry });
            using (var stream = new MemoryStream())
            {
                var password = Guid.NewGuid().ToString();
                store.Save(stream, password.ToCharArray(), random);
                return new X509Certificate2(stream.ToArray(), password, X509KeyStorageFlags.Exportable);
            }
        }
    }
}
