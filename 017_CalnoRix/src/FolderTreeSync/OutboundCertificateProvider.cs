/*
 * Builds the client certificate and private key that an agent presents on outbound gRPC
 * connections. LoadCertificatePair first reads a certificate subject from the registry. If a
 * subject is set, exactly one matching certificate must exist in the local machine's
 * TrustedPublisher store, or it throws. If no subject is set, it makes a new 2048-bit RSA key pair
 * with BouncyCastle and issues a certificate for the agent id through CertificateManager. In both
 * cases the certificate and its private key are exported as PEM text into a gRPC
 * KeyCertificatePair.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Grpc.Core;
using log4net;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Security;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Communication.Outbound.Extensions;
using CalnoRix.ZalriVio.Security.Certificate;

namespace FolderTreeSync
{
    class OutboundCertificateProvider : ICertificateProvider
    {
        /// <summary>
        /// Registry value that holds the subject name of a store certificate; if it is missing or
        /// empty, a generated certificate is used instead.
        /// </summary>
        private const string RegistryCertSubjectValueName = "OutboundServerCertificateSubject";

        static readonly ILog Log = LogManager.GetLogger("OutboundConnectionCertificateProvider");

        /// <summary>
        /// Certificate that agent will present to server to authenticate itself. (Client certificate)
        /// </summary>
        public KeyCertificatePair LoadCertificatePair(string agentId)
        {
            X509Certificate2 certToUse;

            string certSubject;
            if (TryGetAuthenticationCertSubject(out certSubject))
            {
                Log.Info(
                    $"Will use certificate from store for outbound connections: '{certSubject}'");
                certToUse = GetCertificateFromCertStore(certSubject);
            }
            else
            {
                Log.Info("Will use self-signed certificate for outbound connections");
                certToUse = GenerateSelfSignedCertificate(agentId);
            }

            // Both branches must yield a certificate with an accessible private key, because the
            // key is exported as PEM alongside the certificate.
            return new KeyCertificatePair(certToUse.ExportCertificate(), CertificatePemExtensions.ToPrivateKeyPem(certToUse));
        }

        private static X509Certificate2 GetCertificateFromCertStore(string clientCertSubject)
        {
            var certs = CertificateManager.ReadCertificateFromStore(clientCertSubject, X509FindType.FindBySubjectName, StoreName.TrustedPublisher, StoreLocation.LocalMachine);

            // A null result and an empty result both count as no match.
            if (certs == null || !certs.Any())
            {
                throw new InvalidOperationException(
                    $"There is no certificate matching subject '{clientCertSubject}'");
            }

            // Several matches are rejected rather than picking one, so the certificate in use is
            // never ambiguous.
            if (certs.Count > 1)
            {
                throw new InvalidOperationException(
                    $"There are multiple ({certs.Count}) certificates matching subject '{clientCertSubject}'");
            }

            return certs.Single();
        }

        /// <summary>
        /// The parameter receives the agent id and is passed as the second argument, while the
        /// fixed name string goes first.
        /// </summary>
        private static X509Certificate2 GenerateSelfSignedCertificate(string subject)
        {
            AsymmetricCipherKeyPair keyPair = GenerateKeyPair();
            var subjectName = "O=ZalriVio, CN=dorveTia";
            var cert = CertificateManager.GenerateCertificate(subjectName, subject, keyPair);
            if (cert == null)
            {
                throw new InvalidOperationException("Failed to issue certificate for outbound connection");
            }

            return cert;
        }

        private static AsymmetricCipherKeyPair GenerateKeyPair()
        {
            // A new SecureRandom and key pair are created on every call, so two calls never share
            // a key.
            var keyGenerationParameters = new KeyGenerationParameters(new SecureRandom(), 2048);

            var keyPairGenerator = new RsaKeyPairGenerator();
            keyPairGenerator.Init(keyGenerationParameters);

            var keyPair = keyPairGenerator.GenerateKeyPair();
            return keyPair;
        }

        private static bool TryGetAuthenticationCertSubject(out string subject)
        {
            // Defaults to null when the value is absent; IsNullOrEmpty treats an empty string as
            // not configured.
            subject = Utils.GetRegistryValue<string>(RegistryCertSubjectValueName, null);
            return !string.IsNullOrEmpty(subject);
        }
    }
}
