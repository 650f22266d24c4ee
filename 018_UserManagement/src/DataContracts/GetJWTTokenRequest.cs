/*
 * Request for a JWT, carrying organization and user ids, environment hash info, app and API
 * versions, user identity fields, a monitor id, a monitor-login flag and a lifetime. TtlInSeconds
 * is 0 unless the caller sets it, and a value of 3600 means one hour.
 */
using System.Runtime.Serialization;
using cuAttributes;


namespace UserManagement.DataContracts
{
    [DataContract]
    public class GetJWTTokenRequest : BaseRequest
    {
        public GetJWTTokenRequest() : base() { }


        [DataMember]
        public string OrgID { get; set; }


        [DataMember]
        public string UserID { get; set; }

        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }

        /// <summary>
        /// AppVersion and APIVersion are each marked MaxStringLength(20), and EMail is additionally
        /// marked Email and LDAPQueryText.
        /// </summary>
        [DataMember]
        [MaxStringLength(20)]
        public string AppVersion { get; set; }

        [DataMember]
        [MaxStringLength(20)]
        public string APIVersion { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember, Email, LDAPQueryText]
        public string EMail { get; set; }

        [DataMember]
        public string MonitorId { get; set; }

        [DataMember]
        public string UPN { get; set; }

        /// <summary>
        /// This flag defaults to false unless the caller sets it to true.
        /// </summary>
        [DataMember]
        public bool GenerateTokenForMonitorLogin { get; set; }

        //Expiration of token expressed as Time To Live in seconds
        [DataMember]
        public int TtlInSeconds { get; set; }
    }

}
