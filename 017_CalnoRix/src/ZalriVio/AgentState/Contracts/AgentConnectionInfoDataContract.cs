using ProtoBuf;

namespace ZalriVio.AgentState.Contracts
{
    /// <summary>
    /// Which agent a state or error is about: its computer and the direction of its connection.
    /// </summary>
    [ProtoContract]
    public class AgentConnectionInfoDataContract
    {
        [ProtoMember(1)]
        public string ComputerName { get; set; }

        [ProtoMember(2)]
        public AgentConnectionType ConnectionType { get; set; }
    }
}
