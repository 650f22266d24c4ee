/*
 * Returns one OrganizationInfo as a data contract, in addition to what BaseResponse carries,
 * through a plain pass-through property over its field.
 */
using System.Runtime.Serialization;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class NewOrganizationResponse 
        : BaseResponse
    {
        private OrganizationInfo m_organizationInfo;

        [DataMember]
        public OrganizationInfo Organization
        {
            get { return m_organizationInfo; }
            set { m_organizationInfo = value; }
        }

    }
}
