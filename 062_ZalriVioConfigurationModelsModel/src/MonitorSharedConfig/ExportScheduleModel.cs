using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.MonitorSharedConfig
{
    /// <summary>
    /// A scheduled export of one entity type. The enums are kept as their numbers.
    /// </summary>
    public class ExportScheduleModel : ICoreKeyedModel, IEquatable<ExportScheduleModel>
    {
        public static int ConfigurationVersion => 0;

        [JsonConstructor]
        public ExportScheduleModel(
            string key,
            string resourceId,
            ulong entityType,
            bool isExportAutomatic,
            int days,
            DateTime startTime,
            DateTime endTime,
            int interval,
            int intervalType,
            bool isDeleteOlderThan,
            int oldExportsPeriod,
            bool includeAssociations,
            int periodType)
        {
            Key = key;
            ResourceId = resourceId;
            EntityType = entityType;
            IsExportAutomatic = isExportAutomatic;
            Days = days;
            StartTime = startTime;
            EndTime = endTime;
            Interval = interval;
            IntervalType = intervalType;
            IsDeleteOlderThan = isDeleteOlderThan;
            OldExportsPeriod = oldExportsPeriod;
            IncludeAssociations = includeAssociations;
            PeriodType = periodType;
        }

        public string Key { get; private set; }

        /// <summary>
        /// The monitor (resource) the schedule belongs to.
        /// </summary>
        public string ResourceId { get; private set; }

        public ulong EntityType { get; private set; }

        public bool IsExportAutomatic { get; private set; }

        /// <summary>
        /// The week days to export on (DayOfWeekSelection).
        /// </summary>
        public int Days { get; private set; }

        public DateTime StartTime { get; private set; }

        public DateTime EndTime { get; private set; }

        public int Interval { get; private set; }

        /// <summary>
        /// TimePeriodType of Interval.
        /// </summary>
        public int IntervalType { get; private set; }

        public bool IsDeleteOlderThan { get; private set; }

        public int OldExportsPeriod { get; private set; }

        public bool IncludeAssociations { get; private set; }

        /// <summary>
        /// TimePeriodType of OldExportsPeriod.
        /// </summary>
        public int PeriodType { get; private set; }

        public string GetKey() => Key;

        public bool Equals(ExportScheduleModel other)
        {
            if (other == null)
                return false;

            return EqualityComparer<string>.Default.Equals(Key, other.Key) &&
                   EqualityComparer<string>.Default.Equals(ResourceId, other.ResourceId) &&
                   EqualityComparer<ulong>.Default.Equals(EntityType, other.EntityType) &&
                   EqualityComparer<bool>.Default.Equals(IsExportAutomatic, other.IsExportAutomatic) &&
                   EqualityComparer<int>.Default.Equals(Days, other.Days) &&
                   EqualityComparer<DateTime>.Default.Equals(StartTime, other.StartTime) &&
                   EqualityComparer<DateTime>.Default.Equals(EndTime, other.EndTime) &&
                   EqualityComparer<int>.Default.Equals(Interval, other.Interval) &&
                   EqualityComparer<int>.Default.Equals(IntervalType, other.IntervalType) &&
                   EqualityComparer<bool>.Default.Equals(IsDeleteOlderThan, other.IsDeleteOlderThan) &&
                   EqualityComparer<int>.Default.Equals(OldExportsPeriod, other.OldExportsPeriod) &&
                   EqualityComparer<bool>.Default.Equals(IncludeAssociations, other.IncludeAssociations) &&
                   EqualityComparer<int>.Default.Equals(PeriodType, other.PeriodType);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ExportScheduleModel);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 1747568628;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Key);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ResourceId);
                hashCode = hashCode * -1521134295 + EqualityComparer<ulong>.Default.GetHashCode(EntityType);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsExportAutomatic);
                hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(Days);
                hashCode = hashCode * -1521134295 + EqualityComparer<DateTime>.Default.GetHashCode(StartTime);
                hashCode = hashCode * -1521134295 + EqualityComparer<DateTime>.Default.GetHashCode(EndTime);
                hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(Interval);
                hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(IntervalType);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsDeleteOlderThan);
                hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(OldExportsPeriod);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IncludeAssociations);
                hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(PeriodType);
                return hashCode;
            }
        }
    }
}
