using System;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Grpc.Core;
using CalnoRix.ZalriVio.Security.Certificate;
using Xunit;

namespace CalnoRix.Tests.Communication
{
    // With no certificate subject set, the outbound connection issues its own certificate for a
    // new key pair: the PEM pair it hands to gRPC names the agent and carries the private key.
    public class OutboundCertificateTests
    {
        [Fact]
        public void TheSelfIssuedCertificateNamesTheAgentAndCarriesItsKey()
        {
            var type = typeof(CertificateManager).Assembly.GetType("FolderTreeSync.OutboundCertificateProvider", true);
            var pair = (KeyCertificatePair)type.GetMethod("LoadCertificatePair").Invoke(Activator.CreateInstance(type, true), new object[] { "agent-7" });

            var cert = new X509Certificate2(Convert.FromBase64String(pair.CertificateChain.Replace("-----BEGIN CERTIFICATE-----", "").Replace("-----END CERTIFICATE-----", "")));
            Assert.Equal("CN=agent-7", cert.Subject);
            Assert.Contains("CN=dorveTia", cert.Issuer);
            Assert.StartsWith("-----BEGIN RSA PRIVATE KEY-----", pair.PrivateKey);
        }
    }
}
