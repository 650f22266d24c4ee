/*
 * Looks up, checks and stores drilldown rules held in a dictionary of per-table rule models, and
 * supplies a default virtual expert configuration. Lookups build their key with
 * DrilldownConfigurationRuleModelUtils.GetKey from the configuration type and table name, while
 * SetRule stores under the rule's source table display name. Rule lookups fall back between the
 * Computers and Machines tables when the first table has no match.
 */
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using ZalriVio.Common.Enums;

namespace ZalriVio.Core.Services
{
    using ZalriVio;
    using ZalriVio.ConfigurationModels.Models.VirtualExpertConfiguration;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.CoreComponents;

    class DrilldownConfigurationRulesManager : IDrilldownConfigurationRulesManager
    {
        /// <summary>
        /// Looks up the table under its GetKey key and then the item id; if that fails for
        /// "Computers" or "Machines", it retries with the other name used as a literal key, not one
        /// built by GetKey.
        /// </summary>
        public bool TryGetRule(IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> rules, DrilldownConfigurationType configurationType, string tableName, string itemId, out DrilldownRuleConfigModel drilldownConfig)
        {
            var key = DrilldownConfigurationRuleModelUtils.GetKey(configurationType, tableName);

            // Cleared first so the out value is null when the table key is missing and the
            // fallback also misses.
            drilldownConfig = null;
            if (rules.TryGetValue(key, out var drilldownConfigurationsForTable))
            {
                if (drilldownConfigurationsForTable.Rules.TryGetValue(itemId, out drilldownConfig))
                {
                    return true;
                }
            }

            // if table is Computers perhaps it only has rules for Machines
            if (tableName == "Computers")
            {
                if (rules.TryGetValue("Machines", out drilldownConfigurationsForTable))
                {
                    return drilldownConfigurationsForTable.Rules.TryGetValue(itemId, out drilldownConfig);
                }
            }

            // if table is Machines perhaps it only has rules for Computers
            else if (tableName == "Machines")
            {
                if (rules.TryGetValue("Computers", out drilldownConfigurationsForTable))
                {
                    return drilldownConfigurationsForTable.Rules.TryGetValue(itemId, out drilldownConfig);
                }

            }

            // Reached when the table has no match for the item and it is neither Computers nor
            // Machines, or the other table is absent.
            return false;
        }

        /// <summary>
        /// Exact lookup by GetKey with no Computers/Machines fallback, unlike TryGetRule.
        /// </summary>
        public bool TryGetConfig(IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> rules, DrilldownConfigurationType configurationType, string tableName, out DrilldownConfigurationRuleModel drilldownConfigurationRuleModel)
        {
            var key = DrilldownConfigurationRuleModelUtils.GetKey(configurationType, tableName);
            return rules.TryGetValue(key, out drilldownConfigurationRuleModel);
            
        }

        /// <summary>
        /// Checks only that the table's key exists; the table may still hold no rules.
        /// </summary>
        public bool ContainsTable(IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> rules, DrilldownConfigurationType configurationType, string tableName)
        {
            var key = DrilldownConfigurationRuleModelUtils.GetKey(configurationType, tableName);
            return rules.ContainsKey(key);
        }

        /// <summary>
        /// Stores the rule under its source table's display name, creating that table's rule model
        /// on first use with the given configuration type.
        /// </summary>
        public void SetRule(IDictionary<string, DrilldownConfigurationRuleModel> ruleConfigurations, DrilldownConfigurationType configurationType, DrilldownRuleConfigModel rule)
        {
            var key = rule.From.TableNameDisplay;
        
            if (!ruleConfigurations.TryGetValue(key, out var drilldownConfigurationRuleModel))
            {
                ruleConfigurations[key] = new DrilldownConfigurationRuleModel(configurationType, key);
            }
            // The indexer replaces any existing rule with the same DrillDownRuleID instead of
            // throwing on a duplicate.
            ruleConfigurations[key].Rules[rule.DrillDownRuleID] = rule;
        }
    }

    class VirtualExpertConfigurationModelFactory
    {
        /// <summary>
        /// Builds a new instance on every read, so a caller can change the returned defaults
        /// without affecting other callers.
        /// </summary>
        public static VirtualExpertConfigurationModel Default
        {
            get
            {
                return new VirtualExpertConfigurationModel
                {
                    EnableVirtualExpert = true,
                    EnableContextualNavigation = true,
                    EnableRecommendationsToRunActions = true,
                    EnableRecommendationsForContextualNavigation = true,
                    DisplayProblemDescription = true,
                    EnableTagBasedRecommendations = true,
                    EnablePostNavigationHighlights = true,
                    DontDisplayHighlightsForUnstressedMetrics = true,
                    EnableFeedbackCollection = true,

                    DefaultBehaviorRunAction = global::ZalriVio.Common.Enums.DefaultRunAction.RunTheAction,

                    DrilldownCustomConfigurationUserApprovedCommonConfig = 1,
                    DrilldownCustomConfigurationIsScriptActionCollection = 0,
                    VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig = 1,
                    VirtualExpertActionsCustomConfigurationIsScriptActionCollection = 0
                };
            }
        }
    }
}
