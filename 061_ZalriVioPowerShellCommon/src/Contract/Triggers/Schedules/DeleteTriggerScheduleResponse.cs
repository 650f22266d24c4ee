using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Schedules
{
    /// <summary>
    /// Reply to a schedule delete. Only the id is guaranteed.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class DeleteTriggerScheduleResponse
    {
        /// <summary>
        ///     Schedule name.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(1)]
        public string Name { get; set; }

        /// <summary>
        ///     The id of the deleted schedule
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(2)]
        public string Id { get; set; }
    }
}
