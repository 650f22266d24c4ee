using ProtoBuf;

namespace ZalriVio.OutboundSecurity.Contracts
{
    /// <summary>
    /// The public key that validates personal access tokens, as RSA XML key data.
    /// </summary>
    [ProtoContract]
    public class GetPatValidationKeyResponse
    {
        [ProtoMember(1)]
        public string ValidationKey { get; set; }
    }
}
