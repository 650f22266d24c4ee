using System;
using ProtoBuf;

namespace ZalriVio.AgentState.Contracts
{
    /// <summary>
    /// One information source an agent connection carries.
    /// </summary>
    [ProtoContract]
    public class InformationSourceInfoDataContract
    {
        [ProtoMember(1)]
        public Guid SourceId { get; set; }

        [ProtoMember(2)]
        public string Type { get; set; }

        [ProtoMember(3)]
        public string Name { get; set; }

        [ProtoMember(4)]
        public DateTime CreationTimestamp { get; set; }
    }
}
