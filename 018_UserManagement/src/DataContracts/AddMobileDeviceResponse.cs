using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    ///		Represents the response of creating an activation code and adding the same to the 
    ///		aproved client private mobile devices list.
    /// </summary>

    [DataContract]
    public class AddMobileDeviceResponse: BaseResponse
    {
        /// <summary>
        ///		Client private mobile device activation code.
        /// </summary>
       
        [DataMember]
        public UserDeviceInfo DeviceInfo { get; set; }
    }
}
