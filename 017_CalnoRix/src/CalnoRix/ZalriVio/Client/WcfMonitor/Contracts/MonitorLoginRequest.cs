/*
 * Login request contract adding a user id, an organization id and a TestAvailability flag to
 * MonitorBaseRequest.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class MonitorLoginRequest : MonitorBaseRequest
    {
        [DataMember]
        public Guid UserId { get; set; }
        [DataMember]
        public bool TestAvailability { get; set; }
        [DataMember]
        public string OrgId { get; set; }
    }
}
