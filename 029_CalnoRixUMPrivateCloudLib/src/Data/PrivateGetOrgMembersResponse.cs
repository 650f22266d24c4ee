/*
 * Response contract that adds the organization owner as a UserMonitorInfo and the members as an
 * OrgUsersCollection to PrivateBaseResponse's members. No constructor creates either one, so both
 * stay null until assigned.
 */
using System.Runtime.Serialization;
using UserManagement.DataContracts.ServiceUser;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateGetOrgMembersResponse : PrivateBaseResponse
    {
        private UserMonitorInfo _OrganizationOwner;
        private OrgUsersCollection _OrgUsers;

        [DataMember]
        public UserMonitorInfo OrganizationOwner
        {
            get { return _OrganizationOwner; }
            set { _OrganizationOwner = value; }
        }

        [DataMember]
        public OrgUsersCollection OrgUsers
        {
            get { return _OrgUsers; }
            set { _OrgUsers = value; }
        }
    }
}
