/*
 * Tracks a continued incident raised by a scheduled trigger. It keeps the association record, the
 * per-counter information and the stress duration taken from the trigger's schedule settings.
 * Invalidation is delegated to ComplexContinuedIncidentsHelper, and disposal removes the incident
 * from the triggers observer.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.General;
using log4net;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Continued Scheduled Incident observation
    /// </summary>
    public class ContinuedScheduledIncidentObservation : ContinuedIncidentsObservation
    {
        #region Static properties

        private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.ContinuedScheduledIncidentObservation");

        #endregion

        /// <summary>
        /// A null provider is allowed; disposal then skips the observer cleanup.
        /// </summary>
        private TriggersObserver _triggerProvider;

        public ContinuedScheduledIncidentObservation(paRecord oRecord, IncidentTrigger trigger, DelayedTaskExecuter oTaskExecuter, string globalRecordId, TriggersObserver triggerProvider, AssociationRecord assocRecord, Dictionary<string, AdvancedTriggersCounterInfo> countersInfo)
            : base(oRecord, trigger, oTaskExecuter, globalRecordId)
        {
            _triggerProvider = triggerProvider;
            _associationRecord = assocRecord;
            // The stress duration (MDT) comes from the trigger's schedule settings. The trigger and its
            // ConfigElement must not be null.
            StressDuration = trigger.ConfigElement.TriggerScheduleSettings.TriggerStressMDT;
            CountersInfo = countersInfo;
        }

        /// <summary>
        /// This association record is passed to the shared helper on every invalidation.
        /// </summary>
        public AssociationRecord _associationRecord { get; set; }

        public Dictionary<string, AdvancedTriggersCounterInfo> CountersInfo { get; private set; }

        public override void OnIncidentDisposed()
        {
            //If we're exiting we don't have triggers provider so it's OK
            if (_triggerProvider != null)
            {
                _triggerProvider.ClearContinuedIncidents(Record.ID, ID);
            }
            base.OnIncidentDisposed();
        }

        public override void InvalidateContinuedIncident(bool unmatchToFilter, TimeSpan mdt)
        {
            // Unlike the simpler observations, which switch on State here, this class delegates
            // the whole state decision to the shared helper, together with this observation, its
            // association record and its logger.
            ComplexContinuedIncidentsHelper.InvalidateComplexContinuedIncidents(unmatchToFilter, mdt, this, _associationRecord, log);
        }

        public override SynchronizedDictionary<string, object> GetAdditinalProperties()
        {
            SynchronizedDictionary<string, object> dic = new SynchronizedDictionary<string, object>();
            // The stored value is the same dictionary reference passed to the constructor, so
            // later changes to that dictionary show up here.
            dic["Counters"] = CountersInfo;
            return dic;
        }
    }
}
