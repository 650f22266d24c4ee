using System;
using ZalriVio.Common.Enums;

namespace ZalriVio.ConfigurationModels.Models.IncidentScheduleConfigs
{
    /// <summary>
    /// The hours of one day of an incident schedule.
    /// </summary>
    public class IncidentScheduleItemModel : IEquatable<IncidentScheduleItemModel>
    {
        public IncidentScheduleItemModel(DayOfWeek day, IncidentScheduleHour hour)
        {
            Day = day;
            Hour = hour;
        }

        public DayOfWeek Day { get; }

        public IncidentScheduleHour Hour { get; }

        public bool Equals(IncidentScheduleItemModel other)
        {
            return other != null && Day == other.Day && Hour == other.Hour;
        }

        public override bool Equals(object obj) => Equals(obj as IncidentScheduleItemModel);

        public override int GetHashCode() => ((int)Day * 397) ^ Hour.GetHashCode();
    }
}
