/*
 * Data contract request that adds an application version string to the base request fields.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts.ServiceUser {

    [DataContract]
    public class GetOrgMembersRequest : BaseRequest {

        [DataMember]
        public string AppVersion { get; set; }
    }
}
