using System.Collections.Generic;
using ProtoBuf;

namespace ZalriVio.AgentState.Contracts
{
    /// <summary>
    /// The agent errors a monitor reports.
    /// </summary>
    [ProtoContract]
    public class ReportAgentErrorsRequest
    {
        [ProtoMember(1)]
        public MonitorInfoDataContract MonitorInfo { get; set; }

        [ProtoMember(2)]
        public List<AgentErrorsDataContract> AgentErrors { get; set; }
    }
}
