/*
 * Continued-incident observation for session state change triggers, carrying the from and to
 * states and the user name taken at construction. Its stress duration comes from the trigger's
 * session-state settings, and the last evaluation is handed to AlertsFactory.Current. Invalidation
 * moves it between observation states. On disposal it first asks the trigger observer to clear
 * this record's continued incident.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Miscellaneous;

namespace CalnoRix.ZalriVio.Client
{
    public class SessionStateChangedContinuedIncidentsObservation : ContinuedIncidentsObservation
    {
        private TriggersObserver _triggerProvider = null;

        public SessionStateChangedContinuedIncidentsObservation(TriggersObserver triggerProvider, paRecord oRecord, IncidentTrigger trigger,  Dictionary<string, object> properties, DelayedTaskExecuter oTaskExecuter, string globalId)
            : base(oRecord, trigger, oTaskExecuter, globalId)
        {
            this._triggerProvider = triggerProvider;
            InitializeProperties(oRecord, properties);
            StressDuration = trigger.ConfigElement.SessionStateChangedProperties.TriggerMDT;
        }

        public e_SessionState FromState { get; private set; }
        public e_SessionState ToState { get; private set; }
        public String UserName { get; private set; }

        public override SynchronizedDictionary<string, object> GetAdditinalProperties()
        {
            return new SynchronizedDictionary<string, object>
            {
                { "FromState", FromState },
                { "ToState", ToState },
                { "UserName", UserName }
            };
        }

        public override void OnIncidentDisposed()
        {
            if (_triggerProvider != null)
            {
                _triggerProvider.ClearContinuedIncidents(Record.ID, ID);
            }
            base.OnIncidentDisposed();
        }

        /// <summary>
        /// Marks the observation Alive and fires the start event, then gives TimeIncidentEnded the
        /// current time right away, rather than waiting for an unmatch in
        /// InvalidateContinuedIncident.
        /// </summary>
        public override void OnIncidentStarted()
        {
            State = eIncidentsObservationState.Alive;
            FireIncidentStarted(new ContinuedIncidentsObservationEventArgs(Record, IncidentType));

            TimeIncidentEnded(DateTime.Now);
        }

        public override void LastEvaluateTask()
        {
            AlertsFactory.Current.EvaluateSessionStateChangedIncidents(this.Record, this);
        }

        /// <summary>
        /// A pending creation that no longer matches is disposed. An Alive observation that stops
        /// matching has its end timed mdt after now. A pending close that matches again drops its
        /// close task and returns to Alive. A closed one is disposed once it is no longer Valid.
        /// All other combinations are left as they are.
        /// </summary>
        public override void InvalidateContinuedIncident(bool unmatchToFilter, TimeSpan mdt)
        {
            switch (State)
            {
                case eIncidentsObservationState.PendingCreation:
                    if (unmatchToFilter)
                    {
                        Dispose();
                    }
                    break;
                case eIncidentsObservationState.Alive:
                    if (unmatchToFilter)
                    {
                        TimeIncidentEnded(DateTime.Now.Add(mdt));
                    }
                    break;
                case eIncidentsObservationState.PendingClose:
                    if (!unmatchToFilter)
                    {
                        RemoveCloseTask();
                        State = eIncidentsObservationState.Alive;
                    }
                    break;
                case eIncidentsObservationState.Closed:
                    if (!Valid)
                        Dispose();
                    break;
            }
        }

        /// <summary>
        /// FromState and ToState are read as integers and cast to e_SessionState; a missing key
        /// leaves the enum's default value. The UserName entry's value is never read: its presence
        /// only triggers reading the name from the record. paSessionRecord is checked first, then
        /// paXDSessionRecord, and any other record type leaves UserName null.
        /// </summary>
        private void InitializeProperties(paRecord record, Dictionary<string, object> properties)
        {
            object oValue;
            if (properties.TryGetValue("FromState", out oValue))
                FromState = (e_SessionState)Convert.ToInt32(oValue);
            if (properties.TryGetValue("ToState", out oValue))
                ToState = (e_SessionState)Convert.ToInt32(oValue);
            if (properties.TryGetValue("UserName", out oValue))
            {
                paSessionRecord oSession = record as paSessionRecord;
                if (oSession != null)
                {
                    UserName = oSession.GetAccountNamePastOrPresent();
                    return;
                }
                paXDSessionRecord oXDSession = record as paXDSessionRecord;
                if (oXDSession != null)
                    UserName = oXDSession.GetAccountNamePastOrPresent();
            }
        }
    }
}
