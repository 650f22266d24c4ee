/*
 * Keeps drilldown configuration rules of two types, VirtualExpertActions and
 * VirtualExpertActionsCustom, in step between core rule models and the legacy public
 * configuration. One incoming changeset is split by configuration type, and each part is merged
 * into its own legacy section's RulesByTable, keyed by TableDisplayName. The reverse path reads
 * both sections and turns their entries back into models, each tagged with its section's type. The
 * overrides hand the shared base class the category names, the section objects and the version
 * values it uses.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using FolderTreeSync;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ScriptActionRulesComponent : BaseDrilldownConfigurationComponent, IScriptActionRulesComponent
    {
        /// <summary>
        /// Built once per instance and returned unchanged by the ModelDescriptor property.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor() { ModelName = "script-action-rules", Priority = IndexSequence.MinIndex };

        public ScriptActionRulesComponent(IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient,
            IJsonSerializer jsonSerializer,
            IDrilldownConfigurationRulesManager drilldownConfigurationRulesManager)
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer, drilldownConfigurationRulesManager)
        {
        }

        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<DrilldownConfigurationRuleModel> changeset)
        {
            var scriptActionDrilldownConfig = PublicConfiguration.VirtualExpertActionsConfiguration;
            var scriptActionCustomDrilldownConfig = PublicConfiguration.VirtualExpertActionsCustomConfiguration;

            // Updates are matched on the type of their Modified model. Models of any other
            // configuration type are left out of both filtered changesets, so they never reach
            // either legacy section.
            var incomingScriptRules = Changeset<DrilldownConfigurationRuleModel>.Create(
                changeset.Added.Where(m => m.ConfigurationType == DrilldownConfigurationType.VirtualExpertActions),
                changeset.Updated.Where(u => u.Modified.ConfigurationType == DrilldownConfigurationType.VirtualExpertActions),
                changeset.Deleted.Where(m => m.ConfigurationType == DrilldownConfigurationType.VirtualExpertActions)
            );

            var incomingScriptCustomRules = Changeset<DrilldownConfigurationRuleModel>.Create(
                changeset.Added.Where(m => m.ConfigurationType == DrilldownConfigurationType.VirtualExpertActionsCustom),
                changeset.Updated.Where(u => u.Modified.ConfigurationType == DrilldownConfigurationType.VirtualExpertActionsCustom),
                changeset.Deleted.Where(m => m.ConfigurationType == DrilldownConfigurationType.VirtualExpertActionsCustom)
            );

            // The merged collection replaces RulesByTable. FillFromModel copies each model into
            // its entry, keyed by TableDisplayName. For example, an added VirtualExpertActions
            // model with TableDisplayName "Orders" lands under key "Orders" in this section only,
            // never in the custom one.
            scriptActionDrilldownConfig.RulesByTable = ChangesetMerger.ApplyChangesetByKey<KeyedConfigurationCollection<DrilldownViewConfig>, DrilldownViewConfig, DrilldownConfigurationRuleModel>(scriptActionDrilldownConfig.RulesByTable, incomingScriptRules,
                (c, _, m) => c.FillFromModel(m),
                m => m.TableDisplayName
            );

            // Same merge for the custom section. A TableDisplayName may appear in both sections,
            // because each section is keyed separately.
            scriptActionCustomDrilldownConfig.RulesByTable = ChangesetMerger.ApplyChangesetByKey<KeyedConfigurationCollection<DrilldownViewConfig>, DrilldownViewConfig, DrilldownConfigurationRuleModel>(scriptActionCustomDrilldownConfig.RulesByTable, incomingScriptCustomRules,
                (c, _, m) => c.FillFromModel(m),
                m => m.TableDisplayName
            );
        }

        protected override IEnumerable<DrilldownConfigurationRuleModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Both casts need RulesByTable to be a SynchronizedDictionary at run time; any other
            // collection makes the cast throw InvalidCastException.
            var scriptActionRules = ((SynchronizedDictionary<string, DrilldownViewConfig>)publicConfig.VirtualExpertActionsConfiguration.RulesByTable).Values;
            var scriptActionCustomRules = ((SynchronizedDictionary<string, DrilldownViewConfig>)publicConfig.VirtualExpertActionsCustomConfiguration.RulesByTable).Values;

            // Built lazily: the standard rules come first, then the custom ones, and each is
            // tagged with the type that FillLegacyConfigurationFromCoreObjects filters on.
            return scriptActionRules.Select(m => m.ToModel(DrilldownConfigurationType.VirtualExpertActions))
                .Concat(scriptActionCustomRules.Select(m => m.ToModel(DrilldownConfigurationType.VirtualExpertActionsCustom)));
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // Lists the two sections in the same order as GetLegacyConfigurationObjects.
            return new List<string> { "VirtualExpertActionsConfiguration", "VirtualExpertActionsCustomConfiguration" };
        }

        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            return new List<object> {
                publicConfig.VirtualExpertActionsConfiguration,
                publicConfig.VirtualExpertActionsCustomConfiguration
            };
        }

        public override long MinSupportedRevision => 5L;

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        /// <summary>
        /// Taken from the model class, so the component and the model always report the same
        /// version.
        /// </summary>
        public override int ConfigurationVersion => DrilldownConfigurationRuleModel.ConfigurationVersion;
    }
}
