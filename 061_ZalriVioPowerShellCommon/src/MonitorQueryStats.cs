/*
 * Holds timing figures for one query, all doubles, serializable by both the data contract
 * serializer and protobuf-net.
 */
using System.Runtime.Serialization;

using ProtoBuf;
using ZalriVio.Common;

namespace ZalriVio.PowerShell.Common
{
    [DataContract] [ProtoContract]
    public class MonitorQueryStats
    {
        [DataMember] [ProtoMember(1)]
        public double DriverTime { get; set; }

        [DataMember] [ProtoMember(2)]
        public double Channels { get; set; }

        [DataMember] [ProtoMember(3)]
        public double SearchIni { get; set; }

        [DataMember] [ProtoMember(4)]
        public double SearchIniNodeAvg { get; set; }

        [DataMember] [ProtoMember(5)]
        public double SearchIniNodeMax { get; set; }

        [DataMember] [ProtoMember(6)]
        public double Seek { get; set; }

        [DataMember] [ProtoMember(7)]
        public double Collect { get; set; }

        public override string ToString()
        {
			// The anonymous type's ToString lists each value as name = value, for example {
			// DriverTime = 1.5, Channels = 2, ... }. A new stat must also be added here to show up
			// in the text.
			return new { DriverTime, Channels, SearchIni, SearchIniNodeAvg, SearchIniNodeMax, Seek, Collect }.ToString();
        }
    }
}
