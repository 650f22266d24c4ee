/*
 * Reconciles drill-down rules when the common drill-down rule set changes, and forwards contextual
 * navigation and script action rule lists to EP. OnCommonDrilldownRulesChanged splits the old and
 * new rule dictionaries into edited, added and removed rules and handles each group in turn
 * against local rules, N and Q. It gathers changes to the Custom and Common configurations in one
 * DrilldownConfigurationRulesUpdate, which is submitted once at the end before JP is called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net.Appender;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ConnectionSettings;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.AwsContextualNavigationConfiguration;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.EscalateContextualNavigationConfiguration;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.ExternalToolContextualNavigationConfiguration;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.FetchConfigContextualNavigationConfiguration;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.HttpContextualNavigationConfiguration;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.MsGraphContextualNavigationConfiguration;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.PowerShellContextualNavigationConfiguration;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.ScriptActionContextualNavigationConfiguration;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.ScriptFilter;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.SignAssertionContextualNavigationConfiguration;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.SshContextualNavigationConfiguration;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.SsmContextualNavigationConfiguration;
using CalnoRix.ZalriVio.ConfigurationModels.Models.ContextualNavigationRules.WebContextualNavigationConfiguration;
using ZalriVio.ConfigurationModels.Models.VirtualExpertConfigurations;
using CalnoRix.ZalriVio.ConfigurationModels.Models.Widgets;
using CalnoRix.ZalriVio.Client.QuickActions;
using CalnoRix.ZalriVio.Client.REST;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Entities;
using CalnoRix.ZalriVio.ScriptRunner;
using CalnoRix.ZalriVio.Store.Interfaces;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Remoting;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// the class synchronizes statically the virtual expert management module.
    /// it also performs ad hock data base updates based on user events
    /// </summary>
    public partial class VirtualExpertManager
    {
        private async Task OnCommonDrilldownRulesChanged(ObjectChangedEventArgs<DrilldownConfigurationRuleModel> change, short userApprovedCommonConfig)
        {
            // Does nothing unless H is true and userApprovedCommonConfig is exactly 1; any other
            // value, including 0, skips the whole sync and submits nothing.
            if (H && userApprovedCommonConfig == 1)
            {
                var rulesUpdate = new DrilldownConfigurationRulesUpdate();
                var legacyRulesToUpdate = new HashSet<string>();
                var oldRulesState = change.OldObject.Rules;
                var newRulesState = change.NewObject.Rules;
                // Splits the rules by comparing keys: with old keys {a, b} and new keys {b, c}, b
                // is edited (new value), c is added and a is removed (old value). These queries
                // run lazily, when each loop below enumerates them.
                var editedRulesSnapshot = newRulesState.Where(rule => oldRulesState.ContainsKey(rule.Key)).Select(rule => rule.Value);
                var addedRulesSnapshot = newRulesState.Where(rule => !oldRulesState.ContainsKey(rule.Key)).Select(rule => rule.Value);
                var removedRulesSnapshot = oldRulesState.Where(rule => !newRulesState.ContainsKey(rule.Key)).Select(rule => rule.Value);

                foreach (var ruleModel in editedRulesSnapshot)
                {
                    if (legacyRulesToUpdate.Contains(ruleModel.DrillDownRuleID))
                    {
                        continue;
                    }
                    // ruleFound tells whether a local rule already exists for this table and id,
                    // and custConfig is used only when it does.
                    var ruleFound = TryGetRuleById(ruleModel.From.TableNameDisplay, ruleModel.DrillDownRuleID,
                        out var custConfig);
                    // An edited rule that N.TryGetRule does not find is skipped entirely.
                    if (N.TryGetRule(ruleModel.From.TableNameDisplay, ruleModel.DrillDownRuleID, out var model))
                    {
                        // Converts from a clone, so later changes to config leave the model itself
                        // untouched.
                        var config = model.Clone().ToLegacyModel();
                        if (ruleFound)
                        {
                            // When Q holds a Custom version of the rule, customizations are synced
                            // against it; otherwise the local entry's ConfigElement is replaced by
                            // the new config.
                            if (Q.TryGetRule(DrilldownConfigurationType.Custom,
                                model.From.TableNameDisplay, model.DrillDownRuleID, out var root))
                            {
                                custConfig.SyncCustomizations(config, root.ToLegacyModel());
                            }
                            else
                            {
                                custConfig.ConfigElement = config;
                            }
                            // The second argument is true only here, where a local rule was
                            // already present; every other call passes false.
                            AddDrillDownRule(new DrillDownRules(config), true);
                        }
                        else
                        {
                            AddDrillDownRule(new DrillDownRules(config), false);
                        }
                    }
                }

                foreach (var ruleModel in addedRulesSnapshot)
                {
                    // An added rule starts from a clone of the common rule, and valid changed
                    // fields from a matching Custom rule are filled in before it is added.
                    var config = ruleModel.Clone().ToLegacyModel();
                    if (Q.TryGetRule(DrilldownConfigurationType.Custom, config.From.TableNameDisplay, config.DrillDownRuleID, out var userRule))
                    {
                        config.FillValidChangedField(userRule.ToLegacyModel());
                    }

                    AddDrillDownRule(new DrillDownRules(config), false);
                }

                foreach (var ruleModel in removedRulesSnapshot)
                {
                    var ruleFound = TryGetRuleById(ruleModel.From.TableNameDisplay, ruleModel.DrillDownRuleID,
                        out var custConfig);
                    // A local rule that is not marked common is left as it is.
                    if (ruleFound && !custConfig.ConfigElement.IsCommon)
                    {
                        continue;
                    }
                    // When there is no Custom rule for this table and id, or the Custom rule has
                    // Enabled equal to 0, the rule goes to WW and nothing else happens.
                    if (!Q.TryGetRule(DrilldownConfigurationType.Custom, ruleModel.From.TableNameDisplay,
                            ruleModel.DrillDownRuleID, out var userModel))
                    {
                        WW(ruleModel.From.TableNameDisplay, ruleModel.DrillDownRuleID);
                        continue;
                    }

                    if (userModel.Enabled == 0)
                    {
                        WW(ruleModel.From.TableNameDisplay, ruleModel.DrillDownRuleID);
                        continue;
                    }

                    // If no local rule exists and the Custom rule is enabled, the removed rule
                    // produces no change.
                    if (ruleFound)
                    {
                        WW(ruleModel.From.TableNameDisplay, ruleModel.DrillDownRuleID);
                        // Queues two config edits: the rule leaves a clone of the Custom config,
                        // then joins a clone of the Common config flagged as no longer common.
                        // Cloning leaves the stored configs unchanged until submission.
                        if (Q.TryGetConfig(DrilldownConfigurationType.Custom,
                                ruleModel.From.TableNameDisplay, out var userConfig))
                        {
                            var userConfigClone = userConfig.Clone();
                            var updateModel = userConfigClone.WithoutRule(custConfig.ConfigElement.ToCoreModel());
                            rulesUpdate.Update(updateModel);
                        }

                        // Cleared before ToCoreModel runs again below, so the copy added to the
                        // Common config carries IsCommon false.
                        custConfig.ConfigElement.IsCommon = false;
                        if (Q.TryGetConfig(DrilldownConfigurationType.Common,
                                custConfig.ConfigElement.From.TableNameDisplay, out var rootConfig))
                        {
                            var rootConfigClone = rootConfig.Clone();
                            var updateModel = rootConfigClone.WithRule(custConfig.ConfigElement.ToCoreModel());
                            rulesUpdate.Update(updateModel);
                        }
                    }
                }
                // Sends all queued updates in one submission; when no removed rule reached the
                // branch above, the update is empty.
                await Q.SubmitChanges(rulesUpdate, false);
                JP();
            }
        }

        private async Task SyncContextualNavigationRules(List<RuleConfigElement> rules)
        {
            // Passes the drill-down approval flag,
            // DrilldownCustomConfigurationUserApprovedCommonConfig, together with the rule list
            // and both contextual navigation components.
            var waitTask = EP(rules, 
                P.ContextualNavigationRulesComponent,
                P.CommonContextualNavigationRulesComponent,
                P.VirtualExpertConfigurationComponent.Object.DrilldownCustomConfigurationUserApprovedCommonConfig);
            await waitTask;
        }

        private async Task SyncScriptActionRules(List<RuleConfigElement> rules)
        {
            // Uses the same call shape as SyncContextualNavigationRules, but with the script
            // action components and the virtual expert actions approval flag.
            await EP(
                rules,
                P.ScriptActionRulesComponent,
                P.CommonScriptActionRulesComponent,
                P.VirtualExpertConfigurationComponent.Object.VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig);
        }
    }
}
