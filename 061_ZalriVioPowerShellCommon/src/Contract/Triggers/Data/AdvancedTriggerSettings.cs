/*
 * Holds an advanced trigger's settings: a record type, a TriggerStressMdt time span, the filter
 * nodes it starts from, a computers flag and time units, all required when deserialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common.Helpers;
using CalnoRix.ZalriVio;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    [DataContract]
    public class AdvancedTriggerSettings
    {
        [DataMember(IsRequired = true)] public eEntityType TriggerStressRecordType { get; set; }

        [DataMember(IsRequired = true)] public TimeSpan TriggerStressMdt { get; set; }

        [DataMember(IsRequired = true)] public List<TriggerFilterNode> FromFilterNodes { get; set; }

        [DataMember(IsRequired = true)] public bool IncludeComputers { get; set; }

        [DataMember(IsRequired = true)] public TimeUnits TimeUnits { get; set; }

        /// <summary>
        /// Prints the object as JSON through JsonConvertHelper instead of the default type name.
        /// </summary>
        public override string ToString()
        {
            return JsonConvertHelper.SerializeObject(this);
        }
    }
}
