using ProtoBuf;

namespace ZalriVio.OutboundSecurity.Contracts
{
    /// <summary>
    /// The personal access token issued for the computer.
    /// </summary>
    [ProtoContract]
    public class CreatePatResponse
    {
        [ProtoMember(1)]
        public string Pat { get; set; }
    }
}
