/*
 * Two components turn the shared common configuration into keyed model collections, one for
 * drilldown (contextual navigation) rules and one for incident triggers. Each overrides
 * GetCoreObjects to pull its own section out of a CommonConfiguration. Each also overrides
 * ExecuteUpdateConfigurationFile to pass a changeset on to subscribers. The drilldown component
 * answers rule, config and table lookups by handing its current collection to an
 * IDrilldownConfigurationRulesManager. The incident component reports each changeset as one
 * CommonTriggersUpdated event, not as separate per-item events.
 */
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using ZalriVio.ConfigurationModels.Models.Triggers;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.Collections;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration.Communicaton.Models;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    /// <summary>
    /// Serves both the contextual navigation and the drilldown rule interfaces from one collection,
    /// so both views see the same rules.
    /// </summary>
    internal class CommonDrilldownRulesComponent : CommonConfigurationComponent<DrilldownConfigurationRuleModel>,
        ICommonContextualNavigationRulesComponent, ICommonDrilldownRulesComponent
    {
        public CommonDrilldownRulesComponent(IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<CommonConfiguration> commonConfigurationProvider, IJsonSerializer jsonSerializer,
            IDrilldownConfigurationRulesManager drilldownConfigurationRulesManager,
            ICommonConfiguration commonConfiguration) : base(publicConfiguration, commonConfigurationProvider,
            jsonSerializer, commonConfiguration)
        {
            // Set once here, because the property has only a getter; it uses the same MinIndex
            // priority as the incident trigger component.
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = "common-contextual-navigation-rules",
                Priority = IndexSequence.MinIndex
            };

            _drilldownConfigurationRulesManager = drilldownConfigurationRulesManager;
        }

        /// <summary>
        /// Reports the version declared on the model type, so every instance reports the same
        /// value.
        /// </summary>
        public override int ConfigurationVersion => DrilldownConfigurationRuleModel.ConfigurationVersion;

        public override ModelDescriptor ModelDescriptor { get; }

        /// <summary>
        /// Each read wraps the base Collection in a new ReadOnlyDictionary; the wrapper does not
        /// copy, so later changes to Collection show through a wrapper obtained earlier.
        /// </summary>
        public IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> CommonRules =>
            new ReadOnlyDictionary<string, DrilldownConfigurationRuleModel>(Collection);


        /// <summary>
        /// These three events are raised only from ExecuteUpdateConfigurationFile, once for each
        /// changed item.
        /// </summary>
        public event EventHandler<ObjectAddedEventArgs<DrilldownConfigurationRuleModel>> ObjectAdded;
        public event EventHandler<ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel>> ObjectUpdated;
        public event EventHandler<ObjectRemovedEventArgs<DrilldownConfigurationRuleModel>> ObjectRemoved;

        private readonly IDrilldownConfigurationRulesManager _drilldownConfigurationRulesManager;

        public bool TryGetRule(string tableName, string itemId,
            out DrilldownRuleConfigModel drilldownConfig)
        {
            // Every lookup passes DrilldownConfigurationType.Common, the same type
            // used when the rules are built in GetCoreObjects. Changing the type in one place
            // without the other would stop the lookups from finding the rules.
            return _drilldownConfigurationRulesManager.TryGetRule(CommonRules,
                DrilldownConfigurationType.Common, tableName, itemId, out drilldownConfig);
        }

        /// <summary>
        /// Works like TryGetRule: the result and the out value come from the rules manager
        /// searching the current CommonRules.
        /// </summary>
        public bool TryGetConfig(string tableName, out DrilldownConfigurationRuleModel drilldownConfigurationRuleModel)
        {
            return _drilldownConfigurationRulesManager.TryGetConfig(CommonRules,
                DrilldownConfigurationType.Common, tableName,
                out drilldownConfigurationRuleModel);
        }

        public bool ContainsTable(string tableName)
        {
            return _drilldownConfigurationRulesManager.ContainsTable(CommonRules,
                DrilldownConfigurationType.Common, tableName);
        }

        protected override void ExecuteUpdateConfigurationFile(Changeset<DrilldownConfigurationRuleModel> changeset)
        {
            // Builds the whole list of notifications before invoking any, in the order removals,
            // updates, additions; for a changeset with 1 deleted, 2 updated and 1 added item,
            // handlers see 1 ObjectRemoved, then 2 ObjectUpdated, then 1 ObjectAdded.
            var notifications = new List<Action>();

            changeset.Deleted.ForEach(item => notifications.Add(() =>
                ObjectRemoved?.Invoke(this, new ObjectRemovedEventArgs<DrilldownConfigurationRuleModel>(item))));
            // Each update notification carries both the original and the modified model.
            changeset.Updated.ForEach(update => notifications.Add(() =>
                ObjectUpdated?.Invoke(this, new ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel>(update.Original, update.Modified))));
            changeset.Added.ForEach(item => notifications.Add(() =>
                ObjectAdded?.Invoke(this, new ObjectAddedEventArgs<DrilldownConfigurationRuleModel>(item))));

            // Each action reads its event field only when it runs, so an event with no subscribers
            // raises nothing.
            notifications.ForEach(action => action());
        }

        protected override string ConfigurationName => "DrillDownSettings";

        protected override IReadOnlyCollection<DrilldownConfigurationRuleModel> GetCoreObjects(CommonConfiguration config)
        {
            // Returns null when config or its DrillDownCommonConfiguration is null; otherwise
            // returns one model for each RulesByTable entry, each converted with the Common type
            // so the lookups above can match it.
            return config?.DrillDownCommonConfiguration?.RulesByTable
                .Values.Select(rule => rule.ToModel(DrilldownConfigurationType.Common)).ToList();
        }
    }

    internal class CommonIncidentTriggersComponent : CommonConfigurationComponent<IncidentTriggerModel>,
        ICommonIncidentTriggersComponent
    {
        public CommonIncidentTriggersComponent(IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<CommonConfiguration> commonConfigurationProvider, IJsonSerializer jsonSerializer,
            ICommonConfiguration commonConfiguration) : base(publicConfiguration, commonConfigurationProvider,
            jsonSerializer, commonConfiguration)
        {
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = "common-incident-triggers",
                Priority = IndexSequence.MinIndex
            };
        }

        public override int ConfigurationVersion => IncidentTriggerModel.ConfigurationVersion;
        public override ModelDescriptor ModelDescriptor { get; }


        #region Properties

        /// <summary>
        /// The same live, non-copying read-only wrapper over Collection as CommonRules.
        /// </summary>
        public IReadOnlyDictionary<string, IncidentTriggerModel> CommonTriggers =>
            new ReadOnlyDictionary<string, IncidentTriggerModel>(Collection);

        #endregion //Properties

        public event EventHandler<CommonTriggersUpdatedEventArgs> CommonTriggersUpdated;

        /// <summary>
        /// Passes the whole changeset in a single event, so subscribers must work out the added,
        /// updated and deleted items themselves.
        /// </summary>
        protected override void ExecuteUpdateConfigurationFile(Changeset<IncidentTriggerModel> changeset)
        {
            CommonTriggersUpdated?.Invoke(this, new CommonTriggersUpdatedEventArgs(changeset));
        }

        protected override string ConfigurationName => "IncidentsCommonConfiguration";

        protected override IReadOnlyCollection<IncidentTriggerModel> GetCoreObjects(CommonConfiguration config)
        {
            // Returns null when the config, its incidents section or its Triggers map is missing;
            // otherwise converts every trigger value to its core model.
            var incidentsConfiguration = config?.IncidentsCommonConfiguration;
            var triggers = incidentsConfiguration?.Triggers;
            if (incidentsConfiguration is null || triggers is null)
            {
                return null;
            }

            return triggers.Values.ToCoreModels();
        }
    }
}
