/*
 * Maintains drilldown navigation rules of three kinds (Default, Custom and Expand) and keeps them
 * in step with three legacy sections of the public configuration. On validation it first scans the
 * Expand rules for a target column equal to the <Not Found> sentinel. If one is found, every
 * stored rule is deleted and that deletion is submitted on its own. It then seeds a fixed set of
 * Expand rules (severity and score columns per table) when nothing is stored or after such a wipe,
 * and submits them as a second changeset. Each seeded rule takes its priority from the highest
 * priority already held for its table across the common rules and the three local groups, while
 * core changesets are split by rule kind and merged into the matching legacy section by table
 * display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using DrillDownCellModel = ZalriVio.ConfigurationModels.Models.DrillDownConfiguration.DrillDownCellModel;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Members such as _objects, Objects, ExpandObjects, DefaultObjects, CustomObjects,
    /// SubmitChanges and PublicConfiguration are not declared in this class and come from
    /// BaseDrilldownConfigurationComponent.
    /// </summary>
    public class ContextualNavigationRulesComponent : BaseDrilldownConfigurationComponent, IContextualNavigationRulesComponent, IBaseDrilldownConfigurationComponent, IMultipleObjectsComponent<DrilldownConfigurationRuleModel>
    {
        /// <summary>
        /// Supplies CommonRules, one of the four sources GetPriority takes a maximum over when
        /// ranking seeded rules.
        /// </summary>
        private readonly ICommonContextualNavigationRulesComponent _commonContextualNavigationRulesComponent;
        private readonly IConfigurationAdapter<CommonConfiguration> _legacyCommonConfigurationAdapter;
        /// <summary>
        /// Prefix of the target column name in seeded rules, so a rule for a field whose schema
        /// header is missing gets a target such as "Expand CPUScore".
        /// </summary>
        private const string ExpandRuleName = "Expand";
        /// <summary>
        /// Sentinel target value: a single Expand rule pointing at it makes GetObjects delete every
        /// stored rule.
        /// </summary>
        private const string NotFoundColumn = "<Not Found>";

        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor
        {
            ModelName = "contextual-navigation-rules",
            Priority = IndexSequence.MinIndex
        };

        public ContextualNavigationRulesComponent(
            IPublicConfiguration publicConfiguration, 
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient,
            IJsonSerializer jsonSerializer,
            IConfigurationAdapter<CommonConfiguration> legacyCommonConfigurationAdapter,
            IDrilldownConfigurationRulesManager drilldownConfigurationRulesManager,
            ICommonContextualNavigationRulesComponent commonContextualNavigationRulesComponent
            ) : base(
                    publicConfiguration,
                    legacyConfigurationAdapter,
                    coreConfigurationClient,
                    jsonSerializer,
                    drilldownConfigurationRulesManager
                )
        {
            _commonContextualNavigationRulesComponent = commonContextualNavigationRulesComponent;
            _legacyCommonConfigurationAdapter = legacyCommonConfigurationAdapter;
        }

        //min supported revision to write contextual navigation rules using the new configuration model
        public override long MinSupportedRevision { get; } = 5;

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => DrilldownConfigurationRuleModel.ConfigurationVersion;

        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            await SubmitMigrationChanges();
        }

        /// <summary>
        /// Submits up to two changesets in a fixed order: first the wipe from GetObjects, only when
        /// it deletes something, then the seeded defaults. The second SubmitChanges call runs even
        /// when the seeded update is empty.
        /// </summary>
        private async Task SubmitMigrationChanges()
        {
            var changeset = GetObjects();
            bool hasDeletedObjects = changeset.Deleted.Any();

            if (hasDeletedObjects)
            {
                await SubmitChanges(changeset, true);
            }

            // Passing hasDeletedObjects makes the defaults get seeded again after a wipe, whatever
            // Objects.Count reports at this point.
            var migratedChangeset = GetMigratedObjects(hasDeletedObjects);
            await SubmitChanges(migratedChangeset, false);
        }

        /// <summary>
        /// The only caller passes whether a wipe just happened. Seeding runs when the store is
        /// empty or that flag is true; otherwise the returned update holds no changes.
        /// </summary>
        private DrilldownConfigurationRulesUpdate GetMigratedObjects(bool isComponentLoadedFromServiceOnly)
        {
            DrilldownConfigurationRulesUpdate objectsUpdate = new DrilldownConfigurationRulesUpdate();

            //this is the migration part
            if (Objects.Count == 0 || isComponentLoadedFromServiceOnly)
            {
                AddDefaultConfiguration(objectsUpdate);
            }
            return objectsUpdate;
        }

        /// <summary>
        /// Returns an update that deletes every entry in _objects if at least one Expand rule has a
        /// target equal to NotFoundColumn, and an empty update otherwise.
        /// </summary>
        private DrilldownConfigurationRulesUpdate GetObjects()
        {
            DrilldownConfigurationRulesUpdate objectsUpdate = new DrilldownConfigurationRulesUpdate();
            bool expandToFirstCustomColumn = false;

            // if any expand rule points to <Not Found>, all existing rules are deleted
            foreach (DrilldownConfigurationRuleModel expandRule in ExpandObjects)
            {
                foreach (DrilldownRuleConfigModel item in expandRule.Rules.Values)
                {
                    // String.CompareTo is a culture-sensitive comparison, and a result of 0 means
                    // the target equals the sentinel.
                    if (item.To.ColumnOrPreset.CompareTo(NotFoundColumn) == 0)
                    {
                        expandToFirstCustomColumn = true;
                        break;
                    }
                }

                // The break above leaves only the inner loop, so this check is what stops the scan
                // of the remaining Expand rules.
                if (expandToFirstCustomColumn)
                {
                    break;
                }
            }

            if (expandToFirstCustomColumn)
            {
                // Deletes every entry of _objects, whatever its rule kind, not just the Expand
                // rule that held the sentinel.
                _objects.ForEach(kvp => objectsUpdate.Delete(kvp.Value));
            }

            return objectsUpdate;
        }

        /// <summary>
        /// Seeds 20 severity-level rules, one per table, followed by 12 score rules: 4 for Hosts, 5
        /// for Computers and 3 for Sessions, all as Expand rules. Because FillToUpdate reuses a
        /// model already in the update, each of those three tables ends up with one model holding
        /// its severity rule plus its score rules.
        /// </summary>
        private void AddDefaultConfiguration(DrilldownConfigurationRulesUpdate objectsUpdate)
        {
            //Folders
            FillToUpdate(CreateModel("Folders", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Hosts", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Computers", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Sessions", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Processes", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Accounts", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("ProcessGroups", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("LogicalDisks", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("FsLogixDisks", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Datastores", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Datastores on Hosts", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("vDisks", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("NetScalers", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("LoadBalancers", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("LBServiceGroups", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("LBServices", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("HDXSessions", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Gateways", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("STAs", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("NICs", "SeverityLevel", ExpandType.Stress), DrilldownConfigurationType.Expand, objectsUpdate);

            //Custom
            FillToUpdate(CreateModel("Hosts", "CPUScore", ExpandType.Score), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Hosts", "DiskScore", ExpandType.Score), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Hosts", "NetworkScore", ExpandType.Score), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Hosts", "RAMScore", ExpandType.Score), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Computers", "CPUScore", ExpandType.Score), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Computers", "DiskScore", ExpandType.Score), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Computers", "NetworkScore", ExpandType.Score), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Computers", "RAMScore", ExpandType.Score), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Computers", "UXScore", ExpandType.Score), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Sessions", "UXScore", ExpandType.Score), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Sessions", "ResourceConsumptionScore", ExpandType.Score), DrilldownConfigurationType.Expand, objectsUpdate);
            FillToUpdate(CreateModel("Sessions", "ClientDeviceScore", ExpandType.Score), DrilldownConfigurationType.Expand, objectsUpdate);
        }

        /// <summary>
        /// Adds one rule to the update under the key built from configurationType and the rule's
        /// table display name. If this update already holds a model for the key, that model is
        /// extended and stored again with AddOrUpdate, so repeated calls for one table accumulate.
        /// If only the stored objects hold one, the update starts from its Clone(), extended with
        /// the rule and passed to Add. Otherwise a new Expand model is created and passed to
        /// Update.
        /// </summary>
        private void FillToUpdate(DrilldownRuleConfigModel ruleConfigModel, DrilldownConfigurationType configurationType, DrilldownConfigurationRulesUpdate objectsUpdate)
        {
            var tableDisplayName = ruleConfigModel.From.TableNameDisplay;
            var objectKey = DrilldownConfigurationRuleModelUtils.GetKey(configurationType, tableDisplayName);

            if (objectsUpdate.ModelHasChanges(objectKey))
            {
                var updatedModel = objectsUpdate.GetModel(objectKey).WithRule(ruleConfigModel);
                objectsUpdate.AddOrUpdate(updatedModel);
            }
            else if (_objects.ContainsKey(objectKey))
            {
                var addedModel = _objects[objectKey].Clone().WithRule(ruleConfigModel);
                objectsUpdate.Add(addedModel);
            }
            else
            {
                // The new model is created as Expand. Every caller passes Expand as
                // configurationType, so this matches the key built above.
                var newModel = new DrilldownConfigurationRuleModel(DrilldownConfigurationType.Expand, tableDisplayName).WithRule(ruleConfigModel);
                objectsUpdate.Update(newModel);
            }
        }

        /// <summary>
        /// Builds one rule whose from cell names the field's schema header and whose to cell is
        /// named "Expand &lt;header&gt;", with the ExpandType stored as its integer value. When the
        /// schema returns no descriptor, the raw field name becomes the header, so ("Hosts",
        /// "CPUScore") would give the target "Expand CPUScore".
        /// </summary>
        private DrilldownRuleConfigModel CreateModel(string tableName, string fieldName, ExpandType el)
        {
            string tableDisplayName = ZalriVioSchema.TableNameToTableDisplayName(tableName);

            ZalriVioFieldDescriptor fieldDescriptor = ZalriVioSchemaFactory.Schema.GetField(tableName, fieldName);
            string fieldheader = fieldDescriptor?.Header ?? fieldName;
            var fromCell = new DrillDownCellModel(tableName, fieldheader, tableDisplayName);
            var toCell = new DrillDownToCellModel(tableName, $"{ExpandRuleName} {fieldheader}", (int)el, tableDisplayName);

            // GetPriority is not given the pending update, so it reads only the rule collections
            // it lists. A table with no existing rules in any of them gets priority 0.
            return new DrilldownRuleConfigModel(GetPriority(tableName), fromCell, toCell);
        }

        /// <summary>
        /// Takes the maximum of four per-source maxima. For example, common rules for the table
        /// peaking at 3, Expand rules at 5 and none in Default or Custom gives max(3, 0, 0, 5) = 5,
        /// which is the highest existing priority itself, not one above it.
        /// </summary>
        private int GetPriority(string tableName)
        {
            IEnumerable<int> priorities = new List<int>()
            {
                GetPriorityFor(tableName, _commonContextualNavigationRulesComponent.CommonRules.Values.ToList()),
                GetPriorityFor(tableName, DefaultObjects.ToList()),
                GetPriorityFor(tableName, CustomObjects.ToList()),
                GetPriorityFor(tableName, ExpandObjects.ToList())
            };
            return priorities.Max();
        }

        /// <summary>
        /// Returns the highest Priority among the rules of the model whose key matches tableName,
        /// ignoring case. It returns 0 when the list is null, when no model matches, or when the
        /// matching model has no rules.
        /// </summary>
        private int GetPriorityFor(string tableName, IReadOnlyCollection<DrilldownConfigurationRuleModel> models)
        {
            if (models == null)
            {
                return 0;
            }
            // With the case-insensitive comparer, two models whose keys differ only by case make
            // ToDictionary throw an ArgumentException.
            var modelsDict = models.ToDictionary(x => x.GetKey(), x => x, StringComparer.OrdinalIgnoreCase);

            if (!modelsDict.TryGetValue(tableName, out var tableIdToModelsPair))
            {
                return 0;
            }

            if (tableIdToModelsPair.Rules == null)
            {
                return 0;
            }

            // Needed because Max on an empty sequence throws InvalidOperationException.
            if (tableIdToModelsPair.Rules.Count <= 0)
            {
                return 0;
            }

            return (from modelWithRuleID in tableIdToModelsPair.Rules select modelWithRuleID.Value).Max(x => x.Priority);
        }

        /// <summary>
        /// Converts the three legacy sections into models tagged by section, yielding Default
        /// rules, then Custom, then Expand. The result is a lazy LINQ query, so ToModel runs only
        /// when the caller enumerates it.
        /// </summary>
        protected override IEnumerable<DrilldownConfigurationRuleModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            var defaultRules = GetDefaultDrillDownConfiguration(publicConfig).RulesByTable.Values;
            var customRules = GetDrillDownCustomConfiguration(publicConfig).RulesByTable.Values;
            var expandRules = GetDrillDownExpandConfiguration(publicConfig).RulesByTable.Values;

            return defaultRules.Select(x => x.ToModel(DrilldownConfigurationType.Default))
                .Concat(customRules.Select(x => x.ToModel(DrilldownConfigurationType.Custom)))
                .Concat(expandRules.Select(x => x.ToModel(DrilldownConfigurationType.Expand)));
        }

        /// <summary>
        /// Section names listed in the same order as the objects returned by
        /// GetLegacyConfigurationObjects.
        /// </summary>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string>()
            {
                "DrillDownConfiguration",
                "DrillDownCustomConfiguration",
                "DrillDownExpandConfiguration"
            };
        }

        /// <summary>
        /// Returns the three legacy section objects, in the same order as the names from
        /// GetLegacyConfigurationCategories.
        /// </summary>
        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            return new List<object>()
            {
                GetDefaultDrillDownConfiguration(publicConfig),
                GetDrillDownCustomConfiguration(publicConfig),
                GetDrillDownExpandConfiguration(publicConfig)
            };
        }

        /// <summary>
        /// Routes each change to one legacy section by rule kind. Added and deleted models are
        /// sorted by their ConfigurationType, and updated ones by the type of their Modified side,
        /// so an update is filed under its new kind. Each section's RulesByTable is then rebuilt by
        /// ApplyChangesetByKey, which matches entries on TableDisplayName and fills them with
        /// FillFromModel.
        /// </summary>
        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<DrilldownConfigurationRuleModel> changeset)
        {

            var defaultRulesConfiguration = GetDefaultDrillDownConfiguration(PublicConfiguration);
            var customRulesConfiguration = GetDrillDownCustomConfiguration(PublicConfiguration);
            var expandRulesConfiguration = GetDrillDownExpandConfiguration(PublicConfiguration);

            var addedModels = changeset.Added.Where(x => x.ConfigurationType == DrilldownConfigurationType.Expand);
            var updatedModels = changeset.Updated.Where(x => x.Modified.ConfigurationType == DrilldownConfigurationType.Expand);
            var deletedModels = changeset.Deleted.Where(x => x.ConfigurationType == DrilldownConfigurationType.Expand);

            // Each Where is a lazy query with its kind fixed inside the lambda. Create receives it
            // before the variables are reassigned for the next kind, so each changeset keeps its
            // own filter.
            var expandChangeset = Changeset<DrilldownConfigurationRuleModel>.Create(addedModels, updatedModels, deletedModels);
            addedModels = changeset.Added.Where(x => x.ConfigurationType == DrilldownConfigurationType.Custom);
            updatedModels = changeset.Updated.Where(x => x.Modified.ConfigurationType == DrilldownConfigurationType.Custom);
            deletedModels = changeset.Deleted.Where(x => x.ConfigurationType == DrilldownConfigurationType.Custom);

            var customChangeset = Changeset<DrilldownConfigurationRuleModel>.Create(addedModels, updatedModels, deletedModels);
            addedModels = changeset.Added.Where(x => x.ConfigurationType == DrilldownConfigurationType.Default);
            updatedModels = changeset.Updated.Where(x => x.Modified.ConfigurationType == DrilldownConfigurationType.Default);
            deletedModels = changeset.Deleted.Where(x => x.ConfigurationType == DrilldownConfigurationType.Default);

            // The merged collections are assigned back onto the section objects obtained from
            // PublicConfiguration above, which is how the legacy configuration receives the
            // changes.
            var defaultChangeset = Changeset<DrilldownConfigurationRuleModel>.Create(addedModels, updatedModels, deletedModels);

            //Update legacy configurations
            defaultRulesConfiguration.RulesByTable = ChangesetMerger.ApplyChangesetByKey<KeyedConfigurationCollection<DrilldownViewConfig>, DrilldownViewConfig, DrilldownConfigurationRuleModel>(defaultRulesConfiguration.RulesByTable, defaultChangeset, (f, ka, d) => DrilldownConfigurationRulesModelExtensions.FillFromModel(f, d), x => x.TableDisplayName);
            customRulesConfiguration.RulesByTable = ChangesetMerger.ApplyChangesetByKey<KeyedConfigurationCollection<DrilldownViewConfig>, DrilldownViewConfig, DrilldownConfigurationRuleModel>(customRulesConfiguration.RulesByTable, customChangeset, (f, ka, d) => DrilldownConfigurationRulesModelExtensions.FillFromModel(f, d), x => x.TableDisplayName);
            expandRulesConfiguration.RulesByTable = ChangesetMerger.ApplyChangesetByKey<KeyedConfigurationCollection<DrilldownViewConfig>, DrilldownViewConfig, DrilldownConfigurationRuleModel>(expandRulesConfiguration.RulesByTable, expandChangeset, (f, ka, d) => DrilldownConfigurationRulesModelExtensions.FillFromModel(f, d), x => x.TableDisplayName);
        }

        /// <summary>
        /// These three getters map each rule kind to its PublicConfiguration property. They serve
        /// both the configuration passed into the legacy overrides and the PublicConfiguration used
        /// in FillLegacyConfigurationFromCoreObjects.
        /// </summary>
        private DrillDownConfiguration GetDefaultDrillDownConfiguration(PublicConfiguration publicConfiguration)
        {
            return publicConfiguration.DrillDownConfiguration;
        }

        private DrillDownConfiguration GetDrillDownCustomConfiguration(PublicConfiguration publicConfiguration)
        {
            return publicConfiguration.DrillDownCustomConfiguration;
        }

        private DrillDownConfiguration GetDrillDownExpandConfiguration(PublicConfiguration publicConfiguration)
        {
            return publicConfiguration.DrillDownExpandConfiguration;
        }
    }
}
