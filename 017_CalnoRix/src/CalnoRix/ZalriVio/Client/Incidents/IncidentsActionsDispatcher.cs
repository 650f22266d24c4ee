/*
 * Turns a started incident into follow-up actions. It writes each of the incident's event-log
 * actions to the event log, then raises ExecuteDumpActionEvent once per dump-to-disk action so
 * that subscribers perform the dump. Init must supply the event log before any incident starts.
 * Ended and is-alive notifications do nothing. Errors inside IncidentStarted are logged and
 * swallowed, so a failure stops the remaining actions for that incident without reaching the
 * caller.
 */
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using CalnoRix.General;
using System;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    //Triggered/Running incident events will be added to EL and isLog=true by default
    public class IncidentsActionsDispatcher : IAlertsDispatcher
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        private object _syncRoot = new object();
        private paEventLog _EL;
        private paConsoleEngine _Engine;

        #region Events
        public event EventHandler<IncidentsFollowupActionErrorEventArgs> IncidentsFollowupActionError;
        private void OnIncidentsFollowupActionError(string message)
        {
            if (IncidentsFollowupActionError != null)
                IncidentsFollowupActionError(this, new IncidentsFollowupActionErrorEventArgs(message));
        }

        public event EventHandler<ExecuteDumpActionEvent> ExecuteDumpActionEvent;
        private void OnDumpAction(IncidentDumpToDiskAction dumpAction)
        {
            if (ExecuteDumpActionEvent != null)
                ExecuteDumpActionEvent(this, new ExecuteDumpActionEvent(dumpAction));
        }

        #endregion

        paUserContext _userContext; //= new paUserContext() would stop working after relogin

        private paUserContext UserContext
        {
            get
            {
                // Created on first read and then reused by every later read.
                _userContext = _userContext ?? new paUserContext();
                return _userContext;
            }
        }

        /// <summary>
        /// Must run before IncidentStarted; without an event log the first ForceLog call throws,
        /// and the catch block only logs it.
        /// </summary>
        public void Init(paEventLog oEL, paConsoleEngine engine)
        {
            this._EL = oEL;
            this._Engine = engine;
        }

        public void IncidentStarted(IncidentsEventArgs e)
        {
            // These null-conditional reads only feed the log prefix; the try block reads
            // e.Incident directly, so a null incident throws there and is caught.
            var incidentTriggerId = e.Incident?.TriggerId;
            var incidentTriggerName = e.Incident?.Trigger?.TriggerName;
            Log.Debug($"[{incidentTriggerId}] [{incidentTriggerName}] IncidentsActionsDispatcher started");
            try
            {
                var allowedPublishedEvenetTypesProperties = e.Incident.GetEventLogActionsProperties();
                foreach (var properties in allowedPublishedEvenetTypesProperties)
                {
                    // Message, entry type and event id all come from the action; the id is cast to
                    // int for the log call.
                    _EL.ForceLog(properties.Message, properties.EntryType, (int)properties.EventId, true);
                    Log.Debug($"[{incidentTriggerId}] [{incidentTriggerName}] {properties.EntryType} added to EntryLog. CreateTime= {e.Incident?.Trigger?.CreationTime}");
                }

                // Runs only after every event-log entry is written, so an exception in that loop
                // skips all dump actions.
                var allowedPublishedDumpTypesProperties = e.Incident.GetDumpToDiskActionsProperties();
                foreach (var properties in allowedPublishedDumpTypesProperties)
                {
                    // Handlers run synchronously here; one that throws ends the loop, and the
                    // catch below handles it.
                    OnDumpAction(properties);
                    Log.Debug(
                        $"[{incidentTriggerId}] [{incidentTriggerName}] Dump Action executed. CreateTime= {e.Incident?.Trigger?.CreationTime}");
                }
            }
            catch (Exception ex)
            {
                // The exception description is written to the class logger, not to the event log.
                string msg = "Unexpected error occurred during record notification on console engine.\r\n" + sxEventLog.GetExceptionDescription(ex, true);
                Log.ErrorFormat(msg);
            }

        }

        public void IncidentEnded(IncidentsEventArgs e)
        {
            //Not used
        }

        public void IncidentNotifyIsAlive(IncidentsEventArgs e)
        {
            //Not used
        }
    }
}
