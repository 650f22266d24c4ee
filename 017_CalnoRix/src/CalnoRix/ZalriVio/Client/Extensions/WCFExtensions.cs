using System.Net.Security;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.Extensions
{

    public static class WCFExtensions
    {
        public static NetTcpBinding RequireTLS(this NetTcpBinding b)
        {
            // use the Transport Layer Security (TLS) for all communication;
            // no client authentication is required
            b.Security.Mode = SecurityMode.Transport;
            // Server is authenticated by certificate only; clients present no credentials.
            b.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
            b.Security.Transport.ProtectionLevel = ProtectionLevel.EncryptAndSign;

            return b;
        }
    }
}
