using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZalriVio.AgentState.Contracts
{
    /// <summary>
    /// One error of an agent, when it happened and its details.
    /// </summary>
    [ProtoContract]
    public class AgentErrorDataContract
    {
        [ProtoMember(1)]
        public string ErrorMessage { get; set; }

        [ProtoMember(2)]
        public List<ErrorDetailsEntryDataContract> Details { get; set; }

        [ProtoMember(3)]
        public DateTime ErrorDateTime { get; set; }
    }
}
