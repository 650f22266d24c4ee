/*
 * Asks to add an EUC connection by name and server. It takes a single Credentials string, where
 * the cloud variant takes an array, and carries protobuf tags 1 to 6.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection
{
    [DataContract][ProtoContract]
    public class AddEucConnectionRequest
    {
        [DataMember][ProtoMember(1)]
        public string ConnectionName { get; set; }

        [DataMember][ProtoMember(2)]
        public string ServerName { get; set; }

        [DataMember][ProtoMember(3)]
        public string Credentials { get; set; }

        [DataMember][ProtoMember(4)]
        public string SiteName { get; set; }

        [DataMember][ProtoMember(5)]
        public string[] DataCollectorNames { get; set; }

        [DataMember][ProtoMember(6)]
        public string[] FailoverList { get; set; }
    }
}
