/*
 * Reply to disabling notifications; it adds no members to BaseResponse.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class DisableNotificationsResponse : BaseResponse
    {
        public DisableNotificationsResponse() : base() { }
    }

}
