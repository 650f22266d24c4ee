using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    ///		Represents the request to create an activation code and add that to the registered 
    ///		mobile device lists.
    /// </summary>

    [DataContract]
    public class AddMobileDeviceRequest: BaseRequest
    {
        /// <summary>
        ///		Gets or sets the friendly name of the mobile device to use.
        /// </summary>

        [DataMember]
        public string FriendlyName { get; set; }

        /// <summary>
        ///		Time limited activation code to uniquely identify a unique request.
        /// </summary>

        [DataMember]
        public string ActivationCode { get; set; }

        /// <summary>
        ///		Gets or sets the time activation code generated for this request expires in UTC.
        /// </summary>		
		
        [DataMember]
        public DateTime ActivationCodeExpiration { get; set; }
    }
}
