/*
 * Maps an IncidentSchedule onto a TriggerSchedule by copying ID and FriendlyName and turning each
 * day-and-hours pair of Schedule into a DayHours entry. The entries are sorted by Day.
 */
using System.Linq;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using CalnoRix.ZalriVio.Client;

namespace ZalriVio.Core.Client.Utils
{
    /// <summary>
    /// Converts incident schedules into the trigger schedule format
    /// </summary>
    internal static class IncidentScheduleExtensions
    {
        /// <summary>
        /// OrderBy is a stable sort, so entries that share a Day keep their original order.
        /// </summary>
        public static TriggerSchedule ToTriggerSchedule(this IncidentSchedule schedule)
        {
            return new TriggerSchedule
            {
                Id = schedule.ID,
                Name = schedule.FriendlyName,
                WeekDays = schedule.Schedule
                    .Select(p => new DayHours { Day = p.Item1, SelectedHours = p.Item2 })
                    .OrderBy(p => p.Day)
                    .ToList()
            };
        }
    }
}
