using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;

namespace FolderTreeSync
{
    internal class CommonDrilldownRulesConfig : KeyedConfigurationComponentBase<DrilldownConfigurationRuleModel>, ICommonScriptActionRulesComponent, ICommonDrilldownRulesComponent
    {
        private readonly IDrilldownConfigurationRulesManager _drilldownRulesManager;

        public CommonDrilldownRulesConfig(IPublicConfiguration publicConfiguration,
                                                       IConfigurationAdapter<CommonConfiguration> configurationAdapter, 
                                                       IJsonSerializer jsonSerializer,
                                                       IDrilldownConfigurationRulesManager drilldownRulesManager, 
                                                       ICommonConfiguration commonConfiguration)
            : base(publicConfiguration, configurationAdapter, jsonSerializer, commonConfiguration)
        {
            _drilldownRulesManager = drilldownRulesManager;
        }

        /// <summary>
        /// Reports the version defined on the model type, keeping this component in step with
        /// DrilldownConfigurationRuleModel.
        /// </summary>
        public override int ConfigurationVersion
        {
            get { return DrilldownConfigurationRuleModel.ConfigurationVersion; }
        }
        /// <summary>
        /// Registered under a fixed model name with the minimum index as its priority.
        /// </summary>
        public override ModelDescriptor ModelDescriptor { get; } = new ModelDescriptor()
        {
            ModelName = "common-script-action-rules",
            Priority = IndexSequence.MinIndex
        };

        /// <summary>
        /// Exposes the common rules as a read only dictionary
        /// </summary>
        public IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> CommonRules => new ReadOnlyDictionary<string, DrilldownConfigurationRuleModel>(CachedObjects);

        public event System.EventHandler<ObjectAddedEventArgs<DrilldownConfigurationRuleModel>> ObjectAdded;

        public event System.EventHandler<ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel>> ObjectUpdated;

        public event System.EventHandler<ObjectRemovedEventArgs<DrilldownConfigurationRuleModel>> ObjectRemoved;

        /// <summary>
        /// All three lookups pass the current CommonRules and the Common type, so they only
        /// see rules of that type held in this component.
        /// </summary>
        public bool TryGetRule(string tableName, string itemId, out DrilldownRuleConfigModel drilldownConfig)
            => _drilldownRulesManager.TryGetRule(CommonRules, DrilldownConfigurationType.Common, tableName, itemId, out drilldownConfig);

        public bool TryGetConfig(string tableName, out DrilldownConfigurationRuleModel drilldownConfigurationRuleModel)
            => _drilldownRulesManager.TryGetConfig(CommonRules, DrilldownConfigurationType.Common, tableName, out drilldownConfigurationRuleModel);

        public bool ContainsTable(string tableName)
            => _drilldownRulesManager.ContainsTable(CommonRules, DrilldownConfigurationType.Common, tableName);

        protected override void ApplyChangeset(Changeset<DrilldownConfigurationRuleModel> changeset)
        {
            // Events are collected first and raised only after every list in the changeset has
            // been walked, always in the order removed, updated, added.
            var events = new List<System.Action>();
            // When a rule gets deleted, trigger a removed event
            changeset.Deleted.ForEach(deletedItem => events.Add(() =>
            {
                ObjectRemoved?.Invoke(this, new ObjectRemovedEventArgs<DrilldownConfigurationRuleModel>(deletedItem));
            }));

            // When a rule is updated, trigger an update event
            changeset.Updated.ForEach(updatedItem => events.Add(() =>
            {
                // Handlers receive both the original and the modified rule, so they can compare
                // the two.
                ObjectUpdated?.Invoke(this, new ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel>(updatedItem.Original, updatedItem.Modified));
            }));

            // When a rule is created, trigger a created event
            changeset.Added.ForEach(newItem => events.Add(() =>
            {
                ObjectAdded?.Invoke(this, new ObjectAddedEventArgs<DrilldownConfigurationRuleModel>(newItem));
            }));

            // A handler that throws stops the remaining notifications for this changeset from
            // being raised.
            events.ForEach(action => action());
        }

        protected override string CategoryName => "VirtualExpertActionsSettings";

        protected override IReadOnlyCollection<DrilldownConfigurationRuleModel> ExtractModels(CommonConfiguration commonConfiguration)
        {
            // Returns null when the configuration or its script-action section is absent; each
            // table entry is converted as a Common model, so the list has one model per
            // table in RulesByTable.
            return commonConfiguration?.VirtualExpertActionsCommonConfiguration?.RulesByTable.Values.Select(x => x.ToModel(DrilldownConfigurationType.Common)).ToList();
        }
    }
}
