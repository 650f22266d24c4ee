/*
 * Returns the created schedule as a TriggerSchedule; the member is optional, so a response may
 * come back with it null.
 */
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Schedules
{
    [DataContract]
    [ProtoContract]
    public class CreateTriggerScheduleResponse
    {
        /// <summary>
        ///     The newly created schedule.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(1)]
        public TriggerSchedule Schedule { get; set; }
    }
}
