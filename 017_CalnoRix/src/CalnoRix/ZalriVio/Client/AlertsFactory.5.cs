/*
 * Manages the incident side of AlertsFactory. It keeps a concurrent map of active Incident objects
 * and reacts to the lifecycle events of ContinuedIncidentsObservation objects: started, alive,
 * ended, ended explicitly and disposed. Each event is forwarded to every registered
 * IAlertsDispatcher through a snapshot copied under a lock. An observation's events reach these
 * handlers only after RegisterObserverEvents has wired it. OnIncidentStarted creates and stores
 * the Incident, and OnIncidentDisposed unwires the observation and removes the Incident. The
 * evaluation methods run a record's matching triggers through ExamineTriggersFilterAndSchedule
 * and, for each trigger that passes, time incident creation on the given observation.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CalnoRix.General;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using System.Diagnostics;
using CalnoRix.Common;
using CalnoRix.Collections;
using ZalriVio.Local.Alerts.Lib;
using CalnoRix.ZalriVio.Client.Alerts.ScheduledTriggers;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.UMPrivateCloud.Common;
using System.Linq;
using CalnoRix.ZalriVio.Client.Users.SwitchUsers;
using CalnoRix.ZalriVio.Client.Utils;
using CalnoRix.ZalriVio.Client.UserSessions;

namespace CalnoRix.ZalriVio.Client
{
    public partial class AlertsFactory : Incidents.TriggersAlerts
    {
        #region Overrides for TriggersAlerts (Incidents management)

        [IncidentsManager]
        public List<string> GetTriggersIds()
        {
            // Delegates directly to triggersCollection; the returned list comes from that
            // collection unchanged.
            return triggersCollection.GetTriggersIds();
        }

        [IncidentsManager]
        public bool TryGetIncidentTrigger(string stringGuidId, out IncidentTrigger trigger)
        {
            // The lookup is by the trigger's id as a string; both the result and the out value
            // come from triggersCollection.
            return triggersCollection.TryGetIncidentById(stringGuidId, out trigger);
        }

        [IncidentsManager]
        public string GetRecordGlobalId(paRecord record)
        {
            // The organization id is read from ConsoleEngine on every call, so the id reflects
            // whichever organization is current when the call is made.
            Guid organizationId = ConsoleEngine.CurrentOrganizationId;           
            return GetRecordUniqueIdentifier(record, organizationId);          
        }

        #endregion

        #region Incidents management

        [IncidentsManager]
        public bool TryGetIncident(string key, out Incident incident)
        {
            // Incidents are stored under Incident.Key by OnIncidentStarted, but the handlers below
            // look them up by the observation's ID, so those lookups only succeed when the two
            // values match.
            return incidents.TryGetValue(key, out incident);
        }

        [IncidentsManager]
        public void UpdateIncidentServerId(string key, uint serverId)
        {
            Incident incident;
            // An unknown key is ignored: no incident is created and no error is raised.
            if (incidents.TryGetValue(key, out incident))
            {
                incident.ServerIncidentId = serverId;
            }
        }

        [IncidentsManager]
        public void AddComputerDownContinuedIncidents(ContinuedIncidentsObservation continuedIncident)
        {
            // The indexer overwrites any observation already stored under the same ID instead of
            // failing on a duplicate.
            computerDownContinuedIncidents[continuedIncident.ID] = continuedIncident;
        }

        [IncidentsManager]
        public void RemoveComputerDownContinuedIncidents(ContinuedIncidentsObservation continuedIncident)
        {
            // This only drops the map entry; the observation itself is not disposed here.
            if (computerDownContinuedIncidents.ContainsKey(continuedIncident.ID))
            {
                ContinuedIncidentsObservation ctn;
                computerDownContinuedIncidents.TryRemove(continuedIncident.ID, out ctn);
            }
        }

        [IncidentsManager]
        protected void ClearComputerDownContinuedIncidents()
        {
            // The values are copied to an array, disposed from that copy, and the map is cleared
            // only after every observation has been disposed.
            var values = new ContinuedIncidentsObservation[computerDownContinuedIncidents.Values.Count];
            computerDownContinuedIncidents.Values.CopyTo(values, 0);
            foreach (ContinuedIncidentsObservation value in values)
            {
                value.Dispose();
            }
            computerDownContinuedIncidents.Clear();
        }

        [IncidentsManager]
        public void RegisterObserverEvents(ContinuedIncidentsObservation continuedIncident)
        {
            // Each call adds one more subscription, so registering the same observation twice
            // makes every handler run twice per event.
            continuedIncident.IncidentStarted += OnIncidentStarted;
            continuedIncident.IncidentEnded += OnIncidentEnded;
            continuedIncident.IncidentEndedExplicitly += OnIncidentEndedExplicitly;
            continuedIncident.IncidentIsAlive += OnIncidentIsAlive;
            continuedIncident.IncidentDisposed += OnIncidentDisposed;
        }

        [IncidentsManager]
        private void UnregisterObserverEvents(ContinuedIncidentsObservation continuedIncident)
        {
            // Removes exactly the five handlers added by RegisterObserverEvents; this is called
            // from OnIncidentDisposed so a disposed observation stops reaching this factory.
            continuedIncident.IncidentStarted -= OnIncidentStarted;
            continuedIncident.IncidentEnded -= OnIncidentEnded;
            continuedIncident.IncidentEndedExplicitly -= OnIncidentEndedExplicitly;
            continuedIncident.IncidentIsAlive -= OnIncidentIsAlive;
            continuedIncident.IncidentDisposed -= OnIncidentDisposed;
        }

        [IncidentsManager]
        private void OnIncidentIsAlive(object sender, ContinuedIncidentsObservationEventArgs e)
        {
            var obs = sender as ContinuedIncidentsObservation;
            // Events whose sender is not a ContinuedIncidentsObservation are ignored.
            if (obs == null)
            {
                return;
            }
            NotifyIncidentIsAlive(obs, e);
        }

        [IncidentsManager]
        private void NotifyIncidentIsAlive(ContinuedIncidentsObservation continuedIncident, ContinuedIncidentsObservationEventArgs e)
        {
            Incident incident;
            // Nothing is dispatched unless an incident is stored under the observation's ID, which
            // happens only after OnIncidentStarted has succeeded.
            if (incidents.TryGetValue(continuedIncident.ID, out incident))
            {
                // ResendAction and Repettions are carried over from the observation's event args
                // so dispatchers can see them.
                DispatchNotifyIsAlive(new IncidentsEventArgs(incident, e.ResendAction, e.Repettions));
            }
        }

        [IncidentsDispatcher]
        private void DispatchNotifyIsAlive(IncidentsEventArgs e)
        {
            // Each dispatcher runs in its own try/catch, so an exception in one is logged and the
            // remaining dispatchers still receive the notification.
            foreach (IAlertsDispatcher dispatcher in Current.GetDispatchersSnapshot())
            {
                try
                {
                    log.Info(String.Format("[{0}] DispatchNotifyIsAlive type={1} IncidentTime={2} createTime={3}", e.Incident.TriggerId, 
                    dispatcher.GetType(), e.Incident.TimeNow, e.Incident.Trigger.CreationTime));
                    dispatcher.IncidentNotifyIsAlive(e);
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("An error occurred while processing a notification event on a stressed record.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
                }
            }
        }


        [IncidentsDispatcher]
        private IAlertsDispatcher[] GetDispatchersSnapshot()
        {
            IAlertsDispatcher[] dispatchersCopy = null;
            // The copy is taken under the lock on alertsDispatchers, so the dispatch loops can
            // enumerate it without holding the lock.
            lock (alertsDispatchers)
            {
                dispatchersCopy = alertsDispatchers.ToArray();
            }
            return dispatchersCopy;
        }

        [IncidentsManager]
        private void OnIncidentEnded(object sender, ContinuedIncidentsObservationEventArgs e)
        {
            var obs = sender as ContinuedIncidentsObservation;
            // The incident is marked and dispatched first; the observation then gets TimeDispose
            // rather than the immediate Dispose used for an explicit end.
            MarkIncidentEnded(sender, e);
            obs.TimeDispose();
        }

        /// <summary>
        /// Shared by both end handlers. It looks up the incident by the observation's ID and, if
        /// one is found, records how it closed and dispatches the end. An unknown ID is silently
        /// skipped.
        /// </summary>
        private void MarkIncidentEnded(object sender, ContinuedIncidentsObservationEventArgs e)
        {
            var obs = sender as ContinuedIncidentsObservation;
            if (obs == null)
            {
                return;
            }
            Incident incident;
            if (incidents.TryGetValue(obs.ID, out incident))
            {
                // ClosedExplicit is copied from the event args before dispatch, so every
                // dispatcher sees how the incident was closed.
                incident.ClosedExplicit = e.ClosedExplicit;
                DispatchIncidentEnded(new IncidentsEventArgs(incident));

                log.Debug(string.Format("[{0}][{1}] onIncidentEnded - IncidentTime= {2} createTime= {3}",
                     obs.ID, incident.TriggerId, incident.TimeNow, incident.Trigger?.CreationTime));
            }
        }

        [IncidentsDispatcher]
        private void OnIncidentEndedExplicitly(object sender, ContinuedIncidentsObservationEventArgs e)
        {
            var continuedIncident = sender as ContinuedIncidentsObservation;
            MarkIncidentEnded(sender, e);
            // An explicit end disposes the observation straight after dispatching, instead of
            // calling TimeDispose as OnIncidentEnded does.
            continuedIncident.Dispose();
        }

        [IncidentsDispatcher]
        private void DispatchIncidentEnded(IncidentsEventArgs e)
        {
            // The ClosedIncidents counter goes up once per ended event, before dispatch, however
            // many dispatchers there are.
            IncidentsActivityObject.ClosedIncidents.Increment();
            foreach (var dispatcher in AlertsFactory.Current.GetDispatchersSnapshot())
            {
                try
                {
                    log.Info(String.Format("[{0}] DispatchIncidentEnded. Dispatcher= {1}. IncidentTime= {2} CreateTime= {3} recordID= {4}  name= '{5}'",
                   e.Incident.TriggerId, dispatcher.GetType(), e.Incident.TimeNow, e.Incident.Trigger.CreationTime, e.Incident.Record.ObjectId, e.Incident.Record.ObjectName));
                    dispatcher.IncidentEnded(e);
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("An error occurred while processing a notification event on a stressed record.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
                }
            }
        }

        [IncidentsManager]
        private void OnIncidentStarted(object sender, ContinuedIncidentsObservationEventArgs e)
        {
            var continuedIncident = sender as ContinuedIncidentsObservation;
            if (continuedIncident == null)
            {
                return;
            }
            try
            {
                // The incident is built from the record in the event args, the observation's
                // trigger and its additional properties; its global id comes from
                // GetRecordGlobalId.
                Incident incident = CreateIncident(e.Record, continuedIncident.Trigger, continuedIncident.GetAdditinalProperties());
                log.Info(string.Format("[{0}][{1}] [{2}] continuedIncident_IncidentStarted. State= {3} createdTime = {4} IncidentTime= {5}", 
                    continuedIncident.ID, continuedIncident?.Trigger?.TriggerID, continuedIncident?.Trigger?.TriggerName,
                    continuedIncident?.State, continuedIncident?.Trigger?.CreationTime, incident.TimeNow));
                // The incident is stored before dispatch, so later alive and ended events can find
                // it. The indexer replaces any incident already under the same key. If any later
                // step throws, the exception is logged, the remaining steps are skipped, and the
                // stored incident stays in the map.
                incidents[incident.Key] = incident;
                _incidentsEventReportManager?.UpdateIncidentsDeltaDictionary(incident);
                DispatchIncidentStarted(new IncidentsEventArgs(incident));
                continuedIncident.SetFollowUpActions();
                UpdateIncidentStats();
                // Runs last, after dispatch and stats, so a scheduled trigger's incident is fully
                // started before it is ended.
                FireExplicitEndForScheduledTrigger(continuedIncident);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("[{0}][{1}] continuedIncident_IncidentStarted - error in incident started, error = {2}", continuedIncident.ID, continuedIncident?.Trigger?.TriggerID, ex));
            }
        }

        /// <summary>
        /// Only triggers whose config is marked IsScheduledTrigger are affected. For those, the
        /// observation is ended explicitly right after starting, passing true as the third argument
        /// of the event args.
        /// </summary>
        private static void FireExplicitEndForScheduledTrigger(ContinuedIncidentsObservation continuedIncident)
        {
            var config = continuedIncident?.Trigger?.ConfigElement;
            if (config != null && config.IsScheduledTrigger)
            {
                continuedIncident.FireIncidentEndedExplicitly(new ContinuedIncidentsObservationEventArgs(continuedIncident.Record, continuedIncident.IncidentType, true));
            }
        }

        private void UpdateIncidentStats()
        {
            try
            {
                // With no stats object the update is skipped.
                if (stats == null)
                {
                    return;
                }
                // TotalIncidents is set to the current map size. TotalScheduledIncidents is
                // incremented on every call, including calls from OnIncidentDisposed, so one
                // incident that starts and is later disposed adds 2 to it.
                stats.TotalIncidents = incidents.Count;
                
                stats.TotalScheduledIncidents++;
            }
            catch (Exception ex)
            {
                log.Error($"There was an exception in the incidents' update stats process, error = {ex}");
            }
        }

        [IncidentsManager]
        private Incident CreateIncident(paRecord record, IncidentTrigger trigger)
        {
            // This overload passes an empty SynchronizedDictionary, so the incident starts with no
            // additional properties.
            return CreateIncident(record, trigger, new SynchronizedDictionary<string, object>());
        }

        [IncidentsManager]
        private Incident CreateIncident(paRecord record, IncidentTrigger trigger, SynchronizedDictionary<string, object> additionalProperties)
        {
            // The global id is computed at creation time, so it uses the organization that is
            // current at that moment.
            return new Incident(record, trigger, GetRecordGlobalId(record), additionalProperties);
        }

        [IncidentsDispatcher]
        private void DispatchIncidentStarted(IncidentsEventArgs e)
        {
            // The null-conditional reads only protect these two log values; e.Incident is
            // dereferenced unconditionally below.
            string triggerId = e.Incident?.TriggerId;
            string triggerName = e.Incident?.Trigger?.TriggerName;
            log.Info($"[{triggerId}][{triggerName}] DispatchIncidentStarted. Dispatcher invokation started");
            IncidentsActivityObject.DiscoverdIncidents.Increment();
            IncidentsActivityObject.IncidentsRate.Increment();

            // For the seven alert and alarm types listed, ClosedIncidents is also incremented at
            // start. For example, a scanalarm incident adds one each to DiscoverdIncidents,
            // IncidentsRate and ClosedIncidents before any dispatcher runs.
            if (e.Incident.IncidentType== eIncidentType.scanalarm || e.Incident.IncidentType == eIncidentType.triggerAlert || e.Incident.IncidentType == eIncidentType.triggerAlarm 
                || e.Incident.IncidentType == eIncidentType.triggerAccessAlert|| e.Incident.IncidentType == eIncidentType.triggerAccessAlarm
                || e.Incident.IncidentType == eIncidentType.triggerActionFailedAlarm|| e.Incident.IncidentType == eIncidentType.triggerActionFailedAlert)
                IncidentsActivityObject.ClosedIncidents.Increment();

            // GetIncidentInfo is called once, before the first dispatcher receives the incident.
            e.Incident.GetIncidentInfo();
            foreach (var dispatcher in AlertsFactory.Current.GetDispatchersSnapshot())
            {
                try
                {
                    log.Info(string.Format("[{0}] [{1}] DispatchIncidentStarted. Dispatcher= {2}. IncidentTime= {3} CreateTime= {4} recordID= {5}  name= '{6}'",
                        triggerId, triggerName, dispatcher.GetType(), e.Incident.TimeNow, e.Incident.Trigger?.CreationTime, e.Incident.Record?.ObjectId, e.Incident.Record?.ObjectName));
                    dispatcher.IncidentStarted(e);
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("{0}] [{1}] DispatchIncidentStarted. An error occurred while processing a notification event on a stressed record   recordID= {2}  name= '{3}'.\r\n{4}",
                        triggerId, triggerName, e.Incident.Record?.ObjectId, e.Incident.Record?.ObjectName, sxEventLog.GetExceptionDescription(ex, true)));
                }
            }
        }

        [IncidentsManager]
        private void OnIncidentDisposed(object sender, ContinuedIncidentsObservationEventArgs e)
        {
            var obs = sender as ContinuedIncidentsObservation;
            if (obs == null)
            {
                return;
            }

            // ComputerDown observations are also kept in computerDownContinuedIncidents, so they
            // are dropped from that map as well.
            if (obs.IncidentType == eIncidentType.ComputerDown)
            {
                RemoveComputerDownContinuedIncidents(obs);
            }
            // Handlers are detached before the incident is removed, so this observation raises no
            // further events into this factory.
            UnregisterObserverEvents(obs);
            if (incidents.ContainsKey(obs.ID))
            {
                Incident removedIncident;
                // The incident is removed by the observation's ID; the success flag is not used.
                bool write = incidents.TryRemove(obs.ID, out removedIncident);
                log.Info($"continuedIncident_IncidentDisposed  REMOVED   IncidentId= {obs.ID}   recordID = {obs.Record.ObjectId}  name= '{obs.Record.ObjectName}'");
            }
            // Stats are refreshed after the removal, so TotalIncidents reflects the smaller map.
            UpdateIncidentStats();
        }

        [IncidentsManager]
        internal void EvaluateComputerDownIncidents(paRecord record, ComputerDownContinuedIncidentsObservation continuedIncident)
        {
            ComputerDownContinuedIncidentsObservation computerDownIncident = continuedIncident;
            if (computerDownIncident == null)
            {
                // A null observation means there is nothing to time.
                return;
            }
            // When DisableIncidents is set, no triggers are queried and nothing is timed.
            if (!DisableIncidents)
            {
                foreach (IncidentTrigger trigger in QueryMatchingComputerDownTriggers(record))
                {
                    if (ExamineTriggersFilterAndSchedule(trigger, record))
                    {
                        // This runs once per trigger that passes the filter and schedule check.
                        // With two matching triggers, TimeIncidentCreated is called twice on the
                        // same observation with its StressDuration.
                        computerDownIncident.TimeIncidentCreated(computerDownIncident.StressDuration);
                    }
                }
            }
        }

        [IncidentsManager]
        internal void EvaluateSessionStateChangedIncidents(paRecord record, SessionStateChangedContinuedIncidentsObservation continuedIncident)
        {
            SessionStateChangedContinuedIncidentsObservation sessionStateChanged = continuedIncident;
            if (sessionStateChanged == null)
            {
                return;
            }
            if (!DisableIncidents)
            {
                foreach (IncidentTrigger trigger in QueryMatchingSessionStateChangedTriggers(record))
                {
                    if (ExamineTriggersFilterAndSchedule(trigger, record))
                    {
                        // Same pattern as the computer-down case: each trigger that passes the
                        // filter and schedule check times creation on the one session-state
                        // observation.
                        sessionStateChanged.TimeIncidentCreated(sessionStateChanged.StressDuration);
                    }
                }
            }
        }

        [IncidentsManager]
        public void RecordStressContinuedIncidentsLastEvaluation(paRecord record, StressRecordContinuedIncidentsObservation continuedIncident)
        {
            StressRecordContinuedIncidentsObservation stressRecord = continuedIncident;
            if (stressRecord == null)
            {
                return;
            }
            // The severity is read once and used both to select the matching triggers and to set
            // the observation's additional properties.
            eRecordSeverityLevel sverity = record.RecordSeverityLevel;
            if (!DisableIncidents)
            {
                foreach (IncidentTrigger trigger in QueryMatchingRecordStressTriggers(record, sverity))
                {
                    if (ExamineTriggersFilterAndSchedule(trigger, record))
                    {
                        // Properties are set before TimeIncidentCreated, so they are in place when
                        // creation is timed.
                        stressRecord.SetAdditinalProperties(sverity, record.GetTriggerDefaultProperties());
                        stressRecord.TimeIncidentCreated(stressRecord.StressDuration);
                    }
                }
            }
        }

        [IncidentsManager]
        public void RecordStressContinuedAdvancedIncidentsLastEvaluation(paRecord record, StressSettings.StressRecordContinuedAdvancedIncidentsObservation continuedIncident)
        {
            StressSettings.StressRecordContinuedAdvancedIncidentsObservation stressRecord = continuedIncident;
            if (stressRecord == null)
            {
                return;
            }
            // Unlike the other evaluations, this one returns early, but the effect is the same: no
            // triggers are queried when incidents are disabled.
            if (DisableIncidents)
            {
                return;
            }
            foreach (IncidentTrigger trigger in QueryMatchingRecordStressAdvancedTriggers(record))
            {
                if (ExamineTriggersFilterAndSchedule(trigger, record))
                {
                    // The advanced properties are built from the trigger's
                    // FilterAttributesThresholds at the current local time, with null as the last
                    // argument.
                    stressRecord.SetAdditinalProperties(record.BuildTriggerAdvancedProperties(trigger.FilterAttributesThresholds, DateTime.Now, null));
                    stressRecord.TimeIncidentCreated(stressRecord.StressDuration);
                }
            }
        }

        /// <summary>
        /// Returns the matched triggers that have no observation yet under the key derived from the
        /// trigger and the record's global id, keeping their order. For example, triggers A and B
        /// where only A's key exists give [B]; an empty input gives an empty list.
        /// </summary>
        [IncidentsManager]
        private List<IncidentTrigger> FilterNewTriggers(ConcurrentDictionary<string, ContinuedIncidentsObservation> existingIncidents, List<IncidentTrigger> matchedTriggers, string globalId)
        {
            List<IncidentTrigger> triggersForNewIncidents = new List<IncidentTrigger>();

            foreach (IncidentTrigger trigger in matchedTriggers)
            {
                string key = trigger.GetIncidentKeyByRecordGlobalId(globalId);
                ContinuedIncidentsObservation existingIncident;
                if (!existingIncidents.TryGetValue(key, out existingIncident))
                {
                    triggersForNewIncidents.Add(trigger);
                }
            }
            return triggersForNewIncidents;
        }

        [IncidentsManager]
        private void EvaluateComputerDownObservations(ConcurrentDictionary<string, ContinuedIncidentsObservation> existingIncidents)
        {
            foreach (ContinuedIncidentsObservation continuedIncidentBase in existingIncidents.Values)
            {
                // This is a direct cast, so every value in the map must be a
                // ComputerDownContinuedIncidentsObservation or an InvalidCastException stops the
                // loop.
                ComputerDownContinuedIncidentsObservation continuedIncident = (ComputerDownContinuedIncidentsObservation)continuedIncidentBase;

                // The trigger is asked with true as the second argument. A negative answer
                // invalidates the observation with its StressDuration.
                bool confidenceShouldBeInvoked = continuedIncident.Trigger.ShouldBeInvoked(continuedIncident.Record, true);
                continuedIncident.InvalidateContinuedIncident(!confidenceShouldBeInvoked, continuedIncident.StressDuration);
                ContinuedIncidentsObservation o;
                // Disposed observations are removed from the map passed in while it is being
                // enumerated, which the concurrent dictionary permits.
                if (IsDisposed(continuedIncident))
                {
                    bool removed = existingIncidents.TryRemove(continuedIncident.ID, out o);
                }
            }
        }

        [IncidentsManager]
        private void EvaluateSessionStateChanges(ConcurrentDictionary<string, ContinuedIncidentsObservation> existingIncidents, e_SessionState fromState, e_SessionState toState)
        {
            foreach (ContinuedIncidentsObservation continuedIncidentBase in existingIncidents.Values)
            {
                // As above, every value must be a SessionStateChangedContinuedIncidentsObservation
                // or the cast throws.
                SessionStateChangedContinuedIncidentsObservation continuedIncident = (SessionStateChangedContinuedIncidentsObservation)continuedIncidentBase;

                // The event matches only if both states, compared as ints, equal the trigger's
                // FromSate and ToState. For example, a change from 1 to 2 checked against a
                // trigger set from 1 to 3 gives false.
                bool eventStartedSameAsTriggerSessionState = (int)fromState == continuedIncident.Trigger.SessionStateChangedProperties.FromSate && (int)toState == continuedIncident.Trigger.SessionStateChangedProperties.ToState;
                bool confidenceShouldBeInvoked = continuedIncident.Trigger.ShouldBeInvoked(continuedIncident.Record, eventStartedSameAsTriggerSessionState);
                continuedIncident.InvalidateContinuedIncident(!confidenceShouldBeInvoked, continuedIncident.StressDuration);
                ContinuedIncidentsObservation o;
                // After invalidation, an observation that is disposed is taken out of the map so
                // later evaluations skip it.
                if (IsDisposed(continuedIncident))
                {
                    bool removed = existingIncidents.TryRemove(continuedIncident.ID, out o);
                }
            }
        }
        #endregion
    }
}
