using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Communication.DataContracts
{
    /// <summary>
    /// The agent's half of the key exchange: the session it opened and the session key blob, or
    /// why it refused.
    /// </summary>
    [DataContract]
    public class ExchangeKeyResponse
    {
        [DataMember]
        public string SessionId { get; set; }

        [DataMember]
        public string Blob { get; set; }

        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
