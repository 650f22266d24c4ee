using ProtoBuf;

namespace ZalriVio.AgentState.Contracts
{
    /// <summary>
    /// One named detail of an agent error.
    /// </summary>
    [ProtoContract]
    public class ErrorDetailsEntryDataContract
    {
        [ProtoMember(1)]
        public string PropertyName { get; set; }

        [ProtoMember(2)]
        public string PropertyValue { get; set; }
    }
}
