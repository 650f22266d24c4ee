/*
 * Data contract for a request that sets the trust between a current and a selected environment,
 * each identified by its hash info, along with the trust type and a passphrase.
 */
using System.Runtime.Serialization;

namespace UserManagement
{
    [DataContract]
    public class UpdateTrustRequest
    {
        public UpdateTrustRequest(){}

        [DataMember]
        public UserManagement.DataContracts.EnvironmentHashInfo oCurrentEnvironmentHashInfo { get; set; }

        [DataMember]
        public UserManagement.DataContracts.EnvironmentHashInfo oSelectedEnvironmentHashInfo { get; set; }

        [DataMember]
        public UserManagement.DataContracts.EnvironmentTrustType TrustType { get; set; }

        [DataMember]
        public string Passphrase { get; set; }
    }
}
