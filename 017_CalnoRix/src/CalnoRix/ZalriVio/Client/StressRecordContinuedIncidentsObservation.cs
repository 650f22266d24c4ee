/*
 * Specializes a continued incident observation for record stress. It stores the trigger's stress
 * settings, the current severity level and the stressed counters, and exposes the last two as
 * extra properties. Its last evaluation hands the record and itself to the current alerts factory.
 * On disposal it removes itself from the triggers observer before the base cleanup runs.
 */
using CalnoRix.Collections;
using CalnoRix.Common;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Miscellaneous;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    public class StressRecordContinuedIncidentsObservation : ContinuedIncidentsObservation
    {
        private eEntityType _recordStressType;


        private eRecordSeverityLevel _triggerStressLevel;


        private TriggersObserver _triggersObserver;


        private eRecordSeverityLevel _currentStressLevel;


        private Dictionary<string, StressedCounterInfo> _stressedCounters;


        /// <summary>
        /// Replaces the base incident type with the stress type for the record's entity type. A
        /// TriggerStressRecordTypeEx of -1 is replaced by TriggerStressRecordType, written back
        /// into the trigger's own settings, so later readers of that trigger see the copied value
        /// too. The value is then cast to eEntityType.
        /// </summary>
        public StressRecordContinuedIncidentsObservation(TriggersObserver triggerProvider, Records.paRecord oRecord, IncidentTrigger trigger, eRecordSeverityLevel newStressLevel, Dictionary<string, StressedCounterInfo> stressedCounters, DelayedTaskExecuter oTaskExecuter, string globalId) : base(oRecord, trigger, oTaskExecuter, globalId)
        {
            this._triggersObserver = triggerProvider;
            base.IncidentType = AlertsFactory.RecordToIncidentStressType(oRecord.EntityType);
            this.SetAdditinalProperties(newStressLevel, stressedCounters);
            if (trigger.StressRecordSettings.TriggerStressRecordTypeEx == -1L)
            {
                trigger.StressRecordSettings.TriggerStressRecordTypeEx = trigger.StressRecordSettings.TriggerStressRecordType;
            }
            this.RecordStressType = (eEntityType)trigger.StressRecordSettings.TriggerStressRecordTypeEx;
            this.TriggerStressLevel = (eRecordSeverityLevel)trigger.StressRecordSettings.TriggerStressLevel;
            base.StressDuration = trigger.StressRecordSettings.TriggerStressMDT;
        }


        public Dictionary<string, StressedCounterInfo> StressedCounters
        {
            get
            {
                return this._stressedCounters;
            }
            private set
            {
                this._stressedCounters = value;
            }
        }


        public eEntityType RecordStressType
        {
            get
            {
                return this._recordStressType;
            }
            private set
            {
                this._recordStressType = value;
            }
        }


        public eRecordSeverityLevel TriggerStressLevel
        {
            get
            {
                return this._triggerStressLevel;
            }
            private set
            {
                this._triggerStressLevel = value;
            }
        }


        public eRecordSeverityLevel CurrentStressLevel
        {
            get
            {
                return this._currentStressLevel;
            }
            private set
            {
                this._currentStressLevel = value;
            }
        }


        public override void LastEvaluateTask()
        {
            AlertsFactory.Current.RecordStressContinuedIncidentsLastEvaluation(base.Record, this);
        }


        /// <summary>
        /// Builds a new dictionary on each call, with "CategoryId" mapped to the current level and
        /// "Counters" to the stressed counters. The counters entry is the same dictionary instance
        /// held here, so changes made through it show in this object.
        /// </summary>
        public override SynchronizedDictionary<string, object> GetAdditinalProperties()
        {
            return new SynchronizedDictionary<string, object>
            {
                {
                    "CategoryId",
                    this.CurrentStressLevel
                },
                {
                    "Counters",
                    this.StressedCounters
                }
            };
        }


        /// <summary>
        /// Public, so the level and counters can be replaced after construction. Both are
        /// overwritten together, and the next GetAdditinalProperties call reflects the new values.
        /// </summary>
        public void SetAdditinalProperties(eRecordSeverityLevel recordSeverityLevel, Dictionary<string, StressedCounterInfo> stressedCounters)
        {
            this.CurrentStressLevel = recordSeverityLevel;
            this.StressedCounters = stressedCounters;
        }


        /// <summary>
        /// Clears this observation from the observer by record ID and its own ID before the base
        /// disposal runs; with no observer, only the base runs.
        /// </summary>
        public override void OnIncidentDisposed()
        {
            if (this._triggersObserver != null)
            {
                this._triggersObserver.ClearContinuedIncidents(base.Record.ID, base.ID);
            }
            base.OnIncidentDisposed();
        }
    }
}
