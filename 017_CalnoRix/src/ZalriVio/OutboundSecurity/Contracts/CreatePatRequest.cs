using ProtoBuf;

namespace ZalriVio.OutboundSecurity.Contracts
{
    /// <summary>
    /// Asks for a personal access token for one agent computer, proven by the organization's
    /// registration key.
    /// </summary>
    [ProtoContract]
    public class CreatePatRequest
    {
        [ProtoMember(1)]
        public string RegistrationKey { get; set; }

        [ProtoMember(2)]
        public string ComputerName { get; set; }
    }
}
