/*
 * Data contract holding credential fields; since no DataMember sets a Name, the lower-case
 * property names become the serialized member names.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common
{
    [DataContract]
    public class CredentialsInfo
    {
        [DataMember]
        public bool saved { get; set; }

        [DataMember]
        public string cypher { get; set; }

        [DataMember]
        public string user { get; set; }

        [DataMember]
        public string domain { get; set; }

        [DataMember]
        public string keyId { get; set; }
    }
}
