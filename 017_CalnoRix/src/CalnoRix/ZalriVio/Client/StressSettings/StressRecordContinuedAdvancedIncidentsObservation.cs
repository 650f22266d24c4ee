/*
 * Tracks one continued incident raised by an advanced stress trigger for a record, carrying that
 * trigger's counters, its filter and an association record. The constructor hands the record,
 * trigger, task executer and global id to the base observation. It then derives the incident type
 * from the record's entity type, and the stress record type and stress duration from the trigger's
 * advanced settings. The final evaluation and invalidation go to AlertsFactory.Current and
 * ComplexContinuedIncidentsHelper, and disposal first clears the incident from the trigger
 * observer.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Collections;
using CalnoRix.Configuration.Models;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Miscellaneous;

namespace CalnoRix.ZalriVio.Client.StressSettings
{
    public class StressRecordContinuedAdvancedIncidentsObservation : ContinuedIncidentsObservation
    {
        private static readonly log4net.ILog oLog = log4net.LogManager.GetLogger(typeof(StressRecordContinuedAdvancedIncidentsObservation));

        private TriggersObserver m_triggerProvider;

        /// <summary>
        /// Holds the same dictionary instance passed to SetAdditinalProperties, not a copy, so
        /// later changes by the caller show here.
        /// </summary>
        public Dictionary<string, AdvancedTriggersCounterInfo> AdvancedCountersInfo
        {
            get;
            private set;
        }

        public string ToFilter
        {
            get;
            set;
        }

        public AssociationRecord AssociationRecord { get; set; }
        public eEntityType RecordStressType { get; private set; }

        public StressRecordContinuedAdvancedIncidentsObservation(TriggersObserver triggerProvider, paRecord oRecord, IncidentTrigger trigger, Dictionary<string, AdvancedTriggersCounterInfo> advancedCountersInfo, DelayedTaskExecuter oTaskExecuter, string globalId, AssociationRecord assocRecord)
            : base(oRecord, trigger, oTaskExecuter, globalId)
        {
            m_triggerProvider = triggerProvider;
			IncidentType = AlertsFactory.RecordToIncidentStressType(oRecord.EntityType);
            SetAdditinalProperties(advancedCountersInfo);
            // The numeric TriggerStressRecordType setting is cast straight to eEntityType, so it
            // must hold a value of that enum.
            RecordStressType = (eEntityType)trigger.ConfigElement.AdvancedTriggerSettings.TriggerStressRecordType;
            StressDuration = trigger.ConfigElement.AdvancedTriggerSettings.TriggerStressMDT;
            ToFilter = Trigger.ConfigElement.Filter;
            AssociationRecord = assocRecord;
        }

        public override void LastEvaluateTask()
        {
            AlertsFactory.Current.RecordStressContinuedAdvancedIncidentsLastEvaluation(Record, this);
        }

        public override SynchronizedDictionary<string, object> GetAdditinalProperties()
        {
            // Each call builds a new wrapper, but its "Counters" entry refers to the live
            // AdvancedCountersInfo dictionary.
            return new SynchronizedDictionary<string, object>{ ["Counters"] = AdvancedCountersInfo };
        }

        public void SetAdditinalProperties(Dictionary<string, AdvancedTriggersCounterInfo> advancedCountersInfo)
        {
            AdvancedCountersInfo = advancedCountersInfo;
        }
        public override void OnIncidentDisposed()
        {
            // The provider comes unchecked from the constructor, so it may be null, and then only
            // base disposal runs.
            if (m_triggerProvider != null)
            {
                // Removes this incident, keyed by record ID and incident ID, from the observer
                // before the base disposal runs.
                m_triggerProvider.ClearContinuedIncidents(Record.ID, ID);
            }

            base.OnIncidentDisposed();

        }

        public override void InvalidateContinuedIncident(bool unmatchToFilter, TimeSpan mdt)
        {
            ComplexContinuedIncidentsHelper.InvalidateComplexContinuedIncidents(unmatchToFilter, mdt, this, AssociationRecord, oLog);
        }
    }
}
