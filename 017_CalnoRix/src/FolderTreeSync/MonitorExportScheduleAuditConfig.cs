/*
 * Builds an audit configuration for export schedule records: a new AuditDetailsBuilderConfig for
 * ExportScheduleModel is chained through calls that set an entity name, pair each tracked model
 * property with a display label, and name Key as the object identifier. Enum and date fields go
 * through the translator type given as the first generic argument, with the raw property type as
 * the second.
 */
namespace FolderTreeSync
{
    using ZalriVio.Auditing.Models;
    using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
    using CalnoRix.ZalriVio;
    using CalnoRix.ZalriVio.ADConnections;
    using CalnoRix.Core.Auditing;

    internal class MonitorExportScheduleAuditConfig
    {
        /// <summary>
        /// Each call returns a new config, so callers never share one instance.
        /// </summary>
        public AuditDetailsBuilderConfig<ExportScheduleModel> BuildExportScheduleAudit()
        {
            // PeriodType and IntervalType share the TimePeriodType enum translator, while
            // EntityType is read as a ulong rather than an int.
            return new AuditDetailsBuilderConfig<ExportScheduleModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Monitor Export Schedule")
                .WithCustomAuditProperty<EnumValTranslator<TimePeriodType>, int>(x => x.PeriodType, "Period Type", false, null)
                .WithCustomAuditProperty<bool>(x => x.IncludeAssociations, "Include the association columns", false, null)
                .WithCustomAuditProperty<int>(x => x.OldExportsPeriod, "Delete files older than", false, null)
                .WithCustomAuditProperty<bool>(x => x.IsDeleteOlderThan, "Is Delete Older Than", false, null)
                .WithCustomAuditProperty<EnumValTranslator<TimePeriodType>, int>(x => x.IntervalType, "Interval type", false, null)
                .WithCustomAuditProperty<int>(x => x.Interval, "Interval", false, null)
                .WithCustomAuditProperty<DateTimeTranslator, System.DateTime>(x => x.EndTime, "End Time", false, null)
                .WithCustomAuditProperty<DateTimeTranslator, System.DateTime>(x => x.StartTime, "Start Time", false, null)
                .WithCustomAuditProperty<EnumValTranslator<DayOfWeekSelection>, int>(x => x.Days, "Days", false, null)
                .WithCustomAuditProperty<EnumValTranslator<eEntityType>, ulong>(x => x.EntityType, "View", false, null)
                .WithObjectGuidProperty<string>(x => x.Key);
        }
    }
}
