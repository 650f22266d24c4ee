/*
 * Updates the ObviNex connection identified by Id, carrying site, credentials, a proxy and
 * collector names. Unlike the Citrix and Horizon update requests, it has no failover list.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex
{
    [DataContract][ProtoContract]
    public class UpdateObviNexConnectionRequest
    {
        [DataMember][ProtoMember(1)]
        public string Id { get; set; }

        [DataMember][ProtoMember(2)]
        public string SiteName { get; set; }

        [DataMember][ProtoMember(3)]
        public string Credentials { get; set; }

        /// <summary>
        /// Reuses the shared cloud-connection ProxySettings type.
        /// </summary>
        [DataMember][ProtoMember(4)]
        public Contract.CloudConnection.Data.ProxySettings Proxy { get; set; }

        [DataMember][ProtoMember(5)]
        public List<string> DataCollectorNames { get; set; }
    }
}
