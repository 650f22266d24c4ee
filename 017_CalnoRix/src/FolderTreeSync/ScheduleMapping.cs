/*
 * Converts an IncidentSchedule into a TriggerSchedule. It copies the ID and friendly name, and
 * turns each day-and-hours tuple of the schedule into a DayHours entry, sorted by day in ascending
 * order.
 */
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using CalnoRix.ZalriVio.Client;
using System.Linq;

namespace FolderTreeSync
{
    internal static class ScheduleMapping
    {
        public static TriggerSchedule ToTriggerSchedule(this IncidentSchedule schedule)
        {
            TriggerSchedule triggerSchedule = new TriggerSchedule
            {
                Id = schedule.ID,
                Name = schedule.FriendlyName,

            };
            triggerSchedule.WeekDays = schedule.Schedule.Select(entry => new DayHours
            {
                Day = entry.Item1,
                SelectedHours = entry.Item2,
            }).OrderBy(dayHours => dayHours.Day).ToList();
            return triggerSchedule;
        }
    }
}
