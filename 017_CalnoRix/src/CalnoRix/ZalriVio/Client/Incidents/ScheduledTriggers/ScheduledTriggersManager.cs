/*
 * Keeps one process-wide registry of scheduled wrappers for StressAlert incident triggers that
 * have schedule settings, keyed by trigger ID. Init creates the registry, catches up on any public
 * or common configuration that is already loaded, and then follows the AlertsFactory load and
 * unload events. Once public configuration loads, the add, remove, filter-update, schedule-update
 * and clear events for single triggers keep the registry current. Each entry has its scheduler
 * started or stopped, and its observable added to or removed from an ITriggersManager store that
 * is resolved on first use. Failures are caught, logged and reported as stats events rather than
 * thrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using ZalriVio.Core.StressSettings;
using log4net;
using CalnoRix.ZalriVio.Client.StressSettings;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Stats;

namespace CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers
{
    public class ScheduledTriggersManager
    {
        #region private members

        /// <summary>
        /// Stays null until an observable is first added, removed or updated. Each of those three
        /// paths resolves it through the ISystem service's GetProvider and reuses it afterwards.
        /// </summary>
        private ITriggersManager _triggersStoreManager = null;
        /// <summary>
        /// Set once by GetInstance and never cleared, so every caller shares the same registry and
        /// subscriptions.
        /// </summary>
        private static ScheduledTriggersManager instance;
        private static readonly ILog log = log4net.LogManager.GetLogger("ScheduledTriggersLogger");
        /// <summary>
        /// Guards only the creation in GetInstance. The registry methods take no lock and rely on
        /// the concurrent dictionary.
        /// </summary>
        private static object syncLock = new Object();
        /// <summary>
        /// Set by Init and handed to every ScheduledTrigger built in
        /// AddToScheduledTriggerCollection.
        /// </summary>
        private TriggersObserver _triggerObserver;
        /// <summary>
        /// Holds one entry per TriggerID. A second trigger with an ID that is already present is
        /// rejected, not replaced.
        /// </summary>
        private ConcurrentDictionary<string, ScheduledTrigger> scheduledTriggersCollection;
        #endregion

        #region Properties

        /// <summary>
        /// Returns the live dictionary itself, so callers see changes as they happen and can change
        /// it too. It is null until Init runs.
        /// </summary>
        public ConcurrentDictionary<string, ScheduledTrigger> ScheduledTriggersCollection
        {
            get { return scheduledTriggersCollection; }
            private set { scheduledTriggersCollection = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor - private to prevent inheritance
        /// </summary>
        private ScheduledTriggersManager()
        {
            // Private to prevent direct instantiation
        }

        /// <summary>
        /// GetInstance method returns static instance of the scheduled triggers manager. 
        /// All access to the manager is done via this method.
        /// </summary>
        public static ScheduledTriggersManager GetInstance()
        {
            // The outer check skips the lock once the instance exists. The inner check stops two
            // threads that both passed the outer check from each building an instance.
            if (instance == null)
            {
                lock (syncLock)
                {
                    if (instance == null)
                        instance = new ScheduledTriggersManager();
                }
            }
            return instance;
        }

        #endregion

        /// <summary>
        /// Init method - creates the scheduled triggers collection and subscribes to the configuration load events.
        /// </summary>
        /// <param name="triggerObserver"></param>
        public void Init(TriggersObserver triggerObserver)
        {
            // Each call starts from an empty registry. The collection and observer must be set
            // before the catch-up calls below, because those handlers use both.
            ScheduledTriggersCollection = new ConcurrentDictionary<string, ScheduledTrigger>();
            _triggerObserver = triggerObserver;

            // A configuration that loaded before Init will not raise its event again, so the
            // handler is called directly to load its triggers. Public runs before common.
            if (AlertsFactory.Current.IsPublicConfigLoaded)
            {
                PublicConfigLoaded(this, new EventArgs());
            }
            if (AlertsFactory.Current.IsCommonConfigLoaded)
            {
                CommonConfigLoaded(this, new EventArgs());
            }

            // Subscribing after the catch-up calls means later loads and unloads are handled
            // through events.
            AlertsFactory.Current.PublicConfigurationLoaded += PublicConfigLoaded;
            AlertsFactory.Current.PublicConfigurationUnLoaded += PublicConfigUnLoaded;

            AlertsFactory.Current.CommonConfigurationLoaded += CommonConfigLoaded;
            AlertsFactory.Current.CommonConfigurationUnLoaded += CommonConfigUnLoaded;
        }

        /// <summary>
        /// Handles the loading of suspended trigger public configuration.
        /// </summary>
        private void PublicConfigLoaded(object sender, EventArgs e)
        {
            try
            {
                // Gets every StressAlert trigger. The public subset is the triggers whose
                // configuration element is not common.
                var publicIncidentTriggers =
                    AlertsFactory.Current.triggersCollection.GetTriggerListByType(eIncidentType.StressAlert);
                var publicTargetTriggers =
                    publicIncidentTriggers.FindAll(trigger => !trigger.ConfigElement.IsCommon);
                // Triggers without schedule settings fall out inside
                // AddToScheduledTriggerCollection, so the list can be passed as it is.
                LoadScheduledTriggersCollection(publicTargetTriggers);

                // The trigger-level handlers are attached only here, when public configuration
                // loads. A common load alone therefore leaves later trigger additions and removals
                // unobserved until public configuration is present.
                AlertsFactory.Current.TriggerAdded += OnTriggerAdded;
                AlertsFactory.Current.TriggerRemoved += OnTriggerRemoved;
                AlertsFactory.Current.TriggerFilterUpdated += OnTriggerUpdated;
                AlertsFactory.Current.ScheduledTriggerUpdated += OnScheduledTriggerUpdated;
                AlertsFactory.Current.TriggersCollectionCleared += OnTriggersCollectionCleared;
            }
            catch (Exception ex)
            {
                // Per-trigger loading catches its own errors, so this catch sees only failures in
                // getting the list or in subscribing. If the list lookup throws, the subscriptions
                // above are skipped.
                log.Error($"Exception during loading of public configuration config for a scheduled triggers - error {ex}");
                CalnoRix.ZalriVio.Stats.StatsController.GetController()?.ReportEvent("ScheduledTriggerLoadPublicConfigError", null, null,
                    new Tuple<string, object>("error", ex));
            }
        }

        /// <summary>
        /// Handles the loading of suspended trigger common configuration.
        /// </summary>
        private void CommonConfigLoaded(object sender, EventArgs e)
        {
            try
            {
                // Mirrors the public loader with the opposite IsCommon filter. It attaches no
                // event handlers.
                var commonIncidentTriggers =
                    AlertsFactory.Current.triggersCollection.GetTriggerListByType(eIncidentType.StressAlert);
                var commonTargetTriggers =
                    commonIncidentTriggers.FindAll(trigger => trigger.ConfigElement.IsCommon);
                LoadScheduledTriggersCollection(commonTargetTriggers);
            }
            catch (Exception ex)
            {
                log.Error($"Exception during loading of common configuration config for a scheduled triggers - error {ex}");
                CalnoRix.ZalriVio.Stats.StatsController.GetController()?.ReportEvent("ScheduledTriggerLoadCommonConfigError", null, null,
                    new Tuple<string, object>("error", ex));
            }
        }

        /// <summary>
        /// Handles the unloading of trigger public configuration (set specific)
        /// </summary>
        private void PublicConfigUnLoaded(object sender, EventArgs e)
        {
            // disconnect handlers
            AlertsFactory.Current.TriggerAdded -= OnTriggerAdded;
            // Only detaches the handlers. Entries already in the registry stay, and their
            // schedulers are not stopped here.
            AlertsFactory.Current.TriggerRemoved -= OnTriggerRemoved;
            AlertsFactory.Current.TriggerFilterUpdated -= OnTriggerUpdated;
            AlertsFactory.Current.ScheduledTriggerUpdated -= OnScheduledTriggerUpdated;
            AlertsFactory.Current.TriggersCollectionCleared -= OnTriggersCollectionCleared;
        }

        /// <summary>
        /// Handles the unloading of trigger common configuration
        /// </summary>
        private void CommonConfigUnLoaded(object sender, EventArgs e)
        {
            try
            {
                // Takes the common triggers from the current trigger collection. Only entries
                // whose IDs it still lists at this point are stopped and removed.
                var commonIncidentTriggers =
                    AlertsFactory.Current.triggersCollection.GetTriggerListByType(eIncidentType.StressAlert);
                var commonTargetTriggers =
                    commonIncidentTriggers.FindAll(trigger => trigger.ConfigElement.IsCommon);
                RemoveScheduledTriggersFromCollection(commonTargetTriggers);
            }
            catch (Exception ex)
            {
                log.Error($"Exception during unloading of common configuration config for a scheduled triggers - error {ex}");
                CalnoRix.ZalriVio.Stats.StatsController.GetController()?.ReportEvent("ScheduledTriggerUnloadCommonConfigError", null, null,
                    new Tuple<string, object>("error", ex));
            }
        }


        /// <summary>
        /// Remove scheduled trigger from collection and stop its scheduler
        /// </summary>
        private void RemoveScheduledTriggersFromCollection(List<IncidentTrigger> suspendedTriggerList)
        {
            // Each trigger has its own try, so one failure does not stop the rest of the list from
            // being processed.
            foreach (var ct in suspendedTriggerList)
            {
                try
                {
                    // Triggers that never entered the registry, such as those without schedule
                    // settings, are skipped.
                    if (!ScheduledTriggersCollection.TryGetValue(ct.TriggerID, out var item))
                        continue;

                    // The entry is removed only when StopTrigger reports success. Otherwise it
                    // stays in the registry.
                    if (StopTrigger(item))
                    {
                        ScheduledTriggersCollection.TryRemove(item.incidentTrigger.TriggerID, out _);
                    }
                }
                catch (Exception ex)
                {
                    log.Error($"Exception during removal of a list of scheduled triggers from the collection - error {ex}");
                }
            }
        }

        /// <summary>
        /// Remove scheduled observable for trigger
        /// </summary>
        private void RemoveScheduledObservableFromCollection(IncidentTrigger incidentTrigger)
        {
            try
            {
                // Resolves the store lazily, in the same way as the add and update paths.
                if (_triggersStoreManager == null)
                {
                    ISystem clientApp = CalnoRix.Services.ServiceDirector.GetService<CalnoRix.ZalriVio.Client.ISystem>();
                    _triggersStoreManager = clientApp.GetProvider<ITriggersManager>();
                }

                // The store is addressed by the view name derived from the trigger's table name,
                // not by the table name itself.
                var viewName = ConsoleSchemaFactory.GetTableViewName(incidentTrigger.TableName);
                List<string> filterProperties = incidentTrigger.GetFilterProperties();				
                // A null list is reported as an error and the store is not called. An empty list
                // is still passed on.
                if (filterProperties != null)
                {
	                _triggersStoreManager.RemoveObservableTrigger(viewName, filterProperties, incidentTrigger);
                }
                else
                {
	                var errMsg = $"[{incidentTrigger.TriggerID}][{incidentTrigger.TriggerName}] Error during removal of an observable for a scheduled trigger - filter properties are null";
	                ReportAndLogError("ScheduledTriggerObservableRemoveError", incidentTrigger, errMsg);
                }
            }
            catch (Exception ex)
            {
                var errMsg = $"[{incidentTrigger.TriggerID}][{incidentTrigger.TriggerName}] Exception during removal of an observable for a scheduled trigger - error {ex}";
                ReportAndLogError("ScheduledTriggerObservableRemoveError", incidentTrigger, errMsg);
            }
        }

        /// <summary>
        /// Update scheduled observable
        /// </summary>
        public void OnUpdatedTrigger(IncidentTrigger incidentTrigger, TriggerFilterProperty complexTriggerFilterProperty)
        {
            try
            {
                // A null trigger is ignored. The filter change is forwarded to the store without
                // checking whether the trigger is in the registry.
                if (incidentTrigger != null)
                {
                    if (_triggersStoreManager == null)
                    {
                        ISystem clientApp = CalnoRix.Services.ServiceDirector.GetService<CalnoRix.ZalriVio.Client.ISystem>();
                        _triggersStoreManager = clientApp.GetProvider<ITriggersManager>();
                    }
                    var viewName = ConsoleSchemaFactory.GetTableViewName(incidentTrigger.TableName);

                    // Passes the old and new filter values together so the store can move the
                    // observable from one to the other.
                    _triggersStoreManager.UpdateObservableTrigger(viewName, complexTriggerFilterProperty, incidentTrigger);
                }
            }
            catch (Exception ex)
            {
                var errMsg = $"[{incidentTrigger?.TriggerID}][{incidentTrigger?.TriggerName}] Exception during update of an observable for a scheduled trigger - error {ex}";
                ReportAndLogError("ScheduledTriggerObservableUpdateError", incidentTrigger, errMsg);
            }
        }

        /// <summary>
        /// Add scheduled observable
        /// </summary>
        private void AddScheduledObservableToCollection(IncidentTrigger incidentTrigger)
        {
            try
            {
                // Same lazy resolution as the remove path. Whichever path runs first sets the
                // shared field.
                if (_triggersStoreManager == null)
                {
                    ISystem clientApp = CalnoRix.Services.ServiceDirector.GetService<CalnoRix.ZalriVio.Client.ISystem>();
                    _triggersStoreManager = clientApp.GetProvider<ITriggersManager>();
                }
                var viewName = ConsoleSchemaFactory.GetTableViewName(incidentTrigger.TableName);
                List<string> filterProperties = incidentTrigger.GetFilterProperties();
                // As on removal, null filter properties are reported instead of calling the store.
                if (filterProperties != null)
                {
	                _triggersStoreManager.AddObservableTrigger(viewName, filterProperties, incidentTrigger);
                }
                else
                {
	                var errMsg = $"[{incidentTrigger.TriggerID}][{incidentTrigger.TriggerName}] Error during addition of an observable for a scheduled trigger - filter properties are null";
	                ReportAndLogError("ScheduledTriggerObservableAddError", incidentTrigger, errMsg);
                }
            }
            catch (Exception ex)
            {
                var errMsg = $"[{incidentTrigger.TriggerID}][{incidentTrigger.TriggerName}] Exception during addition of an observable for a scheduled trigger - error {ex}";
                ReportAndLogError("ScheduledTriggerObservableAddError", incidentTrigger, errMsg);
            }
        }


        /// <summary>
        /// Handle the update of a suspended trigger
        /// </summary>
        private void HandleUpdateScheduledTrigger(IncidentTrigger updatedIncidentTrigger)
        {
            try
            {
                // Only triggers already in the registry are handled. A trigger that is absent, for
                // example one added while it had no schedule settings, is ignored here.
                if (!ScheduledTriggersCollection.TryGetValue(updatedIncidentTrigger.TriggerID, out var scheduledTrigger))
                {
                    return;
                }

                // Keeps the wrapper's previous trigger object for the log lines below. Its ID
                // matches the dictionary key.
                var cachedIncidentTrigger = scheduledTrigger.incidentTrigger;
                log.Debug($"[{cachedIncidentTrigger.TriggerID}][{cachedIncidentTrigger.TriggerName}] HandleUpdateScheduledTrigger start");

                // The running schedule is stopped before the wrapper's trigger is swapped in
                // place. The dictionary entry and its key stay the same object.
                scheduledTrigger.StopScheduler(System.Reflection.MethodBase.GetCurrentMethod()?.Name);
                scheduledTrigger.incidentTrigger = updatedIncidentTrigger; //update the collection with the new trigger 
                log.Debug($"[{cachedIncidentTrigger.TriggerID} ][ {cachedIncidentTrigger.TriggerName} ] HandleUpdateScheduledTrigger - enabled = {updatedIncidentTrigger.Enabled}");
                // An enabled trigger has its observable added and its scheduler restarted, with no
                // removal first. A disabled trigger has its observable removed but stays in the
                // registry, stopped.
                if (updatedIncidentTrigger.Enabled)
                {
                    ActivateScheduledTrigger(updatedIncidentTrigger, scheduledTrigger);
                }
                else
                {
                    RemoveScheduledObservableFromCollection(updatedIncidentTrigger);
                }
            }
            catch (Exception ex)
            {
                var errMsg = $"[{updatedIncidentTrigger.TriggerID}][{updatedIncidentTrigger.TriggerName}] Exception during an update of a scheduled trigger - error {ex}";
                ReportAndLogError("ScheduledTriggerUpdateError", updatedIncidentTrigger, errMsg);
            }
        }

        /// <summary>
        /// Start the timer for the suspended trigger.
        /// </summary>
        private void ActivateScheduledTrigger(IncidentTrigger incidentTrigger, ScheduledTrigger scheduledTrigger)
        {
            // Read from the wrapper. When called from HandleUpdateScheduledTrigger it is already
            // the updated trigger, so it matches the argument.
            var cachedIncidentTrigger = scheduledTrigger.incidentTrigger;
            try
            {
                // update observable here
                AddScheduledObservableToCollection(incidentTrigger);

                // The current method name is passed as a caller label. A failed start is logged
                // only at debug level, and the observable added above stays registered.
                if (scheduledTrigger.StartScheduler(System.Reflection.MethodBase.GetCurrentMethod()?.Name, true))
                {
                    log.Debug($"[{cachedIncidentTrigger.TriggerID}][{cachedIncidentTrigger.TriggerName}] ActivateScheduledTrigger - StartScheduler succeeded");
                }
                else
                {
                    log.Debug($"[{cachedIncidentTrigger.TriggerID}][{cachedIncidentTrigger.TriggerName}] ActivateScheduledTrigger - StartScheduler failed");
                }
            }
            catch (Exception ex)
            {
                var errMsg = $"[{cachedIncidentTrigger.TriggerID}][{cachedIncidentTrigger.TriggerName}] Exception during Activate Scheduled Trigger - error {ex}";
                ReportAndLogError("ScheduledTriggerActivateError", incidentTrigger, errMsg);
            }
        }

        /// <summary>
        /// Returns false only when stopping or reading the trigger throws.
        /// RemoveScheduledObservableFromCollection catches its own errors, so a failed observable
        /// removal still yields true.
        /// </summary>
        private bool StopTrigger(ScheduledTrigger scheduledTrigger)
        {
            var incidentTriggerName = scheduledTrigger.incidentTrigger.TriggerName;
            var incidentTriggerId = scheduledTrigger.incidentTrigger.TriggerID;

            log.Debug($"[{incidentTriggerId}][{incidentTriggerName}] StopTrigger start");

            // Assumes success until the catch below sets it to false.
            bool result = true;
            try
            {
                scheduledTrigger.StopScheduler(System.Reflection.MethodBase.GetCurrentMethod()?.Name);
                RemoveScheduledObservableFromCollection(scheduledTrigger.incidentTrigger);
            }
            catch (Exception ex)
            {
                var errMsg = $"[{incidentTriggerId}][{incidentTriggerName}] Error in stopping a timer of the scheduled trigger, error = {ex}";
                log.Error(errMsg);
                CalnoRix.ZalriVio.Stats.StatsController.GetController()?.ReportEvent("ScheduledTriggerTriggerStopError", null, null,
                    new Tuple<string, object>("trigger_name", scheduledTrigger.incidentTrigger.TriggerName),
                    new Tuple<string, object>("trigger_id", scheduledTrigger.incidentTrigger.TriggerID),
                    new Tuple<string, object>("error", errMsg));
                // Callers use this false value to keep the entry in the registry.
                result = false;
            }

            log.Debug($"[{incidentTriggerId}][{incidentTriggerName}] StopTrigger end");
            
            return result;
        }

        /// <summary>
        /// Called when the scheduled triggers collection cleared event occurs.
        /// </summary>
        private void OnTriggersCollectionCleared(object o, EventArgs e)
        {
            try
            {
                // Stays true only if every scheduler stops without throwing.
                bool result = true;
                //loop through the collection, stop every trigger scheduler and remove observables from store
                foreach (var kvp in ScheduledTriggersCollection)
                {
                    // Stops at the first failure. Entries already stopped stay in the registry,
                    // and the rest are not attempted.
                    if (!StopTrigger(kvp.Value))
                    {
                        result = false;
                        break;
                    }
                }

                if (result)
                {
                    // The registry is emptied only when every trigger stopped. Otherwise no entry
                    // is removed.
                    ScheduledTriggersCollection.Clear();
                }
                else
                {
                    log.Error($"Error during stopping scheduled collection triggers");
                }
            }
            catch (Exception ex)
            {
                log.Error($"Exception during clearing of the scheduled triggers collection - error {ex}");
                StatsController.GetController()?.ReportEvent("ScheduledTriggerClearCollectionError", null, null,
                    new Tuple<string, object>("error", ex));
            }
        }

        /// <summary>
        /// AddToScheduledTriggerCollection returns true only for a newly stored, enabled, not-ended
        /// trigger whose scheduler started. For example, a disabled trigger is stored but returns
        /// false, so no observable is added for it.
        /// </summary>
        public void OnTriggerAdded(object sender, AddOrUpdateTriggerEventArgs e)
        {
            try
            {
                if (AddToScheduledTriggerCollection(e.IncidentTrigger))
                {
                    AddScheduledObservableToCollection(e.IncidentTrigger); //this will update store that new trigger was added
                }
            }
            catch (Exception ex)
            {
                var errMsg = $"[{e.IncidentTrigger.TriggerID}][{e.IncidentTrigger.TriggerName}] Exception during addition of the scheduled trigger to collection - error {ex}";
                log.Error(errMsg);
                CalnoRix.ZalriVio.Stats.StatsController.GetController()?.ReportEvent("ScheduledTriggerTriggerAddError", null, null,
                    new Tuple<string, object>("trigger_name", e.IncidentTrigger.TriggerName),
                    new Tuple<string, object>("trigger_id", e.IncidentTrigger.TriggerID),
                    new Tuple<string, object>("error", errMsg));
            }
        }

        public void OnTriggerRemoved(object sender, AddOrUpdateTriggerEventArgs e)
        {
            try
            {
                // Triggers without schedule settings were never stored, so there is nothing to
                // stop.
                if (e.IncidentTrigger.TriggerScheduleSettings == null)
                {
                    return;
                }

                if (!ScheduledTriggersCollection.TryGetValue(e.IncidentTrigger.TriggerID, out var scheduledTrigger))
                {
                    return;
                }

                if (StopTrigger(scheduledTrigger))
                {
                    // Removed only after a successful stop, so a failed stop leaves the entry in
                    // place and logs below.
                    ScheduledTriggersCollection.TryRemove(scheduledTrigger.incidentTrigger.TriggerID, out ScheduledTrigger _);
                }
                else
                {
	                log.Error($"[{scheduledTrigger.incidentTrigger.TriggerID}][{scheduledTrigger.incidentTrigger.TriggerName}] Error during stopping scheduled collection triggers");
                }

            }
            catch (Exception ex)
            {
                var errMsg = $"[{e.IncidentTrigger.TriggerID}][{e.IncidentTrigger.TriggerName}] Exception during removal of the scheduled trigger from collection - error {ex}";
                log.Error(errMsg);
                CalnoRix.ZalriVio.Stats.StatsController.GetController()?.ReportEvent("ScheduledTriggerTriggerRemoveError", null, null,
                    new Tuple<string, object>("trigger_name", e.IncidentTrigger.TriggerName),
                    new Tuple<string, object>("trigger_id", e.IncidentTrigger.TriggerID),
                    new Tuple<string, object>("error", errMsg));
            }
        }

        private void OnTriggerUpdated(object sender, TriggerUpdatedEventArgs<string> e)
        {
            try
            {
                var updatedTrigger = e.Trigger;
                // Only triggers marked as scheduled in their configuration element are passed on.
                // Registry membership is not checked.
                if (!updatedTrigger.ConfigElement.IsScheduledTrigger)
                    return;

                //this is called when Trigger Filter was updated
                if (e.Modified != null)
                {
                    // Original and Modified are the string filter values carried by the event, and
                    // become the old and new values of the property.
                    OnUpdatedTrigger(updatedTrigger, new TriggerFilterProperty {OldValue = e.Original, NewValue = e.Modified});
                }
            }
            catch (Exception ex)
            {
                var errMsg = $"[{e.Trigger.TriggerID}][{e.Trigger.TriggerName}] Exception during update of the scheduled trigger - error {ex}";
                log.Error(errMsg);
                CalnoRix.ZalriVio.Stats.StatsController.GetController()?.ReportEvent("ScheduledTriggerTriggerUpdateError", null, null,
                    new Tuple<string, object>("trigger_name", e.Trigger.TriggerName),
                    new Tuple<string, object>("trigger_id", e.Trigger.TriggerID),
                    new Tuple<string, object>("error", errMsg));
            }
        }

        private void OnScheduledTriggerUpdated(object sender, TriggerEventArgs e)
        {
            // No try is needed here because HandleUpdateScheduledTrigger catches and reports its
            // own exceptions.
            HandleUpdateScheduledTrigger(e.Trigger);
        }

        /// <summary>
        /// Load the suspended triggers into the collection.
        /// </summary>
        /// <param name="suspendedTriggerList"></param>
        private void LoadScheduledTriggersCollection(List<IncidentTrigger> suspendedTriggerList)
        {
            // LoadScheduledTrigger catches errors per trigger, so this outer catch only sees
            // failures in walking the list itself, such as a null list.
            try
            {
                foreach (var incidentTrigger in suspendedTriggerList)
                {
                    LoadScheduledTrigger(incidentTrigger);
                }
            }
            catch (Exception ex)
            {
                log.Error($"Exception during loading of the scheduled triggers collection - error {ex}");
                StatsController.GetController()?.ReportEvent("ScheduledTriggerLoadCollectionError", null, null,
                    new Tuple<string, object>("error", ex));
            }
        }

        /// <summary>
        /// Method to load single scheduled trigger into collection.
        /// </summary>
        /// <param name="incidentTrigger"></param>
        private void LoadScheduledTrigger(IncidentTrigger incidentTrigger)
        {
	        try
	        {
                // The observable is added only when the trigger was stored and its scheduler
                // started, matching the rule in OnTriggerAdded.
                if (AddToScheduledTriggerCollection(incidentTrigger))
                {
                    AddScheduledObservableToCollection(incidentTrigger); //this will update store that new trigger was added
                }
            }
	        catch (Exception ex)
	        {
		        var errMsg = $"[{incidentTrigger.TriggerID}][{incidentTrigger.TriggerName}] Exception during the loading of a scheduled trigger - error {ex}";
		        ReportAndLogError("ScheduledTriggerLoadError", incidentTrigger, errMsg);
	        }
        }

        /// <summary>
        /// Returns true only for a trigger with schedule settings, a new ID, enabled, not ended,
        /// and whose scheduler started. A disabled or ended trigger is still stored but returns
        /// false. A trigger with no settings, or with an ID that is already present, returns false
        /// and is not stored.
        /// </summary>
        private bool AddToScheduledTriggerCollection(IncidentTrigger incidentTrigger)
        {
            try
            {
                if (incidentTrigger.TriggerScheduleSettings == null)
                    return false;

                var incidentTriggerName = incidentTrigger.TriggerName;
                var incidentTriggerId = incidentTrigger.TriggerID;
                // Rejects a trigger whose ID is already present before any wrapper is built.
                if (ScheduledTriggersCollection.ContainsKey(incidentTrigger.TriggerID))
                {
                    log.Error($"[{incidentTriggerId}][{incidentTriggerName}] Trying to add duplicate key to scheduled triggers collection, trigger with the same id already exists.");                    
                    return false;
                }

                log.Debug($"[{incidentTriggerId}][{incidentTriggerName}] AddScheduledTrigger");

                // If TryAdd below loses a race to another thread, this wrapper is dropped and the
                // method returns false without logging.
                var scheduledTrigger = new ScheduledTrigger(incidentTrigger, _triggerObserver);                
                if (ScheduledTriggersCollection.TryAdd(incidentTrigger.TriggerID, scheduledTrigger))
                {
                    // An enabled but already ended trigger is kept in the registry without a
                    // running scheduler.
                    if (incidentTrigger.Enabled && !scheduledTrigger.IsTriggerEnded())
                    {

                        log.Debug($"[{incidentTriggerId}][{incidentTriggerName}] AddScheduledTrigger - call StartScheduler");

                        return scheduledTrigger.StartScheduler(System.Reflection.MethodBase.GetCurrentMethod()?.Name, true);
                    }
                }
            }
            catch (Exception ex)
            {
                var errMsg = $"[{incidentTrigger.TriggerID}][{incidentTrigger.TriggerName}] Exception in adding a new scheduled trigger - error {ex}";
                ReportAndLogError("ScheduledTriggerAddError", incidentTrigger, errMsg);
            }

            return false;
        }

        /// <summary>
        /// Always logs the message. The stats event, tagged with the trigger name, ID and message,
        /// is sent only when a stats controller is available.
        /// </summary>
        private static void ReportAndLogError(string eventName, IncidentTrigger incidentTrigger, string errMsg)
        {
            log.Error(errMsg);
            CalnoRix.ZalriVio.Stats.IStatsController statsController = CalnoRix.ZalriVio.Stats.StatsController.GetController();
            if (statsController == null)
            {
                return;
            }

            statsController.ReportEvent(eventName, null, null,
                new Tuple<string, object>("trigger_name", incidentTrigger.TriggerName),
                new Tuple<string, object>("trigger_id", incidentTrigger.TriggerID),
                new Tuple<string, object>("error", errMsg));
        }

    }
}
