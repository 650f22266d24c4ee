/*
 * Asks to add a cloud connection and can be serialized both as a data contract and with
 * protobuf-net. Protobuf tags 1 to 9 define the binary form, so a new field needs a fresh number
 * and existing fields keep theirs.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection
{
    [DataContract][ProtoContract]
    public class AddCloudConnectionRequest
    {
        [DataMember][ProtoMember(1)]
        public Contract.CloudConnection.Data.CloudConnectionType ConnectionType { get; set; }

        [DataMember][ProtoMember(2)]
        public string TenantId { get; set; }

        [DataMember][ProtoMember(3)]
        public string[] Subscriptions { get; set; }

        [DataMember][ProtoMember(4)]
        public string SiteName { get; set; }

        [DataMember][ProtoMember(5)]
        public string[] Credentials { get; set; }

        /// <summary>
        /// Reuses the ProxySettings type from the cloud-connection data contracts, so a change to
        /// that class also changes this request's payload.
        /// </summary>
        [DataMember][ProtoMember(6)]
        public Contract.CloudConnection.Data.ProxySettings Proxy { get; set; }

        [DataMember][ProtoMember(7)]
        public string[] DataCollectorNames { get; set; }

        /// <summary>
        /// EnableAvd is a plain bool, so a sender that never sets it sends false.
        /// </summary>
        [DataMember][ProtoMember(8)]
        public bool EnableAvd { get; set; }

        [DataMember][ProtoMember(9)]
        public Contract.CloudConnection.Data.AzureIdentityType IdentityType { get; set; }
    }
}
