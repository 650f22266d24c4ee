/*
 * Continued-incident observation for scheduled triggers, holding the trigger observer, association
 * record and counter details it was built with. Its stress duration comes from the trigger's
 * schedule settings. On disposal it first asks the observer to clear this record's continued
 * incident, then runs the base cleanup. Invalidation is handed to ComplexContinuedIncidentsHelper
 * along with the association record and this class's logger.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Log;
using CalnoRix.ZalriVio.Miscellaneous;

namespace CalnoRix.ZalriVio.Client
{
    public class ContinuedScheduledIncidentObservation : ContinuedIncidentsObservation
    {
        private TriggersObserver _triggerProvider = null;
        public AssociationRecord _associationRecord { get; set; }
        public Dictionary<string, AdvancedTriggersCounterInfo> CountersInfo { get; private set; }

        public ContinuedScheduledIncidentObservation(paRecord oRecord, IncidentTrigger trigger, DelayedTaskExecuter oTaskExecuter, string globalRecordId, TriggersObserver triggerProvider, AssociationRecord assocRecord, Dictionary<string, AdvancedTriggersCounterInfo> countersInfo)
            : base(oRecord, trigger, oTaskExecuter, globalRecordId)
        {
            this._triggerProvider = triggerProvider;
            this._associationRecord = assocRecord;
            StressDuration = trigger.ConfigElement.TriggerScheduleSettings.TriggerStressMDT;
            CountersInfo = countersInfo;
        }

        private static readonly log4net.ILog s_oLog = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.ContinuedScheduledIncidentObservation");

        public override void OnIncidentDisposed()
        {
            // The null-conditional call skips clearing when no observer was supplied.
            _triggerProvider?.ClearContinuedIncidents(Record.ID, ID);
            base.OnIncidentDisposed();
        }

        public override void InvalidateContinuedIncident(bool unmatchToFilter, TimeSpan mdt)
        {
            ComplexContinuedIncidentsHelper.InvalidateComplexContinuedIncidents(unmatchToFilter, mdt, this, _associationRecord, s_oLog);
        }

        /// <summary>
        /// The counters are the only additional property, stored under "Counters".
        /// </summary>
        public override SynchronizedDictionary<string, object> GetAdditinalProperties()
        {
            return new SynchronizedDictionary<string, object>
            {
                {"Counters", CountersInfo}
            };
        }
    }
}
