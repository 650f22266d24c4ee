/*
 * Returns the available trigger schedules; the collection is optional, so callers should be ready
 * for it to be null as well as empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Schedules
{
    [DataContract]
    [ProtoContract]
    public class GetTriggerSchedulesResponse
    {
        /// <summary>
        ///     Specifies a list of available trigger schedules.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(1)]
        public ICollection<TriggerSchedule> Schedules { get; set; }
    }
}
