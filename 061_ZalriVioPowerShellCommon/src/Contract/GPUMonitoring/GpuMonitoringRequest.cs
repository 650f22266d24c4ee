/*
 * Turns GPU monitoring on or off at hypervisor level. Hypervisor, Enable and Token have the same
 * tags 1 to 3 as in GpuMonitoringHostRequest.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.GPUMonitoring
{
    [DataContract][ProtoContract]
    public class GpuMonitoringRequest
    {
        [DataMember][ProtoMember(1)]
        public string Hypervisor { get; set; }

        [DataMember][ProtoMember(2)]
        public bool Enable { get; set; }

        [DataMember][ProtoMember(3)]
        public string Token { get; set; }
    }
}
