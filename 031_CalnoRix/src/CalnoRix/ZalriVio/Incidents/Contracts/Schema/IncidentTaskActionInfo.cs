/*
 * Pairs an incident task type with its string-to-string properties; the constructor sets both, and
 * either can be replaced later through its public setter.
 */
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Incidents.Contracts.Schema
{
    public class IncidentTaskActionInfo
    {
        public IncidentTaskActionInfo(eIncidentTaskType taskType, sxSerializedDictionary<string, string> taskProperties)
        {
            TaskType = taskType;
            Properties = taskProperties;
        }

        public eIncidentTaskType TaskType { get; set; }
        public sxSerializedDictionary<string, string> Properties { get; set; }
    }
}
