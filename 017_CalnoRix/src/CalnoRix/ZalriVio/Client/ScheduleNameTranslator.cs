/*
 * Shows a schedule ID in audit output as its schedule's friendly name, looked up through
 * AlertsFactory.Current. If no name is found, it falls back to the ID text itself.
 */
using System;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.ScheduleElements;

namespace CalnoRix.ZalriVio.Client
{
    public class ScheduleNameTranslator : AuditValTranslator
    {
        public ScheduleNameTranslator(object conf) : base(conf)
        {
        }

        public override object GetVal(object val, object instance)
        {
            // Any exception during the lookup is swallowed, and the result is then the ID string
            // instead of an error.
            try
            {
                var scheduleId = val?.ToString();
                // Null or empty input yields an empty string before any lookup is made.
                if (string.IsNullOrEmpty(scheduleId))
                {
                    return string.Empty;
                }

                if (AlertsFactory.Current.TryGetSchedule(scheduleId, out IncidentSchedule incidentSchedule))
                {
                    var config = incidentSchedule?.GetConfigItem();
                    if (config != null)
                    {
                        return config.FriendlyName;
                    }
                }
            }
            catch (Exception)
            {
                //ignore error on exception
            }

            // Reached when the schedule is not found, when it has no config item, or after an
            // exception.
            return val?.ToString() ?? string.Empty;
        }

        public override object GetVal(object val)
        {
            return val?.ToString() ?? string.Empty;
        }
    }
}
