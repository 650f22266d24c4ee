using System;
using CalnoRix.Common;
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// A stress trigger's settings: the severity a record must reach, for how long, and the type
    /// of record. TriggerStressRecordTypeEx is the type the trigger runs with; -1 means not yet
    /// taken from TriggerStressRecordType.
    /// </summary>
    public class StressRecordTriggerSettings
    {
        public StressRecordTriggerSettings()
        {
            TriggerStressRecordType = -1;
            TriggerStressRecordTypeEx = -1;
        }

        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<eRecordSeverityLevel>), AuditName = "Severity")]
        public int TriggerStressLevel { get; set; }

        [IncludeIntoTriggersExport]
        public eRecordSeverityLevel TriggerStressLevelEnum
        {
            get { return (eRecordSeverityLevel)TriggerStressLevel; }
            set { TriggerStressLevel = (int)value; }
        }

        [ConfigAttribute(AuditName = "TriggerRecordType")]
        public long TriggerStressRecordType { get; set; }

        [IncludeIntoTriggersExport]
        public eEntityType TriggerStressRecordTypeEnum
        {
            get { return (eEntityType)TriggerStressRecordType; }
            set { TriggerStressRecordType = (long)value; }
        }

        [ConfigAttribute(IsShouldAudit = false)]
        public long TriggerStressRecordTypeEx { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditName = "Minimum Duration")]
        public TimeSpan TriggerStressMDT { get; set; }
    }
}
