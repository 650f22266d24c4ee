/*
 * Updates the Horizon pod identified by Id. It drops PodName, so each remaining field's tag is one
 * lower than in AddHorizonPodRequest.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection.HorizonPod
{
    [DataContract][ProtoContract]
    public class UpdateHorizonPodRequest
    {
        [DataMember][ProtoMember(1)]
        public string Id { get; set; }
        
        [DataMember][ProtoMember(2)]
        public string SiteName { get; set; }

        [DataMember][ProtoMember(3)]
        public string Credentials { get; set; }

        [DataMember][ProtoMember(4)]
        public List<string> DataCollectorNames { get; set; }

        [DataMember][ProtoMember(5)]
        public List<string> FailoverList { get; set; }
    }
}
