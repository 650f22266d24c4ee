/*
 * Multiple-object component of incident schedule configs, with queries by schedule id for whether
 * something is in schedule, the display name and a minimum hours-in-day count.
 */
using System.Net.Sockets;
using System.Security.Authentication;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using ZalriVio.ConfigurationModels.Models.IncidentScheduleConfigs;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IIncidentScheduleConfigsComponent : IMultipleObjectsComponent<IncidentScheduleConfigModel>
    {
        bool IsInSchedule(string scheduleId);
        string GetScheduleDisplayName(string scheduleId);
        int GetMinHoursInDay(string scheduleId);
    }
}
