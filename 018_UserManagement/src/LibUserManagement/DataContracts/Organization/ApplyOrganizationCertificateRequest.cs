using System.Runtime.Serialization;

namespace LibUserManagement.DataContracts.Organization
{
    /// <summary>
    /// Registers the public key of the organization's certificate with the service, for the
    /// signed-in user of the organization on this NT account.
    /// </summary>
    [DataContract]
    public class ApplyOrganizationCertificateRequest
    {
        [DataMember]
        public string UserId { get; set; }
        [DataMember]
        public string OrganizationId { get; set; }
        [DataMember]
        public string NtAccountHash { get; set; }
        /// <summary>
        /// The RSA public key as a base64 CSP blob.
        /// </summary>
        [DataMember]
        public string PublicKey { get; set; }
        [DataMember]
        public string Thumbprint { get; set; }
        [DataMember]
        public int KeySize { get; set; }
    }
}
