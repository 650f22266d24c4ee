/*
 * Returns a list of organizations plus an IsNewOrgRequired flag on top of BaseResponse. Both are
 * plain pass-through properties, so the flag stays false and the list null until they are set.
 */
using System.Runtime.Serialization;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class OrganizationResponse 
        : BaseResponse
    {
        private bool m_bIsNewOrgRequired;
        [DataMember]
        public bool IsNewOrgRequired
        {
            get { return m_bIsNewOrgRequired; }
            set { m_bIsNewOrgRequired = value; }
        }

        private OrganizationInfoCollection m_organizations;
        [DataMember]
        public OrganizationInfoCollection Organizations
        {
            get { return m_organizations; }
            set { m_organizations = value; }
        }

    }
}
