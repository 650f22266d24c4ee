/*
 * Defines an empty request contract and a response that bundles computer status, login info and
 * license info with a busy flag and a debug string, so one reply carries all three.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class MonitorFusedStatusRequest
    {

    }

    [DataContract]
    public class MonitorFusedStatusResponse : MonitorBaseResponse
    {
        [DataMember]
        public ComputerStatusResponse ComputerStatusResponse { get; set; }
        [DataMember]
        public LoginInfoResponse LoginInfoResponse { get; set; }
        [DataMember]
        public LicenseInfoResponse LicenseInfoResponse { get; set; }
        [DataMember]
        public bool Busy { get; set; }
        [DataMember]
        public string DebugString { get; set; }
    }
}
