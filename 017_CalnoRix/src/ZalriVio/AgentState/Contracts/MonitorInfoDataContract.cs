using ProtoBuf;

namespace ZalriVio.AgentState.Contracts
{
    /// <summary>
    /// The monitor that sends a report: its cluster node id and its name.
    /// </summary>
    [ProtoContract]
    public class MonitorInfoDataContract
    {
        [ProtoMember(1)]
        public string MonitorId { get; set; }

        [ProtoMember(2)]
        public string MonitorName { get; set; }
    }
}
