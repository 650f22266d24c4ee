/*
 * Response contract that adds one serialized OrganizationInfoCollection to the fields inherited
 * from BaseResponse.
 */
using System.Runtime.Serialization;
using UserManagement.DataContracts;

namespace LibUserManagement.DataContracts.ServiceUser
{
    [DataContract]
    public class NewMspUserLoginResponse : BaseResponse
    {
        public NewMspUserLoginResponse() { }

        [DataMember]
        public OrganizationInfoCollection OrganizationInfoCollection { get; set; }

    }
}
