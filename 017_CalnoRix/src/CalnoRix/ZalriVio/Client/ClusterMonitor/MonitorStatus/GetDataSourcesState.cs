/*
 * Protobuf contracts for the all-sources summary: an empty request and a reply counting total and
 * connected data sources.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorStatus
{
    using ProtoBuf;

    [ProtoContract]
    public class GetDataSourcesStateRequest
    {
    }

    [ProtoContract]
    public class DataSourcesStateInfoResponse
    {
        [ProtoMember(1)]
        public int Total { get; set; }

        [ProtoMember(2)]
        public int Connected { get; set; }
    }
}
