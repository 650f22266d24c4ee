/*
 * Message naming the node that asks for feeds. Both the protobuf-net and DataContract serialisers
 * can read and write it, and it holds a single string field.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [ProtoContract, DataContract]
    public class GatherFeedsRequest
    {
        public GatherFeedsRequest() { }
        /// <summary>
        /// This constructor only sets RequestingNode. The parameterless one leaves it null.
        /// </summary>
        public GatherFeedsRequest(string requestingNode)
        {
            RequestingNode = requestingNode;
        }
        [ProtoMember(1), DataMember]
        public string RequestingNode { get; set; }
    }
}
