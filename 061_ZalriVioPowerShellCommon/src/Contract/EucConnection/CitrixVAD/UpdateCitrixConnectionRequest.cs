/*
 * Updates the Citrix connection identified by Id. Unlike the add request, it has no broker
 * address, and BrokerPort is nullable.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection.CitrixVAD
{
    [DataContract][ProtoContract]
    public class UpdateCitrixConnectionRequest
    {
        [DataMember][ProtoMember(1)]
        public string Id { get; set; }

        /// <summary>
        /// A null port is left out of the protobuf payload, which is distinct from sending 0.
        /// </summary>
        [DataMember][ProtoMember(2)]
        public int? BrokerPort { get; set; }

        [DataMember][ProtoMember(3)]
        public string SiteName { get; set; }

        [DataMember][ProtoMember(4)]
        public string Credentials { get; set; }

        [DataMember][ProtoMember(5)]
        public List<string> DataCollectorNames { get; set; }

        [DataMember][ProtoMember(6)]
        public List<string> FailoverList { get; set; }
    }
}
