/*
 * Maps drilldown rules between two legacy `DrillDownConfiguration` sections and one flat
 * collection of `DrilldownConfigurationRuleModel`, told apart by `ConfigurationType`. The
 * `VirtualExpertActionsConfiguration` section holds `ActionRule` entries. The
 * `VirtualExpertActionsCustomConfiguration` section holds `ActionTriggeredByAlertRule` entries.
 * Reading converts both sections' `RulesByTable` values and concatenates them, tagging each with
 * its section's type. Writing splits an incoming changeset by type and merges each part into its
 * own section, keyed by table display name. Category names and legacy objects are both listed in
 * the same section order.
 */
using System;
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using System.Linq;
using CalnoRix.Collections;
using FolderTreeSync;


namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ScriptActionRulesComponent : BaseDrilldownConfigurationComponent
    {
        // ReSharper disable once TooManyDependencies
        public ScriptActionRulesComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer, IDrilldownConfigurationRulesManager drilldownConfigurationRulesManager) :
            base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer, drilldownConfigurationRulesManager)
        {
            // Priority here is `IndexSequence.MinIndex`, not the default component priority used
            // by the single-object components.
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = "script-action-rules",
                Priority = IndexSequence.MinIndex,
            };
        }

        /// <summary>
        /// This selector and the next pick the two legacy sections. Every read and write goes
        /// through them, so the type-to-section pairing stays fixed.
        /// </summary>
        private Func<PublicConfiguration, DrillDownConfiguration> GetLegacyScriptActionRulesObject => publicConfig => publicConfig.VirtualExpertActionsConfiguration;

        private Func<PublicConfiguration, DrillDownConfiguration> GetLegacyScriptTriggerActionRulesObject => publicConfig => publicConfig.VirtualExpertActionsCustomConfiguration;

        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<DrilldownConfigurationRuleModel> changeset)
        {
            var legacyScriptAction = GetLegacyScriptActionRulesObject(PublicConfiguration);
            var legacyScriptTriggerAction = GetLegacyScriptTriggerActionRulesObject(PublicConfiguration);

            // Builds a changeset for `ActionRule` only. Updated entries are filtered by the type
            // of their `Modified` value, and any rule of another type is left out of both
            // changesets.
            var actionsChangeset = Changeset<DrilldownConfigurationRuleModel>.Create(
                changeset.Added.Where(e => e.ConfigurationType == DrilldownConfigurationType.ActionRule),
                changeset.Updated.Where(e => e.Modified.ConfigurationType == DrilldownConfigurationType.ActionRule),
                changeset.Deleted.Where(e => e.ConfigurationType == DrilldownConfigurationType.ActionRule));

            // Same split for `ActionTriggeredByAlertRule`, which the second legacy section stores.
            var triggeredActionsChangeset = Changeset<DrilldownConfigurationRuleModel>.Create(
                changeset.Added.Where(e => e.ConfigurationType == DrilldownConfigurationType.ActionTriggeredByAlertRule),
                changeset.Updated.Where(e => e.Modified.ConfigurationType == DrilldownConfigurationType.ActionTriggeredByAlertRule),
                changeset.Deleted.Where(e => e.ConfigurationType == DrilldownConfigurationType.ActionTriggeredByAlertRule));

            // `RulesByTable` is replaced by the merge result. Entries are matched by
            // `TableDisplayName`, and `FillFromModel` copies each model onto its
            // `DrilldownViewConfig`.
            legacyScriptAction.RulesByTable = ChangesetMerger.ApplyChangesetByKey(legacyScriptAction.RulesByTable, actionsChangeset, (DrilldownViewConfig config, string key, DrilldownConfigurationRuleModel model) => DrilldownConfigurationRulesModelExtensions.FillFromModel(config, model), n => n.TableDisplayName);
            // Same merge for the triggered-action section, using its own filtered changeset.
            legacyScriptTriggerAction.RulesByTable = ChangesetMerger.ApplyChangesetByKey(legacyScriptTriggerAction.RulesByTable, triggeredActionsChangeset, (DrilldownViewConfig config, string key, DrilldownConfigurationRuleModel model) => DrilldownConfigurationRulesModelExtensions.FillFromModel(config, model), n => n.TableDisplayName);
        }

        /// <summary>
        /// Yields action rules first, then the triggered rules, each converted with the type of the
        /// section it came from.
        /// </summary>
        protected override IEnumerable<DrilldownConfigurationRuleModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig) => GetLegacyScriptActionRulesObject(publicConfig).RulesByTable.Values.Select(d => d.ToModel(DrilldownConfigurationType.ActionRule)).Concat(GetLegacyScriptTriggerActionRulesObject(publicConfig).RulesByTable.Values.Select(v => v.ToModel(DrilldownConfigurationType.ActionTriggeredByAlertRule)));

        /// <summary>
        /// `nameof` gives the property names "VirtualExpertActionsConfiguration" and
        /// "VirtualExpertActionsCustomConfiguration", in the same order as the objects below.
        /// </summary>
        protected override IEnumerable<string> GetLegacyConfigurationCategories() => new List<string> { nameof(PublicConfiguration.VirtualExpertActionsConfiguration), nameof(PublicConfiguration.VirtualExpertActionsCustomConfiguration) };
        /// <summary>
        /// Returns the two section objects as currently held by `publicConfig`, in the same order
        /// as the categories.
        /// </summary>
        protected override IEnumerable<Object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig) => new List<object> { GetLegacyScriptActionRulesObject(publicConfig), GetLegacyScriptTriggerActionRulesObject(publicConfig) };
        public override long MinSupportedRevision => 5;

        public override ModelDescriptor ModelDescriptor { get; }
        public override int ConfigurationVersion => DrilldownConfigurationRuleModel.ConfigurationVersion;
    }
}
