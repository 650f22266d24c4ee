using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Schedules
{
    /// <summary>
    /// Request naming the one schedule to delete; the id is required.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class DeleteTriggerScheduleRequest
    {
        /// <summary>
        ///     The id of the schedule to delete
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(1)]
        public string Id { get; set; }
    }
}
