/*
 * Holds one export schedule's settings as a keyed configuration item that can be audited. Each
 * property's ConfigAttribute decides whether a change is audited, the label shown for it, and
 * which translator turns the stored number or date into readable text. The
 * IConfigurationAuditElement members supply the fixed object type and type text used in audit
 * entries, with the collection key doubling as the object guid.
 */
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Auditing;
using System;

namespace CalnoRix.ZalriVio.Client
{
    public class ExportScheduleConfigElement : IKeyedItem, IConfigurationAuditElement
    {
        public ExportScheduleConfigElement()
        {
            // Each new instance gets a fresh GUID key, so default-constructed elements never share
            // a collection key. ResourceId starts at a fixed preset value that callers may
            // overwrite.
            Key = Guid.NewGuid().ToString();
            ResourceId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";
        }

        [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
        public string Key { get; set; }

        [Obsolete("The property is relevant for 8.8 only.")]
        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<ZalriVio.eEntityType>), AuditName = "View")]
        public int EntityType { get; set; }

        /// <summary>
        /// This property is audited with the same enum translator as EntityType, but it is held as
        /// a ulong, so it can carry values wider than an int.
        /// </summary>
        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<ZalriVio.eEntityType>), AuditName = "View (Extended)")]
        public ulong EntityTypeExtended { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public bool IsExportAutomatic { get; set; }

        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<ZalriVio.ADConnections.DayOfWeekSelection>), AuditName = "Days")]
        public int Days { get; set; }

        [ConfigAttribute(AuditValTranslator = typeof(DateTimeTranslator), AuditName = "Start Time")]
        public DateTime StartTime { get; set; }

        [ConfigAttribute(AuditValTranslator = typeof(DateTimeTranslator), AuditName = "End time")]
        public DateTime EndTime { get; set; }

        [ConfigAttribute(AuditName = "Interval")]
        public int Interval { get; set; }

        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<ZalriVio.ADConnections.TimePeriodType>), AuditName = "Interval type")]
        public int IntervalType { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public string ExportPath { get; set; }

        /// <summary>
        /// With no AuditName set, this flag is audited under its own property name. The same holds
        /// for PeriodType.
        /// </summary>
        [ConfigAttribute]
        public bool IsDeleteOlderThan { get; set; }

        [ConfigAttribute(AuditName = "Delete files older than")]
        public int OldExportsPeriod { get; set; }

        [ConfigAttribute(AuditName = "Include the association columns")]
        public bool IncludeAssociations { get; set; }

        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<ZalriVio.ADConnections.TimePeriodType>))]
        public int PeriodType { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public string ResourceId { get; set; }

        /// <summary>
        /// In audit entries the element is identified only by its key; ObjectPath and sName are
        /// always empty.
        /// </summary>
        public string ObjectGuid => Key;
        public string ObjectType => "Settings";
        public string Type => "Monitor Export Schedule";
        public string ObjectPath => string.Empty;
        public string sName => string.Empty;

        public string GetKey()
        {
            return Key;
        }
    }
}
