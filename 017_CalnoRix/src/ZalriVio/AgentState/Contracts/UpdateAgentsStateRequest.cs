using System.Collections.Generic;
using ProtoBuf;

namespace ZalriVio.AgentState.Contracts
{
    /// <summary>
    /// The agent states a monitor reports: all of them (Full) or those changed since its last report (Delta).
    /// </summary>
    [ProtoContract]
    public class UpdateAgentsStateRequest
    {
        [ProtoMember(1)]
        public MonitorInfoDataContract MonitorInfo { get; set; }

        [ProtoMember(2)]
        public List<AgentStateDataContract> AgentStates { get; set; }

        [ProtoMember(3)]
        public UpdateType UpdateType { get; set; }
    }
}
