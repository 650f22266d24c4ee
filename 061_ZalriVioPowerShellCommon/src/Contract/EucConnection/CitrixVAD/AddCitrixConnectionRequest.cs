/*
 * Asks to add a Citrix connection by broker address and port. Its collector and failover
 * collections are List<string>, where the generic EUC request uses arrays, and it uses protobuf
 * tags 1 to 6.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection.CitrixVAD
{
    [DataContract][ProtoContract]
    public class AddCitrixConnectionRequest
    {
        [DataMember][ProtoMember(1)]
        public string BrokerAddress { get; set; }

        /// <summary>
        /// BrokerPort is a non-nullable int, so an unset port is sent as 0.
        /// </summary>
        [DataMember][ProtoMember(2)]
        public int BrokerPort { get; set; }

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
