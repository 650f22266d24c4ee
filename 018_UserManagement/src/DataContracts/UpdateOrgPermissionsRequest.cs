/*
 * Data contract request that carries a multi-organization permissions object to apply, added to
 * the base request.
 */
using System.Runtime.Serialization;
using UserManagement.DataContracts.Organization;

namespace UserManagement.DataContracts {

    [DataContract]
    public class UpdateOrgPermissionsRequest : BaseRequest {
        [DataMember]
        public MultiOrgPermissions OrganizationPermissions { get; set; }
    }
}
