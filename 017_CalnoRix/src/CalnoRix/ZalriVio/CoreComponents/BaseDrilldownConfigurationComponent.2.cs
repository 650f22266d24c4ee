/*
 * Holds a set of drilldown configuration rules and answers lookups by delegating to an injected
 * rules manager, which is given the current _objects collection on every call. Changes are applied
 * by handing the updated and added rules together to ReplaceCurrentStateWith as a foreground
 * operation. Three properties expose the held rules filtered by configuration type.
 */
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using CalnoRix.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.TrackingService;

namespace CalnoRix.ZalriVio.CoreComponents
{    public abstract class BaseDrilldownConfigurationComponent : MultipleObjectsComponent<DrilldownConfigurationRuleModel>
    {
        /// <summary>
        /// Holds the lookup logic; this component only supplies the rule collection to search.
        /// </summary>
        private readonly IDrilldownConfigurationRulesManager _drilldownConfigurationRulesManager;

        public BaseDrilldownConfigurationComponent(IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer, IDrilldownConfigurationRulesManager drilldownConfigurationRulesManager) : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            _drilldownConfigurationRulesManager = drilldownConfigurationRulesManager;
        }

        /// <summary>
        /// When the updated and added collections are both empty nothing is sent. Otherwise their
        /// values, updated first, are passed as one sequence with syncMode forwarded unchanged.
        /// </summary>
        public async Task SubmitChanges(DrilldownConfigurationRulesUpdate changes, bool syncMode = false)
        {
            if (Enumerable.Concat(changes.Updated.Values, changes.Added.Values)
                .Count() != 0)
                await ReplaceCurrentStateWith(Enumerable.Concat(changes.Updated.Values, changes.Added.Values), syncMode, null, OperationType.ForegroundOperation).ConfigureAwait(false);
        }

        /// <summary>
        /// The lookup runs against the rules held at the moment of the call.
        /// </summary>
        public bool TryGetRule(DrilldownConfigurationType configurationType, string tableName, string itemId, out DrilldownRuleConfigModel drilldownConfig)
        {
            return _drilldownConfigurationRulesManager.TryGetRule(_objects, configurationType, tableName, itemId, out drilldownConfig);
        }

        public bool TryGetConfig(DrilldownConfigurationType configurationType, string tableName, out DrilldownConfigurationRuleModel drilldownConfigurationRuleModel)
        {
            return _drilldownConfigurationRulesManager.TryGetConfig(_objects, configurationType, tableName, out drilldownConfigurationRuleModel);
        }

        public bool ContainsTable(DrilldownConfigurationType configurationType, string tableName) {

            return _drilldownConfigurationRulesManager.ContainsTable(_objects, configurationType, tableName); 
        }

        /// <summary>
        /// Each access re-reads Objects and filters lazily, so results reflect the rules at
        /// iteration time. A rule appears in at most one of these three properties, since each
        /// matches a single ConfigurationType value.
        /// </summary>
        public IEnumerable<DrilldownConfigurationRuleModel> DefaultObjects => Objects.Where(x => x.ConfigurationType == DrilldownConfigurationType.Default);
        public IEnumerable<DrilldownConfigurationRuleModel> CustomObjects => Objects.Where(x => x.ConfigurationType == DrilldownConfigurationType.Custom);
        public IEnumerable<DrilldownConfigurationRuleModel> ExpandObjects => Objects.Where(x => x.ConfigurationType == DrilldownConfigurationType.Expand);


    }
}
