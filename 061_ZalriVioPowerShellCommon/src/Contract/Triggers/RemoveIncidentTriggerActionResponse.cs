/*
 * Response contract naming a removed trigger action and its trigger, each by id and friendly name.
 */
using System;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    using System.Runtime.Serialization;

    [DataContract]
    [ProtoContract]
    public class RemoveIncidentTriggerActionResponse
    {
        [DataMember]
        [ProtoMember(1)]
        public string TriggerName { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string TriggerId { get; set; }

        /// <summary>
        /// ActionId is a Guid, unlike the string TriggerId, so the two ids differ in type.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public Guid ActionId { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public string ActionFriendlyName { get; set; }


    }
}
