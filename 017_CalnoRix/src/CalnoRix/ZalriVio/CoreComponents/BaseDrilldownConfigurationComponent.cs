/*
 * Holds a set of drilldown configuration rule models and answers lookups against them.
 * SubmitChanges merges a batch's updated and added rules and hands them to the base class's
 * ReplaceCurrentStateWith. The lookup methods pass the held _objects collection to the injected
 * rules manager. Three properties filter Objects by configuration type.
 */
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public abstract class BaseDrilldownConfigurationComponent :
        MultipleObjectsComponent<DrilldownConfigurationRuleModel>,
        IBaseDrilldownConfigurationComponent
    {
        /// <summary>
        /// Every lookup below goes through this manager, which is given the held collection as an
        /// argument on each call.
        /// </summary>
        protected readonly IDrilldownConfigurationRulesManager _drilldownConfigurationRulesManager;

        public BaseDrilldownConfigurationComponent(
            IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient,
            IJsonSerializer jsonSerializer,
            IDrilldownConfigurationRulesManager drilldownConfigurationRulesManager
        ) : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        { 
            _drilldownConfigurationRulesManager = drilldownConfigurationRulesManager;
        }

        public async Task SubmitChanges(DrilldownConfigurationRulesUpdate changes, bool syncMode = false)
        {
            // Updated rules come first, then added ones. The sequence is lazy, so both Count() and
            // the replace call enumerate the two collections again.
            var updatedAndAdded = changes.Updated.Values.Concat(changes.Added.Values);

            // A batch with nothing updated or added returns without touching the current state.
            // For example, 0 updated plus 0 added skips the call, while 2 updated plus 1 added
            // passes all 3 rules.
            if(updatedAndAdded.Count() == 0) {
                return;
            }

            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // captured synchronization context.
            await ReplaceCurrentStateWith(updatedAndAdded, syncMode).ConfigureAwait(false);
        }

        public bool TryGetRule(DrilldownConfigurationType configurationType, string tableName, string itemId, out DrilldownRuleConfigModel drilldownConfig)
        {
            return _drilldownConfigurationRulesManager.TryGetRule(_objects, configurationType, tableName, itemId, out drilldownConfig);
        }

        public bool TryGetConfig(DrilldownConfigurationType configurationType, string tableName, out DrilldownConfigurationRuleModel drilldownConfigurationRuleModel)
        {
            return _drilldownConfigurationRulesManager.TryGetConfig(_objects, configurationType, tableName, out drilldownConfigurationRuleModel);
        }

        public bool ContainsTable(DrilldownConfigurationType configurationType, string tableName)
        {
            return _drilldownConfigurationRulesManager.ContainsTable(_objects, configurationType, tableName);
        }

        /// <summary>
        /// Each of these filters is re-evaluated over Objects whenever it is enumerated, rather
        /// than cached.
        /// </summary>
        public IEnumerable<DrilldownConfigurationRuleModel> DefaultObjects => Objects.Where(rule => rule.ConfigurationType == DrilldownConfigurationType.Default);

        public IEnumerable<DrilldownConfigurationRuleModel> CustomObjects => Objects.Where(rule => rule.ConfigurationType == DrilldownConfigurationType.Custom);

        public IEnumerable<DrilldownConfigurationRuleModel> ExpandObjects => Objects.Where(rule => rule.ConfigurationType == DrilldownConfigurationType.Expand);
    }
}
