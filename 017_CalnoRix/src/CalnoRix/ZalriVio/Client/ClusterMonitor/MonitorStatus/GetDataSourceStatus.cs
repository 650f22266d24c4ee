/*
 * Protobuf contracts for the reply to a single data source status query, carrying name, state,
 * error text and last state change time.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorStatus
{
    using System;
    using ProtoBuf;

    [ProtoContract]
    public class DataSourceStatusInfoResponse
    {
        public DataSourceStatusInfoResponse()
        {
            // Status starts non-null, so a reply whose record matches no known type still carries
            // an empty status.
            Status = new DataSourceStatusInfo();
        }

        [ProtoMember(1)]
        public DataSourceStatusInfo Status { get; set; }
    }
    
    [ProtoContract]
    public class DataSourceStatusInfo
    {
        [ProtoMember(1)]
        public string State { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public string Error { get; set; }

        [ProtoMember(4)]
        public string Since { get; set; }

        [ProtoMember(5)]
        public DateTime DateTimeSince { get; set; }
    }
}
