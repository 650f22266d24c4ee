/*
 * Protobuf request naming, by GUID string, the data source to report on.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorStatus
{
    using ProtoBuf;

    [ProtoContract]
    public class GetDataSourceStatusRequest
    {
        [ProtoMember(1)]
        public string DataSourceGuid { get; set; }
    }
}
