using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZalriVio.AgentState.Contracts
{
    /// <summary>
    /// The state of one agent connection since a moment, with the information sources it carries.
    /// </summary>
    [ProtoContract]
    public class AgentStateDataContract
    {
        [ProtoMember(1)]
        public AgentConnectionInfoDataContract AgentConnectionInfo { get; set; }

        [ProtoMember(2)]
        public ConnectionState State { get; set; }

        [ProtoMember(3)]
        public DateTime StateUpdateTimestamp { get; set; }

        [ProtoMember(4)]
        public IList<InformationSourceInfoDataContract> InformationSources { get; set; }
    }
}
