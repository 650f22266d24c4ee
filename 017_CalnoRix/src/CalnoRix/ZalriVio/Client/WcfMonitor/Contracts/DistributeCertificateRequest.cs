/*
 * Defines a monitor request for distributing an authentication certificate, serialized as a data
 * contract whose members are the certificate, the domain DNS name and the server FQDN. The
 * constructor sets only the certificate; the other two stay null until they are assigned.
 */
using CalnoRix.Core.CalnoRix.Interfaces;
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class DistributeCertificateRequest : MonitorBaseRequest
    {
        private X509Certificate2 _authenticationCertificate;
        private string _domainDnsName;
        private string _serverFqdn;

        /// <summary>
        /// Stores whatever certificate is passed, including null, without checking it.
        /// </summary>
        public DistributeCertificateRequest(X509Certificate2 certificate)
        {
            this.AuthenticationCertificate = certificate;
        }

        [DataMember]
        public X509Certificate2 AuthenticationCertificate
        {
            get
            {
                return this._authenticationCertificate;
            }
            set
            {
                this._authenticationCertificate = value;
            }
        }

        [DataMember]
        public String DomainDnsName
        {
            get
            {
                return this._domainDnsName;
            }
            set
            {
                this._domainDnsName = value;
            }
        }

        [DataMember]
        public string ServerFQDN { get => _serverFqdn; set => _serverFqdn = value; }
    }
}
