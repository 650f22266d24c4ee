using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Communication.DataContracts
{
    /// <summary>
    /// The monitor's half of the key exchange: its public key and key size, and the user the
    /// monitor works for.
    /// </summary>
    [DataContract]
    public class ExchangeKeyRequest
    {
        [DataMember]
        public paUserInfo UserInfo { get; set; }

        [DataMember]
        public string PublicKey { get; set; }

        [DataMember]
        public int KeySize { get; set; }
    }
}
