using System;
using System.Runtime.Serialization;

namespace CalnoRix.Security.Sessions
{
    /// <summary>
    /// What a security token is made of: its id, the authority that issued it, the key of the
    /// message signatures (HashKey) and the key and vector that encrypt message bodies.
    /// </summary>
    [DataContract]
    public class SecurityTokenDescriptor
    {
        [DataMember]
        public Guid TokenId { get; set; }

        [DataMember]
        public string Autority { get; set; }

        [DataMember]
        public byte[] HashKey { get; set; }

        [DataMember]
        public byte[] EncryptionKey { get; set; }

        [DataMember]
        public byte[] EncryptionVector { get; set; }
    }
}
