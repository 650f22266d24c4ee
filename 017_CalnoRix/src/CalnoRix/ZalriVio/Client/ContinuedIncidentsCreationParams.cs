using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Miscellaneous;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// What the incidents inspector found for one trigger and record: the triggers observer
    /// starts a continued-incident observation from it.
    /// </summary>
    public class ContinuedIncidentsCreationParams
    {
        public ContinuedIncidentsCreationParams(IncidentTrigger trigger, paRecord record, Dictionary<string, object> properties,
            DelayedTaskExecuter incidentTaskExecuter, string recordGlobalId, AssociationRecord associationRecord)
        {
            Trigger = trigger;
            Record = record;
            Properties = properties;
            IncidentTaskExecuter = incidentTaskExecuter;
            RecordGlobalId = recordGlobalId;
            AssociationRecord = associationRecord;
        }

        public IncidentTrigger Trigger { get; }

        /// <summary>The incident's subject (the owner record of an association).</summary>
        public paRecord Record { get; }

        /// <summary>The evidence: the counters, states or error the trigger met.</summary>
        public Dictionary<string, object> Properties { get; }

        public DelayedTaskExecuter IncidentTaskExecuter { get; }

        public string RecordGlobalId { get; }

        /// <summary>The association record the trigger was met on, or null.</summary>
        public AssociationRecord AssociationRecord { get; }
    }
}
