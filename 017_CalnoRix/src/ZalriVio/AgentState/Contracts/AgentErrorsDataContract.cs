using System.Collections.Generic;
using ProtoBuf;

namespace ZalriVio.AgentState.Contracts
{
    /// <summary>
    /// The errors of one agent connection.
    /// </summary>
    [ProtoContract]
    public class AgentErrorsDataContract
    {
        [ProtoMember(1)]
        public AgentConnectionInfoDataContract AgentConnectionInfo { get; set; }

        [ProtoMember(2)]
        public List<AgentErrorDataContract> Errors { get; set; }
    }
}
