/*
 * Fills a control's fields from schedule trigger settings and checks its input against such
 * settings.
 */
using CalnoRix.ZalriVio.Client;

namespace paConsole.UI.IncidentTriggers.ScheduledTriggersUI
{
    public interface IScheduleUserControl
    {
        void FillSettingsFields(ScheduleTriggerSettings settings);
        bool InputValid(ScheduleTriggerSettings settings);
    }
}
