/*
 * Holds the advanced trigger options: the record type, the minimum duration, the "from" filter, a
 * flag for items without an initial state, and the time units. Numeric values are stored as plain
 * numbers for the config and audit attributes, while enum-typed wrapper properties expose the same
 * values for the triggers export.
 */
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.Configuration.Lib;
using System;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client
{
	public class AdvancedTriggerSettings
	{
        public AdvancedTriggerSettings()
        {
            // By default the trigger needs a condition lasting three seconds.
            TriggerStressMDT = TimeSpan.FromSeconds(3);
            // The record type starts at -1, and TriggerStressRecordTypeEnum exposes it through a
            // cast.
            TriggerStressRecordType = -1;
            FromFilter = string.Empty;
        }

        [ConfigAttribute(AuditValTranslator = typeof(IEntityTypeTranslator), AuditName = "TriggerRecordType")]
        public long TriggerStressRecordType { get; set; }

        [IncludeIntoTriggersExport]
        public eEntityType TriggerStressRecordTypeEnum
        {
            // No range check is made, so any stored long is cast to eEntityType as is, and setting
            // the enum writes straight back to the audited field.
            get { return (eEntityType)TriggerStressRecordType; }
            set { TriggerStressRecordType = (long)value; }
        }

        [ConfigAttribute(AuditName = "Minimum Duration")]
        [IncludeIntoTriggersExport]
        public TimeSpan TriggerStressMDT { get; set; }

        [ConfigAttribute(AuditValTranslator = typeof(IFilterNodeDescriptorTranslator), AuditName = "Filter From")]
        [IncludeIntoTriggersExport]
        public string FromFilter { get; set; }

        [ConfigAttribute(AuditName = "Include Items w/o Initial State")]
        [IncludeIntoTriggersExport]
        public bool IncludeComputers { get; set; }

        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<TimeUnits>))]
        public int TimeUnits { get; set; }

        [IncludeIntoTriggersExport]
        public TimeUnits TimeUnitsEnum 
        { 
            // TimeUnitsEnum and TimeUnits share one int, so a change through either property shows
            // in the other.
            get { return (TimeUnits)TimeUnits ; }
            set { TimeUnits = (int)value; }
        }        
    }
}
