/*
 * Updates a cloud connection. It names a single Subscription, where AddCloudConnectionRequest
 * takes an array, and keeps that request's array-valued Credentials and DataCollectorNames and its
 * shared ProxySettings.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection
{
    [DataContract][ProtoContract]
    public class UpdateCloudConnectionRequest
    {
        [DataMember][ProtoMember(1)]
        public string Subscription { get; set; }

        [DataMember][ProtoMember(2)]
        public string SiteName { get; set; }

        [DataMember][ProtoMember(3)]
        public string[] Credentials { get; set; }

        [DataMember][ProtoMember(4)]
        public Contract.CloudConnection.Data.ProxySettings Proxy { get; set; }

        [DataMember][ProtoMember(5)]
        public string[] DataCollectorNames { get; set; }
    }
}
