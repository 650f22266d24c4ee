/*
 * Keeps drilldown rule sets, keyed by configuration type and table display name, in step with
 * three legacy public-configuration sections: default, custom and expand. Validation first scans
 * the expand rule sets for a rule whose target column reads "<Not Found>". If one exists, it
 * queues deletion of every stored object and submits that. It then builds a fixed list of expand
 * and open-dashboard rules, each carrying the highest priority already used for its table across
 * common, default, custom and expand sets. The remaining overrides convert between core rule
 * models and the legacy sections in both directions, routing each model by its ConfigurationType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using ZalriVio.ConfigurationModels.Models.DrillDownConfiguration;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Rule sets of the Default, Custom and Expand configuration types all pass through this
    /// component, but only Expand rules are ever generated here.
    /// </summary>
    public class ContextualNavigationRulesComponent : BaseDrilldownConfigurationComponent
    {
        /// <summary>
        /// Supplies CommonRules, which GetPriority includes when it looks for the highest existing
        /// priority of a table.
        /// </summary>
        private readonly CommonConfig.ICommonContextualNavigationRulesComponent _commonContextualNavigationRulesComponent;
        private readonly IConfigurationAdapter<CommonConfiguration> _legacyCommonConfigurationAdapter;

        public ContextualNavigationRulesComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer, IConfigurationAdapter<CommonConfiguration> legacyCommonConfigurationAdapter, IDrilldownConfigurationRulesManager drilldownConfigurationRulesManager, CommonConfig.ICommonContextualNavigationRulesComponent commonContextualNavigationRulesComponent) 
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer, drilldownConfigurationRulesManager)
        {
            // ModelDescriptor is a getter-only override, so this constructor assignment is the
            // only place its model name and priority can be set.
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = "contextual-navigation-rules",
                Priority = Priority.CR_CN_RULES
            };
            _commonContextualNavigationRulesComponent = commonContextualNavigationRulesComponent;
            _legacyCommonConfigurationAdapter = legacyCommonConfigurationAdapter;
        }
        
        public override long MinSupportedRevision => 5;
        public override ModelDescriptor ModelDescriptor { get; }

        /// <summary>
        /// Reports the version constant declared on DrilldownConfigurationRuleModel rather than a
        /// number of its own.
        /// </summary>
        public override int ConfigurationVersion => DrilldownConfigurationRuleModel.ConfigurationVersion;
        
        /// <summary>
        /// Validation here consists only of AddDefaultRules, which can submit up to two updates.
        /// </summary>
        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            await AddDefaultRules();
        }

        private async Task AddDefaultRules()
        {
            // The deletion is submitted on its own before the rebuild. hasDeletedRules is then
            // passed on so that GetRulesUpdate rebuilds the defaults whatever Objects.Count is at
            // that point.
            DrilldownConfigurationRulesUpdate deleteUpdate = GetNotFoundRulesDeletion();
            bool hasDeletedRules = deleteUpdate.Deleted.Any();
            if (hasDeletedRules)
            {
                await SubmitChanges(deleteUpdate, true);
            }

            DrilldownConfigurationRulesUpdate rulesUpdate = GetRulesUpdate(hasDeletedRules);
            // When Objects is non-empty and nothing was deleted, this update holds no changes, yet
            // it is still submitted.
            await SubmitChanges(rulesUpdate, false);
        }

        private DrilldownConfigurationRulesUpdate GetNotFoundRulesDeletion()
        {
            var rulesUpdate = new DrilldownConfigurationRulesUpdate();
            bool  someNotFound = false;
            // The inner break only leaves the loop over one set's rules, so someNotFound is
            // checked again to stop the outer loop at the first match.
            foreach (var rulesModel in  ExpandObjects)
            {
                foreach (var rule in rulesModel.Rules.Values)
                {
                    // The cast throws InvalidCastException if rule.To is not a DrillDownCellModel.
                    // string.CompareTo uses a culture-sensitive comparison, and a result of 0
                    // means the column equals "<Not Found>".
                    if(((DrillDownCellModel)rule.To).ColumnOrPreset.CompareTo("<Not Found>") == 0 )
                    {
                        someNotFound = true;
                        break;
                    }
                }

                if (someNotFound)
                {
                    break;
                }
            }

            if (someNotFound)
            {
                // One match anywhere clears the whole store, every entry of _objects and not just
                // the expand set holding the match, so all rule types are queued for deletion.
                _objects.ForEach(x => rulesUpdate.Delete(x.Value));
            }

            return rulesUpdate;
        }

        /// <summary>
        /// Defaults are built only when the store is empty or when the caller forces it through
        /// only. In every other case the returned update is empty.
        /// </summary>
        private DrilldownConfigurationRulesUpdate GetRulesUpdate(bool only = false)
        {
            var rulesUpdate = new DrilldownConfigurationRulesUpdate();

            if (Objects.Count == 0 || only)
            {
                // Thirty-two rules follow: twenty SeverityLevel expand rules, one per table, then
                // twelve open-dashboard score rules for Hosts (4), Computers (5) and Sessions (3).
                // Rules for the same table merge into one set through SaveRule. For example, Hosts
                // receives SeverityLevel here and four score rules below, so its set ends up with
                // five rules.
                SaveRule(BuildExpandRule("Folders", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Hosts", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Computers", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Sessions", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Processes", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Accounts", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("ProcessGroups", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("LogicalDisks", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("FsLogixDisks", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Datastores", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Datastores on Hosts", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("vDisks", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("NetScalers", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("LoadBalancers", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("LBServiceGroups", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("LBServices", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("HDXSessions", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Gateways", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("STAs", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("NICs", "SeverityLevel", ExpandType.Expand), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Hosts", "CPUScore", ExpandType.OpenDashboard), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Hosts", "DiskScore", ExpandType.OpenDashboard), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Hosts", "NetworkScore", ExpandType.OpenDashboard), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Hosts", "RAMScore", ExpandType.OpenDashboard), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Computers", "CPUScore", ExpandType.OpenDashboard), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Computers", "DiskScore", ExpandType.OpenDashboard), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Computers", "NetworkScore", ExpandType.OpenDashboard), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Computers", "RAMScore", ExpandType.OpenDashboard), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Computers", "UXScore", ExpandType.OpenDashboard), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Sessions", "UXScore", ExpandType.OpenDashboard), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Sessions", "ResourceConsumptionScore", ExpandType.OpenDashboard), DrilldownConfigurationType.Expand, rulesUpdate);
                SaveRule(BuildExpandRule("Sessions", "ClientDeviceScore", ExpandType.OpenDashboard), DrilldownConfigurationType.Expand, rulesUpdate);
            }

            return rulesUpdate;
        }

        /// <summary>
        /// Chooses among three paths by key. If the key already has a pending change in this
        /// update, the rule is appended to that pending set. Otherwise, if the store holds the key,
        /// a clone of the stored set plus the rule is added. Otherwise a new set is created with a
        /// null third argument. For Hosts, the first call takes the second or third path and the
        /// four later calls take the first.
        /// </summary>
        private void SaveRule(DrilldownRuleConfigModel rule, DrilldownConfigurationType ruleType, DrilldownConfigurationRulesUpdate rulesUpdate)
        {
            string currentTableDisplayRuleName = rule.From.TableNameDisplay;
            string key = DrilldownConfigurationRuleModelUtils.GetKey(ruleType, currentTableDisplayRuleName);
            DrilldownConfigurationRuleModel ruleSet;
            // This check must come before the store lookup. If it did not, each later rule for a
            // table would start again from the stored set and drop the rules added earlier in this
            // update.
            if (rulesUpdate.ModelHasChanges(key)) // this rule was added at some point to the set
            {
                ruleSet = rulesUpdate.GetModel(key).WithRule(rule);
                rulesUpdate.AddOrUpdate(ruleSet);
                return;
            }
            if (_objects.ContainsKey(key)) // exists object store, doesn't exists in new set
            {
                ruleSet = _objects[key].Clone().WithRule(rule);
                rulesUpdate.Add(ruleSet);
                return;
            }

            // Unlike the branch above, a brand-new set goes through Update, while a set that
            // already exists in the store goes through Add.
            ruleSet = new DrilldownConfigurationRuleModel(ruleType, currentTableDisplayRuleName, null).WithRule(rule);
            rulesUpdate.Update(ruleSet);
        }
        
        /// <summary>
        /// Source and target cells both use the table's display name. The column label comes from
        /// the schema header, or the raw column name when GetField returns null. In that case
        /// ("Hosts", "CPUScore") gives a target labelled "Expand CPUScore". The ExpandType is
        /// stored as its integer value.
        /// </summary>
        private DrilldownRuleConfigModel BuildExpandRule(string fromTable, string fromColumn, ExpandType toValue)
        {
            string currentTableDisplayRuleName = ZalriVioSchema.TableNameToTableDisplayName(fromTable);
            ZalriVioFieldDescriptor columnDescriptor = ZalriVioSchemaFactory.Schema.GetField(fromTable, fromColumn);
            string columnIdName = columnDescriptor != null ? columnDescriptor.Header : fromColumn; 
            var drillDownCellModel = new DrillDownCellModel(fromTable, columnIdName, currentTableDisplayRuleName);
            var drillDownToCellModel = new DrillDownToCellModel(fromTable, $"Expand {columnIdName}", (int) toValue, currentTableDisplayRuleName);
            return new DrilldownRuleConfigModel(GetPriority(fromTable), drillDownCellModel, drillDownToCellModel);
        }

        /// <summary>
        /// Takes the largest of four per-source maxima and uses it unchanged, so a new rule ties
        /// the highest existing priority rather than exceeding it. If the maxima are 3, 0, 7 and 2,
        /// the result is 7. The sources are the store and common rules, not the pending update, so
        /// every rule built for one table in a single run gets the same priority.
        /// </summary>
        private int GetPriority(string fromTable)
        {
            var commonModels = _commonContextualNavigationRulesComponent.CommonRules.Values.ToList();
            var maxPriorities = new List<int>
            {
                GetMaxPriority(fromTable, commonModels),
                GetMaxPriority(fromTable, DefaultObjects.ToList()),
                GetMaxPriority(fromTable, CustomObjects.ToList()),
                GetMaxPriority(fromTable, ExpandObjects.ToList()),
            };

            return maxPriorities.Max();
        }

        /// <summary>
        /// Indexes the sets by their own GetKey() value, case-insensitively, and looks up the raw
        /// fromTable. It returns 0 when no set matches or the matching set has no rules.
        /// ToDictionary throws ArgumentException if two sets share a key that differs only in case.
        /// </summary>
        private int GetMaxPriority(string fromTable, IReadOnlyCollection<DrilldownConfigurationRuleModel> models)
        {
            var ruleSets = models.ToDictionary(r => r.GetKey(), r => r, StringComparer.OrdinalIgnoreCase);
            int maxPriority = 0;
            if (models != null && ruleSets.TryGetValue(fromTable, out DrilldownConfigurationRuleModel ruleModel) && ruleModel.Rules != null && ruleModel.Rules.Count > 0)
            {
                maxPriority = ruleModel.Rules.Values.Max(r => r.Priority);
            }

            return maxPriority;
        }


        
        /// <summary>
        /// These three selectors each pick one legacy section, so every override below reads
        /// default, custom and expand rules from the same properties.
        /// </summary>
        private Func<PublicConfiguration, DrillDownConfiguration> DrilldownConfiguration =>
            publicConfig => publicConfig.DrillDownConfiguration;
        
        private Func<PublicConfiguration, DrillDownConfiguration> CustomDrilldownConfiguration =>
            publicConfig => publicConfig.DrillDownCustomConfiguration;
        
        private Func<PublicConfiguration, DrillDownConfiguration> ExpandDrilldownConfiguration =>
            publicConfig => publicConfig.DrillDownExpandConfiguration;


        

        /// <summary>
        /// Writes core changes back into the legacy sections. The changeset is split into three by
        /// ConfigurationType, and each part is applied to its own section's RulesByTable, where
        /// each rule is matched by TableDisplayName and refilled from its model.
        /// </summary>
        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<DrilldownConfigurationRuleModel> changeset)
        {

            var files = DrilldownConfiguration.Invoke(PublicConfiguration);
            var custom = CustomDrilldownConfiguration.Invoke(PublicConfiguration);
            var expand = ExpandDrilldownConfiguration.Invoke(PublicConfiguration);

            
            // Updated entries are routed by the type of the modified model only. A model whose
            // type is none of the three is not written to any section.
            var defaultChangeset = Changeset<DrilldownConfigurationRuleModel>.Create(
                changeset.Added.Where(r => r.ConfigurationType == DrilldownConfigurationType.Default),
                changeset.Updated.Where(u => u.Modified.ConfigurationType == DrilldownConfigurationType.Default),
                changeset.Deleted.Where(r => r.ConfigurationType == DrilldownConfigurationType.Default)
            );

            var customChangeset = Changeset<DrilldownConfigurationRuleModel>.Create(
                changeset.Added.Where(r => r.ConfigurationType == DrilldownConfigurationType.Custom),
                changeset.Updated.Where(u => u.Modified.ConfigurationType == DrilldownConfigurationType.Custom),
                changeset.Deleted.Where(r => r.ConfigurationType == DrilldownConfigurationType.Custom)
            );
            
            var expandChangeset = Changeset<DrilldownConfigurationRuleModel>.Create(
                changeset.Added.Where(r => r.ConfigurationType == DrilldownConfigurationType.Expand),
                changeset.Updated.Where(u => u.Modified.ConfigurationType == DrilldownConfigurationType.Expand),
                changeset.Deleted.Where(r => r.ConfigurationType == DrilldownConfigurationType.Expand)
            );



            // Update new drilldown rule configurations
            files.RulesByTable = files.RulesByTable.TransformBySyncRule(defaultChangeset,
                (rule, tableName, ruleModel) => rule.FillFromModel(ruleModel),
                ruleModel => ruleModel.TableDisplayName);
            
            // Update custom drilldown rule configuration
            custom.RulesByTable = custom.RulesByTable.TransformBySyncRule(customChangeset,
                (rule, tableName, ruleModel) => rule.FillFromModel(ruleModel),
                ruleModel => ruleModel.TableDisplayName);
            
            // Update expand drilldown rule configuration
            expand.RulesByTable = expand.RulesByTable.TransformBySyncRule(expandChangeset,
                (rule, tableName, ruleModel) => rule.FillFromModel(ruleModel),
                ruleModel => ruleModel.TableDisplayName);
        }

        /// <summary>
        /// Builds models from every rule in all three sections, tagging each with the type of its
        /// section, and yields default models first, then custom, then expand.
        /// </summary>
        protected override IEnumerable<DrilldownConfigurationRuleModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            var legacyFiles = DrilldownConfiguration.Invoke(publicConfig);
            var customFiles = CustomDrilldownConfiguration.Invoke(publicConfig);
            var expandFiles = ExpandDrilldownConfiguration.Invoke(publicConfig);

            return legacyFiles.RulesByTable.Values.Select(r => r.ToModel(DrilldownConfigurationType.Default)).Concat(customFiles.RulesByTable.Values.Select(r => r.ToModel(DrilldownConfigurationType.Custom)))
                .Concat(expandFiles.RulesByTable.Values.Select(r => r.ToModel(DrilldownConfigurationType.Expand)));
        }

        /// <summary>
        /// These names follow the same order as the objects returned by
        /// GetLegacyConfigurationObjects: default, custom, expand.
        /// </summary>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string> { "DrillDownConfiguration", "DrillDownCustomConfiguration", "DrillDownExpandConfiguration" };
        }

        /// <summary>
        /// Returns the three section objects themselves, chosen by the same selectors used when
        /// reading and writing rules.
        /// </summary>
        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            return new List<object> { DrilldownConfiguration.Invoke(publicConfig), CustomDrilldownConfiguration.Invoke(publicConfig), ExpandDrilldownConfiguration.Invoke(publicConfig)};
        }
    }

}
