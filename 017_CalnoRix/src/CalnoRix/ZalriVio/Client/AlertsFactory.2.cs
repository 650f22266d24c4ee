/*
 * Decides which advanced incident triggers fire for a record, prepares the parameters for
 * continued incidents, connects the factory to the console engine's providers and events, builds a
 * per-entity-type global identifier for records, and keeps caches and schedules in step with
 * configuration events. ExamineAdvancedTriggers loops over the given trigger IDs and uses
 * IsTriggerInvoked to test each one. BuildContinuedIncidentCreationParams checks the same key,
 * made from the trigger plus the record's global id, against the caller's continuedIncidents
 * dictionary, so an existing observation blocks both evaluation and creation. BindToZalriVio must
 * run before any trigger work, because it creates delayedTaskExecuter, which is passed into the
 * creation params, and it registers the alert dispatchers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Group;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Misc;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Reports;
using CalnoRix.ZalriVio.Client.Tracing;
using CalnoRix.ZalriVio.Home.Entities;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Reports;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.Configuration;
using global::ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
using global::ZalriVio.ConfigurationModels.Models.IncidentScheduleConfigs;
using Microsoft.Win32;
using CalnoRix.ZalriVio.Client.CoreExtension;
using CalnoRix.ZalriVio.Client.StressSettings;
using CalnoRix.ZalriVio.BLL;
using CalnoRix.ZalriVio.Repositories.Client.Repositories;
using CalnoRix.ZalriVio.Logic;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using CalnoRix.ZalriVio.CoreComponents.CoreExtension;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.ZalriVio.CoreComponents.LiveTriggers;

namespace CalnoRix.ZalriVio.Client
{
	public partial class AlertsFactory : TriggersAlerts
	{
        /// <summary>
        /// Returns null both when an observation already exists under the key and when any step
        /// throws (the error is logged), so a caller sees the same null in both cases; otherwise it
        /// returns new params.
        /// </summary>
        private ContinuedIncidentsCreationParams BuildContinuedIncidentCreationParams(paRecord record,
            ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents,
            Dictionary<string, object> argumentsByName, IncidentTrigger advancedTrigger)
        {
            ContinuedIncidentsCreationParams incidentParams = null;
            try
            {
                // IsTriggerInvoked builds the key the same way, so a key in continuedIncidents
                // means the trigger is already being followed for this record.
                var contIncidentKey = advancedTrigger.GetIncidentKeyByRecordGlobalId(GetRecordGlobalId(record));

                log.Info($"[{advancedTrigger.TriggerID}] [{advancedTrigger.TriggerName}] BuildContinuedIncidentCreationParams, record id = [{record.ID}], Continue to examine (key= {contIncidentKey}).");
                // Returning null here stops a second continued incident from being built for a
                // trigger and record pair that is already under observation.
                if (continuedIncidents.ContainsKey(contIncidentKey))
                {
                    return null;
                }
                else
                {
                    log.Info($"[{advancedTrigger.TriggerID}] [{advancedTrigger.TriggerName}] BuildContinuedIncidentCreationParams, record id = [{record.ID}], Trigger does not exist in continuedIncidents.");
                    // The "Counters" entry is a snapshot of the trigger's threshold counters taken
                    // at the time of this call (GetAdvancedTriggersCounters uses DateTime.Now).
                    var possibleNotMetConditions = new Dictionary<string, object>
                    {
                        { "Counters", GetAdvancedTriggersCounters(record, advancedTrigger, argumentsByName) },
                    };
                    // The owner record is passed as the incident subject, and the original record
                    // is passed too, cast to AssociationRecord (null when it isn't one).
                    // delayedTaskExecuter is only set once BindToZalriVio has run.
                    incidentParams = new ContinuedIncidentsCreationParams(advancedTrigger, ResolveOwnerRecord(record),
                        possibleNotMetConditions, delayedTaskExecuter, GetRecordGlobalId(record), record as AssociationRecord);
                }
            }
            catch (Exception ex)
            {
                log.Error($"[{advancedTrigger.TriggerID}] [{advancedTrigger.TriggerName}] - Error in BuildContinuedIncidentCreationParams - error = {ex}");
            }

            return incidentParams;
        }

        /// <summary>
        /// Gives the Owner of an association record when one is set; in every other case it gives
        /// the record unchanged. For example, an association whose Owner is null comes back as
        /// itself.
        /// </summary>
        private paRecord ResolveOwnerRecord(paRecord record)
        {
            paRecord retVal = record;
            if (record is AssociationRecord rec)
            {
                if (rec.Owner != null)
                {
                    retVal = rec.Owner;
                }
            }
            return retVal;
        }

		/// <summary>
		/// The out list is null when incidents are disabled or an exception is caught, and it is
		/// empty but not null when no trigger fires; all three cases return false. Trigger IDs that
		/// triggersCollection can't resolve are skipped without a log entry.
		/// </summary>
		private bool ExamineAdvancedTriggers(paRecord record, bool isComputer, HashSet<string> advancedTriggerIDs,
			ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents,
			out List<IncidentTrigger> invokedTriggerList, Dictionary<string, object> argumentsByName = null)
		{
            try
            {
                // This is called just before DisableIncidents is read, so the check uses whatever
                // value the call leaves.
                ValidateDisableIncidentsFromRegistry();
                if (DisableIncidents)
                {
                    invokedTriggerList = null;
                    return false;
                }
                invokedTriggerList = new List<IncidentTrigger>();

                foreach (var triggerID in advancedTriggerIDs)
                {
                    IncidentTrigger advancedTrigger;
                    if (triggersCollection.TryGetIncidentById(triggerID, out advancedTrigger))
                    {
                        if (IsTriggerInvoked(record, isComputer, continuedIncidents, argumentsByName, advancedTrigger))
                        {
                            invokedTriggerList.Add(advancedTrigger);
                            log.Debug("ExamineAdvancedTriggersInternal - ret is true, trigger was added, trigger id = " +
                                advancedTrigger.TriggerID + ", trigger name = " + advancedTrigger.TriggerName);
                        }
                    }
                }

                // True only when at least one trigger was added to the list.
                return invokedTriggerList.Count > 0;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the caller gets the same null list and
                // false as in the disabled case.
                log.ErrorFormat("Unexpected error occurred during examine advanced incident trigger.\r\n{0}", ex.Message);
                invokedTriggerList = null;
                return false;
            }
        }

        /// <summary>
        /// Checks run in this order: an existing continued incident, the computer exclusion,
        /// ShouldBeInvoked, then FromFilter. For example, with isComputer true and IncludeComputers
        /// false, it returns false without calling ShouldBeInvoked. When AdvancedTriggerSettings is
        /// null, computers are not excluded and FromFilter is not checked.
        /// </summary>
        private bool IsTriggerInvoked(paRecord record, bool isComputer, ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents, Dictionary<string, object> argumentsByName, IncidentTrigger advancedTrigger)
        {
            var retVal = false;

            var contIncidentKey = advancedTrigger.GetIncidentKeyByRecordGlobalId(GetRecordGlobalId(record));
            if (continuedIncidents.TryGetValue(contIncidentKey, out ContinuedIncidentsObservation continuedIncidentsObservation))
            {
                log.Debug($"[{advancedTrigger.TriggerID}][{advancedTrigger.TriggerName}]IsTriggerInvoked - continued incident exists, continued incident key = {contIncidentKey}");
                return false;
            }
            if (advancedTrigger.ConfigElement.AdvancedTriggerSettings != null)
            {
                if (isComputer && !advancedTrigger.ConfigElement.AdvancedTriggerSettings.IncludeComputers)
                {
                    return false;
                }
            }

            var shouldBeInvoked = advancedTrigger.ShouldBeInvoked(record);
            if (shouldBeInvoked)
            {
                if (advancedTrigger.ConfigElement.AdvancedTriggerSettings != null && !string.IsNullOrEmpty(advancedTrigger.ConfigElement.AdvancedTriggerSettings.FromFilter))
                {
                    // FromFilter is applied only when it is non-empty, and its result replaces
                    // ShouldBeInvoked's result, so a record must pass both to count as invoked.
                    shouldBeInvoked = advancedTrigger.CheckFromFilter(argumentsByName, record);
                }
                if (shouldBeInvoked)
                {
                    log.Info(string.Format("GetInvokedTrigger  ShouldBeInvoked  ==>  {0}  {1}, for trigger id = {2}, trigger name = {3}",
                        record.ObjectName, record.EntityType, advancedTrigger.TriggerID, advancedTrigger.TriggerName));

                    retVal = true;
                }
            }
            return retVal;
        }

        private Dictionary<string, AdvancedTriggersCounterInfo> GetAdvancedTriggersCounters(paRecord record, IncidentTrigger advancedTrigger, Dictionary<string, object> argumentsByName = null)
        {
            // Counters are read against the trigger's FilterAttributesThresholds at the current
            // local time; argumentsByName may be null, which is its default.
            return record.GetRecordCounterValues(advancedTrigger.FilterAttributesThresholds, DateTime.Now, argumentsByName);
        }

		/// <summary>
		/// The lock keeps the Contains check and the Add together, so two threads adding the same
		/// listener register it once. A duplicate is ignored without being logged.
		/// </summary>
		[IncidentsDispatcher]
		public void AddAlertDispatcher(IAlertsDispatcher listener)
		{
			lock (alertsDispatchers)
			{
				if (alertsDispatchers.Contains(listener))
				{
					return;
				}
				alertsDispatchers.Add(listener);

                log.Debug($"AddAlertDispatcher. Added Dispatcher {listener.GetType()}.");
			}
		}

		[IncidentsDispatcher]
		public void BindToZalriVio(paConsoleEngine engine)
		{
            // ConsoleEngine is assigned before any subscriptions, and delayedTaskExecuter is
            // created before any dispatcher is added, so handlers and later trigger work find both
            // already set.
            ConsoleEngine = engine;
            // On disposal the handler disposes the executer created below and clears incidents.
            engine.Disposed += OnConsoleEngineDisposed;
			delayedTaskExecuter = new DelayedTaskExecuter("IncidentsTaskExecuter");
            recordsStressConfigurationAdapter = engine.GetProvider<IRecordsStressConfigurationAdapter>();
            _organizationSettingsComponent = engine.GetProvider<IOrganizationSettingsComponent>();
            // Each provider is fetched and then subscribed to right away, so its events reach this
            // instance for the rest of the engine's life.
            _organizationSettingsComponent.OrganizationSettingsUpdated += _organizationSettingsComponent_OrganizationSettingsUpdated;
            _incidentTriggersComponent = engine.GetProvider<IIncidentTriggersComponent>();
            _incidentTriggersComponent.IncidentTriggerAdded += _incidentTriggersComponent_IncidentTriggerAdded;
            _incidentTriggersComponent.IncidentTriggerUpdated += _incidentTriggersComponent_IncidentTriggerUpdated;
            _incidentTriggersComponent.IncidentTriggerRemoved += _incidentTriggersComponent_IncidentTriggerRemoved;
            _incidentTriggersComponent.IncidentTriggerScheduleSettingsUpdated += _incidentTriggersComponent_IncidentTriggerScheduleSettingsUpdated;
            _incidentTriggersComponent.IncidentTriggerFilterUpdated += _incidentTriggersComponent_IncidentTriggerFilterUpdated;
            _incidentTriggersComponent.IncidentTriggerScopeFoldersUpdated += _incidentTriggersComponent_IncidentTriggerScopeFoldersUpdated;
            _incidentTriggersComponent.IncidentTriggerEnabledUpdated += _incidentTriggersComponent_IncidentTriggerEnabledUpdated;
            columnsLimitConfiguration = engine.GetProvider<IColumnsLimitConfigurationComponent>();
            columnsLimitConfiguration.ObjectAdded += OnColumnsLimitConfigurationItemAdded;
            columnsLimitConfiguration.ObjectUpdated += OnColumnsLimitConfigurationItemUpdated;
            columnsLimitConfiguration.ObjectRemoved += OnColumnsLimitConfigurationItemRemoved;
            _incidentScheduleConfigsComponent = engine.GetProvider<IIncidentScheduleConfigsComponent>();
            _incidentScheduleConfigsComponent.ObjectUpdated += OnIncidentScheduleConfigUpdated;
            _incidentScheduleConfigsComponent.ObjectAdded += OnIncidentScheduleConfigAdded;
            _incidentScheduleConfigsComponent.ObjectRemoved += OnIncidentScheduleConfigRemoved;

            CommonConfiguration = engine.GetProvider<ICommonConfiguration>();
            CommonConfiguration.CommonConfigurationLoaded += ConfigurationManager_CommonConfigurationLoaded;
            CommonConfiguration.CommonConfigurationUnloaded += ConfigurationManager_CommonConfigurationUnloaded;

            engine.PublicConfiguration.PublicConfigurationLoaded += ConfigurationManager_PublicConfigurationLoaded;
            engine.PublicConfiguration.PublicConfigurationUnloaded += ConfigurationManager_PublicConfigurationUnloaded;


            CommonIncidentTriggersComponent = engine.GetProvider<ICommonIncidentTriggersComponent>();
            CommonIncidentTriggersComponent.CommonTriggersUpdated += OnCommonTriggersUpdated;

            ConsoleEngine.StressComponent.StressSettingsUpdated += OnStressSettingsUpdated;
            ConsoleEngine.FolderTree.RepositoryChanged += OnRepositoryChanged;
          
            // The follow-up actions and incidents dispatchers are added first, then the
            // monitor-only ones, and the incidents log dispatcher last.
            AddAlertDispatcher(engine.FollowupActionsDispatcher);
            AddAlertDispatcher(engine.IncidentsDispatcher);

            AddMonitorDispatchers(engine);

            incidentsLogDispatcher = new IncidentsLogDispatcher();
            AddAlertDispatcher(incidentsLogDispatcher);
        }

        [IncidentsManager]
		public void AddMonitorDispatchers(paConsoleEngine engine)
		{
			// Only a monitor engine gets the automatic action and webhook dispatchers;
			// AddAlertDispatcher ignores either one if it is already registered.
			if (engine.IsMonitor)
			{
				AddAlertDispatcher(engine.AutomaticActionDispatcher);
				AddAlertDispatcher(engine.IncidentWebHookDispatcher);
            }
		}

        [IncidentsManager]
		private void OnConsoleEngineDisposed(object sender, EventArgs e)
		{
			// Disposes the executer that BindToZalriVio created.
			delayedTaskExecuter.Dispose();
            incidents.Clear();
			// The field is copied to a local so it is read once before the null-conditional Clear.
			var incidentsEventReportManager = _incidentsEventReportManager;
			incidentsEventReportManager?.Clear();
		}
        
        /// <summary>
        /// Picks the identifying GUID by entity type, and for association records it falls back to
        /// the Owner. Any exception is logged and the text appended so far is returned, which is an
        /// empty string when the failure comes before the append.
        /// </summary>
        [IncidentsRecordUIDProviderr]
        public static string GetRecordUniqueIdentifier(paRecord oRecord, Guid organizationId)
        {
            var sb = new StringBuilder();
            try
            {
                switch (oRecord.EntityType)
                {
                    case eEntityType.DESKTOP_FOLDER:
                    case eEntityType.GROUP:
                        var tmpRepoRec = oRecord as paRepositoryRecord ?? (oRecord as AssociationRecord)?.Owner as paRepositoryRecord;
                        // A root group, meaning type GROUP with an empty oGuid and no Parent, is
                        // identified by the organization id; for example, Guid.Empty plus a null
                        // Parent gives organizationId.ToString().
                        sb.Append((tmpRepoRec.oGuid == Guid.Empty && tmpRepoRec.EntityType == eEntityType.GROUP && tmpRepoRec.Parent == null) ? organizationId.ToString() : tmpRepoRec.oGuid.ToString());
                        break;

                    case eEntityType.DESKTOP:
                        var tmpMachineResRec = oRecord as paMachineResourceRecord ?? (oRecord as AssociationRecord)?.Owner as paMachineResourceRecord;
                        sb.Append(tmpMachineResRec.ResourceGuid.ToString());
                        break;

                    case eEntityType.Machine:
                        // Unlike DESKTOP, Machine has no fallback to an association owner; a
                        // record of another type makes the cast null, and the exception is caught
                        // above.
                        var tmpMachineResRecord = oRecord as paMachineResourceRecord;
                        sb.Append(tmpMachineResRecord.ResourceGuid.ToString());
                        break;

                    case eEntityType.PUBLISHED_APPLICATION:
                        var recordGuid = oRecord.recordGuid.ToString();
                        sb.Append(recordGuid);
                        break;

                    case eEntityType.VM_HOSTING_DESKTOP:
                    case eEntityType.VM_HOSTING_DESKTOP_VSPHERE:
                        {
                            var tmpHostRec = oRecord as paHostRecord ?? (oRecord as AssociationRecord)?.Owner as paHostRecord;
                            sb.Append(tmpHostRec.ObjectGuid);
                            break;
                        }
                    default:
                        // Any entity type not listed above uses recordGuid.
                        sb.Append(oRecord.recordGuid.ToString());
                        break;
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred while reading a record global identity.", ex);
            }

            return sb.ToString();
        }

        #region event handlers

        /// <summary>
        /// Only stress-settings containers are handled, and StressCache and AlertsCache are always
        /// updated together. A Move is a remove followed by an add, so both caches rebuild the
        /// entry for its new place. Any other action is ignored.
        /// </summary>
        private void OnRepositoryChanged(object sender, RepositoryChangedEventArgs e)
        {
            if (e.Child.IsStressSettingsContainer)
            {
                switch (e.Action)
                {
                    case RepositoryItemChangeType.Add:
                        StressCache.AddToCache(e.Child as paTreeContainerEntityRecord);
                        AlertsCache.AddToCache(e.Child as paTreeContainerEntityRecord);
                        break;

                    case RepositoryItemChangeType.Remove:
                        StressCache.RemoveFromCache(e.Child as paTreeContainerEntityRecord);
                        AlertsCache.RemoveFromCache(e.Child as paTreeContainerEntityRecord);
                        break;

                    case RepositoryItemChangeType.Move:
                        StressCache.RemoveFromCache(e.Child as paTreeContainerEntityRecord);
                        AlertsCache.RemoveFromCache(e.Child as paTreeContainerEntityRecord);

                        StressCache.AddToCache(e.Child as paTreeContainerEntityRecord);
                        AlertsCache.AddToCache(e.Child as paTreeContainerEntityRecord);
                        break;
                }
            }
        }
        
        private void OnIncidentScheduleConfigRemoved(object sender, ObjectRemovedEventArgs<IncidentScheduleConfigModel> e)
        {
            var schedule = e.Object;
            // Removing an id that isn't known does nothing.
            if (incidentSchedules.ContainsKey(schedule.Id))
            {
                incidentSchedules.Remove(schedule.Id);
            }
        }

        private void OnIncidentScheduleConfigAdded(object sender, ObjectAddedEventArgs<IncidentScheduleConfigModel> e)
        {
            var schedule = e.Object;
            // The indexer adds a new schedule or replaces an existing one with the same id, so a
            // repeated add does not throw.
            incidentSchedules[schedule.Id] = new IncidentSchedule(schedule.ToLegacyModel());
        }

        private void OnIncidentScheduleConfigUpdated(object sender, ObjectUpdatedEventArgs<IncidentScheduleConfigModel> e)
        {
            var schedule = e.NewObject;

            // An update changes the existing IncidentSchedule in place, so code already holding
            // that instance sees the new schedule. An update for an unknown id is dropped and not
            // added.
            if (incidentSchedules.TryGetValue(schedule.Id, out var oldSchedule))
            {
                oldSchedule.SetNewSchedule(schedule.IncidentSchedules, schedule.FriendlyName);
            }
        }

        /// <summary>
        /// Added, updated and removed column-limit items all go through
        /// InvalidateStressBoundaryChanged; for an update, the new object is the one passed.
        /// </summary>
        private void OnColumnsLimitConfigurationItemAdded(object sender, ObjectAddedEventArgs<ColumnsLimitConfigurationItemModel> e)
        {
            recordsStressConfigurationAdapter.InvalidateStressBoundaryChanged(e.Object);
        }

        private void OnColumnsLimitConfigurationItemUpdated(object sender, ObjectUpdatedEventArgs<ColumnsLimitConfigurationItemModel> e)
        {
            recordsStressConfigurationAdapter.InvalidateStressBoundaryChanged(e.NewObject);
        }

        private void OnColumnsLimitConfigurationItemRemoved(object sender, ObjectRemovedEventArgs<ColumnsLimitConfigurationItemModel> e)
        {
            recordsStressConfigurationAdapter.InvalidateStressBoundaryChanged(e.Object);
        }
        #endregion
    }
}
