/*
 * Maps export schedule settings between the stored ExportScheduleModel, which uses plain numbers,
 * and ExportAutomaticConfig, which uses enums. Days, entity type, interval type and period type
 * are converted in both directions. All other fields are copied as they are, and the key is kept
 * in both directions.
 */
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.ZalriVio.ADConnections;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class ExportScheduleModelExtensions
    {
        public static ExportAutomaticConfig MapToExportAutomaticConfig(this ExportScheduleModel model)
        {
            // The numeric casts to enums do not check that the value is a defined member. An
            // unknown number is carried through unchanged as an undefined enum value.
            var exportScheduleModel = new ExportAutomaticConfig()
            {
                Days = (DayOfWeekSelection)model.Days,
                EndTime = model.EndTime,
                EntityTypeEnum = (eEntityType)model.EntityType,
                Interval = model.Interval,
                IntervalType = (TimePeriodType)model.IntervalType,
                IsDeleteOlderThan = model.IsDeleteOlderThan,
                IsExportAutomatic = model.IsExportAutomatic,
                OldExportsPeriod = model.OldExportsPeriod,
                IncludeAssociations = model.IncludeAssociations,
                PeriodType = (TimePeriodType)model.PeriodType,
                StartTime = model.StartTime,
                Key = model.Key
            };
            return exportScheduleModel;
        }

        /// <summary>
        /// Unlike the credentials and SMTP mappers, this keeps the existing Key rather than making
        /// a new GUID. If no resourceId is passed, the resource id defaults to a fixed string
        /// literal.
        /// </summary>
        public static ExportScheduleModel MapToExportScheduleModel(this ExportAutomaticConfig model, string resourceId = "1827B8ED-1333-4798-AEC2-054F05EB1A98")
        {
            // The entity type enum is cast to ulong. Days, interval type and period type go
            // through Convert.ToInt32, which gives each enum's underlying number.
            var exportScheduleModel = new ExportScheduleModel(model.Key,
                resourceId,
                (ulong)model.EntityTypeEnum,
                model.IsExportAutomatic,
                Convert.ToInt32(model.Days),
                model.StartTime,
                model.EndTime,
                model.Interval,
                Convert.ToInt32(model.IntervalType),
                model.IsDeleteOlderThan,
                model.OldExportsPeriod,
                model.IncludeAssociations,
                Convert.ToInt32(model.PeriodType));

            return exportScheduleModel;
        }
    }
}
