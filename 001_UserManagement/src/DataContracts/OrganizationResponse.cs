/*
 * Reply that lists organizations, with a flag telling the caller whether a new organization must
 * be created.
 */
using System.ServiceModel;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class OrganizationResponse : BaseResponse
    {
        [DataMember]
        public bool IsNewOrgRequired { get; set; }
        
        [DataMember]
        public OrganizationInfoCollection Organizations { get; set; }
        
    }
}
