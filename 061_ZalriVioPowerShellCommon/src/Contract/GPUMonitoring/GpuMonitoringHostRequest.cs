/*
 * Turns GPU monitoring on or off for one host under a hypervisor. It adds host, IP, port and SSH
 * credentials to the fields of GpuMonitoringRequest.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.GPUMonitoring
{
    [DataContract][ProtoContract]
    public class GpuMonitoringHostRequest
    {
        [DataMember][ProtoMember(1)]
        public string Hypervisor { get; set; }

        [DataMember][ProtoMember(2)]
        public bool Enable { get; set; }
        
        [DataMember][ProtoMember(3)]
        public string Host { get; set; }

        [DataMember][ProtoMember(4)]
        public string IP { get; set; }

        /// <summary>
        /// Port is a plain int, so an unset value is sent as 0.
        /// </summary>
        [DataMember][ProtoMember(5)]
        public int Port { get; set; }

        [DataMember][ProtoMember(6)]
        public string SSHCredentials { get; set; }

        [DataMember][ProtoMember(7)]
        public string Token { get; set; }
    }
}
