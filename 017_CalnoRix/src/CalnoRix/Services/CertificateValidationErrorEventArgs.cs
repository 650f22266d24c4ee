using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace CalnoRix.Services
{
    /// <summary>
    /// A server certificate that failed validation; a handler that trusts it sets Approve.
    /// </summary>
    public class CertificateValidationErrorEventArgs : EventArgs
    {
        public CertificateValidationErrorEventArgs(X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            Certificate = certificate;
            Chain = chain;
            SslPolicyErrors = sslPolicyErrors;
        }

        public X509Certificate Certificate { get; private set; }

        public X509Chain Chain { get; private set; }

        public SslPolicyErrors SslPolicyErrors { get; private set; }

        public bool Approve { get; set; }
    }
}
