/*
 * Keeps advanced incident triggers, meaning those whose config element has advanced trigger
 * settings, in a trigger collection and mirrors them as observables in an ITriggersManager store.
 * One lazily created instance is bound to the engine by BindToZalriVio, which subscribes to
 * organization, trigger, configuration and common-trigger events, so no event reaches it before
 * binding. Configuration-load handlers refill the collection under triggersCollectionGuard and
 * then push the whole set to the store. Add, remove and filter-update calls change one observable
 * at a time. The store manager is looked up from the service directory when first needed and then
 * cached.
 */
using log4net;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    // Globals.cs holds another IncidentTriggerCollection in the enclosing namespace; this file uses IcidentsTriggers' one.
    using IncidentTriggerCollection = CalnoRix.ZalriVio.Client.IcidentsTriggers.IncidentTriggerCollection;
    /// <summary>
    /// Extends TriggersAlerts by overriding its configuration handlers and its trigger add, remove
    /// and filter-update entry points so that each of them also keeps the store's observables in
    /// step with the collection.
    /// </summary>
    public class AdvancedTriggersManager : TriggersAlerts
    {
        private static readonly ILog _logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Incidents.AdvancedTriggersManager");

        // Class member Current 'AdvancedTriggersManager' instance of the class
        private static AdvancedTriggersManager _current;
        /// <summary>
        /// Store holding the observables; every method that uses it first checks for null and
        /// resolves it then, so nothing needs it at binding time.
        /// </summary>
        private ITriggersManager _triggersStoreManager;

        public static AdvancedTriggersManager Current
        {
            get
            {
                if (_current is null)
                    _current = new AdvancedTriggersManager();
                return _current;
            }
        }

        #region Ctor

        /// <summary>
        /// Starts with an empty trigger collection; the engine and the providers arrive later
        /// through BindToZalriVio.
        /// </summary>
        private AdvancedTriggersManager()
        {
            triggersCollection = new IncidentTriggerCollection();
        }

        #endregion

        /// <summary>
        /// Stores the engine and resolves the organization-settings, incident-trigger,
        /// common-configuration and common-trigger providers before subscribing to their events;
        /// each call adds one more subscription to every event.
        /// </summary>
        public void BindToZalriVio(paConsoleEngine engine)
        {
            ConsoleEngine = engine;
            _organizationSettingsComponent = engine.GetProvider<IOrganizationSettingsComponent>();
            _organizationSettingsComponent.OrganizationSettingsUpdated += _organizationSettingsComponent_OrganizationSettingsUpdated;
            _incidentTriggersComponent = engine.GetProvider<IIncidentTriggersComponent>();
            _incidentTriggersComponent.IncidentTriggerAdded += _incidentTriggersComponent_IncidentTriggerAdded;
            _incidentTriggersComponent.IncidentTriggerUpdated += _incidentTriggersComponent_IncidentTriggerUpdated;
            _incidentTriggersComponent.IncidentTriggerRemoved += _incidentTriggersComponent_IncidentTriggerRemoved;
            _incidentTriggersComponent.IncidentTriggerScheduleSettingsUpdated += _incidentTriggersComponent_IncidentTriggerScheduleSettingsUpdated;
            _incidentTriggersComponent.IncidentTriggerFilterUpdated += _incidentTriggersComponent_IncidentTriggerFilterUpdated;
            _incidentTriggersComponent.IncidentTriggerScopeFoldersUpdated += _incidentTriggersComponent_IncidentTriggerScopeFoldersUpdated;
            _incidentTriggersComponent.IncidentTriggerEnabledUpdated += _incidentTriggersComponent_IncidentTriggerEnabledUpdated;


            CommonConfiguration = engine.GetProvider<ICommonConfiguration>();
            // Load events of both the common and the public configuration rebuild the observables
            // below, and unloading the public configuration clears them.
            CommonConfiguration.CommonConfigurationLoaded += ConfigurationManager_CommonConfigurationLoaded;
            engine.PublicConfiguration.PublicConfigurationLoaded += ConfigurationManager_PublicConfigurationLoaded;
            CommonConfiguration.CommonConfigurationUnloaded += ConfigurationManager_CommonConfigurationUnloaded;
            engine.PublicConfiguration.PublicConfigurationUnloaded += ConfigurationManager_PublicConfigurationUnloaded;

            CommonIncidentTriggersComponent = engine.GetProvider<ICommonIncidentTriggersComponent>();
            CommonIncidentTriggersComponent.CommonTriggersUpdated += OnCommonTriggersUpdated;
        }

        /// <summary>
        /// Refills the trigger collection from the incidents section of the public configuration;
        /// any exception is logged and not rethrown.
        /// </summary>
        public void OnPublicConfigurationLoaded()
        {
            try
            {
                triggersCollection.FillCollection(ConsoleEngine.PublicConfiguration.PublicConfig.IncidentsConfiguration,
                    ConsoleEngine);
            }
            catch (Exception ex)
            {
                _logger.Error($"Unexpected error occurred during loading of public configuration. - {ex}");
            }
        }

        /// <summary>
        /// Sends the full advanced-trigger set to the store in one call; callers hold
        /// triggersCollectionGuard so the collection is not changed while it is read.
        /// </summary>
        public void CreateAdvancedTriggers()
        {
            try
            {
                if (_triggersStoreManager == null)
                {
                    var _engine = ServiceDirector.GetService<ISystem>();
                    _triggersStoreManager = _engine.GetProvider<ITriggersManager>();
                }

                // Example: if AdvancedIncidents maps key "X" to an inner map holding triggers T1
                // and T2, the store receives "X" → [T1, T2], and the inner keys are dropped.
                var observableCollection = triggersCollection.AdvancedIncidents.ToDictionary(x => x.Key, x => x.Value.Values.ToList());

                _triggersStoreManager.FillObservablesCollection(observableCollection);
            }
            catch (Exception ex)
            {
                _logger.Error($"Unexpected error occurred during fill of observable trigger collection. - { ex }");
            }
        }

        /// <summary>
        /// Adds one observable; a null trigger is ignored without any report.
        /// </summary>
        public void OnAddedTrigger(IncidentTrigger trigger)
        {
            try
            {
                if (trigger != null)
                {
                    if (_triggersStoreManager == null)
                    {
                        var _engine = ServiceDirector.GetService<ISystem>();
                        _triggersStoreManager = _engine.GetProvider<ITriggersManager>();
                    }

                    // Observables are keyed by the table's view name, not the raw table name;
                    // remove and update map the name the same way, so they find the same entry.
                    var tableName = ConsoleSchemaFactory.GetTableViewName(trigger.TableName);
                    var filterProperties = trigger.GetFilterProperties();

                    // A trigger with no filter properties gets no observable; instead the problem
                    // is logged and reported to stats as AdvancedTriggerAddError.
                    if (filterProperties != null)
                    {
                        _triggersStoreManager.AddObservableTrigger(tableName, filterProperties, trigger);
                        return;
                    }
                    var filterPropertiesError = $"[{trigger.TriggerID}][{trigger.TriggerName}] Error during addition of an observable for advanced trigger - filter properties are null";
                    ReportErrorToStats("AdvancedTriggerAddError", trigger, filterPropertiesError);
                }
            }
            catch (Exception e)
            {
                var unknownError= $"[{trigger?.TriggerID}][{trigger?.TriggerName}] Unexpected error during addition of an observable for advanced trigger - {e}";
                ReportErrorToStats("AdvancedTriggerAddError", trigger, unknownError);
            }
        }

        /// <summary>
        /// Mirror of OnAddedTrigger: it finds the observable by view name and filter properties,
        /// and reports AdvancedTriggerRemovalError when the properties are null or an exception is
        /// thrown.
        /// </summary>
        public void OnRemovedTrigger(IncidentTrigger trigger)
        {
            try
            {
                if (trigger != null)
                {
                    if (_triggersStoreManager == null)
                    {
                        var _engine = ServiceDirector.GetService<ISystem>();
                        _triggersStoreManager = _engine.GetProvider<ITriggersManager>();
                    }

                    var tableName = ConsoleSchemaFactory.GetTableViewName(trigger.TableName);
                    var filterProperties = trigger.GetFilterProperties();
                    if (filterProperties != null)
                    {
                        _triggersStoreManager.RemoveObservableTrigger(tableName, filterProperties, trigger);
                        return;
                    }
                    var filterPropertiesError = $"[{trigger.TriggerID}][{trigger.TriggerName}] Error during removal of an observable for advanced trigger - filter properties are null";
                    ReportErrorToStats("AdvancedTriggerRemovalError", trigger, filterPropertiesError);
                }
            }
            catch (Exception e)
            {
                var unknownError= $"[{trigger?.TriggerID}][{trigger?.TriggerName}] Unexpected error during removal of an observable for advanced trigger - {e}";
                ReportErrorToStats("AdvancedTriggerRemovalError", trigger, unknownError);
            }
        }

        /// <summary>
        /// Unlike add and remove, this does not read the trigger's own filter properties; it
        /// forwards the old and new filter pair built by UpdateIncidentTriggerFilter, and failures
        /// are only logged.
        /// </summary>
        public void OnUpdatedTrigger(IncidentTrigger trigger, TriggerFilterProperty advancedTriggerFilterProperty)
        {
            try
            {
                if (trigger != null)
                {
                    if (_triggersStoreManager == null)
                    {
                        var _engine = ServiceDirector.GetService<ISystem>();
                        _triggersStoreManager = _engine.GetProvider<ITriggersManager>();
                    }
                    var tableName = ConsoleSchemaFactory.GetTableViewName(trigger.TableName);
                    _triggersStoreManager.UpdateObservableTrigger(tableName, advancedTriggerFilterProperty,trigger);
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"Unexpected error occurred during update incident trigger. - { ex }");
            }
        }

        #region Private Methods

        /// <summary>
        /// Under the guard it builds the changeset, marks the common configuration as loaded and
        /// rebuilds the observables, so the flag and the store agree before the guard is released.
        /// </summary>
        protected override void ConfigurationManager_CommonConfigurationLoaded(object sender, EventArgs e)
        {
            var changeSet = global::ZalriVio.ConfigurationModels.Abstractions.Changeset<global::ZalriVio.ConfigurationModels.Models.Triggers.IncidentTriggerModel>.Empty;
            lock (triggersCollectionGuard)
            {
                changeSet = OnCommonConfigurationLoaded();
                _commonConfigurationLoaded = true;
                CreateAdvancedTriggers();
            }
            // Changes are submitted only after the guard is released, and only when the changeset
            // has any.
            if (changeSet.HasChanges)
            {
                _incidentTriggersComponent.SubmitChanges(changeSet, true, false);
            }
        }

        /// <summary>
        /// The public-config fill and the push to the store run under one lock, so the store gets
        /// the collection as it stood right after the refill.
        /// </summary>
        protected override void ConfigurationManager_PublicConfigurationLoaded(object sender, EventArgs e)
        {
            lock (triggersCollectionGuard)
            {
                OnPublicConfigurationLoaded();
                CreateAdvancedTriggers();
            }
        }

        /// <summary>
        /// Clears the collection, resets _commonLoaded and asks the store to drop every
        /// advanced-trigger observable.
        /// </summary>
        protected override void ConfigurationManager_PublicConfigurationUnloaded(object sender, global::CalnoRix.Configuration.ConfigurationEventArgs<PublicConfiguration> e)
        {
            lock (triggersCollectionGuard)
            {

                triggersCollection.Clear();
                if (_commonLoaded)
                    _commonLoaded = false;
                if (_triggersStoreManager == null)
                {
                    // This uses TryGetService instead of the ISystem provider lookup; if it
                    // returns null, the null-conditional call below fires nothing.
                    _triggersStoreManager = ServiceDirector.TryGetService<ITriggersManager>(null);
                }
                _triggersStoreManager?.FireRemoveAdvancedTriggersObservables(new EventArgs());

            }
        }

        /// <summary>
        /// Only triggers with advanced settings are handled, and others are skipped without notice;
        /// a null trigger throws inside the try and is only logged.
        /// </summary>
        public override void AddIncidentTrigger(Client.IncidentTrigger trigger)
        {
            try
            {

                if (trigger.ConfigElement.AdvancedTriggerSettings != null)
                {
                    _logger.Info($"[{trigger.TriggerID}] triggerName= {trigger.TriggerName} Type= {trigger.TriggerType}.");
                    // The observable is added before the trigger enters the collection; a failed
                    // observable add is reported but does not stop the insert.
                    OnAddedTrigger(trigger);
                    triggersCollection.Add(trigger);
                }

            }
            catch (Exception ex)
            {
                _logger.Error($"Unexpected error occurred during add incident trigger to alerts factory. - { ex }");
            }
        }

        /// <summary>
        /// An unknown ID does nothing; unlike the add path, failures here are wrapped and rethrown
        /// to the caller.
        /// </summary>
        public override void RemoveIncidentTrigger(string triggerID)
        {
            try
            {
                if (triggersCollection.TryGetIncidentById(triggerID, out var incidentTrigger))
                {
                    // The trigger leaves the collection whatever its type, but only advanced
                    // triggers also get their observable removed.
                    triggersCollection.RemoveByGuid(triggerID);
                    {
                        if (incidentTrigger.ConfigElement.AdvancedTriggerSettings != null)
                        {
                            _logger.Info($"[{incidentTrigger.TriggerID}] Removed triggerName= {incidentTrigger.TriggerName}.");
                            OnRemovedTrigger(incidentTrigger);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unexpected error occurred during remove incident trigger from alerts factory.", ex);
            }
        }

        /// <summary>
        /// A filter change on a non-advanced trigger is ignored.
        /// </summary>
        public override void UpdateIncidentTriggerFilter(IncidentTrigger trigger, string modified, string original)
        {
            if (trigger.ConfigElement.AdvancedTriggerSettings == null)
                return;
            // A null original filter means the trigger had no filter before, so it is added as a
            // new observable; for example, original null and modified "a>1" leads to
            // OnAddedTrigger instead of an update.
            if (original == null)
            {
                OnAddedTrigger(trigger);
                return;
            }
            OnUpdatedTrigger(trigger, new TriggerFilterProperty { OldValue = original, NewValue = modified });
        }


        /// <summary>
        /// Logs the text and, when a stats controller exists, reports the event with the trigger's
        /// name, its ID and the error text.
        /// </summary>
        private static void ReportErrorToStats(string eventName, IncidentTrigger trigger,string errorText)
        {
            _logger.Error(errorText);
            StatsController.GetController()?.ReportEvent(eventName, null, null, 
                Tuple.Create("trigger_name", (object) trigger.TriggerName), 
                Tuple.Create("trigger_id", (object)trigger.TriggerID),
                Tuple.Create("error", (object) errorText));
        }

        #endregion Private Methods
    }
}
