/*
 * Response contract wrapping a list of TriggerFilterNode trees in protobuf field 1.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    [DataContract]
    [ProtoContract]
    public class ConvertCuTriggerFilterToObjectResponse
    {
        /// <summary>
        /// Root nodes only; deeper levels sit in each node's ChildNodes.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public List<TriggerFilterNode> FilterNodes { get; set; }

    }
}
