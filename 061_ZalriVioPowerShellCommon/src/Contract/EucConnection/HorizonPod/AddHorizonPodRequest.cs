/*
 * Asks to add a Horizon pod with the same site, credentials, collector and failover fields as the
 * Citrix request. An Id and a PodName take the place of the broker address and port.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection.HorizonPod
{
    [DataContract][ProtoContract]
    public class AddHorizonPodRequest
    {
        /// <summary>
        /// Tags are per class: here PodName is tag 2, while the update request gives tag 2 to
        /// SiteName.
        /// </summary>
        [DataMember][ProtoMember(1)]
        public string Id { get; set; }

        [DataMember][ProtoMember(2)]
        public string PodName { get; set; }    
                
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
