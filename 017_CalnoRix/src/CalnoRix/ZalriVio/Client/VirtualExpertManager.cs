/*
 * Keeps an in-memory index of drill-down and script-action rules and answers which target cells
 * apply to a given table and column. Rules come from default, public and common configuration
 * components. The constructor subscribes to their update events and seeds the index through
 * revokeAllPublicDrilldownRule. Three shared maps are kept in step by AddDrillDownRule and
 * deleteRule: rules by table and id, target-cell lists by source table and column, and rules by
 * target preset. Common rules are merged only while the matching approval state is Enabled, and
 * the _use… flags stop a merge or removal from running twice in a row.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using ZalriVio.ConfigurationModels.Models.VirtualExpertConfiguration;
using log4net;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Expressions;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.General;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.LDAP;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client
{
    public partial class VirtualExpertManager
    {
        private readonly ConfigurationManager _configManager;
        private readonly IPublicConfiguration _publicConfiguration;
        private readonly IPresetsComponent _presetsComponent;
        private readonly IDrilldownConfigurationRulesManager _drilldownConfigurationRulesManager;
        private readonly ICommonConfiguration _commonConfiguration;
        /// <summary>
        /// Target cells keyed by getCollectionKey, which is From.TableName joined to
        /// From.ColumnOrPreset with no separator. For example, table "Users" and column "Name" give
        /// the key "UsersName". GetExpertActionToCell and GetContextualDrillDownToCell read only
        /// this map.
        /// </summary>
        private Dictionary<string, List<DrillDownToCell>> _itemsRecordCountMap;
        /// <summary>
        /// Outer key is the source table display name, inner key is the rule id. Most reads and
        /// writes of the index lock on this dictionary instance, so it also serves as the
        /// synchronization object for the class.
        /// </summary>
        private Dictionary<string, Dictionary<string, DrillDownRules>> _specificDrilldownRule;
        /// <summary>
        /// Keyed by To.TableName plus To.ColumnOrPreset. It holds only non-action rules whose
        /// target is neither a default preset nor "&lt;Not Found&gt;", so presetChanged can find
        /// the rules that point at a user preset.
        /// </summary>
        private Dictionary<string, Dictionary<string, DrillDownRules>> _drilldownRuleByOrg;
        /// <summary>
        /// Set by the common-configuration loaded handler and cleared by the unloaded handler.
        /// updateCommonRules does nothing while it is false.
        /// </summary>
        private bool _publicConfigurationLoaded;
        /// <summary>
        /// True while the public expand rules are merged into the index.
        /// approveAll/revokeAllCommonContextualDrilldownRule use it to apply or remove those rules
        /// once per change of state.
        /// </summary>
        private bool _usePublicDrilldownRules;
        /// <summary>
        /// Guard for the merged common contextual rules. updateOneDrilldownRulesByObject and
        /// removeOneDrilldownRulesByObject flip it through a ref parameter.
        /// </summary>
        private bool _useCommonDrilldownRules;
        /// <summary>
        /// Guard for the merged common script-action rules, used the same way as
        /// _useCommonDrilldownRules.
        /// </summary>
        private bool _useCommonActionRules;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Looks up script-action versions by id for FindPotentialActions and
        /// addDescriptorToClientActionToCell.
        /// </summary>
        private EngineViewDataProvider _engineViewDataProvider;
        /// <summary>
        /// Subscribers are held through WeakEvent, which the ConfigurationUpdate accessors register
        /// with and unregister from. triggerConfigurationUpdate raises it.
        /// </summary>
        private WeakEvent _configurationUpdate = new WeakEvent();

        public event EventHandler ConfigurationUpdate
        {
            add => this._configurationUpdate.Register(value);
            remove => this._configurationUpdate.Unregister(value);
        }

        /// <summary>
        /// The getter hands out the live dictionary itself, so callers see later changes and share
        /// its lock. The setter merges rather than replaces: each rule passes through
        /// AddDrillDownRule with edit false, and tables or ids not in the new value stay in the
        /// index. A null value makes the setter throw.
        /// </summary>
        public Dictionary<string, Dictionary<string, DrillDownRules>> DrillDownRules
        {
            get
            {
                try
                {
                    return this._specificDrilldownRule;
                }
                catch (Exception exc)
                {
                    log.Error("Couldn't get drilldown rules", exc);
                    return new Dictionary<string, Dictionary<string, DrillDownRules>>();
                }
            }

            set
            {
                foreach (Dictionary<string, DrillDownRules> tableDic in value.Values)
                {
                    foreach (DrillDownRules rule in tableDic.Values)
                    {
                        AddDrillDownRule(rule);
                    }
                }
            }
        }

        /// <summary>
        /// Only presetsComponent is checked for null. The other dependencies are used as soon as
        /// the constructor runs, so the event subscriptions below need them to be non-null.
        /// </summary>
        public VirtualExpertManager(
            IPublicConfiguration publicConfiguration,
            ConfigurationManager configManager,
            IPresetsComponent presetsComponent,
            IDrilldownConfigurationRulesManager drilldownConfigurationRulesManager,
            ICommonConfiguration commonConfiguration)
        {
            this._configManager = configManager;

            this._publicConfiguration = publicConfiguration;
            this._drilldownConfigurationRulesManager = drilldownConfigurationRulesManager;
            this._commonConfiguration = commonConfiguration;
            this._presetsComponent = presetsComponent ?? throw new ArgumentNullException(nameof(presetsComponent));

            // The three maps are created before any subscription or seeding call, because every
            // handler and the call to revokeAllPublicDrilldownRule at the end of the constructor
            // write into them.
            this._itemsRecordCountMap = new Dictionary<string, List<DrillDownToCell>>();
            this._specificDrilldownRule = new Dictionary<string, Dictionary<string, DrillDownRules>>();
            this._drilldownRuleByOrg = new Dictionary<string, Dictionary<string, DrillDownRules>>();

            // Loading common configuration merges common rules when approved, and unloading
            // removes them. Both handlers lock _specificDrilldownRule.
            this._commonConfiguration.CommonConfigurationLoaded += this.commonConfiguration_CommonConfigurationLoaded;
            this._commonConfiguration.CommonConfigurationUnloaded += this.commonConfiguration_CommonConfigurationUnLoaded;

            // The public unload handler detaches itself and the virtual expert configuration
            // handler. The other component subscriptions stay in place.
            this._publicConfiguration.PublicConfigurationUnloaded += this.PublicConfiguration_PublicConfigurationUnload;

            // The Virtual Expert component should be available for the remainder of the lifespan of the application.
            // It is considered safe to subscribe to events without unsubscribing afterwards, i.e. no memory leak concerns
            this._configManager.VirtualExpertConfigurationComponent.ObjectUpdated += this.virtualExpertConfigurationComponent_ObjectUpdated;
            this._configManager.ContextualNavigationRulesComponent.ObjectUpdated += this.contextualNavigationRulesComponent_ObjectUpdated;
            this._configManager.ScriptActionRulesComponent.ObjectUpdated += this.scriptActionRulesComponent_ObjectUpdated;
            this._configManager.CommonContextualNavigationRulesComponent.ObjectUpdated += this.commonContextualNavigationRulesComponent_ObjectUpdated;
            this._configManager.CommonScriptActionRulesComponent.ObjectUpdated += this.commonScriptActionRulesComponent_ObjectUpdated;

            // When a preset is deleted, every rule targeting it is marked as not found through
            // presetChanged.
            this._presetsComponent.PresetRemoved += presetsComponent_PresetRemoved;

            // The provider is created before seeding so that it exists once the index holds action
            // rules. Seeding loads the default contextual and action rules, plus the expand rules
            // when the drilldown approval state is Enabled.
            this._engineViewDataProvider = new EngineViewDataProvider();
            this.revokeAllPublicDrilldownRule();
        }

        /// <summary>
        /// Reacts only when one of the two approval states differs between the old and new object.
        /// The branch taken depends on the component's current object, not on e.NewObject. Enabling
        /// drilldown approval first merges the public expand rules and then the common contextual
        /// rules. Disabling it revokes both. Enabling or disabling action approval affects only the
        /// common script-action rules. Each changed state raises ConfigurationUpdate once more
        /// after its helpers have already raised it.
        /// </summary>
        private void virtualExpertConfigurationComponent_ObjectUpdated(object sender, ObjectUpdatedEventArgs<VirtualExpertConfigurationModel> e)
        {
            if (e.NewObject.DrilldownCustomConfigurationUserApprovedCommonConfig != e.OldObject.DrilldownCustomConfigurationUserApprovedCommonConfig)
            {
                if (this._configManager.VirtualExpertConfigurationComponent.Object.DrilldownCustomConfigurationUserApprovedCommonConfig == (short)ZalriVioPreferencesState.Enabled)
                {
                    this.approveAllCommonContextualDrilldownRule();
                    // Does nothing if _useCommonDrilldownRules is already true, so re-enabling
                    // without a prior disable leaves the index as it is.
                    this.updateOneDrilldownRulesByObject(_configManager.VirtualExpertConfigurationComponent.Object.DrilldownCustomConfigurationUserApprovedCommonConfig, this.getCommonContextualNavigationRules, ref this._useCommonDrilldownRules);
                }
                else
                {
                    this.revokeAllCommonContextualDrilldownRule();
                    // The rules to delete are taken from the common contextual rules returned by
                    // GetCommonContextualNavigationRules(false). Only ids present there are
                    // removed from the index.
                    this.removeOneDrilldownRulesByObject(_configManager.VirtualExpertConfigurationComponent.Object.DrilldownCustomConfigurationUserApprovedCommonConfig, () => this._configManager.GetCommonContextualNavigationRules(false), ref this._useCommonDrilldownRules);
                }

                this.triggerConfigurationUpdate();
            }

            if (e.NewObject.VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig != e.OldObject.VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig)
            {
                if (this._configManager.VirtualExpertConfigurationComponent.Object.VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig == (short)ZalriVioPreferencesState.Enabled)
                {
                    this.updateOneDrilldownRulesByObject(_configManager.VirtualExpertConfigurationComponent.Object.VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig, this.getCommonScriptActionRules, ref this._useCommonActionRules);
                }
                else
                {
                    this.removeOneDrilldownRulesByObject(_configManager.VirtualExpertConfigurationComponent.Object.VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig, () => this._configManager.GetCommonScriptActionRules(false), ref this._useCommonActionRules);
                }

                this.triggerConfigurationUpdate();
            }
        }

        /// <summary>
        /// Handles edits to the public contextual navigation component. For Custom configurations,
        /// each new rule is upserted. edit is true when the id is already indexed under the same
        /// table display name, so the per-column target list is rebuilt instead of appended to. For
        /// example, with old rules {r1, r2} and new rules {r1}, r1 is re-added as an edit and r2 is
        /// deleted.
        /// </summary>
        private void contextualNavigationRulesComponent_ObjectUpdated(object sender, ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel> e)
        {
            if (e.NewObject.ConfigurationType == DrilldownConfigurationType.Custom)
            {
                foreach (DrilldownRuleConfigModel editedRule in e.NewObject.Rules.Values)
                {
                    if (this.TryGetRuleById(editedRule.From.TableNameDisplay, editedRule.DrillDownRuleID, out DrillDownRules rulesModel))
                    {
                        this.AddDrillDownRule(new DrillDownRules(editedRule.ToLegacyModel()), true);
                    }
                    else
                    {
                        this.AddDrillDownRule(new DrillDownRules(editedRule.ToLegacyModel()), false);
                    }
                }

                // removal of rules
                List<string> ruleIdsToRemove = e.NewObject.Rules.Select(c => c.Key).ToList();

                foreach (var deletedRule in e.OldObject.Rules.Where(c => !ruleIdsToRemove.Contains(c.Key, StringComparer.OrdinalIgnoreCase)))
                {
                    this.deleteRule(deletedRule.Value.From.TableNameDisplay, deletedRule.Value.DrillDownRuleID);
                }
            }
            else if (e.NewObject.ConfigurationType == DrilldownConfigurationType.Common)
            {
                // 'ContextualNavigationRulesComponent' is the Public, while 'this._configManager.CommonContextualNavigationRulesComponent' is the Common
                var commonContextualNavigationComponent = this._configManager.CommonContextualNavigationRulesComponent;

                foreach (var rule in e.NewObject.Rules.Values)
                {
                    if (commonContextualNavigationComponent != null && commonContextualNavigationComponent.TryGetRule(rule.From.TableName, rule.DrillDownRuleID, out var commonRule))
                    {
                        var commonExpandRuleClone = commonRule.Clone();
                        if (this._configManager.ContextualNavigationRulesComponent.TryGetRule(DrilldownConfigurationType.Common, commonRule.From.TableNameDisplay, commonRule.DrillDownRuleID, out var existingPublicExpandRule))
                        {
                            if (this.TryGetRuleById(rule.From.TableNameDisplay, rule.DrillDownRuleID, out DrillDownRules rulesModel))
                            {
                                this.AddDrillDownRule(new DrillDownRules(rule.ToLegacyModel()), true);
                            }
                            else
                            {
                                this.AddDrillDownRule(new DrillDownRules(commonExpandRuleClone.ToLegacyModel()), false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors contextual navigation handling for the public script-action component. Custom
        /// rules are upserted and rules missing from the new object are deleted. Common rules are
        /// applied only when both the common rule and a public Common override exist.
        /// </summary>
        private void scriptActionRulesComponent_ObjectUpdated(object sender, ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel> e)
        {
            if (e.NewObject.ConfigurationType == DrilldownConfigurationType.Custom)
            {
                foreach (var editedRule in e.NewObject.Rules.Values)
                {
                    if (this.TryGetRuleById(editedRule.From.TableNameDisplay, editedRule.DrillDownRuleID, out DrillDownRules rulesModel))
                    {
                        this.AddDrillDownRule(new DrillDownRules(editedRule.ToLegacyModel()), true);
                    }
                    else
                    {
                        this.AddDrillDownRule(new DrillDownRules(editedRule.ToLegacyModel()), false);
                    }
                }

                //removal of rules
                List<string> ruleIdsToRemove = e.NewObject.Rules.Select(c => c.Key).ToList();

                // Old rule keys absent from the new object, compared case-insensitively, are
                // deleted from all three maps by deleteRule.
                foreach (var deletedRule in e.OldObject.Rules.Where(c => !ruleIdsToRemove.Contains(c.Key, StringComparer.OrdinalIgnoreCase)))
                {
                    this.deleteRule(deletedRule.Value.From.TableNameDisplay, deletedRule.Value.DrillDownRuleID);
                }
            }
            else if (e.NewObject.ConfigurationType == DrilldownConfigurationType.Common)
            {
                foreach (var rule in e.NewObject.Rules.Values)
                {
                    // 'ScriptActionRulesComponent' is the Public, while 'this._configManager.CommonScriptActionRulesComponent' is the Common
                    var commonScriptActionsComponent = this._configManager.CommonScriptActionRulesComponent;

                    // The common rule is matched by From.TableName, while the index lookups below
                    // use From.TableNameDisplay.
                    if (commonScriptActionsComponent != null && commonScriptActionsComponent.TryGetRule(rule.From.TableName, rule.DrillDownRuleID, out var commonRule))
                    {
                        var commonScriptActionRuleClone = commonRule.Clone();
                        if (this._configManager.ScriptActionRulesComponent.TryGetRule(DrilldownConfigurationType.Common, commonRule.From.TableNameDisplay, commonRule.DrillDownRuleID, out var existingPublicActionRule))
                        {
                            if (this.TryGetRuleById(rule.From.TableNameDisplay, rule.DrillDownRuleID, out DrillDownRules rulesModel))
                            {
                                this.AddDrillDownRule(new DrillDownRules(rule.ToLegacyModel()), true);
                            }
                            else
                            {
                                this.AddDrillDownRule(new DrillDownRules(commonScriptActionRuleClone.ToLegacyModel()), false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries to get the rule corresponding to the given id and table name, from the current specific rule dictionary.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id"></param>
        /// <param name="rule"></param>
        /// <returns></returns>
        public bool TryGetRuleById(string tableName, string id, out DrillDownRules rule)
        {
            // Holds the lock for the lookup only. The returned rule object is shared with the
            // index and can be changed by other callers afterwards.
            lock (this._specificDrilldownRule)
            {
                // The table name must match the display-name key exactly, using the dictionary's
                // default comparer. An unknown table returns false with rule set to null.
                if (this._specificDrilldownRule.TryGetValue(tableName, out var drilldownRulesPerTable))
                {
                    return drilldownRulesPerTable.TryGetValue(id, out rule);
                }
                rule = default(DrillDownRules);
                return false;
            }
        }

        private void triggerConfigurationUpdate()
        {
            this._configurationUpdate.Invoke(this, EventArgs.Empty);
        }

        #region All Drilldown Rules Get

        /// <summary>
        /// Seeds the index. Public expand rules are added only when drilldown approval is Enabled,
        /// and that also sets _usePublicDrilldownRules. Default contextual rules and then default
        /// action rules follow; each assigns by id, so a later source replaces an earlier one with
        /// the same table and id. Any exception is logged and swallowed, which can leave the index
        /// partly filled.
        /// </summary>
        private void revokeAllPublicDrilldownRule()
        {
            try
            {
                lock (this._specificDrilldownRule) // Not sure what the thread safety rules are here, but the SetDrilldownConfiguration methods used to use this object for synchronization.
                {
                    List<DrilldownViewConfig> rulesFromExpand;
                    if (this._configManager.VirtualExpertConfigurationComponent.Object.DrilldownCustomConfigurationUserApprovedCommonConfig == (short)ZalriVioPreferencesState.Enabled)
                    {
                        rulesFromExpand = this._configManager.ContextualNavigationRulesComponent.ExpandObjects
                                                                                                .Select(c => c.ToLegacyModel())
                                                                                                .ToList();
                        this.replaceDrilldownRuleByOrg(rulesFromExpand);
                        this._usePublicDrilldownRules = true;
                    }

                    rulesFromExpand = this._configManager.ContextualNavigationRulesComponent.DefaultObjects.Select(c => c.ToLegacyModel()).ToList();
                    this.replaceDrilldownRuleByOrg(rulesFromExpand);

                    var rulesFromAction = this._configManager.ScriptActionRulesComponent.DefaultObjects.Select(c => c.ToLegacyModel()).ToList();
                    this.replaceDrilldownRuleByOrg(rulesFromAction);

                    // Rebuilds the preset-target map from the whole index once all sources are in.
                    this.logDrillDownRule();
                }
            }
            catch (Exception ex)
            {
                log.Error("Error in Preset Manager on publicConfigurationLoaded", ex);
            }
        }

        /// <summary>
        /// Walks every indexed rule and files non-action rules that target a non-default preset
        /// under To.TableName plus To.ColumnOrPreset. Entries are added with Dictionary.Add, so an
        /// id already filed under the same key throws. During seeding, the caller's catch block
        /// logs that exception.
        /// </summary>
        private void logDrillDownRule()
        {
            foreach (var item1 in this._specificDrilldownRule)
            {
                foreach (var item2 in item1.Value)
                {
                    var to = item2.Value.To;
                    if (to.IsActionRule)
                    {
                        continue;
                    }

                    if (!to.ColumnOrPreset.Equals("<Not Found>"))
                    {
                        if (!this._configManager.PresetsManager.IsDefaultPresetName(to.TableName, to.ColumnOrPreset))
                        {
                            if (!this._drilldownRuleByOrg.ContainsKey(to.TableName + to.ColumnOrPreset))
                            {
                                this._drilldownRuleByOrg[to.TableName + to.ColumnOrPreset] = new Dictionary<string, DrillDownRules>();
                            }

                            this._drilldownRuleByOrg[to.TableName + to.ColumnOrPreset].Add(item2.Key, item2.Value);
                        }
                    }
                }
            }
        }

        #endregion

        #region Commong Configuration Get

        /// <summary>
        /// The approval state is read when the event fires and passed to updateCommonRules, which
        /// returns at once unless it is Enabled.
        /// </summary>
        private async void commonContextualNavigationRulesComponent_ObjectUpdated(object sender, ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel> e)
        {
            short status = this._configManager.VirtualExpertConfigurationComponent.Object.DrilldownCustomConfigurationUserApprovedCommonConfig;
            await this.updateCommonRules(e, this._configManager.ContextualNavigationRulesComponent, this._configManager.CommonContextualNavigationRulesComponent, status);
        }

        /// <summary>
        /// Same flow as the contextual handler, using the action approval state and the
        /// script-action components.
        /// </summary>
        private async void commonScriptActionRulesComponent_ObjectUpdated(object sender, ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel> e)
        {
            short status = this._configManager.VirtualExpertConfigurationComponent.Object.VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig;
            await this.updateCommonRules(e, this._configManager.ScriptActionRulesComponent, this._configManager.CommonScriptActionRulesComponent, status);
        }

        /// <summary>
        /// Applies a diff of one common rule group to the index and pushes any resulting changes
        /// back to the public component. It exits early unless common configuration is loaded and
        /// status is Enabled. Rules are split by key: for old {a, b} and new {b, c}, c counts as
        /// added, b as edited and a as removed. The three sequences are lazy LINQ queries over the
        /// event's dictionaries and are evaluated in the loops below.
        /// </summary>
        private async Task updateCommonRules(ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel> e, IBaseDrilldownConfigurationComponent publicComponent, ICommonDrilldownRulesComponent commonComponent, short status)
        {
            if (!this._publicConfigurationLoaded || status != (short)ZalriVioPreferencesState.Enabled)
            {
                return;
            }

            var submitChanges = new DrilldownConfigurationRulesUpdate();

            var oldRules = e.OldObject.Rules;
            var newRules = e.NewObject.Rules;
            var addedRules = newRules.Where(c => !oldRules.ContainsKey(c.Key)).Select(c => c.Value);
            var editedRules = newRules.Where(c => oldRules.ContainsKey(c.Key)).Select(c => c.Value);
            var removedRules = oldRules.Where(c => !newRules.ContainsKey(c.Key)).Select(c => c.Value);

            // An edited rule is processed only while the common component still holds it.
            // Otherwise the index keeps its current version.
            foreach (var editedRule in editedRules)
            {
                bool exists = this.TryGetRuleById(editedRule.From.TableNameDisplay, editedRule.DrillDownRuleID, out DrillDownRules rulesModel);
                if (commonComponent.TryGetRule(editedRule.From.TableNameDisplay, editedRule.DrillDownRuleID, out var commonRule))
                {
                    DrilldownRuleConfig commonLegacyRule = commonRule.Clone().ToLegacyModel();
                    // The previously indexed model gets the public customizations synced in, or
                    // takes the common rule as its ConfigElement when no public override exists.
                    // Then a new model wrapping commonLegacyRule replaces it in the index as an
                    // edit.
                    if (exists)
                    {
                        if (publicComponent.TryGetRule(DrilldownConfigurationType.Common, commonRule.From.TableNameDisplay, commonRule.DrillDownRuleID, out var publicRule))
                        {
                            rulesModel.SyncCustomizations(commonLegacyRule, publicRule.ToLegacyModel());
                        }
                        else
                        {
                            rulesModel.ConfigElement = commonLegacyRule;
                        }
                        this.AddDrillDownRule(new DrillDownRules(commonLegacyRule), true);
                    }
                    else
                    {
                        this.AddDrillDownRule(new DrillDownRules(commonLegacyRule), false);
                    }
                }
            }

            // Each added rule is cloned and overlaid with any valid changed fields from the public
            // Common override before it is indexed as new.
            foreach (var addedRule in addedRules)
            {
                DrilldownRuleConfig addedLegacyRule = addedRule.Clone().ToLegacyModel();
                if (publicComponent.TryGetRule(DrilldownConfigurationType.Common, addedLegacyRule.From.TableNameDisplay, addedLegacyRule.DrillDownRuleID, out var publicRule))
                {
                    addedLegacyRule.FillValidChangedField(publicRule.ToLegacyModel());
                }
                this.AddDrillDownRule(new DrillDownRules(addedLegacyRule), false);
            }

            // An indexed rule whose ConfigElement is not marked common is left alone, because it
            // belongs to the custom configuration.
            foreach (var removedRule in removedRules)
            {
                bool exists = this.TryGetRuleById(removedRule.From.TableNameDisplay, removedRule.DrillDownRuleID, out DrillDownRules rulesModel);
                if (exists && !rulesModel.ConfigElement.IsCommon)
                {
                    continue;
                }

                // With no public override, or an override whose Enabled is 0, the rule is simply
                // deleted from the index.
                if (!publicComponent.TryGetRule(DrilldownConfigurationType.Common, removedRule.From.TableNameDisplay, removedRule.DrillDownRuleID, out var publicRule))
                {
                    this.deleteRule(removedRule.From.TableNameDisplay, removedRule.DrillDownRuleID);
                }
                else if (publicRule.Enabled == 0)
                {
                    this.deleteRule(removedRule.From.TableNameDisplay, removedRule.DrillDownRuleID);
                }
                else if (exists)
                {
                    this.deleteRule(removedRule.From.TableNameDisplay, removedRule.DrillDownRuleID);

                    if (publicComponent.TryGetConfig(DrilldownConfigurationType.Common, removedRule.From.TableNameDisplay, out var commonApprovedModel))
                    {
                        var removedRuleFromChanges = commonApprovedModel.Clone().WithoutRule(rulesModel.ConfigElement.ToCoreModel());
                        submitChanges.Update(removedRuleFromChanges);
                    }

                    rulesModel.ConfigElement.IsCommon = false;

                    if (publicComponent.TryGetConfig(DrilldownConfigurationType.Custom, rulesModel.ConfigElement.From.TableNameDisplay, out var customModel))
                    {
                        var customConfigWithChangedRule = customModel.Clone().WithRule(rulesModel.ConfigElement.ToCoreModel());
                        submitChanges.Update(customConfigWithChangedRule);
                    }
                }
            }

            // Every queued Common and Custom config update is submitted in one call before
            // listeners are told to refresh.
            await publicComponent.SubmitChanges(submitChanges, false);

            this.triggerConfigurationUpdate();
        }

        /// <summary>
        /// Builds the merged common contextual configuration with type 0, using the public
        /// contextual component for overrides.
        /// </summary>
        private DrillDownConfiguration getCommonContextualNavigationRules()
        {
            var commonUpdatedModel = this._configManager.GetCommonContextualNavigationRules(true);
            var commonUpdatedComponent = this._configManager.ContextualNavigationRulesComponent;

            return this.createCommonMergedConfiguration(commonUpdatedModel, commonUpdatedComponent, 0);
        }
        /// <summary>
        /// Builds the merged common script-action configuration with type 1, using the public
        /// script-action component for overrides.
        /// </summary>
        private DrillDownConfiguration getCommonScriptActionRules()
        {
            var commonUpdatedModel = this._configManager.GetCommonScriptActionRules(true);
            var commonUpdatedComponent = this._configManager.ScriptActionRulesComponent;

            return this.createCommonMergedConfiguration(commonUpdatedModel, commonUpdatedComponent, 1);
        }

        /// <summary>
        /// Converts each rule of every common group to a legacy clone and overlays fields from a
        /// matching public Common override. Each result goes through SetRule into a new
        /// configuration of the given type. A null input yields an empty configuration of that same
        /// type.
        /// </summary>
        private DrillDownConfiguration createCommonMergedConfiguration(IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> updatedConfig, IBaseDrilldownConfigurationComponent publicComponent, short type)
        {
            if (updatedConfig != null)
            {
                DrillDownConfiguration drillDownRules = new DrillDownConfiguration(type);

                var updatedConfigClone = updatedConfig;

                //updatedModel represents common
                foreach (var group in updatedConfigClone.Values)
                {
                    foreach (var updatedRule in group.Rules.Values)
                    {
                        var ruleLegacyModel = updatedRule.ToLegacyModel().Clone();

                        //check if this rule exist also in public, if then we should update number of position
                        if (publicComponent.TryGetRule(DrilldownConfigurationType.Common, ruleLegacyModel.From.TableNameDisplay, ruleLegacyModel.DrillDownRuleID, out var publicRule))
                        {
                            ruleLegacyModel.FillValidChangedField(publicRule.ToLegacyModel());
                        }

                        drillDownRules.SetRule(ruleLegacyModel);
                    }
                }

                return drillDownRules;
            }

            return new DrillDownConfiguration(type);
        }

        #endregion

        /// <summary>
        /// Turns config groups into table display name → rule id → rule, and also appends each
        /// rule's target to _itemsRecordCountMap as a side effect. Within a group, rules are
        /// processed by Priority, highest first, which fixes their order in the per-column lists. A
        /// null list yields an empty result, and groups with null Rules are skipped.
        /// </summary>
        private Dictionary<string, Dictionary<string, DrillDownRules>> GetDrillDownRules(List<DrilldownViewConfig> groupsDrillDownRule)
        {
            Dictionary<string, Dictionary<string, DrillDownRules>> drillDownRules = new Dictionary<string, Dictionary<string, DrillDownRules>>();

            if (groupsDrillDownRule == null)
            {
                return drillDownRules;
            }

            foreach (DrilldownViewConfig group in groupsDrillDownRule)
            {
                if (group.Rules == null)
                {
                    continue;
                }

                Dictionary<string, DrillDownRules> byColums = new Dictionary<string, DrillDownRules>();
                List<DrilldownRuleConfig> allRules = group.Rules.Values.OrderByDescending(c => c.Priority).ToList();

                for (int i = 0; i < allRules.Count; i++)
                {
                    DrilldownRuleConfig rule = allRules[i];
                    if (!rule.To.IsActionRule)
                    {
                        string tableName = rule.To.TableName;

                        // An empty target table name is only logged. The preset lookup still runs
                        // with that name.
                        if (tableName.IsNullOrEmpty())
                        {
                            log.Error($"GetDrillDownRules - the table name is null or empty. from table: {rule.From.TableName} from column: {rule.From.ColumnOrPreset}");
                        }
                        List<string> allSavedAndDefaultPresets = this._configManager.PresetsManager.GetAllSavedAndDefaultPresetsNames(tableName);

                        // An Expand target whose preset is not among the saved or default preset
                        // names of its table is marked with SetPresetNotFound before indexing.
                        if (rule.To.ExpandType == ExpandType.Expand)
                        {
                            if (!allSavedAndDefaultPresets.Contains(rule.To.ColumnOrPreset))
                            {
                                rule.To.SetPresetNotFound();
                            }
                        }
                    }

                    var drilldownRule = new DrillDownRules(rule);
                    SetMaxValueForCUD(drilldownRule);

                    // Dictionary.Add throws if one group holds two rules with the same
                    // DrillDownRuleID.
                    byColums.Add(drilldownRule.DrillDownRuleID, drilldownRule);
                    this.addDrillDownRule(drilldownRule);
                }

                var newName = ZalriVioSchema.ConvertNameInCaseIsComputerTableName(@group.TableDisplayName);

                // When two groups map to the same display name, only "Machines" merges the ids it
                // lacks. For any other name, the later group is left out of the result, although
                // its targets were already appended to _itemsRecordCountMap above.
                if (drillDownRules.TryGetValue(newName, out var groupsDD))
                {
                    if (newName.CompareTo("Machines") == 0)
                    {
                        foreach (var keyValue in byColums)
                        {
                            if (!groupsDD.ContainsKey(keyValue.Key))
                            {
                                SetMaxValueForCUD(keyValue.Value);
                                groupsDD.Add(keyValue.Key, keyValue.Value);
                            }
                        }
                    }
                }
                else
                {
                    drillDownRules.Add(newName, byColums);
                }
            }

            return drillDownRules;
        }

        /// <summary>
        /// Changes the rule only when the console runs in the CU-for-virtual-servers mode.
        /// Otherwise it leaves the rule as it is.
        /// </summary>
        private static void SetMaxValueForCUD(DrillDownRules drillDownRules)
        {
            if (ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                drillDownRules.RestrictConditionsForCUD();
            }
        }

        /// <summary>
        /// Writes rules into _specificDrilldownRule by table and id, overwriting matching ids and
        /// keeping all others. Through GetDrillDownRules, it also appends to _itemsRecordCountMap.
        /// A null list does nothing. For example, if table T holds {r1, r2} and the new groups give
        /// T {r2′, r3}, T becomes {r1, r2′, r3}.
        /// </summary>
        private void replaceDrilldownRuleByOrg(List<DrilldownViewConfig> groupsDrillDownRule)
        {
            if (groupsDrillDownRule == null)
            {
                return;
            }

            lock (this._specificDrilldownRule)
            {
                foreach (var item in this.GetDrillDownRules(groupsDrillDownRule))
                {
                    string tableDisplayName = ZalriVioSchema.ConvertNameInCaseIsComputerTableName(item.Key);

                    if (!this._specificDrilldownRule.ContainsKey(tableDisplayName))
                    {
                        this._specificDrilldownRule[tableDisplayName] = new Dictionary<string, DrillDownRules>();
                    }

                    foreach (var item1 in item.Value)
                    {
                        this._specificDrilldownRule[tableDisplayName][item1.Key] = item1.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Only removal of a preset is handled. The preset's table and name form the same key that
        /// _drilldownRuleByOrg uses.
        /// </summary>
        private void presetsComponent_PresetRemoved(object sender, PresetEventArgs e)
        {
            this.presetChanged(e.Preset.TableName, e.Preset.PresetName);
        }
        /// <summary>
        /// Every rule targeting the preset is marked not found, and then its entry is dropped, so a
        /// repeated removal of the same name returns at the first check.
        /// </summary>
        private void presetChanged(string tableName, string colName)
        {
            if (!this._drilldownRuleByOrg.ContainsKey(tableName + colName))
            {
                return;
            }

            var groupRule = this._drilldownRuleByOrg[tableName + colName].Values;

            if (groupRule == null)
            {
                return;
            }

            foreach (var drillDownRule in groupRule)
            {
                drillDownRule.To.SetPresetNotFound();
            }

            var isRemove = this._drilldownRuleByOrg.Remove(tableName + colName);
        }

        /// <summary>
        /// Detaches from the public unload event and the virtual expert configuration updates. The
        /// other component handlers keep running. Failures are logged only.
        /// </summary>
        private void PublicConfiguration_PublicConfigurationUnload(object sender, ConfigurationEventArgs<PublicConfiguration> e)
        {
            try
            {
                this._publicConfiguration.PublicConfigurationUnloaded -= this.PublicConfiguration_PublicConfigurationUnload;

                this._configManager.VirtualExpertConfigurationComponent.ObjectUpdated -= this.virtualExpertConfigurationComponent_ObjectUpdated;

            }
            catch (Exception ex)
            {
                log.Error("Error during ConfigurationUnloaded in OrganizationPresetsManager.", ex);
            }
        }
        /// <summary>
        /// Merges common contextual and action rules according to their approval states while
        /// holding the index lock. It then marks configuration as loaded, which lets
        /// updateCommonRules apply later diffs.
        /// </summary>
        private void commonConfiguration_CommonConfigurationLoaded(object sender, EventArgs e)
        {
            lock (this._specificDrilldownRule)
            {
                this.updateOneDrilldownRulesByObject(this._configManager.VirtualExpertConfigurationComponent.Object.DrilldownCustomConfigurationUserApprovedCommonConfig, this.getCommonContextualNavigationRules, ref this._useCommonDrilldownRules);
                this.updateOneDrilldownRulesByObject(this._configManager.VirtualExpertConfigurationComponent.Object.VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig, this.getCommonScriptActionRules, ref this._useCommonActionRules);
                this._publicConfigurationLoaded = true;
            }
        }
        /// <summary>
        /// Removes the merged common rules, clears the loaded flag and unsubscribes from unload.
        /// The loaded subscription stays in place.
        /// </summary>
        private void commonConfiguration_CommonConfigurationUnLoaded(object sender, ConfigurationEventArgs<CommonConfiguration> e)
        {
            lock (this._specificDrilldownRule)
            {
                this.removeOneDrilldownRulesByObject(this._configManager.VirtualExpertConfigurationComponent.Object.DrilldownCustomConfigurationUserApprovedCommonConfig, () => this._configManager.GetCommonContextualNavigationRules(false), ref this._useCommonDrilldownRules);
                this.removeOneDrilldownRulesByObject(this._configManager.VirtualExpertConfigurationComponent.Object.VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig, () => this._configManager.GetCommonScriptActionRules(false), ref this._useCommonActionRules);
                this._publicConfigurationLoaded = false;

                this._commonConfiguration.CommonConfigurationUnloaded -= this.commonConfiguration_CommonConfigurationUnLoaded;
            }
        }

        /// <summary>
        /// BeenUsed acts as an applied flag. For example, with the flag false and status Enabled,
        /// the rules are merged and the flag becomes true, so a second call returns at once. With
        /// status not Enabled, the flag is reset to false and nothing is merged. A null
        /// configuration or null RulesByTable merges nothing but still leaves the flag true and
        /// raises the update.
        /// </summary>
        private void updateOneDrilldownRulesByObject(short status, Func<DrillDownConfiguration> updateConfiguration, ref bool BeenUsed)
        {
            if (BeenUsed)
            {
                return;
            }

            BeenUsed = true;
            if (status != (short)ZalriVioPreferencesState.Enabled)
            {
                BeenUsed = false;
                return;
            }

            DrillDownConfiguration updatedConfiguration = updateConfiguration();
            log.Debug("Added merged drilldowns to common configuration");
            this.replaceDrilldownRuleByOrg(updatedConfiguration?.RulesByTable?.Values?.ToList());

            this.triggerConfigurationUpdate();
        }

        /// <summary>
        /// Runs only when the flag is true and clears it first. If status is still Enabled, it
        /// returns without deleting, leaving the rules indexed with the flag false. Otherwise it
        /// deletes every id of each group under that group's TableDisplayName. The factory's result
        /// is iterated directly, so it must not be null.
        /// </summary>
        private void removeOneDrilldownRulesByObject(short status, Func<IReadOnlyDictionary<string, DrilldownConfigurationRuleModel>> updateConfiguration, ref bool BeenUsed)
        {
            if (!BeenUsed)
            {
                return;
            }

            BeenUsed = false;
            if (status == (short)ZalriVioPreferencesState.Enabled)
            {
                return;
            }
            // we have to delete cached usage of drilldown rule from common config file
            IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> updatedModel = updateConfiguration();
            foreach (var rule in updatedModel)
            {
                foreach (var drilldownRule in rule.Value.Rules)
                {
                    this.deleteRule(rule.Value.TableDisplayName, drilldownRule.Key);
                }
            }

            this.triggerConfigurationUpdate();
        }

        // as we work with user defined approve, for the first time after coffiguration loaded we have to go through all rules.
        // this is the same mechanic as we work with custom groups
        #region First Approve Removal
        private void approveAllCommonContextualDrilldownRule()
        {
            if (this._usePublicDrilldownRules)
            {
                return;
            }

            this._usePublicDrilldownRules = true;

            var expertCommonConfig = this._configManager.GetExpandDrillDownConfiguration();
            if (expertCommonConfig == null)
            {
                return;
            }

            this.replaceDrilldownRuleByOrg(expertCommonConfig.RulesByTable?.Values?.ToList());

            this.triggerConfigurationUpdate();
        }

        /// <summary>
        /// Mirrors approveAllCommonContextualDrilldownRule: it clears the flag first, then deletes
        /// each expand rule by table key and rule id and raises the update. A null configuration
        /// leaves the flag cleared and the index unchanged.
        /// </summary>
        private void revokeAllCommonContextualDrilldownRule()
        {
            if (!this._usePublicDrilldownRules)
            {
                return;
            }

            this._usePublicDrilldownRules = false;

            var expertCommonConfig = this._configManager.GetExpandDrillDownConfiguration();
            if (expertCommonConfig == null)
            {
                return;
            }

            foreach (var group in expertCommonConfig.RulesByTable)
            {
                foreach (KeyValuePair<string, DrilldownRuleConfig> rule in group.Value.Rules)
                {
                    this.deleteRule(group.Key, rule.Key);
                }
            }

            this.triggerConfigurationUpdate();
        } 
        #endregion


        #region Handle Drill Down Rule Of Rule
        /// <summary>
        /// Files a non-action rule in _drilldownRuleByOrg when its target is a non-default preset
        /// other than "&lt;Not Found&gt;". An id already filed under that key keeps its existing
        /// entry.
        /// </summary>
        private void convertNameInCaseIsComputer(DrillDownRules rule)
        {
            if (rule.To.IsActionRule)
            {
                return;
            }

            if (this._configManager.PresetsManager.IsDefaultPresetName(rule.To.TableName, rule.To.ColumnOrPreset) || rule.To.ColumnOrPreset.Equals("<Not Found>"))
            {
                return;
            }

            if (!this._drilldownRuleByOrg.ContainsKey(rule.To.TableName + rule.To.ColumnOrPreset))
            {
                this._drilldownRuleByOrg[rule.To.TableName + rule.To.ColumnOrPreset] = new Dictionary<string, DrillDownRules>();
            }

            if (!this._drilldownRuleByOrg[rule.To.TableName + rule.To.ColumnOrPreset].ContainsKey(rule.DrillDownRuleID))
            {
                this._drilldownRuleByOrg[rule.To.TableName + rule.To.ColumnOrPreset].Add(rule.DrillDownRuleID, rule);
            }
        }

        /// <summary>
        /// Upserts a rule into the index and its target into the per-column list. Rules whose
        /// From.TableNameDisplay is null or empty are ignored. With edit false, the target is
        /// appended, so adding the same rule twice lists its target twice. With edit true, the
        /// column list is rebuilt, and OldColumn names the previous source column whose list should
        /// lose this target.
        /// </summary>
        public void AddDrillDownRule(DrillDownRules rule, bool edit = false, string OldColumn = null)
        {
            SetMaxValueForCUD(rule);
            string tableDisplayName = rule?.From?.TableNameDisplay;
            if (string.IsNullOrEmpty(tableDisplayName))
                return;

            if (!this._specificDrilldownRule.TryGetValue(tableDisplayName, out var rulesById))
            {
                rulesById = new Dictionary<string, DrillDownRules>();
            }

            rulesById[rule.DrillDownRuleID] = rule;

            lock (this._specificDrilldownRule)
            {
                this._specificDrilldownRule[tableDisplayName] = rulesById;
            }

            if (edit)
            {
                this.editDrillDownRule(rule, rulesById, OldColumn);
            }
            else
            {
                this.addDrillDownRule(rule);
            }
            this.convertNameInCaseIsComputer(rule);
        }

        /// <summary>
        /// Appends the target to the list under the rule's From table and column, creating the list
        /// on first use.
        /// </summary>
        private void addDrillDownRule(DrillDownRules rule)
        {
            string key = getCollectionKey(rule);

            var ListOfRuleTo = this._itemsRecordCountMap.TryGetValue(key, out var val)
                ? val
                : new List<DrillDownToCell>();

            ListOfRuleTo.Add(rule.To);

            this._itemsRecordCountMap[key] = ListOfRuleTo;
        }

        /// <summary>
        /// Clears the target from the old column's list, then rebuilds the current column's list
        /// from every rule of the table whose From table and column match the key. For example, if
        /// r1 and r2 both come from "Users"/"Name", editing r1 leaves the list as [r1.To, r2.To] in
        /// dictionary order. The queries sort by CellPriority afterwards.
        /// </summary>
        private void editDrillDownRule(DrillDownRules rule, Dictionary<string, DrillDownRules> rulesById, string OldColumn)
        {
            List<DrillDownToCell> ListOfRuleTo;
            string key = getCollectionKey(rule);

            this.deleteDrilldownRuleByOverridingPublic(rule, OldColumn);
            if (!this._itemsRecordCountMap.TryGetValue(key, out  ListOfRuleTo))
            {
                ListOfRuleTo = new List<DrillDownToCell>();
                ListOfRuleTo.Add(rule.To);
            }
            else
            {
                ListOfRuleTo.Clear();
                foreach (var item in rulesById)
                {
                    if (item.Value.From.TableName + item.Value.From.ColumnOrPreset == key)
                        ListOfRuleTo.Add(item.Value.To);
                }
            }
            this._itemsRecordCountMap[key] = ListOfRuleTo;
        }

        /// <summary>
        /// Acts only when OldColumn is given. It removes the first entry under the old key that
        /// equals the new rule's target by ==.
        /// </summary>
        private void deleteDrilldownRuleByOverridingPublic(DrillDownRules newRule, string OldColumn)
        {
            if (!string.IsNullOrEmpty(OldColumn))
            {
                // remove previous custom column link
                string key1 = newRule.From.TableName + OldColumn;
                if (this._itemsRecordCountMap.TryGetValue(key1, out var listRuleTo))
                {
                    DrillDownToCell toRemove = null;
                    foreach (var item in listRuleTo)
                    {
                        if (item == newRule.To)
                        {
                            toRemove = item;
                            break;
                        }
                    }
                    if (toRemove != null)
                    {
                        var isRemoved = listRuleTo.Remove(toRemove);
                    }
                }
            }
        }

        /// <summary>
        /// The key must be built the same way wherever _itemsRecordCountMap is touched. Both
        /// queries build it from their tableName and column arguments in the same order.
        /// </summary>
        private static string getCollectionKey(DrillDownRules rule)
        {
            var key = rule.From.TableName
                + rule.From.ColumnOrPreset;
            return key;
        }

        /// <summary>
        /// The table name is converted with ConvertNameInCaseIsComputerTableName before lookup, so
        /// callers can pass either form. A matching rule loses its target from the per-column list,
        /// then its index entry, then its preset link. An emptied table dictionary stays in place,
        /// and an unknown table or id does nothing.
        /// </summary>
        private void deleteRule(string tableNameDisplayName, string ruleId)
        {
            string tableName = string.Empty;
            string colName = string.Empty;

            try
            {
                lock (this._specificDrilldownRule)
                {
                    if (this._specificDrilldownRule.TryGetValue(ZalriVioSchema.ConvertNameInCaseIsComputerTableName(tableNameDisplayName), out var drilldownRuleById))
                    {
                        if (drilldownRuleById.TryGetValue(ruleId, out var rule))
                        {
                            lock (this._specificDrilldownRule)
                            {
                                // These strings exist only for the error message in the catch
                                // block. If the failure happens before they are set, they stay
                                // empty.
                                tableName = rule.From.ToString();
                                colName = rule.To.ToString();
                                this.deleteItemForRecordCount(rule);
                                var isRemoved = drilldownRuleById.Remove(ruleId);
                            }
                            this.deleteRuleByOrg(rule);
                        }
                    }
                }
            }
            catch (Exception)
            {
                log.Error("unable to delete rule from " + tableName + ", To: " + colName);
            }
        }

        /// <summary>
        /// Action rules are never filed by target preset, so they are skipped. The preset key
        /// itself is dropped once its last rule is gone.
        /// </summary>
        private void deleteRuleByOrg(DrillDownRules rule)
        {
            var to = rule.To;

            if (to.IsActionRule)
            {
                return;
            }

            if (!this._drilldownRuleByOrg.ContainsKey(to.TableName + to.ColumnOrPreset))
            {
                return;
            }

            if (this._drilldownRuleByOrg[to.TableName + to.ColumnOrPreset].ContainsKey(rule.DrillDownRuleID))
            {
                var removed = this._drilldownRuleByOrg[to.TableName + to.ColumnOrPreset].Remove(rule.DrillDownRuleID);
            }

            if (this._drilldownRuleByOrg[to.TableName + to.ColumnOrPreset].Count == 0)
            {
                var removed = this._drilldownRuleByOrg.Remove(to.TableName + to.ColumnOrPreset);
            }
        }

        /// <summary>
        /// Removes one matching target from the list under the rule's source key. An emptied list
        /// stays in the map.
        /// </summary>
        private void deleteItemForRecordCount(DrillDownRules rule)
        {
            try
            {
                if (this._itemsRecordCountMap.TryGetValue(getCollectionKey(rule), out var list))
                {
                    var removed = list.Remove(rule.To);
                }
            }
            catch (Exception)
            {
                log.Error($"Unable to delete rule from indexer from {rule?.From}, To: {rule?.To}");
            }
        }
        #endregion

        #region Get drilldown rule
        /// <summary>
        /// Returns null when no list exists for table plus column, which is different from an empty
        /// list. Otherwise it returns enabled action cells, highest CellPriority first, with ties
        /// kept in list order.
        /// </summary>
        public List<DrillDownToCell> GetExpertActionToCell(string tableName, string ColumnName)
        {
            bool isContents = this._itemsRecordCountMap.TryGetValue(tableName + ColumnName, out var ContentCell);
            if (ContentCell == null)
                return null;

            var SortedList = ContentCell.Where(c => c.CellEnabled && c.IsActionRule).OrderByDescending(c => c.CellPriority);

            return SortedList?.ToList();
        }

        /// <summary>
        /// Uses the same lookup and ordering as GetExpertActionToCell, but keeps enabled non-action
        /// cells that pass _isContentCell.
        /// </summary>
        public List<DrillDownToCell> GetContextualDrillDownToCell(string tableName, string ColumnName)
        {
            bool isContents = this._itemsRecordCountMap.TryGetValue(tableName + ColumnName, out var ContentCell);
            if (ContentCell == null)
                return null;

            var SortedList = ContentCell.Where(c => c.CellEnabled && this._isContentCell(c, tableName))
                .OrderByDescending(c => c.CellPriority);

            return SortedList?.ToList();
        }

        /// <summary>
        /// A non-action cell is excluded only when it targets the same table and its column or
        /// preset equals that table's current preset status. For example, while viewing "Users"
        /// with status "Default", a cell targeting Users/"Default" is dropped and one targeting
        /// Users/"Other" is kept.
        /// </summary>
        private bool _isContentCell(DrillDownToCell rule, string tableName)
        {
            if (rule.IsActionRule)
            {
                return false;
            }

            // In case of Contents table drilldown to column only on the current viewed column
            // in case of drilldown to preset it's active even on hidden columns
            if (!rule.TableName.Equals(tableName) || rule.ColumnOrPreset != this._configManager.PresetsManager.GetCurrentPresetStatus(tableName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The table is derived from the record's entity type, and the action cells come from that
        /// table and fromCell's column. A cell is suggested only when its script-action version
        /// exists and is not revoked, and any LDAP filter accepts the record. A filter that fails
        /// to parse is logged and that cell is skipped. Returns an empty list when nothing
        /// qualifies.
        /// </summary>
        public List<SuggestedDrillDownEventArgs> FindPotentialActions(paRecord paRecord, DrillDownCell fromCell)
        {
            string tableName = ZalriVioSchema.EntityTypeToAssociatedTableName(paRecord.EntityType);
            var rules = new List<SuggestedDrillDownEventArgs>();
            var ddList = this.GetExpertActionToCell(tableName, fromCell.ColumnOrPreset);

            if (ddList != null)
            {
                foreach (var potentialAction in ddList)
                {
                    if (this._engineViewDataProvider.GetSBAVersionById(potentialAction.SBAId) is SBAVersion sbaVersion && !sbaVersion.IsRevoked)
                    {
                        if (!string.IsNullOrEmpty(potentialAction.Filter))
                        {
                            try
                            {
                                var filter = new RecordLDAPFilter(potentialAction.Filter, CommonLdap.GetExpressionsDictionary(potentialAction.Filter), true);
                                if (!filter.Satisfies(paRecord))
                                {
                                    //filter is doesnt satisfy by the ldap filter
                                    continue;
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error($"Error parsing LDAP filter '{potentialAction.Filter}' for record {paRecord.GetRecordDisplayName()} in table {tableName}.", ex);
                                continue;
                            }
                        }
                        
                        // This fills display and permission fields on the indexed cell object
                        // itself, so the values persist and are shared by later lookups.
                        this.addDescriptorToClientActionToCell(paRecord, potentialAction);

                        rules.Add(new SuggestedDrillDownEventArgs
                                {
                                    Record = paRecord,
                                    To = potentialAction,
                                    From = fromCell
                                }
                            );
                    }
                }
            }
            return rules;
        }

        /// <summary>
        /// Leaves the cell's previous values unchanged when the version is missing, may not be
        /// used, or has no descriptor.
        /// </summary>
        private void addDescriptorToClientActionToCell(paRecord cACurrentRecord, DrillDownToCell ActionCell)
        {
            var sbaVersion = this._engineViewDataProvider.GetSBAVersionById(ActionCell.SBAId);

            if (sbaVersion == null || !sbaVersion.MayBeUsed)
            {
                return;
            }

            var descriptor = sbaVersion.SBADescriptor;

            if (descriptor == null) return;

            ActionCell.ExpertAction = descriptor.Name;
            ActionCell.ExpertActionImage = descriptor.GetImage();
            // Installed state is set first because the authorization check below depends on it.
            ActionCell.IsExpertActionInstalled = this.IsExpertActionInstalled(sbaVersion, descriptor);
            ActionCell.IsExpertActionAuthorized = this.isExpertActionCurrentUserAuthorized(ActionCell.IsExpertActionInstalled, cACurrentRecord, sbaVersion.SBARootId);
        }

        /// <summary>
        /// A descriptor with CustomBase status counts as installed whether or not it is downloaded.
        /// Every other status depends on the version's IsDownloaded.
        /// </summary>
        public bool IsExpertActionInstalled(SBAVersion version, SBADescriptor descriptor)
        {
            if (descriptor.eStatus == SBAStatus.CustomBase) // always visible even if it's missing
            {
                return true;
            }

            return version.IsDownloaded; // all others are visible only if it's downloaded
        }

        /// <summary>
        /// An installed action needs permission to execute against the record's securable record.
        /// This call receives the version's SBARootId. An action that is not installed needs
        /// permission for the console to download it.
        /// </summary>
        private bool isExpertActionCurrentUserAuthorized(bool IsExpertActionInstalled, paRecord CurrentRecord, string SBAId)
        {
            if (IsExpertActionInstalled)
                return SecurityPolicyFactory.Instance.CanBeExecutedByConsole(CurrentRecord.SecurableRecord, SBAId);

            return SecurityPolicyFactory.Instance.CanBeDownloadByConsole();
        }
        #endregion
    }
}
