/*
 * Decides whether a task type can be used for an incident of a given type, based on the incident
 * type, whether an engine is present and, for some tasks, online or notification settings.
 * RunAsync is never supported, and task types not listed are always supported.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Incidents;

namespace paConsole.UI.IncidentTriggers
{
    public static class IncidentTaskTypeExtensions
    {
        public static bool IsSupported(this eIncidentTaskType taskType, eIncidentType incidentType , paConsoleEngine engine)
        {
            switch (taskType)
            {
                case eIncidentTaskType.Solve:
                    // Needs an engine and an online director. TriggerTest incidents also rule out
                    // Script and Notify.
                    return engine != null && !CloudDirector.Director.IsOffline && incidentType != eIncidentType.TriggerTest;
                case eIncidentTaskType.RunAsync:
                    return false;
                case eIncidentTaskType.Script :
                    return incidentType != eIncidentType.ReconnectSessions && incidentType != eIncidentType.TriggerTest;
                case eIncidentTaskType.Notify:
                    // With no engine, the notification setting is not read, and only the
                    // TriggerTest rule applies.
                    return (engine == null || OrganizationManagerAdapter.OrganizationManager.IsNotificationEnable) && incidentType != eIncidentType.TriggerTest;
                case eIncidentTaskType.Instruction:
                    return engine != null;
                default:
                    return true;
            }
        }
    }
}
