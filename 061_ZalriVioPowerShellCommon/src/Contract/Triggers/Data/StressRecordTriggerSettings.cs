/*
 * Settings of a stress-record trigger: a severity level, a record type and a TriggerStressMdt time
 * span, all required when deserialized.
 */
using System;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Helpers;
using CalnoRix.Common;
using CalnoRix.ZalriVio;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    [DataContract]
    public class StressRecordTriggerSettings
    {
        [DataMember(IsRequired = true)] public eRecordSeverityLevel TriggerStressLevel { get; set; }

        [DataMember(IsRequired = true)] public TimeSpan TriggerStressMdt { get; set; }

        [DataMember(IsRequired = true)] public eEntityType TriggerStressRecordType { get; set; }

        /// <summary>
        /// Renders the settings as JSON for display.
        /// </summary>
        public override string ToString()
        {
            return JsonConvertHelper.SerializeObject(this);
        }
    }
}
