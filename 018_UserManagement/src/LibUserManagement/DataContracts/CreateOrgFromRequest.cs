using System.Collections.Generic;
using System.Runtime.Serialization;
using CalnoRix.Core.CalnoRix.Security.Sessions.Data;
using UserManagement.DataContracts;

namespace LibUserManagement.DataContracts
{
    /// <summary>
    /// Creates a new organization from an existing one: the source proves itself with claims
    /// signed by its certificate, the new organization brings its environment and certificate.
    /// </summary>
    [DataContract]
    public class CreateOrgFromRequest
    {
        [DataMember]
        public string AppVersion { get; set; }
        [DataMember]
        public string SourceOrgId { get; set; }
        [DataMember]
        public string SourceOrgCertificateThumbprint { get; set; }
        [DataMember]
        public List<AuthenticationClaim> SourceOrgClaims { get; set; }
        [DataMember]
        public EnvironmentHashInfo NewOrgEnvironment { get; set; }
        [DataMember]
        public string NewOrgName { get; set; }
        [DataMember]
        public string NewOrgCertificatePublicKey { get; set; }
        [DataMember]
        public string NewOrgCertificateThumbprint { get; set; }
        [DataMember]
        public List<AuthenticationClaim> NewOrgCertificateClaims { get; set; }
    }
}
