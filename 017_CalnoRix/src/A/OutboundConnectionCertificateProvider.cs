/*
 * Supplies the Grpc KeyCertificatePair for outbound connections. If the registry names a
 * certificate subject, exactly one matching certificate must exist in the local machine's
 * TrustedPublisher store. Otherwise a self-signed certificate is issued for the caller's subject,
 * using a fresh 2048-bit RSA key pair. Either way, the exported certificate becomes the
 * certificate-chain argument, and a value that EJV.J derives from the same certificate becomes the
 * private-key argument.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Grpc.Core;
using log4net;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Security;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Communication.Outbound.Extensions;
using CalnoRix.ZalriVio.Security.Certificate;

namespace A;

internal class OutboundConnectionCertificateProvider : XRB
{
    private const string CertificateSubjectValueName = "OutboundServerCertificateSubject";

    private static readonly ILog Log = LogManager.GetLogger("OutboundConnectionCertificateProvider");

    /// <summary>
    /// The subject argument matters only on the self-signed path; a configured registry subject
    /// takes precedence over it.
    /// </summary>
    public KeyCertificatePair W(string subject)
    {
        X509Certificate2 x509Certificate;
        string result;
        if (TryGetConfiguredSubject(out result))
        {
            Log.Info("Will use certificate from store for outbound connections: '" + result + "'");
            x509Certificate = FindCertificateInStore(result);
        }
        else
        {
            Log.Info("Will use self-signed certificate for outbound connections");
            x509Certificate = CreateSelfSignedCertificate(subject);
        }
        return new KeyCertificatePair(x509Certificate.ExportCertificate(), EJV.J(x509Certificate));
    }

    private static X509Certificate2 FindCertificateInStore(string subject)
    {
        // Matching is by subject name. No match and several matches both throw, so an ambiguous
        // configuration fails instead of silently picking one certificate.
        List<X509Certificate2> list = CertificateManager.ReadCertificateFromStore(subject, X509FindType.FindBySubjectName, StoreName.TrustedPublisher, StoreLocation.LocalMachine);
        if (list == null || !list.Any())
        {
            throw new System.InvalidOperationException("There is no certificate matching subject '" + subject + "'");
        }
        if (list.Count > 1)
        {
            throw new System.InvalidOperationException($"There are multiple ({list.Count}) certificates matching subject '{subject}'");
        }
        return list.Single();
    }

    private static X509Certificate2 CreateSelfSignedCertificate(string subject)
    {
        AsymmetricCipherKeyPair keyPair = GenerateKeyPair();
        X509Certificate2 x509Certificate = CertificateManager.GenerateCertificate("O=ZalriVio, CN=dorveTia", subject, keyPair);
        // A null result is turned into an exception, so W never returns without a certificate.
        if (x509Certificate == null)
        {
            throw new System.InvalidOperationException("Failed to issue certificate for outbound connection");
        }
        return x509Certificate;
    }

    private static AsymmetricCipherKeyPair GenerateKeyPair()
    {
        // A new SecureRandom and key pair are created on every call, so each self-signed
        // certificate gets its own key.
        KeyGenerationParameters param = new KeyGenerationParameters(new SecureRandom(), 2048);
        RsaKeyPairGenerator rsaKeyPairGenerator = new RsaKeyPairGenerator();
        rsaKeyPairGenerator.Init(param);
        return rsaKeyPairGenerator.GenerateKeyPair();
    }

    private static bool TryGetConfiguredSubject(out string subject)
    {
        // A null or empty value counts as not configured and selects the self-signed path.
        subject = Utils.GetRegistryValue(CertificateSubjectValueName, null);
        return !string.IsNullOrEmpty(subject);
    }
}
