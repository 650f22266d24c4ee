/*
 * Data contract response that returns one owner record, a collection of member records, and two
 * permission objects alongside the base response fields. All four properties are data members, so
 * each one is serialized.
 */
using System.Runtime.Serialization;
using UserManagement.DataContracts.Organization;

namespace UserManagement.DataContracts.ServiceUser {

    [DataContract]
    public class GetOrgMembersResponse : BaseResponse {

        [DataMember]
        public UserMonitorInfo OrganizationOwner { get; set; }

        [DataMember]
        public OrgUsersCollection OrgUsers { get; set; }

        [DataMember]
        public HistoricalReportingPermissions HRPermissions { get; set; }

        [DataMember]
        public MultiOrgPermissions OrganizationPermissions { get; set; }
    }
}
