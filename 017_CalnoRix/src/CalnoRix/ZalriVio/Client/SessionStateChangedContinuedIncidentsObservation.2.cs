/*
 * Records a session state transition as a short continued incident. The constructor reads the from
 * and to states. It also looks up the session's user name when the properties ask for it, and
 * takes its MDT from the trigger's session-state settings. Starting the incident marks it Alive,
 * raises the started event and times its end at the current moment. InvalidateContinuedIncident
 * follows the same state handling as the computer-down observation, and disposal removes the
 * incident from the triggers observer.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Miscellaneous;

namespace CalnoRix.ZalriVio.Client
{
    public class SessionStateChangedContinuedIncidentsObservation: ContinuedIncidentsObservation
    {
        private TriggersObserver _triggerProvider;

        public SessionStateChangedContinuedIncidentsObservation(TriggersObserver triggerProvider, paRecord oRecord, IncidentTrigger trigger, Dictionary<string, object> properties, DelayedTaskExecuter oTaskExecuter, string globalId) : base(oRecord, trigger, oTaskExecuter, globalId)
        {
            _triggerProvider = triggerProvider;
            parseProperties(oRecord, properties);
            // MDT is read after parseProperties, so trigger.ConfigElement and its
            // SessionStateChangedProperties must not be null.
            MDT = trigger.ConfigElement.SessionStateChangedProperties.TriggerMDT;
        }

        private void parseProperties(paRecord oRecord, Dictionary<string, object> properties)
        {
            if (properties.TryGetValue("FromState", out var fromState))
            {
                // The integer is cast straight to e_SessionState, so a number outside the enum's
                // defined values is kept as it is, without an error.
                FromState = (e_SessionState)Convert.ToInt32(fromState);
            }
            if (properties.TryGetValue("ToState", out var toState))
            {
                ToState = (e_SessionState)Convert.ToInt32(toState);
            }
            // Only the presence of the key matters. The stored value is ignored and the name comes
            // from the record itself. For records that are neither session type, UserName stays
            // null.
            if (properties.TryGetValue("UserName", out var userName))
            {
                if (oRecord is paSessionRecord sessionRecord)
                {
                    UserName = sessionRecord.GetAccountNamePastOrPresent();
                }
                else if (oRecord is paXDSessionRecord xdSessionRecord)
                {
                    UserName = xdSessionRecord.GetAccountNamePastOrPresent();
                }
            }
        }

        public string UserName { get; private set; }

        public override SynchronizedDictionary<string, object> GetAdditinalProperties()
        {
            SynchronizedDictionary<string, object> dic = new SynchronizedDictionary<string, object>();
            // These keys match those read in parseProperties.
            dic["FromState"] = FromState;
            dic["ToState"] = ToState;
            dic["UserName"] = UserName;
            return dic;
        }

        public override void OnIncidentDisposed()
        {
            if (_triggerProvider != null)
            {
                _triggerProvider.ClearContinuedIncidents(Record.ID, ID);
            }
            base.OnIncidentDisposed();
        }

        public override void OnIncidentStarted()
        {
            // The state is set to Alive before the started event is raised. The end is then timed
            // at DateTime.Now, so every transition produces an incident that is already set to end
            // when it starts.
            State = eIncidentsObservationState.Alive;
            FireIncidentStarted(new ContinuedIncidentsObservationEventArgs(Record, IncidentType));
            TimeIncidentEnded(DateTime.Now);
        }

        public override void LastEvaluateTask()
        {
            AlertsFactory.Current.EvaluateSessionStateAlert(Record, this);
        }

        /// <summary>
        /// PendingCreation with no match disposes the incident. Alive with no match ends it at now
        /// plus mdt. PendingClose with a renewed match cancels the close task and returns to Alive.
        /// Closed and no longer Valid disposes it.
        /// </summary>
        public override void InvalidateContinuedIncident(bool unmatchToFilter, TimeSpan mdt)
        {
            switch (State)
            {
                case eIncidentsObservationState.PendingCreation:
                    {
                        if (unmatchToFilter)
                        {
                            Dispose();
                        }
                    }
                    break;
                case eIncidentsObservationState.Alive:
                    {
                        if (unmatchToFilter)
                        {
                            TimeIncidentEnded(DateTime.Now.Add(mdt));
                        }
                    }
                    break;
                case eIncidentsObservationState.PendingClose:
                    {
                        if (!unmatchToFilter)
                        {
                            RemoveCloseTask();
                            State = eIncidentsObservationState.Alive;
                        }
                    }
                    break;
                case eIncidentsObservationState.Closed:
                    {
                        if (!Valid)
                        {
                            Dispose();
                        }
                    }
                    break;
            }
        }
    }
}
