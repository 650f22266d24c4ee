using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Represents the response for the request made to get all user devices of target user
    /// </summary>
    [DataContract]
    public class GetUserDevicesResponse : BaseResponse
    {
        /// <summary>
        ///     Readonly field : List of the user devices of the target user
        /// </summary>

        [DataMember]
        public List<UserDeviceInfo> UserDevices { get; set; }
    }
}
