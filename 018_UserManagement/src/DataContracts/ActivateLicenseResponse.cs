/*
 * Reply to a license activation, returning the license details, its session and GP server limits,
 * the quantity, the expiry and an informational message.
 */
using System;
using System.Runtime.Serialization;
using License.WS.Shared.DataContracts;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class ActivateLicenseResponse : BaseResponse
    {
        public ActivateLicenseResponse() : base() { }
        [DataMember]
        public LicenseInfo LicenseInfo { get; set; }
        [DataMember]
        public int LicenseSessionsLimit { get; set; }
        [DataMember]
        public int LicenseGPServersLimit { get; set; }
        [DataMember]
        public int Quantity { get; set; }
        /// <summary>
        /// An unset expiry stays at DateTime.MinValue, just as unset limits and quantity stay 0.
        /// </summary>
        [DataMember]
        public DateTime LicenseExpiration { get; set; }
        [DataMember]
        public string InfoMessage { get; set; }

    }
}
