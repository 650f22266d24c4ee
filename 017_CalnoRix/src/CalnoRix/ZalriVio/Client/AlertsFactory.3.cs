/*
 * Keeps the incident machinery of this factory in step with configuration and with live record
 * events. A stress-settings update is applied to StressCache and AlertsCache while a tracker
 * gathers the affected records, which are then invalidated through the stress adapter before a
 * single configuration update is fired. Public and common configuration load and unload handlers
 * fill or clear the caches, trigger collection and schedules under triggersCollectionGuard, and
 * then raise the matching events. Computer-down, stress-severity and session-state events are
 * examined against matching triggers and return creation parameters for incidents not already in
 * the continued-incidents dictionary. Session, process and event-log additions and removals go
 * straight to ExamineTriggers, and adding or removing a trigger raises the matching event.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Triggers;
using FolderTreeSync;
using CalnoRix.Common;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.StressSettings;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.General;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client
{
    public partial class AlertsFactory : TriggersAlerts
    {
        /// <summary>
        /// Works through each change list in the event args in a fixed order, updating the caches
        /// and recording which records need their stress re-evaluated. If any cache step throws,
        /// the rest of the try block is skipped and the error is only logged. Records already
        /// tracked by then are still invalidated below.
        /// </summary>
        private void OnStressSettingsUpdated(object sender, StressSettingsUpdatedEventsArgs e)
        {
            // Created outside the try so that records tracked before a failure still reach the
            // invalidation step after the catch.
            FolderStressChangeTracker folderStressChangeTracker = new FolderStressChangeTracker();

            try
            {
                // Only this loop checks the lookup result for null, so a removed descriptor whose
                // folder is no longer in the tree is simply skipped.
                foreach (cuFolderTreeItem item in e.RemovedStressDescriptors)
                {
                    paTreeContainerEntityRecord deferAlertForRecord = FindFolderRecord(item);
                    if (deferAlertForRecord != null)
                    {
                        // Clear Cache
                        StressCache.ResetStressCache(deferAlertForRecord);
                        // The folder itself gets a full refresh, and so does every record that
                        // AlertsCache.Remove reports for it.
                        folderStressChangeTracker.MarkRefreshAll(deferAlertForRecord);

                        foreach (paTreeContainerEntityRecord record in AlertsCache.Remove(deferAlertForRecord))
                        {
                            folderStressChangeTracker.MarkRefreshAll(record);
                        }
                    }
                }
                // The folder's custom alert settings replace its cached entry, and every record
                // AlertsCache.Set returns is marked for a full refresh.
                foreach (cuFolderTreeItem item in e.AddedOrUpdatedAlertSettings)
                {
                    paTreeContainerEntityRecord deferAlertForRecord = FindFolderRecord(item);
                    foreach (paTreeContainerEntityRecord record in AlertsCache.Set(deferAlertForRecord, item.CustomStressSettings.AlertSettings))
                    {
                        folderStressChangeTracker.MarkRefreshAll(record);
                    }
                }

                // Removing alert settings marks the records reported by AlertsCache.Remove for a
                // full refresh, the same way as above.
                foreach (cuFolderTreeItem item in e.RemovedAlertSettings)
                {
                    paTreeContainerEntityRecord deferAlertForRecord = FindFolderRecord(item);
                    foreach (paTreeContainerEntityRecord record in AlertsCache.Remove(deferAlertForRecord))
                    {
                        folderStressChangeTracker.MarkRefreshAll(record);
                    }
                }

                // Counter changes are narrower. Each record StressCache.Set returns is marked only
                // for the one table, counter and filter, rather than for a full refresh.
                foreach (var updatedItem in e.AddedOrUpdatedCounters)
                {
                    paTreeContainerEntityRecord deferAlertForRecord = FindFolderRecord(updatedItem.FolderItem);
                    foreach (paTreeContainerEntityRecord record in StressCache.Set(deferAlertForRecord, updatedItem.CounterStressDescriptor, updatedItem.TableName, updatedItem.FilterName))
                    {
                        folderStressChangeTracker.AddSpecificField(record, updatedItem.TableName, updatedItem.CounterName, updatedItem.FilterName);
                    }
                }

                // Removed counters mark the same single table, counter and filter field on each
                // record that StressCache.Remove returns.
                foreach (var updatedItem in e.RemovedCounters)
                {
                    paTreeContainerEntityRecord deferAlertForRecord = FindFolderRecord(updatedItem.FolderItem);
                    foreach (paTreeContainerEntityRecord record in StressCache.Remove(deferAlertForRecord, updatedItem.CounterName, updatedItem.TableName, updatedItem.FilterName))
                    {
                        folderStressChangeTracker.AddSpecificField(record, updatedItem.TableName, updatedItem.CounterName, updatedItem.FilterName);
                    }
                }
            }
            catch (Exception exc)
            {
                // Carries the full exception description. The exception is logged and swallowed,
                // so the handler never rethrows.
                string errorMessage = $"An error occurred while updating custom folders cache stress.\r\n{sxEventLog.GetExceptionDescription(exc, true)}";
                log.Error(errorMessage);
            }


            // If no record was tracked, nothing is invalidated and no configuration update is
            // fired.
            if (!folderStressChangeTracker.IsEmpty)
            {
                IRecordsStressConfigurationAdapter recordsStressConfigurationAdapter = ConsoleEngine.GetProvider<IRecordsStressConfigurationAdapter>();

                // Each entry pairs a record with what was tracked for it, and both are handed to
                // InvalidateFolderStress.
                foreach (var item in folderStressChangeTracker.AffectedRecords)
                {
                    recordsStressConfigurationAdapter.InvalidateFolderStress(item.Key, item.Value);
                }

                // Fired once, after every affected record has been invalidated, rather than once
                // per record.
                this.FireConfigurationUpdate();
            }
        }

        /// <summary>
        /// Looks the item up in the folder tree by its ObjectGuid. Returns null when nothing is
        /// found or when the match is not a paTreeContainerEntityRecord.
        /// </summary>
        private paTreeContainerEntityRecord FindFolderRecord(cuFolderTreeItem item)
        {
            if (ConsoleEngine.FolderTree.FindRecordByGuid(item.ObjectGuid) is paTreeContainerEntityRecord deferAlertForRecord)
                return deferAlertForRecord;

            return null;
        }

        /// <summary>
        /// Returns null both when the GUID is unknown and when the record found is not a
        /// paFolderRecord.
        /// </summary>
        public paFolderRecord FindFolder(string folderGuid)
        {
            return ConsoleEngine.FolderTree.FindRecordByGuid(folderGuid) as paFolderRecord;
        }

        /// <summary>
        /// Clears the incidents, both caches, the triggers and the schedules while holding
        /// triggersCollectionGuard. The unload events are raised only if public configuration was
        /// marked loaded, so a second unload clears again but raises nothing.
        /// </summary>
        [IncidentsManager]
        protected override void ConfigurationManager_PublicConfigurationUnloaded(object sender, ConfigurationEventArgs<PublicConfiguration> e)
        {
            lock (triggersCollectionGuard)
            {
                incidents.Clear();

                StressCache.Clear();
                AlertsCache.Clear();
                triggersCollection.Clear();
                incidentSchedules.Clear();

                // Whatever the flag held before, it ends up false after this block.
                if (_commonLoaded)
                {
                    _commonLoaded = false;
                }

                if (publicConfigLoaded)
                {
                    publicConfigLoaded = false;

                    // TriggersCollectionCleared is raised before PublicConfigurationUnLoaded. Both
                    // run while the guard is still held.
                    RaiseConfigurationUnloaded();

                    this.PublicConfigurationUnLoaded?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        //Methods
        [IncidentsManager]
        protected override void ConfigurationManager_PublicConfigurationLoaded(object sender, EventArgs e)
        {
            // The same guard is taken by the unload and common-configuration handlers, so a load
            // cannot interleave with them.
            lock (triggersCollectionGuard)
            {
                // The caches and collections are filled before publicConfigLoaded is set and
                // PublicConfigurationLoaded is raised, so handlers see fully built data.
                OnPublicConfigurationLoaded();
                publicConfigLoaded = true;
                this.PublicConfigurationLoaded?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The changeset is built and the loaded flag set under the guard, but the changeset is
        /// submitted only after the lock is released. Nothing is submitted when the changeset has
        /// no changes.
        /// </summary>
        [IncidentsManager]
        protected override void ConfigurationManager_CommonConfigurationLoaded(object sender, EventArgs e)
        {
            Changeset<IncidentTriggerModel> changeset;

            lock (triggersCollectionGuard)
            {
                changeset = LoadCommonConfigurationCollection();
                _commonConfigurationLoaded = true;
            }

            if (changeset.HasChanges)
            {
                // The value returned by SubmitChanges is discarded.
                _ = _incidentTriggersComponent.SubmitChanges(changeset, true, false);
            }
        }

        /// <summary>
        /// Takes the guard itself. When called from the handler above, the lock is already held; a
        /// C# lock is re-entrant for the same thread, so this does not block.
        /// CommonConfigurationLoaded is raised only after the changeset has been built.
        /// </summary>
        protected override Changeset<IncidentTriggerModel> LoadCommonConfigurationCollection()
        {
            Changeset<IncidentTriggerModel> changeset;

            lock (triggersCollectionGuard)
            {
                changeset = OnCommonConfigurationLoaded();
                CommonConfigurationLoaded?.Invoke(this, EventArgs.Empty);
            }

            return changeset;
        }

        /// <summary>
        /// Unlike loading, this takes no lock here. It raises CommonConfigurationUnLoaded before
        /// the unload work runs and returns that work's changeset.
        /// </summary>
        protected override Changeset<IncidentTriggerModel> UnLoadCommonConfigurationCollection()
        {
            CommonConfigurationUnLoaded?.Invoke(this, EventArgs.Empty);

            return OnCommonConfigurationUnloaded();
        }

        /// <summary>
        /// Runs four steps in order: build the caches, fill the triggers, fill the schedules, then
        /// notify the stress manager. Each step has its own try, so a failure in one is logged and
        /// the later steps still run.
        /// </summary>
        [IncidentsManager]
        public void OnPublicConfigurationLoaded()
        {
            // Build Cache
            try
            {
                StressCache.BuildCache(ConsoleEngine.FolderTree);
                AlertsCache.BuildCache(ConsoleEngine.FolderTree);

                // LINUX_CONTAINER is overwritten only when the tree reports a non-empty Linux root
                // path; otherwise it keeps its previous value.
                if (!string.IsNullOrEmpty(ConsoleEngine.FolderTree?.LinuxDCRoot?.Path))
                {
                    LINUX_CONTAINER = ConsoleEngine.FolderTree?.LinuxDCRoot?.Path;
                }
            }
            catch (Exception exc)
            {
                log.ErrorFormat("Error occurred while handle configuration load on '{0}'.\r\n{1}", GetType().Name, sxEventLog.GetExceptionDescription(exc, true));
            }

            // Add triggers to triggers collection
            try
            {
                log.DebugFormat("Entered OnPublicConfigurationLoaded - Adding triggers to triggers collection");
                // Triggers come from the incidents section of the public configuration.
                triggersCollection.FillCollection(ConsoleEngine.PublicConfiguration.PublicConfig.IncidentsConfiguration, ConsoleEngine);
            }
            catch (Exception exc)
            {
                log.ErrorFormat("Error occurred while handle configuration load on '{0}'.\r\n{1}", GetType().Name, sxEventLog.GetExceptionDescription(exc, true));
            }

            // Schedules collection
            try
            {
                // Schedules are filled from the configuration manager's incident schedule
                // component.
                incidentSchedules.FillCollection(ConsoleEngine.ConfigurationManager.IncidentScheduleConfigsComponent);
            }
            catch (Exception exc)
            {
                log.ErrorFormat("Error occurred while handle configuration load on '{0}'.\r\n{1}", GetType().Name, sxEventLog.GetExceptionDescription(exc, true));
            }

            // Load root record alert settings
            try
            {
                // NotifyStressConfigurationLoaded catches its own exceptions, so this outer catch
                // is rarely reached.
                NotifyStressConfigurationLoaded();
            }
            catch (Exception exc)
            {
                log.ErrorFormat("Error occurred while handle configuration load on '{0}'.\r\n{1}", GetType().Name, sxEventLog.GetExceptionDescription(exc, true));
            }
        }

        /// <summary>
        /// On a monitor it returns at once and leaves DisableIncidents unchanged. Otherwise it
        /// reads DisableIncidents under HKCU, where a missing value defaults to 0 and so to false;
        /// any non-zero number, such as 2, gives true. A read or conversion failure is logged and
        /// leaves the flag as it was.
        /// </summary>
        [IncidentsManager]
        public void ValidateDisableIncidentsFromRegistry()
        {
            try
            {
                if (ConsoleEngine.IsMonitor)
                {
                    return;
                }

                // CreateSubKey opens the key and creates it if it is missing, so the lookup does
                // not fail merely because the key was never written.
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\CalnoRix\ZalriVio\Console"))
                {
                    // Convert.ToInt32 also accepts a numeric string value. A non-numeric string
                    // throws, which is caught below.
                    int disableValue = Convert.ToInt32(key.GetValue("DisableIncidents", 0));
                    DisableIncidents = Convert.ToBoolean(disableValue);
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during read DisableIncidents value from registry.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Does nothing when ConsoleEngine or its StressManager is null. Failures go to the trace
        /// with the recursive exception text rather than to the log.
        /// </summary>
        private void NotifyStressConfigurationLoaded()
        {
            try
            {
                if (ConsoleEngine != null)
                {
                    var manager = ConsoleEngine.UIManager.StressManager;
                    manager?.NotifyConfigurationLoaded();
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error,
                    $"Unexpected error occurred during load root folder alert settings.\r\n{sxDebug.GetRecursiveException(ex)}");
            }
        }

        //------------------------
        // Events
        // Handle Computer Down incident
        //---
        [IncidentsManager]
        public List<ContinuedIncidentsCreationParams> OnComputerDownContinuedIncidentsExamination(ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents,
            CalnoRix.ZalriVio.Client.AgentsManagement.ConnectionDisruptedEventArgs e)
        {
            // Returns an empty list when incidents are disabled or the event has no machine
            // record. Otherwise the list holds one entry per matching trigger whose incident is
            // not already in continuedIncidents.
            List<ContinuedIncidentsCreationParams> evidences = new List<ContinuedIncidentsCreationParams>();

            if (DisableIncidents || e.MachineRecord is null)
                return evidences;
             
            // The existing observations are evaluated before any new trigger is considered.
            EvaluateComputerDownObservations(continuedIncidents);

            //------------------------
            // We query triggers that 
            // match the Computer Down agent incident. 
            var reason = e.Reason == CalnoRix.ZalriVio.Incidents.eComputerDownFlags.MachineRestart ? CalnoRix.ZalriVio.Incidents.eComputerDownFlags.MachineShutingDown : e.Reason;
            // The reason computed just above maps MachineRestart to MachineShutingDown, so a
            // restart is matched against triggers by the shutting-down flag. Every other reason is
            // used as given.
            var triggers = QueryMatchingComputerDownTriggers(e.MachineRecord);
            // Narrows the triggers using the existing observations and the machine's global id
            // before each one is examined.
            triggers = FilterNewTriggers(continuedIncidents, triggers, GetRecordGlobalId(e.MachineRecord));
            foreach (var item in triggers)
            {
                // Treats the reasons as bit flags. A trigger matches when its Reason shares any
                // bit with the event reason; for example, a trigger whose flags include
                // MachineShutingDown matches a restart, because the restart has been mapped to
                // that flag.
                if (((int)item.ComputerDownProperties.Reason & (int)reason) != 0)
                {
                    if (ExamineTriggersFilterAndSchedule(item, e.MachineRecord))
                    {
                        // The key ties a trigger to a machine, so one trigger can be observed on
                        // many machines, but only once per machine.
                        string incidentKey = item.GetIncidentKeyByRecordGlobalId(GetRecordGlobalId(e.MachineRecord));

                        if (!continuedIncidents.TryGetValue(incidentKey, out _))
                        {
                            //------------------------
                            // Defined a dictionary to be attached to the incident  
                            Dictionary<string, object> actionResultDictionary = new Dictionary<string, object>
                            {
                                { "Action", e.Reason },
                                { "ErrorDescription", e.Message },
                            };

                            // LastUptimeRecorded is added only when the record has an UpTime
                            // property. The value is read with "as ElapsedTime", which yields null
                            // when it holds another type.
                            if (e.MachineRecord.Properties.TryGetValue("UpTime", out var upTimeProperty))
                                actionResultDictionary.Add("LastUptimeRecorded", GetElapsedTime(upTimeProperty.Value as ElapsedTime));

                            // The Action entry keeps the original e.Reason, so a restart is
                            // recorded as MachineRestart even though it matched as shutting down.
                            evidences.Add(new ContinuedIncidentsCreationParams(item,
                                                                               e.MachineRecord,
                                                                               actionResultDictionary,
                                                                               delayedTaskExecuter,
                                                                               GetRecordGlobalId(e.MachineRecord),
                                                                               null));
                        }
                    }
                }
            }

            return evidences;
        }

        /// <summary>
        /// Hooks the observer's events before TimeIncidentCreated is called with the observation's
        /// own StressDuration.
        /// </summary>
        public void StartContinuedIncidentsObservation(ContinuedIncidentsObservation item)
        {
            RegisterObserverEvents(item);
            item.TimeIncidentCreated(item.StressDuration);
        }

        //------------------------
        // Events
        // Handle shared record stress severity incident 
        //---
        [IncidentsManager]
        public List<ContinuedIncidentsCreationParams> OnRecordStressContinuedIncidentsExamination(ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents,
            RecordSeverityChangedEventArgs e)
        {
            // Returns an empty list when incidents are disabled. Otherwise the list holds entries
            // only for a severity increase.
            List<ContinuedIncidentsCreationParams> evidences = new List<ContinuedIncidentsCreationParams>();

            if (!DisableIncidents)
            {
                paRecord record = e.Record;
                eRecordSeverityLevel newSeverity = e.NewSeverity;

                // Runs for every severity change, whether the severity rises or falls, and even
                // when there are no stress level settings, before any new incident is considered.
                InvalidateContinuedIncidents(continuedIncidents, newSeverity);

                if (e.StressLevelSettings != null)
                {
                    // New incidents come only when the new severity compares greater than the old
                    // one. An equal or lower severity yields an empty list.
                    if (newSeverity.CompareTo(e.OldSeverity) > 0)
                    {
                        //------------------------
                        // We query triggers that
                        // match the record stress severity incident.
                        var triggers = QueryMatchingRecordStressTriggers(record, newSeverity);
                        triggers = FilterNewTriggers(continuedIncidents, triggers, GetRecordGlobalId(record));
                        foreach (var item in triggers)
                        {
                            if (ExamineTriggersFilterAndSchedule(item, record))
                            {
                                string incidentKey = item.GetIncidentKeyByRecordGlobalId(GetRecordGlobalId(record));

                                // Skips any trigger whose incident for this record is already
                                // being observed.
                                if (!continuedIncidents.TryGetValue(incidentKey, out _))
                                {
                                    //------------------------
                                    // Defined a dictionary to be attached to the incident  
                                    Dictionary<string, object> actionResultDictionary = new Dictionary<string, object>
                                    {
                                        { "CategoryId", newSeverity }
                                    };

                                    // Counters holds the record's performance values as read at
                                    // the moment of examination.
                                    actionResultDictionary.Add("Counters", record.GetPerformanceValues());

                                    evidences.Add(new ContinuedIncidentsCreationParams(item,
                                                                                       record,
                                                                                       actionResultDictionary,
                                                                                       delayedTaskExecuter,
                                                                                       GetRecordGlobalId(record),
                                                                                       null));

                                }
                            }
                        }
                    }
                }
            }

            return evidences;
        }

        /// <summary>
        /// A session whose user account is missing is wrapped in a DelayedSessionIncident under the
        /// pendingIncidentKeys lock. If the record is not disposed and still has no account, it is
        /// queued and the logon examination is deferred. If the account has arrived meanwhile or
        /// the record is disposed, the wrapper is unsubscribed and the logon examination below
        /// still runs.
        /// </summary>
        [IncidentsManager]
        public void OnSessionAdd(paRecord record)
        {
            if (DelayedSessionIncident.IsUserAccountMissing(record))
            {
                lock(pendingIncidentKeys)
                {
                    // The cast requires the record to be a paSessionRecord and throws
                    // InvalidCastException for any other type.
                    DelayedSessionIncident invitation = new DelayedSessionIncident((paSessionRecord)record);

                    if (!record.IsDisposed && !invitation.HasUserAccount())
                    {
                        _ = pendingIncidentKeys.Add(invitation);
                        return;
                    }

                    invitation.Unsubscribe();
                }
            }

            // The code below dereferences sessionRecord, so the record must be a paSessionRecord
            // here as well.
            paSessionRecord sessionRecord = record as paSessionRecord;
            // ExamineTriggerForUserLogon makes the UserLoggedOn examination happen at most once
            // per session, whether it comes from here or from HandleStateChangedMeansUserLogon.
            // The flag is set before ExamineTriggers runs.
            if (!sessionRecord.ExamineTriggerForUserLogon)
            {
                log.Debug($"OnSessionAdd Invoking ExamineTriggers for {sessionRecord.RecordId}");
                sessionRecord.ExamineTriggerForUserLogon = true;
                ExamineTriggers(record, eIncidentType.UserLoggedOn, false); // Universal trigger user logon should occur upon add of a new session also
            }
        }

        [IncidentsManager]
        public void OnSessionRemoved(paRecord record)
        {
            // Session removal maps to a UserLoggedOff examination.
            ExamineTriggers(record, eIncidentType.UserLoggedOff, false);
        }

        [IncidentsManager]
        public void OnProcessAdd(paRecord record)
        {
            // Process start maps to a ProcessStarted examination.
            ExamineTriggers(record, eIncidentType.ProcessStarted, false);
        }

        [IncidentsManager]
        public void OnProcessRemoved(paRecord record)
        {
            // Process exit maps to a ProcessExited examination.
            ExamineTriggers(record, eIncidentType.ProcessExited, false);
        }

        [IncidentsManager]
        public void OnWindowsEventAdd(paRecord record)
        {
            // A new event-log entry maps to an EventEntryRecieved examination.
            ExamineTriggers(record, eIncidentType.EventEntryRecieved, false);
        }

        //------------------------
        // Events
        // Handle session state changed incident
        //---
        [IncidentsManager]
        public List<ContinuedIncidentsCreationParams> OnSessionStateChangedContinuedIncidentsExamination(ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents,
            SessionPropertyUpdateContext e)
        {
            // Handles both plain sessions and XD sessions. It returns an empty list when incidents
            // are disabled or the record is neither kind.
            List<ContinuedIncidentsCreationParams> evidences = new List<ContinuedIncidentsCreationParams>();

            //------------------------
            // Get required data
            paSessionRecord sessionRecord = e.Record as paSessionRecord;
            // The XD cast is tried only when the record is not a plain session, so at most one of
            // the two variables is non-null.
            paXDSessionRecord XdRecord = null;

            if (sessionRecord == null)
            {
                XdRecord = e.Record as paXDSessionRecord;
            }

            if (DisableIncidents || (e.Record == null || (sessionRecord == null && XdRecord == null)))
                return evidences;

            // The current state is read from the eConnectState property. The cast unboxes it, so
            // the property must hold an e_SessionState.
            CalnoRix.ZalriVio.e_SessionState curState = (CalnoRix.ZalriVio.e_SessionState)e.Record.GetPropertyValue("eConnectState");

            // Existing observations see the transition from BeforeState to the current state
            // before any new trigger is considered.
            EvaluateSessionStateChanges(continuedIncidents, e.BeforeState, curState);

            //------------------------
            // We query triggers that 
            // match the session state changed incident. 
            var triggers = QueryMatchingSessionStateChangedTriggers(e.Record);
            triggers = FilterNewTriggers(continuedIncidents, triggers, GetRecordGlobalId(e.Record));
            foreach (var item in triggers)
            {
                if (ExamineTriggersFilterAndSchedule(item, e.Record))
                {
                    string incidentKey = item.GetIncidentKeyByRecordGlobalId(GetRecordGlobalId(e.Record));

                    if (!continuedIncidents.TryGetValue(incidentKey, out _))
                    {
                        // A trigger matches only the exact transition it names, with both states
                        // compared as ints. For example, a trigger from Connected to Active
                        // ignores a change from Disconnected to Active.
                        if ((int)e.BeforeState == item.SessionStateChangedProperties.FromSate)
                        {
                            if ((int)curState == item.SessionStateChangedProperties.ToState)
                            {
                                //------------------------
                                // Defined a dictionary to be attached to the incident  
                                Dictionary<string, object> actionResultDictionary = new Dictionary<string, object>
                                {
                                    { "FromState", e.BeforeState },
                                    { "ToState", curState },
                                    { "UserName", GetSessionUserName(sessionRecord, XdRecord) }
                                };

                                // UserName in the dictionary above comes from whichever of the two
                                // session kinds is present.
                                evidences.Add(new ContinuedIncidentsCreationParams(item,
                                                                                   e.Record,
                                                                                   actionResultDictionary,
                                                                                   delayedTaskExecuter,
                                                                                   GetRecordGlobalId(e.Record),
                                                                                   null));

                            }
                        }
                    }
                }
            }

            return evidences;
        }

        /// <summary>
        /// Prefers the plain session's account name, then the XD session's. It returns an empty
        /// string when both are null.
        /// </summary>
        private static string GetSessionUserName(paSessionRecord sessionRecord, paXDSessionRecord XdRecord)
        {
            string userName = string.Empty;
            if (sessionRecord != null)
            {
                userName = sessionRecord.GetAccountNamePastOrPresent();
            }
            else if (XdRecord != null)
            {
                userName = XdRecord.GetAccountNamePastOrPresent();
            }
            return userName;
        }

        /// <summary>
        /// Raises UserLoggedOn when the state change counts as a logon, and sets the per-session
        /// flag so OnSessionAdd will not examine the logon again.
        /// </summary>
        [IncidentsManager]
        public void HandleStateChangedMeansUserLogon(SessionPropertyUpdateContext updateContext)
        {
            paRecord record = updateContext.Record;
            if (record == null)
            { return; }

            if (IsUserLogonStateChange(updateContext))
            {
                paSessionRecord sessionRecord = updateContext.Record as paSessionRecord;
                log.Debug($"HandleStateChangedMeansUserLogon Invoking ExamineTriggers for {sessionRecord.RecordId}");
                sessionRecord.ExamineTriggerForUserLogon = true;
                ExamineTriggers(record, eIncidentType.UserLoggedOn, false);
            }
        }

        /// <summary>
        /// Returns true only for a console-protocol session on a workstation that moved from
        /// Connected to Active, has a user account and has not had its logon examined yet. In every
        /// other case it returns false, including when the account is missing. It logs the session
        /// details before checking.
        /// </summary>
        [IncidentsManager]
        private bool IsUserLogonStateChange(SessionPropertyUpdateContext ctx)
        {
            paSessionRecord record = ctx.Record as paSessionRecord;
            if (record == null)
            {
                return false;
            }

            paSessionRecordData recordData = record.oData;
            paMachineRecord parentData = record.oMachine;
            log.Debug($"StateChangeMeansUserLogon iSessionID {recordData.iSessionID} eClientProtocolType {recordData.eClientProtocolType} eConnectState {recordData.eConnectState} IsWorkstation {parentData.IsWorkstation()}");

            if (DelayedSessionIncident.IsUserAccountMissing(record))
            { return false; }

            // The before state comes from the update context, while the current state is read from
            // the record's data.
            if (recordData.eClientProtocolType == CalnoRix.ZalriVio.e_ClientProtocolType.Console)
            {
                if (ctx.BeforeState == CalnoRix.ZalriVio.e_SessionState.Connected)
                {
                    if (recordData.eConnectState == CalnoRix.ZalriVio.e_SessionState.Active)
                    {
                        if (parentData.IsWorkstation())
                        {
                            if (recordData.HasUserAccount())
                            {
                                // This is the only path that returns true, and only while the
                                // session's logon has not yet been examined.
                                return record.ExamineTriggerForUserLogon == false;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Logs the trigger, adds it to the collection and raises TriggerAdded; no
        /// triggersCollectionGuard lock is taken here. Any exception, including one thrown by a
        /// TriggerAdded handler, is rethrown wrapped with the original as its inner exception.
        /// </summary>
        [IncidentsManager]
        public override void AddIncidentTrigger(IncidentTrigger trigger)
        {
            try
            {
                log.Info($"[{trigger.TriggerID}] Added triggerId triggerName= {trigger.TriggerName} Type= {trigger.TriggerType}.");
                this.triggersCollection.Add(trigger);
                RaiseTriggerAdded(trigger);
            }
            catch (Exception exc)
            {
                throw new Exception("Unexpected error occurred during add incident trigger to alerts factory.", exc);
            }
        }

        private void RaiseTriggerAdded(IncidentTrigger trigger)
        {
            this.TriggerAdded?.Invoke(this, new AddOrUpdateTriggerEventArgs() { IncidentTrigger = trigger });
        }

        /// <summary>
        /// An unknown id is silently ignored. A known one is removed by its GUID, and
        /// TriggerRemoved is raised with the instance that was removed. Failures are wrapped the
        /// same way as in AddIncidentTrigger.
        /// </summary>
        [IncidentsManager]
        public override void RemoveIncidentTrigger(string triggerID)
        {
            try
            {
                if (this.triggersCollection.TryGetIncidentById(triggerID, out IncidentTrigger removedTrigger))
                {
                    log.Info("[" + removedTrigger.TriggerID + "] Removed triggerName= " + removedTrigger.TriggerName + ".");
                    this.triggersCollection.RemoveByGuid(triggerID);
                    RaiseTriggerRemoved(removedTrigger);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Unexpected error occurred during remove incident trigger from alerts factory.", exc);
            }
        }


        /// <summary>
        /// Only raises TriggerFilterUpdated with the modified and original values; the collection
        /// itself is not changed here.
        /// </summary>
        public override void UpdateIncidentTriggerFilter(IncidentTrigger trigger, string modified, string original)
        {
            RaiseTriggerUpdated(trigger, modified, original);
        }

        /// <summary>
        /// Only raises ScheduledTriggerUpdated; the collection itself is not changed here.
        /// </summary>
        public override void UpdateScheduledTrigger(IncidentTrigger trigger)
        {
            RaiseScheduledTriggerUpdated(trigger);
        }

        /// <summary>
        /// The handler is copied into a local, so an unsubscribe between the null check and the
        /// call cannot leave a null delegate to invoke.
        /// </summary>
        private void RaiseConfigurationUnloaded()
        {
            var handler = TriggersCollectionCleared;
            if (handler == null)
                return;

            handler(this, new EventArgs());
        }

        /// <summary>
        /// Uses the same local-copy pattern as RaiseConfigurationUnloaded.
        /// </summary>
        private void RaiseTriggerRemoved(IncidentTrigger trigger)
        {
            var handler = this.TriggerRemoved;
            if (handler == null)
                return;

            handler(this, new AddOrUpdateTriggerEventArgs() { IncidentTrigger = trigger });
        }

        /// <summary>
        /// The modified and original values are passed to the event args in that order.
        /// </summary>
        private void RaiseTriggerUpdated(IncidentTrigger trigger, string modified, string original)
        {
            this.TriggerFilterUpdated?.Invoke(this, new TriggerUpdatedEventArgs<string>(trigger, modified, original));
        }

        private void RaiseScheduledTriggerUpdated(IncidentTrigger trigger)
        {
            this.ScheduledTriggerUpdated?.Invoke(this, new TriggerEventArgs(trigger));
        }
    }
}
