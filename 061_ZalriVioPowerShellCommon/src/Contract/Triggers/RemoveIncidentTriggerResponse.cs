namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    using System.Runtime.Serialization;
    /// <summary>
    /// Name and Id echo the trigger that was removed.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class RemoveIncidentTriggerResponse
    {
        /// <summary>
        /// Name of the removed trigger.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string Name { get; set; }

        /// <summary>
        /// Unique Id of the removed trigger.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public string Id { get; set; }
    }
}
