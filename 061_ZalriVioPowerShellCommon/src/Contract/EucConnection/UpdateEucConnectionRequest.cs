/*
 * Updates the EUC connection identified by Id. It has no connection name or server name, and the
 * remaining fields keep their relative order from AddEucConnectionRequest under tags 2 to 5.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection
{
    [DataContract][ProtoContract]
    public class UpdateEucConnectionRequest
    {
        [DataMember][ProtoMember(1)]
        public string Id { get; set; }

        [DataMember][ProtoMember(2)]
        public string Credentials { get; set; }

        [DataMember][ProtoMember(3)]
        public string SiteName { get; set; }

        [DataMember][ProtoMember(4)]
        public string[] DataCollectorNames { get; set; }

        [DataMember][ProtoMember(5)]
        public string[] FailoverList { get; set; }
    }
}
