/*
 * Holds a stored credential record, as sent by AddSharedCredentialsRequest. Only Password is
 * protected, as a ProtectedString; UserName, Domain and the other fields travel as plain strings
 * and flags under tags 1 to 10.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.NortaLor.Data
{
    [DataContract][ProtoContract]
    public class SharedCredentials
    {
        [DataMember][ProtoMember(1)]
        public string UserName { get; set; }

        [DataMember][ProtoMember(2)]
        public ProtectedString Password { get; set; }
        
        [DataMember][ProtoMember(3)]
        public string Domain { get; set; }

        [DataMember][ProtoMember(4)]
        public string SiteName { get; set; }

        [DataMember][ProtoMember(5)]
        public string SiteId { get; set; }

        [DataMember][ProtoMember(6)]
        public string FriendlyName { get; set; }

        [DataMember][ProtoMember(7)]
        public bool IsCloud { get; set; }

        [DataMember][ProtoMember(8)]
        public string Key { get; set; }

        [DataMember][ProtoMember(9)]
        public bool IsSharedWithUser { get; set; }

        /// <summary>
        /// CloudCredentialType is an enum, so protobuf writes its numeric value, not its name.
        /// </summary>
        [DataMember][ProtoMember(10)]
        public CloudCredentialType CloudCredentialType { get; set; }
    }
}
