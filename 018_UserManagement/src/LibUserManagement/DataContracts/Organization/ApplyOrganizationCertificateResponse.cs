using System.Runtime.Serialization;
using UserManagement.DataContracts;

namespace LibUserManagement.DataContracts.Organization
{
    [DataContract]
    public class ApplyOrganizationCertificateResponse : BaseResponse
    {
        [DataMember]
        public bool Success { get; set; }
    }
}
