using System;
using System.Runtime.Serialization;
using ZalriVio.Common.Enums;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data
{
    /// <summary>
    /// Hours selected for one weekday. SelectedHours is optional and may be null.
    /// </summary>
    [DataContract]
    public class DayHours
    {
        /// <summary>
        ///     The day of the week to select hours for
        /// </summary>
        [DataMember(IsRequired = true)]
        public DayOfWeek Day { get; set; }

        /// <summary>
        ///     The hours selected for this day.
        /// </summary>
        [DataMember(IsRequired = false)]
        public IncidentScheduleHour SelectedHours { get; set; }

        /// <summary>
        /// Gives day and hours for display, for example "Monday: " followed by the hour value.
        /// </summary>
        public override string ToString()
        {
            return $"{Day}: {SelectedHours}";
        }
    }
}
