/*
 * Keeps an in-memory collection of incident triggers in step with trigger configuration. Three
 * sources feed it: shared common triggers, the user's saved customizations from the configuration
 * manager, and an organization flag saying whether the user approved the common incidents config.
 * Event handlers for the triggers component, the organization settings and common-trigger updates
 * change the collection while holding triggersCollectionGuard, and most of them then raise
 * ConfigurationUpdate. When a handler produces a changeset to persist, it builds it inside the
 * lock and awaits _incidentTriggersComponent.SubmitChanges only after the lock is released.
 * Subclasses must set the components and ConsoleEngine before any handler runs, because the
 * handlers dereference them without null checks.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Triggers;
using log4net;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.ZalriVio.CoreComponents.Mappers.Trigger;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    // Globals.cs holds another IncidentTriggerCollection in the enclosing namespace; this file uses IcidentsTriggers' one.
    using IncidentTriggerCollection = CalnoRix.ZalriVio.Client.IcidentsTriggers.IncidentTriggerCollection;
    /// <summary>
    /// Abstract base: subclasses decide how a trigger is actually added or removed, react to
    /// configuration load events, and may override the filter and schedule hooks.
    /// </summary>
    public abstract class TriggersAlerts
    {
        private paConsoleEngine _consoleEngine;
        private IncidentTriggerCollection _triggersCollection;
        private IIncidentTriggersComponent incidentTriggersComponent;
        private IIncidentScheduleConfigsComponent incidentScheduleConfigsComponent;
        private IOrganizationSettingsComponent organizationSettingsComponent;
        private ICommonIncidentTriggersComponent _commonIncidentTriggersComponent;
        private ICommonConfiguration _commonConfiguration;
        /// <summary>
        /// Backing store for ConfigurationUpdate subscriptions; FireConfigurationUpdate invokes it.
        /// </summary>
        private WeakEvent _ConfigurationUpdate = new WeakEvent();
        /// <summary>
        /// Cleared by ConfigurationManager_CommonConfigurationUnloaded; it is protected so
        /// subclasses can read or set it.
        /// </summary>
        protected bool _commonConfigurationLoaded;
        /// <summary>
        /// True while common triggers are merged into triggersCollection. It stops a second load,
        /// an unload of nothing, and common-trigger changesets from being applied while common
        /// triggers are not loaded.
        /// </summary>
        protected bool _commonLoaded;
        /// <summary>
        /// The lock object for triggersCollection and _commonLoaded in every handler except the
        /// enabled-state one; it is protected so subclasses can take the same lock.
        /// </summary>
        protected object triggersCollectionGuard = new object();

        public abstract void AddIncidentTrigger(IncidentTrigger trigger);
        public abstract void RemoveIncidentTrigger(string triggerID);
        protected abstract void ConfigurationManager_CommonConfigurationLoaded(object sender, EventArgs e);
        protected abstract void ConfigurationManager_PublicConfigurationLoaded(object sender, EventArgs e);
        protected abstract void ConfigurationManager_PublicConfigurationUnloaded(object sender, ConfigurationEventArgs<PublicConfiguration> e);

        /// <summary>
        /// Starts with an empty collection, so handlers can query triggersCollection before any
        /// configuration arrives.
        /// </summary>
        protected TriggersAlerts()
        {
            triggersCollection = new IncidentTriggerCollection();
        }

        /// <summary>
        /// Supplies the ConfigurationManager used to read saved customizations and is passed to
        /// every IncidentTrigger built here.
        /// </summary>
        public paConsoleEngine ConsoleEngine
        {
            get => _consoleEngine;
            protected set => _consoleEngine = value;
        }

        /// <summary>
        /// Has a public setter; handlers read this property on each call, so a replaced collection
        /// takes effect immediately.
        /// </summary>
        public IncidentTriggerCollection triggersCollection
        {
            get => _triggersCollection;
            set => _triggersCollection = value;
        }

        protected IIncidentTriggersComponent _incidentTriggersComponent
        {
            get => incidentTriggersComponent;
            set => incidentTriggersComponent = value;
        }

        protected IIncidentScheduleConfigsComponent _incidentScheduleConfigsComponent
        {
            get => incidentScheduleConfigsComponent;
            set => incidentScheduleConfigsComponent = value;
        }

        protected IOrganizationSettingsComponent _organizationSettingsComponent
        {
            get => organizationSettingsComponent;
            set => organizationSettingsComponent = value;
        }

        protected ICommonIncidentTriggersComponent CommonIncidentTriggersComponent
        {
            get => _commonIncidentTriggersComponent;
            set => _commonIncidentTriggersComponent = value;
        }

        public ICommonConfiguration CommonConfiguration
        {
            get => _commonConfiguration;
            protected set => _commonConfiguration = value;
        }

        public event EventHandler ConfigurationUpdate
        {
            add => _ConfigurationUpdate.Register(value);
            remove => _ConfigurationUpdate.Unregister(value);
        }

        /// <summary>
        /// Virtual wrapper so subclasses can extend loading; it is called inside the lock by the
        /// organization settings handler.
        /// </summary>
        protected virtual Changeset<IncidentTriggerModel> LoadCommonConfigurationCollection()
        {
            return OnCommonConfigurationLoaded();
        }

        protected virtual Changeset<IncidentTriggerModel> UnLoadCommonConfigurationCollection()
        {
            return OnCommonConfigurationUnloaded();
        }

        /// <summary>
        /// Async void event handler. The changeset is computed inside the lock and submitted after
        /// it, because C# does not allow await inside a lock statement.
        /// </summary>
        protected async void ConfigurationManager_CommonConfigurationUnloaded(object sender, EventArgs e)
        {
            var changeset = Changeset<IncidentTriggerModel>.Empty;
            lock (triggersCollectionGuard)
            {
                changeset = OnCommonConfigurationUnloaded();
                _commonConfigurationLoaded = false;
            }
            // If there is nothing to remove, nothing is persisted.
            if (!changeset.HasChanges)
            {
                return;
            }
            await _incidentTriggersComponent.SubmitChanges(changeset, true);
        }

        /// <summary>
        /// Removes every common trigger from the collection and gathers the user's saved
        /// customizations for those ids. They come back as removals only when the user has not
        /// approved the common config. _commonLoaded is cleared before the customizations are read,
        /// so if they cannot be read the state still reads as unloaded, but nothing is removed.
        /// </summary>
        protected Changeset<IncidentTriggerModel> OnCommonConfigurationUnloaded()
        {
            if (!_commonLoaded)
            {
                return Changeset<IncidentTriggerModel>.Empty;
            }

            _commonLoaded = false;

            var commonTriggers = CommonIncidentTriggersComponent.CommonTriggers.Values;
            if (!ConsoleEngine.ConfigurationManager.TryGetCustomTriggers(out var customTriggers))
            {
                return Changeset<IncidentTriggerModel>.Empty;
            }

            var deleted = new List<IncidentTriggerModel>();
            foreach (var trigger in commonTriggers)
            {
                // Removal happens whether or not the user saved a customization for this id.
                triggersCollection.RemoveByGuid(trigger.TriggerId);

                if (customTriggers.TryGetValue(trigger.TriggerId, out var config))
                {
                    deleted.Add(config.ToCoreModel());
                }
            }

            // GetValueOrDefault turns an unset (null) approval into false. With no recorded
            // approval, the collected customizations are returned as removals.
            if (!_organizationSettingsComponent.OrganizationSettings.UserApprovedCommonIncidentsConfig.GetValueOrDefault())
            {
                return Changeset<IncidentTriggerModel>.CreateRemoved(deleted);
            }

            return Changeset<IncidentTriggerModel>.Empty;
        }

        /// <summary>
        /// Does nothing unless the configuration manager has loaded common configuration and it is
        /// not already merged here. It builds one legacy config per common trigger, with the user's
        /// saved fields laid over it. If the user approved, these fill the collection; otherwise
        /// the saved customizations are returned as removals.
        /// </summary>
        protected Changeset<IncidentTriggerModel> OnCommonConfigurationLoaded()
        {
            if (!ConsoleEngine.ConfigurationManager.IsCommonConfigurationLoaded || _commonLoaded)
            {
                return Changeset<IncidentTriggerModel>.Empty;
            }

            _commonLoaded = true;
            var incidentsConfig = IncidentsConfiguration.Default;

            var commonTriggers = CommonIncidentTriggersComponent.CommonTriggers.Values;
            if (!ConsoleEngine.ConfigurationManager.TryGetCustomTriggers(out var customTriggers))
            {
                return Changeset<IncidentTriggerModel>.Empty;
            }

            var modifiedTriggers = new List<IncidentTriggerModel>();
            foreach (var commonTrigger in commonTriggers)
            {
                var configTrigger = commonTrigger.CreateLegacyModel();

                if (customTriggers.TryGetValue(configTrigger.TriggerID, out var savedTrigger))
                {
                    // Saved customized fields overwrite the common defaults. The saved record is
                    // also kept in modifiedTriggers, which is used only on the unapproved path.
                    configTrigger.FillValidChangedField(savedTrigger);
                    modifiedTriggers.Add(savedTrigger.ToCoreModel());
                }
                incidentsConfig.Triggers.Add(configTrigger);
            }

            if (_organizationSettingsComponent.OrganizationSettings.UserApprovedCommonIncidentsConfig.GetValueOrDefault())
            {
                triggersCollection.FillCollection(incidentsConfig, ConsoleEngine);
            }
            else
            {
                // Reset so that a later approval can run the load again.
                _commonLoaded = false;
                return Changeset<IncidentTriggerModel>.CreateRemoved(modifiedTriggers);
            }

            return Changeset<IncidentTriggerModel>.Empty;
        }

        /// <summary>
        /// Empty hook. It runs when a trigger's filter text changes, receiving the new filter and
        /// then the old one, before LDAPFilter is replaced in the filter handler.
        /// </summary>
        public virtual void UpdateIncidentTriggerFilter(IncidentTrigger trigger, string modified, string original)
        {

        }

        /// <summary>
        /// Empty hook called after a trigger's schedule or enabled state changes.
        /// </summary>
        public virtual void UpdateScheduledTrigger(IncidentTrigger trigger)
        {

        }

        /// <summary>
        /// Applies a common-trigger changeset to the collection and returns what must be persisted
        /// in turn. Additions and updates get the user's customizations laid over them. An update
        /// for an unknown id is treated as an addition. For deletions, each common trigger that the
        /// user had customized with Enabled == 1 is kept as a non-common clone. The clones and the
        /// removed common models are passed as the first and third lists of Changeset.Create, with
        /// no updates.
        /// </summary>
        private Changeset<IncidentTriggerModel> OnSubmittedIncidentTriggerChangesComplete(Changeset<IncidentTriggerModel> changes)
        {
            // Without readable customizations the whole changeset is ignored, additions included.
            if (!ConsoleEngine.ConfigurationManager.TryGetCustomTriggers(out var customTriggers))
            {
                return Changeset<IncidentTriggerModel>.Empty;
            }

            foreach (var addedElement in changes.Added)
            {
                var newCommonLegacyConfig = addedElement.CreateLegacyModel();

                if (customTriggers.TryGetValue(newCommonLegacyConfig.TriggerID, out var savedLegacyConfig))
                {
                    newCommonLegacyConfig.FillValidChangedField(savedLegacyConfig);
                }
                AddIncidentTrigger(new IncidentTrigger(newCommonLegacyConfig, ConsoleEngine));
            }

            foreach (var updatedElement in changes.Updated)
            {
                var newCommonLegacyConfig = updatedElement.Modified.CreateLegacyModel();

                if (triggersCollection.TryGetIncidentById(newCommonLegacyConfig.TriggerID, out var trigger))
                {
                    if (customTriggers.TryGetValue(newCommonLegacyConfig.TriggerID, out var savedLegacyConfig))
                    {
                        trigger.SyncCustomizations(newCommonLegacyConfig, savedLegacyConfig);
                    }
                    else
                    {
                        trigger.ConfigElement = newCommonLegacyConfig;
                    }

                    // The comparison ignores case, so a change from "ABC" to "abc" does not call
                    // the filter hook.
                    if (!string.Equals(updatedElement.Modified.Filter, updatedElement.Original.Filter, StringComparison.OrdinalIgnoreCase))
                    {
                        UpdateIncidentTriggerFilter(trigger, updatedElement.Modified.Filter,
                            updatedElement.Original.Filter);
                    }
                }
                else
                {
                    AddIncidentTrigger(new IncidentTrigger(newCommonLegacyConfig, ConsoleEngine));
                }
            }

            var userDisabledCommonTriggers = new List<IncidentTriggerModel>();
            var disabledNewToUser = new List<IncidentTriggerModel>();
            foreach (var deletedElement in changes.Deleted)
            {
                var deletedCommonLegacyConfig = deletedElement.CreateLegacyModel();

                if (triggersCollection.TryGetIncidentById(deletedCommonLegacyConfig.TriggerID, out var trigger))
                {
                    // Only entries marked IsCommon are removed; a user-owned trigger that shares
                    // the id stays.
                    if (trigger.ConfigElement.IsCommon)
                    {
                        RemoveIncidentTrigger(deletedCommonLegacyConfig.TriggerID);

                        if (customTriggers.TryGetValue(deletedCommonLegacyConfig.TriggerID, out var customTrigger))
                        {
                            // Enabled is compared to 1 here because the legacy config stores it as
                            // a number, not a bool.
                            if (customTrigger.Enabled == 1)
                            {
                                var commonTrigger = trigger.ConfigElement;
                                userDisabledCommonTriggers.Add(commonTrigger.ToCoreModel());

                                // IsCommon is cleared on the clone rather than on
                                // trigger.ConfigElement itself.
                                var clone = trigger.ConfigElement.Clone();
                                clone.IsCommon = false;
                                disabledNewToUser.Add(clone.ToCoreModel());
                            }
                        }
                    }
                }
            }

            return Changeset<IncidentTriggerModel>.Create(disabledNewToUser,
                Array.Empty<UpdatedItem<IncidentTriggerModel>>(), userDisabledCommonTriggers);
        }

        /// <summary>
        /// Does nothing unless the approval flag actually changed. The new value picks load or
        /// unload, and the update event is raised even when the resulting changeset is empty.
        /// </summary>
        protected async void _organizationSettingsComponent_OrganizationSettingsUpdated(object sender,
            OrganizationSettingsUpdatedEventArgs e)
        {
            if (!e.IsUserApprovedCommonIncidentsConfigChanged)
            {
                return;
            }
            var changeset = Changeset<IncidentTriggerModel>.Empty;
            lock (triggersCollectionGuard)
            {
                if (e.NewUserApprovedCommonIncidentsConfig)
                {
                    changeset = LoadCommonConfigurationCollection();
                }
                else
                {
                    changeset = UnLoadCommonConfigurationCollection();
                }

                FireConfigurationUpdate();
            }

            if (!changeset.HasChanges)
            {
                return;
            }
            await _incidentTriggersComponent.SubmitChanges(changeset, true); 
        }

        /// <summary>
        /// The subclass's RemoveIncidentTrigger does the removal, under the lock, before
        /// subscribers are notified.
        /// </summary>
        protected void _incidentTriggersComponent_IncidentTriggerRemoved(object sender, IncidentTriggerEventArgs e)
        {
            lock (triggersCollectionGuard)
            {
                RemoveIncidentTrigger(e.IncidentTrigger.TriggerId);
                FireConfigurationUpdate();
            }
        }

        /// <summary>
        /// For a user-owned trigger, the config is rebuilt from the event's model. For a common
        /// trigger, it is rebuilt from the current common definition plus the saved customization
        /// and passed to triggersCollection.Add again. If either source is missing, it returns
        /// without raising the update event.
        /// </summary>
        protected void _incidentTriggersComponent_IncidentTriggerUpdated(object sender, IncidentTriggerEventArgs e)
        {
            if (!triggersCollection.TryGetIncidentById(e.IncidentTrigger.TriggerId, out var incidentTrigger))
            {
                return;
            }
            lock (triggersCollectionGuard)
            {
                if(!e.IncidentTrigger.IsCommon)
                {
                    var legacyModel = new IncidentTriggerConfig();
                    legacyModel.FillFromCoreModel(e.IncidentTrigger);
                    incidentTrigger.ConfigElement = legacyModel;
                }
                else
                {
                    var commonTriggers = CommonIncidentTriggersComponent.CommonTriggers;
                    if (!ConsoleEngine.ConfigurationManager.TryGetCustomTriggers(out var customTriggers))
                    {
                        return;
                    }

                    if (!commonTriggers.TryGetValue(e.IncidentTrigger.TriggerId, out var commonTrigger) ||
                        !customTriggers.TryGetValue(e.IncidentTrigger.TriggerId, out var savedTrigger))
                    {
                        return;
                    }
                    incidentTrigger.SyncCustomizations(commonTrigger.CreateLegacyModel(), savedTrigger);
                    triggersCollection.Add(incidentTrigger);
                }
               
                FireConfigurationUpdate();
            }
        }

        /// <summary>
        /// Reuses the existing instance when the id is already present, replacing only its config;
        /// otherwise it constructs a new one. Either way, the trigger goes through
        /// AddIncidentTrigger.
        /// </summary>
        protected void _incidentTriggersComponent_IncidentTriggerAdded(object sender, IncidentTriggerEventArgs e)
        {
            lock (triggersCollectionGuard)
            {
                IncidentTrigger trigger = null;
                if (triggersCollection.TryGetIncidentById(e.IncidentTrigger.TriggerId, out trigger))
                {
                    var legacyModel = new IncidentTriggerConfig();
                    legacyModel.FillFromCoreModel(e.IncidentTrigger);
                    trigger.ConfigElement = legacyModel;
                }
                else
                {
                    var legacyModel = new IncidentTriggerConfig();
                    legacyModel.FillFromCoreModel(e.IncidentTrigger);
                    trigger = new IncidentTrigger(legacyModel, ConsoleEngine);
                }
                AddIncidentTrigger(trigger);
                FireConfigurationUpdate();
            }
        }
        /// <summary>
        /// Replaces the whole config from the event model before calling the schedule hook; no
        /// update event is raised here.
        /// </summary>
        protected void _incidentTriggersComponent_IncidentTriggerScheduleSettingsUpdated(object sender,
            IncidentTriggerEventArgs e)
        {
            lock (triggersCollectionGuard)
            {
                if (!triggersCollection.TryGetIncidentById(e.IncidentTrigger.TriggerId, out var trigger))
                {
                    return;
                }
                var legacyModel = new IncidentTriggerConfig();
                legacyModel.FillFromCoreModel(e.IncidentTrigger);
                trigger.ConfigElement = legacyModel;

                UpdateScheduledTrigger(trigger);
            }
        }
        /// <summary>
        /// The hook sees the trigger before its LDAPFilter is replaced from the new filter XML. The
        /// event is raised only when the enabled state differs. For example, if the event says
        /// enabled and the trigger is disabled, the trigger is added to the collection again and
        /// the event fires. In the reverse case, only the event fires.
        /// </summary>
        protected void _incidentTriggersComponent_IncidentTriggerFilterUpdated(object sender,
            IncidentTriggerFilterEventArgs e)
        {
            lock (triggersCollectionGuard)
            {
                IncidentTrigger trigger = null;
                var existed = triggersCollection.TryGetIncidentById(e.IncidentTrigger.TriggerId,
                    out trigger);
                if (existed)
                {
                    UpdateIncidentTriggerFilter(trigger, e.NewFilter, e.OldFilter);

                    trigger.LDAPFilter = FilterNodeDescriptor.FilterFromXml(e.NewFilter);
                    if (e.IncidentTrigger.Enabled == trigger.Enabled)
                    {
                        return;
                    }

                    if (e.IncidentTrigger.Enabled)
                    {
                        triggersCollection.Add(trigger);
                    }

                    FireConfigurationUpdate();
                }
            }
        }
        /// <summary>
        /// Only scope data is taken from the event model; the trigger is then passed to
        /// triggersCollection.Add again.
        /// </summary>
        protected void _incidentTriggersComponent_IncidentTriggerScopeFoldersUpdated(object sender,
            IncidentTriggerEventArgs e)
        {
            lock (triggersCollectionGuard)
            {
                IncidentTrigger trigger = null;
                var existed = triggersCollection.TryGetIncidentById(e.IncidentTrigger.TriggerId,
                    out trigger);
                if (existed)
                {
                    var legacyModel = new IncidentTriggerConfig();
                    legacyModel.FillFromCoreModel(e.IncidentTrigger);
                    trigger.FillScopeFromConfig(legacyModel);
                    triggersCollection.Add(trigger);
                    FireConfigurationUpdate();
                }
            }
        }

        /// <summary>
        /// Acts only on triggers with schedule settings and does not take triggersCollectionGuard.
        /// For other triggers, no update event is raised.
        /// </summary>
        protected void _incidentTriggersComponent_IncidentTriggerEnabledUpdated(object sender, IncidentTriggerEventArgs e)
        {
            if (e.IncidentTrigger.TriggerScheduleSettings != null)
            {
                if (triggersCollection.TryGetIncidentById(e.IncidentTrigger.TriggerId, out var trigger))
                {
                    UpdateScheduledTrigger(trigger);
                    FireConfigurationUpdate();
                }
            }
        }
        
        /// <summary>
        /// Changesets are ignored while common triggers are not loaded. The follow-up changeset is
        /// submitted without the extra true argument that the load and unload paths pass.
        /// </summary>
        protected async void OnCommonTriggersUpdated(object sender, CommonTriggersUpdatedEventArgs args)
        {
            if (!args.Changeset.HasChanges)
            {
                return;
            }

            if (!_commonLoaded)
            {
                return;
            }
            var changeset = Changeset<IncidentTriggerModel>.Empty;
            lock (triggersCollectionGuard)
            {
                changeset = OnSubmittedIncidentTriggerChangesComplete(args.Changeset);
                FireConfigurationUpdate();
            }

            if (!changeset.HasChanges)
            {
                return;
            }
            await _incidentTriggersComponent.SubmitChanges(changeset);
        }

        /// <summary>
        /// Every caller except the enabled-state handler invokes this while holding
        /// triggersCollectionGuard, so those subscribers run inside that lock.
        /// </summary>
        protected void FireConfigurationUpdate()
        {
            _ConfigurationUpdate.Invoke(this, EventArgs.Empty);
        }
    }
}
