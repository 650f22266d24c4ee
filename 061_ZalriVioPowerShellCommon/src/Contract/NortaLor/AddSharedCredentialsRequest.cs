/*
 * Wraps one SharedCredentials object under tag 1, whose password travels as a ProtectedString
 * cypher.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.NortaLor
{
    [DataContract][ProtoContract]
    public class AddSharedCredentialsRequest
    {
        [DataMember][ProtoMember(1)]
        public Data.SharedCredentials Credentials { get; set; }
    }
}
