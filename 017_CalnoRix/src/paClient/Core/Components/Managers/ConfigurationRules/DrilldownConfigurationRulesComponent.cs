/*
 * Serves script-action drilldown rules from the shared common configuration: the base class pulls
 * models through GetModelsCollection and hands changes to ProcessChanges, which raises add, update
 * and remove events. TryGetRule, TryGetConfig and ContainsTable pass the current rules and the
 * Common configuration type to the injected manager, which does the actual matching. The rules
 * dictionary behind CommonRules is inherited from the base class rather than declared here.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace paClient.Core.Components.Managers.ConfigurationRules
{
    internal class DrilldownConfigurationRulesComponent :
        CommonConfigurationComponent<DrilldownConfigurationRuleModel>,
        ICommonScriptActionRulesComponent,
        ICommonDrilldownRulesComponent
    {
        private readonly IDrilldownConfigurationRulesManager _drilldownConfigurationRulesManager;

        public DrilldownConfigurationRulesComponent(
            IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<CommonConfiguration> commonConfigurationAdapter,
            IJsonSerializer jsonSerializer,
            IDrilldownConfigurationRulesManager drilldownConfigurationRulesManager, ICommonConfiguration commonConfiguration)
            : base(publicConfiguration, commonConfigurationAdapter, jsonSerializer, commonConfiguration)
        {
            // The property is get-only, so the descriptor can only be assigned here in the
            // constructor.
            ModelDescriptor = new ModelDescriptor() { ModelName = "common-script-action-rules" ,Priority = ModelPriority.VeryHigh };
            _drilldownConfigurationRulesManager = drilldownConfigurationRulesManager;
        }

        public override int ConfigurationVersion => DrilldownConfigurationRuleModel.ConfigurationVersion;

        public override ModelDescriptor ModelDescriptor { get; }

        /// <summary>
        /// Each read creates a new ReadOnlyDictionary wrapper around the live dictionary, not a
        /// copy, so callers cannot change it but will see later changes made by the base class.
        /// </summary>
        public IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> CommonRules =>
            new ReadOnlyDictionary<string, DrilldownConfigurationRuleModel>(_drilldownConfigurationRulesModels);

        public event EventHandler<ObjectAddedEventArgs<DrilldownConfigurationRuleModel>>? ObjectAdded;

        public event EventHandler<ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel>>? ObjectUpdated;

        public event EventHandler<ObjectRemovedEventArgs<DrilldownConfigurationRuleModel>>? ObjectRemoved;

        /// <summary>
        /// All three lookups pass Common as the configuration type, so they only consider rules
        /// that GetModelsCollection tagged as Common.
        /// </summary>
        public bool TryGetRule(string tableName, string itemId, out DrilldownRuleConfigModel drilldownConfig)
        {
            return _drilldownConfigurationRulesManager.TryGetRule(CommonRules, DrilldownConfigurationType.Common,
                tableName, itemId, out drilldownConfig);
        }

        public bool TryGetConfig(string tableName, out DrilldownConfigurationRuleModel drilldownConfigurationRuleModel)
        {
            return _drilldownConfigurationRulesManager.TryGetConfig(CommonRules, DrilldownConfigurationType.Common,
                tableName, out drilldownConfigurationRuleModel);
        }

        public bool ContainsTable(string tableName)
        {
            return _drilldownConfigurationRulesManager.ContainsTable(CommonRules, DrilldownConfigurationType.Common,
                tableName);
        }

        /// <summary>
        /// Notifications are queued first and then fired in a fixed order: every removal, then
        /// every update, then every addition. For example, a changeset with one deleted and two
        /// added rules fires ObjectRemoved once, followed by ObjectAdded twice. Each event that has
        /// no subscriber is skipped by the null-conditional invoke.
        /// </summary>
        protected override void ProcessChanges(Changeset<DrilldownConfigurationRuleModel> changeset)
        {
            var actions = new List<Action>();
            void AddAction(Action action) => actions.Add(action);

            changeset.Deleted.ForEach(item => AddAction(() =>
                ObjectRemoved?.Invoke(this, new ObjectRemovedEventArgs<DrilldownConfigurationRuleModel>(item))));
            changeset.Updated.ForEach(item => AddAction(() =>
                ObjectUpdated?.Invoke(this, new ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel>(item.Original, item.Modified))));
            changeset.Added.ForEach(item => AddAction(() =>
                ObjectAdded?.Invoke(this, new ObjectAddedEventArgs<DrilldownConfigurationRuleModel>(item))));

            actions.ForEach(action => action());
        }

        protected override string VirtualExpertRulesConfigKey => "VirtualExpertActionsSettings";

        protected override IReadOnlyCollection<DrilldownConfigurationRuleModel>? GetModelsCollection(
            CommonConfiguration? commonConfiguration)
        {
            // A null configuration yields null rather than an empty list, and so does a
            // configuration with no VirtualExpertActionsCommonConfiguration.
            if (commonConfiguration is null)
            {
                return default;
            }

            var drilldownRulesCollection = commonConfiguration.VirtualExpertActionsCommonConfiguration;

            if (drilldownRulesCollection is null)
            {
                return default;
            }

            // Only the values of RulesByTable are used, and each is converted with the Common
            // type. ToList evaluates the query once, so the returned collection does not follow
            // later changes to RulesByTable.
            return drilldownRulesCollection.RulesByTable.Values.Select(x => x.ToModel(DrilldownConfigurationType.Common)).ToList();
        }
    }
}
