/*
 * Response contract returning trigger scripts as a collection of TriggerScript in protobuf field
 * 1.
 */
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    /// <summary>
    /// Exposes ICollection, so callers can count and enumerate the scripts but cannot index them.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class GetTriggerScriptsResponse
    {
        /// <summary>
        /// Responded scripts.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public ICollection<TriggerScript> Scripts { get; set; }
    }
}
