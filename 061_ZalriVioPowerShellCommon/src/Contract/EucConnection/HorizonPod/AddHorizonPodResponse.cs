/*
 * Answers a request to add a Horizon pod with a single PodId string under protobuf tag 1.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection.HorizonPod
{
    [DataContract][ProtoContract]
    public class AddHorizonPodResponse
    {
        [DataMember][ProtoMember(1)]
        public string PodId { get; set; }        
    }
}
