/*
 * A WinForms user control that edits Virtual Expert settings. It has a General tab whose
 * checkboxes and radio buttons map onto a VirtualExpertConfigurationModel, and two embedded
 * ucVirtualExpertRules lists, one for script action rules and one for contextual navigation rules.
 * Init must run first: it resolves the configuration components, initializes both lists, creates
 * IsContentDirty and wires the control dependencies. Edits reach MarkDirty, which flags
 * DirtyManager and pushes IsContentDirty. Save copies the controls into a cloned model, turns each
 * list's per-table index into default, custom and expand rule updates, submits them, then submits
 * the model. Import buttons read comma-separated files and add resolved rules to the lists.
 */
using System;
using System.Collections.Generic;
using System.Dataflow;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using paConsole.UI.Dialogs.drilldown;
using paConsole.UI.Dialogs.DrillDowns;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.General;
using CalnoRix.Services;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using ZalriVio.ConfigurationModels.Models.VirtualExpertConfiguration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using DrillDownCell = CalnoRix.ZalriVio.Client.Config.DrillDownCell;
using DrillDownRules = CalnoRix.ZalriVio.Client.Config.DrillDownRules;
using DrillDownToCell = CalnoRix.ZalriVio.Client.Config.DrillDownToCell;
using DefaultRunAction = ZalriVio.Common.Enums.DefaultRunAction;

namespace paConsole.UI.Dialogs.Drilldowns
{
    public class ucVirtualExpertSettings : UserControl
    {
        /// <summary>
        /// Assigned only in Init, as a FuncSource over GetIsContentDirty, so it is null before
        /// Init. MarkDirty calls Deliver on it, so Init must run before any handler that marks the
        /// control dirty.
        /// </summary>
        public Source<bool> IsContentDirty;

        /// <summary>
        /// Set only when Init runs with isFromManager false. It supplies the configuration
        /// components, the public configuration and the ConfigurationUpdate event.
        /// </summary>
        private paConsoleEngine engine;
        private DirtyManager dirtyManager;
        private const int TableDisplayNameIndex = 0;
        private const int ColumnDisplayNameIndex = 1;
        private const int ToViewDisplayIndex = 2;
        private const int ToPresetIndex = 3;
        private const int ConditionIndex = 4;
        private const int SortByDisplayIndex = 5;
        private const int DirectionIndex = 6;
        private const int ActionNameIndex = 2;
        private const int ActionConditionIndex = 3;
        /// <summary>
        /// Set true by RulesList_IsDirty whenever either rule list reports a change. SaveRules
        /// returns at once while it is false, and GetIsContentDirty ORs it with the dirty manager's
        /// flag.
        /// </summary>
        private bool rulesChanged;
        /// <summary>
        /// Built lazily, and only once, by BuildActionNameDictionary. It maps a trimmed expert
        /// action name to its root SBA id, and when two SBAs share a name the first one enumerated
        /// wins.
        /// </summary>
        private Dictionary<string, string> actionNameToSbaId;
        /// <summary>
        /// Supplied through SetSharedSBAs. While it is null, BuildActionNameDictionary builds
        /// nothing and the action import returns before showing a file dialog.
        /// </summary>
        private SBADescriptorCollection sharedSbas;
        /// <summary>
        /// This and the four component fields below are fetched from the engine in Init when not in
        /// manager mode. In manager mode they stay null and are passed to the rule lists as null.
        /// </summary>
        private IVirtualExpertConfigurationComponent virtualExpertConfiguration;
        private IContextualNavigationRulesComponent contextualNavigationRules;
        private ICommonContextualNavigationRulesComponent commonContextualNavigationRules;
        private IScriptActionRulesComponent scriptActionRules;
        private ICommonScriptActionRulesComponent commonScriptActionRules;
        /// <summary>
        /// True only while LoadConfiguration writes model values into the controls. The
        /// CheckedChanged handlers return early during that time, so loading neither marks the
        /// control dirty nor saves the common-rule approval state.
        /// </summary>
        private bool isLoading;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private System.Windows.Forms.Panel pnlTop;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private paConsole.UI.Dialogs.GalriRa.ucLabelHeader ucLabelHeader1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.Button btnImportContextual;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabGeneral;
        private System.Windows.Forms.TabPage tabContextualNavigation;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.CheckBox cbEnableDrillDowns;
        private System.Windows.Forms.CheckBox cbxUseCommonContextual;
        private System.Windows.Forms.CheckBox cbDisplayProblemDescription;
        private System.Windows.Forms.CheckBox cbEnableRecommendationsContextual;
        private System.Windows.Forms.CheckBox cbEnableVirtualExpert;
        private System.Windows.Forms.RadioButton rbDefaultDrilldown;
        private System.Windows.Forms.RadioButton rbRunTheAction;
        private System.Windows.Forms.RadioButton rbAskTheUser;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox cbEnablePostNavigationHighlights;
        private System.Windows.Forms.CheckBox cbEnableFeedbackCollection;
        private System.Windows.Forms.CheckBox cbDontDisplayHighlightsUnstressed;
        private System.Windows.Forms.CheckBox cbEnableTagBasedRecommendations;
        private System.Windows.Forms.CheckBox cbEnableRecommendationsToRunActions;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.TabPage tabExpertAction;
        private System.Windows.Forms.Button btnImportActions;
        private System.Windows.Forms.CheckBox cbxUseCommonActions;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private ucVirtualExpertRules ucExpertActionsRules;
        private ucVirtualExpertRules ucContextualNavigationRules;

        #region Constructor

        /// <summary>
        /// Only builds the designer controls. No engine or configuration is attached until Init is
        /// called.
        /// </summary>
        public ucVirtualExpertSettings()
        {
            this.InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Raised from Save when the Enable Virtual Expert box is unchecked at save time. The
        /// sender is a fresh object rather than this control.
        /// </summary>
        public event EventHandler DisableVirtualExpert;

        /// <summary>
        /// Can be injected before Init. If it is still null when Init runs, Init creates a new
        /// DirtyManager, and Save and GetIsContentDirty use it without a null check.
        /// </summary>
        public DirtyManager DirtyManager
        {
            get
            {
                return this.dirtyManager;
            }
            set
            {
                this.dirtyManager = value;
            }
        }

        #region Init method, Engine properties, Events

        /// <summary>
        /// Runs in one of two modes. Outside the manager it resolves the engine components, hides
        /// both import buttons, listens for configuration updates and loads the current
        /// configuration. In manager mode it removes the General tab and hides the common-rule
        /// toggles, so only the rule lists and the import buttons stay usable. Both modes then
        /// initialize the two lists with the tables passed in and subscribe to their dirty events.
        /// </summary>
        public void Init(
          bool isFromManager,
          IReadOnlyCollection<DrilldownConfigurationRuleModel> actionRulesByTable,
          IReadOnlyCollection<DrilldownConfigurationRuleModel> navigationRulesByTable)
        {
            if (this.DirtyManager == null)
                this.DirtyManager = new DirtyManager();
            if (!isFromManager)
            {
                // The service provider is cast to the concrete engine; each GetProvider call below
                // reads a component from that engine.
                this.engine = ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
                this.virtualExpertConfiguration = this.engine.GetProvider<IVirtualExpertConfigurationComponent>();
                this.contextualNavigationRules = this.engine.GetProvider<IContextualNavigationRulesComponent>();
                this.commonContextualNavigationRules = this.engine.GetProvider<ICommonContextualNavigationRulesComponent>();
                this.scriptActionRules = this.engine.GetProvider<IScriptActionRulesComponent>();
                this.commonScriptActionRules = this.engine.GetProvider<ICommonScriptActionRulesComponent>();
                this.btnImportContextual.Visible = false;
                this.btnImportActions.Visible = false;
                // Later configuration changes call Current_ConfigurationUpdate, which refreshes
                // the common-rule approvals and refills both lists.
                this.engine.VirtualExpertManager.ConfigurationUpdate += new EventHandler(this.Current_ConfigurationUpdate);
                this.LoadConfiguration(this.engine.PublicConfiguration.PublicConfig);
            }
            else
            {
                this.tabControl.TabPages.Remove(this.tabGeneral);
                // The manager host has no enable checkbox, so contextual navigation is forced on
                // and the box is then hidden.
                this.cbEnableDrillDowns.Checked = true;
                this.cbxUseCommonContextual.Visible = false;
                this.cbxUseCommonActions.Visible = false;
                this.cbEnableDrillDowns.Visible = false;
                this.pictureBox1.Visible = false;
            }
            // Each list receives the shared Virtual Expert component plus its own common and local
            // rule components. The fifth argument is false for the contextual list and true for
            // the action list.
            this.ucContextualNavigationRules.Init(isFromManager, this.virtualExpertConfiguration, this.commonContextualNavigationRules, this.contextualNavigationRules, false, navigationRulesByTable);
            this.ucContextualNavigationRules.IsDirty += new EventHandler(this.RulesList_IsDirty);
            this.ucExpertActionsRules.Init(isFromManager, this.virtualExpertConfiguration, this.commonScriptActionRules, this.scriptActionRules, true, actionRulesByTable);
            this.ucExpertActionsRules.IsDirty += new EventHandler(this.RulesList_IsDirty);
            // Created only after both lists are initialized and hooked. It reads
            // DirtyManager.IsDirty and rulesChanged each time it is evaluated.
            this.IsContentDirty = new FuncSource<bool>(new Func<bool>(this.GetIsContentDirty));
            // Toggling the contextual navigation box enables or disables the contextual list and
            // its common toggle, and marks the control dirty without checking isLoading.
            this.cbEnableDrillDowns.ToSource().Subscribe(new Action<bool>(this.OnEnableContextualNavigationChanged));
            this.SubscribeToGeneralOptions();
        }

        /// <summary>
        /// Shared by both rule lists. Setting rulesChanged is what lets SaveRules build and submit
        /// rule updates later.
        /// </summary>
        private void RulesList_IsDirty(object sender, EventArgs e)
        {
            this.rulesChanged = true;
            this.MarkDirty();
        }

        /// <summary>
        /// Wires the enabled-state dependencies between the General tab options;
        /// OnEnableVirtualExpertChanged and the two handlers below keep the child controls in step.
        /// </summary>
        private void SubscribeToGeneralOptions()
        {
            this.cbEnableVirtualExpert.ToSource().Subscribe(new Action<bool>(this.OnEnableVirtualExpertChanged));
            this.cbEnablePostNavigationHighlights.ToSource().Subscribe(new Action<bool>(this.OnEnablePostNavigationHighlightsChanged));
            this.cbEnableRecommendationsToRunActions.ToSource().Subscribe(new Action<bool>(this.OnEnableRecommendationsToRunActionsChanged));
        }

        /// <summary>
        /// Returns without touching the controls when the public configuration is null. Otherwise
        /// isLoading stays true while the common approvals and all General options are written, so
        /// the CheckedChanged handlers ignore these writes. A null model leaves the General
        /// controls unchanged.
        /// </summary>
        private void LoadConfiguration(PublicConfiguration publicConfiguration)
        {
            if (publicConfiguration == null)
                return;
            this.isLoading = true;
            this.LoadCommonConfigApproval();
            VirtualExpertConfigurationModel model = this.virtualExpertConfiguration.Object;

            if (model != null)
            {
                this.cbEnableVirtualExpert.Checked = model.EnableVirtualExpert;
                this.cbEnableDrillDowns.Checked = model.EnableContextualNavigation;
                this.cbEnableRecommendationsToRunActions.Checked = model.EnableRecommendationsToRunActions;
                this.cbEnableRecommendationsContextual.Checked = model.EnableRecommendationsForContextualNavigation;
                this.cbEnableTagBasedRecommendations.Checked = model.EnableTagBasedRecommendations;
                this.cbDisplayProblemDescription.Checked = model.DisplayProblemDescription;
                this.cbEnablePostNavigationHighlights.Checked = model.EnablePostNavigationHighlights;
                this.cbDontDisplayHighlightsUnstressed.Checked = model.DontDisplayHighlightsForUnstressedMetrics;
                this.cbEnableFeedbackCollection.Checked = model.EnableFeedbackCollection;
                // Selecting a radio button also fires option_CheckedChanged, which returns early
                // here because isLoading is still set.
                this.SetDefaultRunAction(model.DefaultBehaviorRunAction);
            }
            this.isLoading = false;
        }

        /// <summary>
        /// Maps the stored enum onto the three radio buttons. Any value other than RunTheAction or
        /// AskTheUser selects Default drilldown.
        /// </summary>
        private void SetDefaultRunAction(DefaultRunAction defaultRunAction)
        {
            switch (defaultRunAction)
            {
                case DefaultRunAction.RunTheAction:
                    this.rbRunTheAction.Checked = true;
                    break;
                case DefaultRunAction.AskTheUser:
                    this.rbAskTheUser.Checked = true;
                    break;
                default:
                    this.rbDefaultDrilldown.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// The reverse of SetDefaultRunAction. If neither Run the action nor Ask the user is
        /// checked, the result is DefaultDrillDown, even when no radio button is checked.
        /// </summary>
        private DefaultRunAction GetDefaultRunAction()
        {
            DefaultRunAction defaultRunAction = DefaultRunAction.DefaultDrillDown;
            if (this.rbRunTheAction.Checked)
                defaultRunAction = DefaultRunAction.RunTheAction;
            else if (this.rbAskTheUser.Checked)
                defaultRunAction = DefaultRunAction.AskTheUser;
            return defaultRunAction;
        }

        /// <summary>
        /// Returns at once when QueueSafeInvoke returns true for this control and the given
        /// arguments. Otherwise it re-reads the common approvals and refills both lists; the
        /// General tab options are not reloaded here.
        /// </summary>
        public void Current_ConfigurationUpdate(object sender, EventArgs e)
        {
            if (sxGeneralHelper.QueueSafeInvoke((Control)this, new object[2]
            {
        sender,
        (object) e
            }))
                return;
            this.LoadCommonConfigApproval();
            this.ucContextualNavigationRules.RefillCollection();
            this.ucExpertActionsRules.RefillCollection();
        }

        /// <summary>
        /// Converts the two stored approval values to booleans for the checkboxes. When this runs
        /// from Current_ConfigurationUpdate, isLoading is false, so a changed value fires the
        /// CheckedChanged handlers, which save the new common state and mark the control dirty.
        /// </summary>
        private void LoadCommonConfigApproval()
        {
            this.cbxUseCommonContextual.Checked = Convert.ToBoolean(this.virtualExpertConfiguration.Object.DrilldownCustomConfigurationUserApprovedCommonConfig);
            this.cbxUseCommonActions.Checked = Convert.ToBoolean(this.virtualExpertConfiguration.Object.VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig);
        }

        #endregion

        #region Script Actions Tab

        /// <summary>
        /// Keeps the collection for the action import and forwards it to the action list.
        /// BuildActionNameDictionary builds its map only once, so calling this again after an
        /// import does not change the action names used by later imports.
        /// </summary>
        public void SetSharedSBAs(SBADescriptorCollection sbaCollection)
        {
            this.sharedSbas = sbaCollection;
            this.ucExpertActionsRules.SetSharedSBAs(sbaCollection);
        }

        /// <summary>
        /// Delegates to the action list, which tracks changes to the common rules it shows.
        /// </summary>
        public Changeset<DrilldownRuleConfigModel> RetrieveChangedCommonScriptActionRules()
        {
            return this.ucExpertActionsRules.RetrieveChangedCommonRules();
        }

        #endregion

        #region Contextual navigation Tab

        /// <summary>
        /// Delegates to the contextual list, the counterpart of
        /// RetrieveChangedCommonScriptActionRules.
        /// </summary>
        public Changeset<DrilldownRuleConfigModel> RetrieveChangedCommonContextualNavigationRules()
        {
            return this.ucContextualNavigationRules.RetrieveChangedCommonRules();
        }

        #endregion

        /// <summary>
        /// Does nothing unless IsContentDirty is true. The order matters: both lists save first,
        /// then SaveRules builds updates from their IndexByTable, and only then is the model
        /// submitted. If SaveRules throws, the model is not submitted and the dirty flag stays set.
        /// </summary>
        public async Task Save()
        {
            if (this.IsContentDirty.Value)
            {
                // Edits go into a clone. The component's current Object is changed only through
                // SubmitChanges below.
                VirtualExpertConfigurationModel model = this.virtualExpertConfiguration.Object.Clone();
                if (model != null)
                {
                    bool enableVirtualExpert = this.cbEnableVirtualExpert.Checked;
                    model.EnableVirtualExpert = enableVirtualExpert;
                    if (!enableVirtualExpert)
                    {
                        // The delegate is copied to a local before the null check, so the check
                        // and the call use the same value.
                        EventHandler eventHandler = this.DisableVirtualExpert;
                        if (eventHandler != null)
                            eventHandler(new object(), new EventArgs());
                    }
                    model.EnableContextualNavigation = this.cbEnableDrillDowns.Checked;
                    model.EnableRecommendationsToRunActions = this.cbEnableRecommendationsToRunActions.Checked;
                    model.EnableRecommendationsForContextualNavigation = this.cbEnableRecommendationsContextual.Checked;
                    model.EnableTagBasedRecommendations = this.cbEnableTagBasedRecommendations.Checked;
                    model.DisplayProblemDescription = this.cbDisplayProblemDescription.Checked;
                    model.EnablePostNavigationHighlights = this.cbEnablePostNavigationHighlights.Checked;
                    model.DontDisplayHighlightsForUnstressedMetrics = this.cbDontDisplayHighlightsUnstressed.Checked;
                    model.EnableFeedbackCollection = this.cbEnableFeedbackCollection.Checked;
                    model.DefaultBehaviorRunAction = this.GetDefaultRunAction();
                }
                this.ucExpertActionsRules.Save();
                this.ucContextualNavigationRules.Save();
                await this.SaveRules();
                await this.virtualExpertConfiguration.SubmitChanges(model, null, false);
                // Only the dirty manager is cleared here; rulesChanged is not reset.
                this.DirtyManager.SetIsDirty(false);
            }
        }

        /// <summary>
        /// Builds a short label for error messages and log entries. A null view or column is shown
        /// as "?", and ExpertAction takes precedence over TargetView. For example, view
        /// "Processes", no column and action "Restart" produce "Processes / ? -&gt; Restart". A
        /// null rule gives "&lt;unknown rule&gt;".
        /// </summary>
        private static string DescribeRule(DrillDownRules rule)
        {
            if (rule == null)
                return "<unknown rule>";
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append(rule.SourceView ?? "?");
            stringBuilder.Append(" / ");
            stringBuilder.Append(rule.SourceColumnName ?? "?");
            if (!string.IsNullOrEmpty(rule.ExpertAction))
            {
                stringBuilder.Append(" -> ");
                stringBuilder.Append(rule.ExpertAction);
            }
            else if (!string.IsNullOrEmpty(rule.TargetView))
            {
                stringBuilder.Append(" -> ");
                stringBuilder.Append(rule.TargetView);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Refreshes the common rules shown in the script action and contextual navigation rule lists.
        /// </summary>
        public void RefreshCommonRulesByTable(IReadOnlyCollection<DrilldownConfigurationRuleModel> actionRulesByTable,
            IReadOnlyCollection<DrilldownConfigurationRuleModel> navigationRulesByTable)
        {
            this.ucExpertActionsRules.RefreshCommonRulesByTable(actionRulesByTable);
            this.ucContextualNavigationRules.RefreshCommonRulesByTable(navigationRulesByTable);
        }

        /// <summary>
        /// Does nothing unless a rule list reported a change. The contextual update gets default,
        /// custom and expand models; the action update gets default and custom models only. Errors
        /// from all builders are collected first, and any error aborts the save before either
        /// update is submitted.
        /// </summary>
        private async Task SaveRules()
        {
            if (!this.rulesChanged)
                return;
            List<string> errors = new List<string>();
            DrilldownConfigurationRulesUpdate cUpdate =
                new DrilldownConfigurationRulesUpdate();
            DrilldownConfigurationRulesUpdate rUpdate =
                new DrilldownConfigurationRulesUpdate();
            // By De Morgan, the builders run unless both lists report IsResetRules. When both are
            // reset, the two empty updates are still submitted below.
            if (!(this.ucContextualNavigationRules.IsResetRules && this.ucExpertActionsRules.IsResetRules))
            {
                this.BuildDefaultRulesUpdate(this.ucContextualNavigationRules.IndexByTable, this.contextualNavigationRules.DefaultObjects, cUpdate, errors);
                this.BuildDefaultRulesUpdate(this.ucExpertActionsRules.IndexByTable, this.scriptActionRules.DefaultObjects, rUpdate, errors);
                this.BuildCustomRulesUpdate(this.ucContextualNavigationRules.IndexByTable, this.contextualNavigationRules, this.commonContextualNavigationRules, cUpdate, errors);
                this.BuildCustomRulesUpdate(this.ucExpertActionsRules.IndexByTable, this.scriptActionRules, this.commonScriptActionRules, rUpdate, errors);
                this.BuildExpandRulesUpdate(this.ucContextualNavigationRules.IndexByTable, this.contextualNavigationRules, cUpdate, errors);
            }
            // One line per failed rule is joined under a header, and the exception carries the
            // whole text to Save's caller.
            if (errors.Count > 0)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("Failed to save Virtual Expert rules. The following rule(s) encountered errors:");
                foreach (string item in errors)
                    stringBuilder.AppendLine(item);
                throw new InvalidOperationException(stringBuilder.ToString());
            }
            // Contextual rules are submitted before script action rules, so a failure in the first
            // submit skips the second. ConfigureAwait(false) affects only the continuation inside
            // this method; Save resumes on its own captured context.
            await this.contextualNavigationRules.SubmitChanges(cUpdate, false).ConfigureAwait(false);
            await this.scriptActionRules.SubmitChanges(rUpdate, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs two passes. First, each table in the edited index starts from a clone of the stored
        /// default model with a matching TableDisplayName, or from a new empty Default model, and
        /// every edited rule is applied to it with WithRule. Second, each stored default model
        /// takes its pending copy from the update and gets WithoutRule for every stored rule whose
        /// id is absent from the edited table. If the table is missing from the index, every stored
        /// rule is removed. For example, stored A,B with edited A,C: A and C go through WithRule,
        /// then B goes through WithoutRule.
        /// </summary>
        private void BuildDefaultRulesUpdate(
          Dictionary<string, Dictionary<string, DrillDownRules>> rulesByTable,
          IEnumerable<DrilldownConfigurationRuleModel> defaultObjects,
          DrilldownConfigurationRulesUpdate update,
          List<string> errors)
        {
            foreach (KeyValuePair<string, Dictionary<string, DrillDownRules>> keyValuePair in rulesByTable)
            {
                string tableKey = keyValuePair.Key;
                DrilldownConfigurationRuleModel configurationRuleModel1 = defaultObjects.FirstOrDefault<DrilldownConfigurationRuleModel>((Func<DrilldownConfigurationRuleModel, bool>)(c => string.Equals(c.TableDisplayName, tableKey)));
                // A table with no stored default model gets a new Default model with a null rule
                // dictionary.
                DrilldownConfigurationRuleModel configurationRuleModel2 = configurationRuleModel1 != null ? configurationRuleModel1.Clone() : new DrilldownConfigurationRuleModel(DrilldownConfigurationType.Default, tableKey, (Dictionary<string, DrilldownRuleConfigModel>)null);
                foreach (DrillDownRules rule in keyValuePair.Value.Values)
                {
                    // Each rule is converted separately, so one failing rule is logged and listed
                    // without stopping the rest of the table.
                    try
                    {
                        DrilldownRuleConfigModel coreModel = rule.ConfigElement.ToCoreModel();
                        configurationRuleModel2 = configurationRuleModel2.WithRule(coreModel);
                    }
                    catch (Exception ex)
                    {
                        string ruleDescription = DescribeRule(rule);
                        log.Error("Failed to process rule '" + ruleDescription + "' in table '" + tableKey + "'", ex);
                        errors.Add("  - Rule '" + ruleDescription + "' (table '" + tableKey + "'): " + ex.Message);
                    }
                }
                // The table's model is added even if some of its rules failed. The collected
                // errors then stop SaveRules before anything is submitted.
                update.AddOrUpdate(configurationRuleModel2);
            }
            foreach (DrilldownConfigurationRuleModel configurationRuleModel in defaultObjects)
            {
                // Prefers the model the first pass already placed in the update, so the removals
                // build on the added rules instead of on a fresh clone.
                DrilldownConfigurationRuleModel configurationRuleModel1 = update.ModelHasChanges(configurationRuleModel.GetKey()) ? update.GetModel(configurationRuleModel.GetKey()) : configurationRuleModel.Clone();
                Dictionary<string, DrillDownRules> drillDownRulesDictionary;
                if (rulesByTable.TryGetValue(configurationRuleModel.GetTableNameKey(), out drillDownRulesDictionary))
                {
                    foreach (KeyValuePair<string, DrilldownRuleConfigModel> rule in configurationRuleModel.Rules)
                    {
                        if (!drillDownRulesDictionary.ContainsKey(rule.Value.DrillDownRuleID))
                            configurationRuleModel1 = configurationRuleModel1.WithoutRule(rule.Value);
                    }
                }
                else
                {
                    foreach (KeyValuePair<string, DrilldownRuleConfigModel> rule in configurationRuleModel.Rules)
                        configurationRuleModel1 = configurationRuleModel1.WithoutRule(rule.Value);
                }
                update.AddOrUpdate(configurationRuleModel1);
            }
        }

        /// <summary>
        /// Handles only the rules the UI flags IsCommon. If a rule's id matches a common rule, it
        /// is stored as an override in the table's Custom model, and only when its converted form
        /// is not Equal to the common copy. If no common copy exists but the stored Default model
        /// holds that id marked common, a non-common clone replaces it. Otherwise the rule is
        /// queued and later removed from the edited index. A final pass drops stored custom rules
        /// whose ids no longer appear in the index.
        /// </summary>
        private void BuildCustomRulesUpdate(
          Dictionary<string, Dictionary<string, DrillDownRules>> rulesByTable,
          IBaseDrilldownConfigurationComponent configComponent,
          ICommonDrilldownRulesComponent commonComponent,
          DrilldownConfigurationRulesUpdate update,
          List<string> errors)
        {
            // Pairs of source-table display name and rule id for common-flagged rules that match
            // neither a common rule nor a stored default rule.
            List<KeyValuePair<string, string>> collection1 = new List<KeyValuePair<string, string>>();
            // Common rules of the Machines and Computers tables keyed by rule id, checked for
            // every table. Because the models are keyed by TableDisplayName, two common models
            // with the same display name make ToDictionary throw; this happens outside any try, so
            // the exception propagates out of SaveRules.
            Dictionary<string, DrilldownRuleConfigModel> copyDictionary1 = this.GetMachineCommonRules(commonComponent.CommonRules.Values.ToDictionary<DrilldownConfigurationRuleModel, string, DrilldownConfigurationRuleModel>((Func<DrilldownConfigurationRuleModel, string>)(item => item.TableDisplayName), (Func<DrilldownConfigurationRuleModel, DrilldownConfigurationRuleModel>)(item => item)));
            // Per-table common models keyed by display name. Tables with no entry get an empty
            // Common model added to this local dictionary only; it is never added to the update.
            Dictionary<string, DrilldownConfigurationRuleModel> copyDictionary2 = commonComponent.CommonRules.ToDictionary<KeyValuePair<string, DrilldownConfigurationRuleModel>, string, DrilldownConfigurationRuleModel>((Func<KeyValuePair<string, DrilldownConfigurationRuleModel>, string>)(item => item.Value.TableDisplayName), (Func<KeyValuePair<string, DrilldownConfigurationRuleModel>, DrilldownConfigurationRuleModel>)(item => item.Value));
            foreach (KeyValuePair<string, Dictionary<string, DrillDownRules>> keyValuePair1 in rulesByTable)
            {
                DrilldownConfigurationRuleModel configurationRuleModel1 = (DrilldownConfigurationRuleModel)null;
                DrilldownConfigurationRuleModel configurationRuleModel2 = (DrilldownConfigurationRuleModel)null;
                DrilldownConfigurationRuleModel configurationRuleModel3 = (DrilldownConfigurationRuleModel)null;
                // Machines and Computers get no per-table common model here; their common rules
                // are matched only through the Machines/Computers lookup built above.
                if (keyValuePair1.Key == "Machines" || keyValuePair1.Key == "Computers")
                    configurationRuleModel2 = (DrilldownConfigurationRuleModel)null;
                else if (!copyDictionary2.TryGetValue(keyValuePair1.Key, out configurationRuleModel2))
                {
                    copyDictionary2[keyValuePair1.Key] = new DrilldownConfigurationRuleModel(DrilldownConfigurationType.Common, keyValuePair1.Key, (Dictionary<string, DrilldownRuleConfigModel>)null);
                    configurationRuleModel2 = copyDictionary2[keyValuePair1.Key];
                }
                // A table with no stored Custom model gets an empty one, registered with
                // update.Add so it exists in the submitted update.
                if (!configComponent.TryGetConfig(DrilldownConfigurationType.Custom, keyValuePair1.Key, out configurationRuleModel3))
                {
                    configurationRuleModel3 = new DrilldownConfigurationRuleModel(DrilldownConfigurationType.Custom, keyValuePair1.Key, (Dictionary<string, DrilldownRuleConfigModel>)null);
                    update.Add(configurationRuleModel3);
                }
                // A stored Default model is needed for the check that clears a wrongly set common
                // flag; a missing one is created empty and registered the same way.
                if (!configComponent.TryGetConfig(DrilldownConfigurationType.Default, keyValuePair1.Key, out configurationRuleModel1))
                {
                    configurationRuleModel1 = new DrilldownConfigurationRuleModel(DrilldownConfigurationType.Default, keyValuePair1.Key, (Dictionary<string, DrilldownRuleConfigModel>)null);
                    update.Add(configurationRuleModel1);
                }
                // Models already pending in the update, such as those from
                // BuildDefaultRulesUpdate, are reused so successive changes build on each other
                // instead of overwriting them.
                DrilldownConfigurationRuleModel configurationRuleModel4 = update.GetModel(configurationRuleModel1.GetKey()) ?? configurationRuleModel1.Clone();
                DrilldownConfigurationRuleModel configurationRuleModel5 = update.GetModel(configurationRuleModel3.GetKey()) ?? configurationRuleModel3.Clone();
                foreach (DrillDownRules rule in keyValuePair1.Value.Values)
                {
                    if (rule.ConfigElement.IsCommon)
                    {
                        try
                        {
                            DrilldownRuleConfigModel rule1;
                            if (copyDictionary1.TryGetValue(rule.ConfigElement.DrillDownRuleID, out rule1) || (configurationRuleModel2 != null && configurationRuleModel2.Rules.TryGetValue(rule.ConfigElement.DrillDownRuleID, out rule1)))
                            {
                                DrilldownRuleConfigModel coreModel = rule.ConfigElement.ToCoreModel();
                                // A rule equal to its common copy adds no custom entry, so only
                                // the changed common rules are written to the Custom model.
                                if (!coreModel.Equals(rule1))
                                    configurationRuleModel5 = configurationRuleModel5.WithRule(coreModel);
                            }
                            else
                            {
                                DrilldownRuleConfigModel configurationRuleModel6;
                                // The lookup uses the stored Default model, while the write below
                                // goes to the working copy taken from the update.
                                if (configurationRuleModel1.Rules.TryGetValue(rule.ConfigElement.DrillDownRuleID, out configurationRuleModel6))
                                {
                                    if (configurationRuleModel6.IsCommon)
                                    {
                                        DrilldownRuleConfigModel rule2 = configurationRuleModel6.Clone().WithIsCommon(false);
                                        configurationRuleModel4 = configurationRuleModel4.WithRule(rule2);
                                        // The default model is written back for each such rule, so
                                        // later rules in the same table build on this version.
                                        update.AddOrUpdate(configurationRuleModel4);
                                        log.WarnFormat("The Rule '{0}' was defined as common by mistake.", (object)rule.ConfigElement.From);
                                    }
                                }
                                else
                                    collection1.Add(new KeyValuePair<string, string>(rule.ConfigElement.From.TableNameDisplay, rule.ConfigElement.DrillDownRuleID));
                            }
                        }
                        catch (Exception ex)
                        {
                            string rules = DescribeRule(rule);
                            log.Error((object)("Failed to process custom rule '" + rules + "' in table '" + keyValuePair1.Key + "'"), ex);
                            errors.Add("  - Rule '" + rules + "' (table '" + keyValuePair1.Key + "'): " + ex.Message);
                        }
                    }
                }
                // Every table's Custom model is added to the update, even when no rule changed it.
                update.AddOrUpdate(configurationRuleModel5);
            }
            // The queued ids are removed from the list's own per-table dictionaries. The
            // dictionaries passed in are the lists' IndexByTable objects, so the removal also
            // affects the pruning pass below and the later expand build.
            foreach (IGrouping<string, KeyValuePair<string, string>> source in collection1.GroupBy<KeyValuePair<string, string>, string>((Func<KeyValuePair<string, string>, string>)(item => item.Key)))
            {
                Dictionary<string, DrillDownRules> drillDownRulesDictionary;
                if (rulesByTable.TryGetValue(source.Key, out drillDownRulesDictionary))
                {
                    foreach (KeyValuePair<string, string> keyValuePair in (IEnumerable<KeyValuePair<string, string>>)source)
                        drillDownRulesDictionary.Remove(keyValuePair.Value);
                }
            }
            // Same pruning as the second pass of BuildDefaultRulesUpdate, applied to stored Custom
            // models: stored rule ids absent from the edited table are passed to WithoutRule, and
            // a table missing from the index loses every rule.
            foreach (DrilldownConfigurationRuleModel configurationRuleModel in configComponent.CustomObjects)
            {
                DrilldownConfigurationRuleModel configurationRuleModel1 = update.ModelHasChanges(configurationRuleModel.GetKey()) ? update.GetModel(configurationRuleModel.GetKey()) : configurationRuleModel.Clone();
                Dictionary<string, DrillDownRules> drillDownRulesDictionary;
                if (rulesByTable.TryGetValue(configurationRuleModel.GetTableNameKey(), out drillDownRulesDictionary))
                {
                    foreach (KeyValuePair<string, DrilldownRuleConfigModel> rule in configurationRuleModel.Rules)
                    {
                        if (!drillDownRulesDictionary.ContainsKey(rule.Value.DrillDownRuleID))
                            configurationRuleModel1 = configurationRuleModel1.WithoutRule(rule.Value);
                    }
                }
                else
                {
                    foreach (KeyValuePair<string, DrilldownRuleConfigModel> rule in configurationRuleModel.Rules)
                        configurationRuleModel1 = configurationRuleModel1.WithoutRule(rule.Value);
                }
                update.AddOrUpdate(configurationRuleModel1);
            }
        }

        /// <summary>
        /// Returns an empty dictionary for a null or empty input, or when neither Machines nor
        /// Computers is present. Union removes pairs that are equal in both key and value. If the
        /// same rule id appears in both tables with values that are not Equal, ToDictionary throws
        /// an ArgumentException.
        /// </summary>
        private Dictionary<string, DrilldownRuleConfigModel> GetMachineCommonRules(Dictionary<string, DrilldownConfigurationRuleModel> commonRulesByTable)
        {
            Dictionary<string, DrilldownRuleConfigModel> collection = new Dictionary<string, DrilldownRuleConfigModel>();
            if (commonRulesByTable?.Count > 0)
            {
                Dictionary<string, DrilldownRuleConfigModel> drilldownRuleConfigModelDictionary1 = new Dictionary<string, DrilldownRuleConfigModel>();
                Dictionary<string, DrilldownRuleConfigModel> drilldownRuleConfigModelDictionary2 = new Dictionary<string, DrilldownRuleConfigModel>();
                if (commonRulesByTable.ContainsKey("Machines"))
                    drilldownRuleConfigModelDictionary1 = commonRulesByTable["Machines"].Rules;
                if (commonRulesByTable.ContainsKey("Computers"))
                    drilldownRuleConfigModelDictionary2 = commonRulesByTable["Computers"].Rules;
                foreach (KeyValuePair<string, DrilldownRuleConfigModel> keyValuePair in drilldownRuleConfigModelDictionary1.Union<KeyValuePair<string, DrilldownRuleConfigModel>>((IEnumerable<KeyValuePair<string, DrilldownRuleConfigModel>>)drilldownRuleConfigModelDictionary2).ToDictionary<KeyValuePair<string, DrilldownRuleConfigModel>, string, DrilldownRuleConfigModel>((Func<KeyValuePair<string, DrilldownRuleConfigModel>, string>)(item => item.Key), (Func<KeyValuePair<string, DrilldownRuleConfigModel>, DrilldownRuleConfigModel>)(item => item.Value)))
                    collection.Add(keyValuePair.Key, keyValuePair.Value);
            }
            return collection;
        }

        /// <summary>
        /// Collects, per table, the rules whose target ExpandType is not None into a clone of the
        /// stored Expand model matched by GetTableNameKey, or into a new Expand model. Every
        /// table's model is added, even one with no expand rules. No pass here calls WithoutRule.
        /// </summary>
        private void BuildExpandRulesUpdate(
          Dictionary<string, Dictionary<string, DrillDownRules>> rulesByTable,
          IBaseDrilldownConfigurationComponent configComponent,
          DrilldownConfigurationRulesUpdate update,
          List<string> errors)
        {
            foreach (KeyValuePair<string, Dictionary<string, DrillDownRules>> dictRules in rulesByTable)
            {
                string tableKey = dictRules.Key;
                DrilldownConfigurationRuleModel configurationRuleModel1 = configComponent.ExpandObjects.FirstOrDefault<DrilldownConfigurationRuleModel>((Func<DrilldownConfigurationRuleModel, bool>)(c => string.Equals(c.GetTableNameKey(), tableKey)));
                DrilldownConfigurationRuleModel configurationRuleModel2 = configurationRuleModel1 != null ? configurationRuleModel1.Clone() : new DrilldownConfigurationRuleModel(DrilldownConfigurationType.Expand, tableKey, (Dictionary<string, DrilldownRuleConfigModel>)null);
                foreach (DrillDownRules rule in dictRules.Value.Values)
                {
                    if (rule.To.ExpandType != CalnoRix.ZalriVio.Client.Config.ExpandType.None)
                    {
                        try
                        {
                            DrilldownRuleConfigModel coreModel = rule.ConfigElement.ToCoreModel();
                            configurationRuleModel2 = configurationRuleModel2.WithRule(coreModel);
                        }
                        catch (Exception ex)
                        {
                            string description = DescribeRule(rule);
                            log.Error("Failed to process expand rule '" + description + "' in table '" + tableKey + "'", ex);
                            errors.Add("  - Rule '" + description + "' (table '" + tableKey + "'): " + ex.Message);
                        }
                    }
                }
                update.AddOrUpdate(configurationRuleModel2);
            }
        }

        /// <summary>
        /// The single path for flagging edits: it sets the dirty manager when there is one and
        /// pushes the recomputed IsContentDirty value to its subscribers.
        /// </summary>
        private void MarkDirty()
        {
            if (this.DirtyManager != null)
                this.DirtyManager.SetIsDirty(true);
            this.IsContentDirty.Deliver();
        }

        /// <summary>
        /// An async void event handler: the contextual list saves the new common-rule approval
        /// first, and the control is marked dirty after that save completes.
        /// </summary>
        private async void cbxUseCommonContextual_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;
            await this.ucContextualNavigationRules.SaveNewCommonDrillDownState(this.cbxUseCommonContextual.Checked);
            this.MarkDirty();
        }

        /// <summary>
        /// The counterpart for script action rules, delegating to the action list's
        /// SaveNewCommonActionsState.
        /// </summary>
        private async void cbxUseCommonActions_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;
            await this.ucExpertActionsRules.SaveNewCommonActionsState(this.cbxUseCommonActions.Checked);
            this.MarkDirty();
        }

        /// <summary>
        /// Cancelling the dialog leaves the rules unchanged. The button is visible only in manager
        /// mode, because Init hides it otherwise.
        /// </summary>
        private void btnImportContextual_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            this.LoadContextualRulesFromFile(openFileDialog.FileName);
        }

        /// <summary>
        /// Returns silently if the file does not exist. Lines are read from last to first and split
        /// into seven comma-separated fields. The source and target view display names go through
        /// GetViews, and the column and sort-by names go through the header mapping. A rule is
        /// added only when all four resolved names are non-empty; no duplicate check is made. For
        /// example, "Processes,CPU,Threads,,,Name,Asc" becomes a rule only if both views and both
        /// headers resolve.
        /// </summary>
        private void LoadContextualRulesFromFile(string fileName)
        {
            if (!System.IO.File.Exists(fileName))
                return;
            Dictionary<string, string> views = ZalriVioSchema.GetViews();
            Dictionary<string, Dictionary<string, string>> nameMapping = ZalriVioSchemaFactory.Schema.GetHeaderToColumnNameMapping();
            string[] strArray = System.IO.File.ReadAllLines(fileName);
            for (int index = ((IEnumerable<string>)strArray).Count<string>() - 1; index > -1; --index)
            {
                DrillDownFromFile drillDownRule = this.ParseContextualLine(strArray[index]);
                string str1 = string.Empty;
                string str2 = string.Empty;
                // When the lookup fails, the out variable becomes null, replacing the empty string
                // set above; the IsNullOrEmpty check below covers both cases.
                views.TryGetValue(drillDownRule.TableDisplayName, out str1);
                views.TryGetValue(drillDownRule.ToViewDisplay, out str2);
                drillDownRule.TableName = str1;
                drillDownRule.ToViewName = str2;
                drillDownRule.ColumnName = this.GetColumnName(nameMapping, drillDownRule.ColumnDisplayName, str1);
                drillDownRule.SortByName = this.GetColumnName(nameMapping, drillDownRule.SortByDisplay, str2);
                if (!string.IsNullOrEmpty(drillDownRule.SortByName) && !string.IsNullOrEmpty(drillDownRule.ColumnName) && (!string.IsNullOrEmpty(str2) && !string.IsNullOrEmpty(str1)))
                    this.ucContextualNavigationRules.AddRule(this.CreateContextualRule(drillDownRule));
            }
        }

        /// <summary>
        /// Returns an empty string when the table name or display name is empty or the table has no
        /// mapping. If only the header lookup fails, TryGetValue yields null instead. Callers
        /// therefore test with IsNullOrEmpty.
        /// </summary>
        private string GetColumnName(Dictionary<string, Dictionary<string, string>> nameMapping, string displayName, string tableName)
        {
            Dictionary<string, string> dictionary;
            string str = string.Empty;
            if (!string.IsNullOrEmpty(tableName) && nameMapping.TryGetValue(tableName, out dictionary) && !string.IsNullOrEmpty(displayName))
                dictionary.TryGetValue(displayName, out str);
            return str;
        }

        /// <summary>
        /// The source cell keeps the display column name as ColumnOrPreset, not the resolved
        /// ColumnName. An empty condition becomes a null Filter.
        /// </summary>
        private DrillDownRules CreateContextualRule(DrillDownFromFile ruleFromFile)
        {
            DrillDownCell from = new DrillDownCell()
            {
                TableName = ruleFromFile.TableName,
                TableNameDisplay = ruleFromFile.TableDisplayName,
                ColumnOrPreset = ruleFromFile.ColumnDisplayName
            };
            DrillDownToCell toDrillDownCell = new DrillDownToCell()
            {
                TableName = ruleFromFile.ToViewName,
                TableNameDisplay = ruleFromFile.ToViewDisplay,
                ColumnOrPreset = ruleFromFile.ToPreset,
                SortedType = this.GetSortedType(ruleFromFile.Direction),
                SortByColumn = ruleFromFile.SortByName,
                SortByColumnHeader = ruleFromFile.SortByDisplay,
                Filter = ruleFromFile.Condition == string.Empty ? (string)null : ruleFromFile.Condition
            };
            return new DrillDownRules()
            {
                From = from,
                To = toDrillDownCell
            };
        }

        /// <summary>
        /// An empty direction means no sorting. Any other value containing "Asc" (case-sensitive)
        /// sorts ascending, and everything else, such as "asc" or "Down", sorts descending.
        /// </summary>
        private SortedType GetSortedType(string direction)
        {
            if (direction.CompareTo(string.Empty) == 0)
                return SortedType.None;
            return direction.Contains("Asc") ? SortedType.Ascending : SortedType.Descending;
        }

        /// <summary>
        /// Returns an empty string for an index past the end of the array, and the catch also turns
        /// any exception from the access into an empty string, so missing trailing fields read as
        /// empty.
        /// </summary>
        private string GetField(string[] fields, int index)
        {
            try
            {
                if (((IEnumerable<string>)fields).Count<string>() > index)
                    return fields[index];
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Fields are not trimmed, so "Processes, CPU" yields " CPU", which then fails the header
        /// lookup. The order is source table, column, target view, target preset, condition,
        /// sort-by column, direction.
        /// </summary>
        private DrillDownFromFile ParseContextualLine(string line)
        {
            string[] fields = line.Split(',');
            string str1 = this.GetField(fields, 0);
            string str2 = this.GetField(fields, 1);
            string str3 = this.GetField(fields, 2);
            string str4 = this.GetField(fields, 3);
            string str5 = this.GetField(fields, 4);
            string str6 = this.GetField(fields, 5);
            string str7 = this.GetField(fields, 6);
            return new DrillDownFromFile()
            {
                ColumnDisplayName = str2,
                Condition = str5,
                Direction = str7,
                SortByDisplay = str6,
                TableDisplayName = str1,
                ToPreset = str4,
                ToViewDisplay = str3
            };
        }

        /// <summary>
        /// Shared by the General tab checkboxes and radio buttons. It ignores changes made during
        /// LoadConfiguration.
        /// </summary>
        private void option_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;
            this.MarkDirty();
        }

        /// <summary>
        /// Returns silently, before any file dialog opens, when no action names could be mapped,
        /// for example because SetSharedSBAs has not been called.
        /// </summary>
        private void btnImportActions_Click(object sender, EventArgs e)
        {
            this.BuildActionNameDictionary();

            if (this.actionNameToSbaId == null || this.actionNameToSbaId.Count == 0)
            {
                return;

            }
            log.Debug((object)"after AddActionsToDictionaty");
            OpenFileDialog openFileDialog = new OpenFileDialog();
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            this.LoadActionsRulesFromFile(openFileDialog.FileName);
        }

        /// <summary>
        /// Builds the map only when none exists yet and SBAs are available. Each name comes from
        /// the action list and is trimmed, and for duplicate names the first id enumerated is kept.
        /// </summary>
        private void BuildActionNameDictionary()
        {
            if (this.actionNameToSbaId != null || this.sharedSbas == null)
            {
                return;
            }

            this.actionNameToSbaId = new Dictionary<string, string>();
            foreach (SBADescriptor item in this.sharedSbas)
            {

                string name = this.ucExpertActionsRules.GetExpertActionNameById(item.RootSBAId).Trim();
                if (!this.actionNameToSbaId.ContainsKey(name))
                {
                    this.actionNameToSbaId.Add(name, item.RootSBAId);
                }
            }
        }

        /// <summary>
        /// Blank lines and exact duplicate lines are dropped before parsing, and the rest are
        /// processed from last to first, each in its own try so a bad line does not stop the
        /// import. A rule is added only when table, column and SBA id all resolve and the action
        /// list does not already contain it. For example, 10 lines with 2 blank and 1 repeated
        /// leave 7 to process, and the message reads "n out of 7 valid rules..." with a
        /// dropped-line count of 3.
        /// </summary>
        private void LoadActionsRulesFromFile(string fileName)
        {
            
            log.Debug((object)"LoadActionsRulesFromFile START");
            if (File.Exists(fileName))
            {
                log.Debug((object)"LoadActionsRulesFromFile = file exists");
                Dictionary<string, string> views = ZalriVioSchema.GetViews();
                Dictionary<string, Dictionary<string, string>> nameMapping = ZalriVioSchemaFactory.Schema.GetHeaderToColumnNameMapping();
                string[] strArray = File.ReadAllLines(fileName);
                int num1 = ((IEnumerable<string>)strArray).Count<string>() - 1;
                // Distinct compares whole lines exactly, so lines differing only in spacing both
                // survive; the later IsRuleExists check catches rules that are the same after
                // trimming.
                strArray = ((IEnumerable<string>)((IEnumerable<string>)strArray).Where<string>(line => !line.IsNullOrEmpty()).Distinct<string>()).ToArray<string>();
                int num2 = 0;
                int num3 = ((IEnumerable<string>)strArray).Count<string>() - 1;
                for (int index1 = num3; index1 > -1; --index1)
                {
                    try
                    {
                        ActionFromFile rule1 = this.CreateActionsRuleFromFile(strArray[index1]);
                        if (rule1 == null)
                        {
                            log.DebugFormat("LoadActionsRulesFromFile - CreateActionsRuleFromFile: NOT ADDING RULE,  rule == NULL    line =>  '{0}'", (object)strArray[index1]);
                        }
                        else
                        {
                            log.DebugFormat("LoadActionsRulesFromFile - CreateActionsRuleFromFile: rule= {0}", (object)rule1);
                            string empty = string.Empty;
                            views.TryGetValue(rule1.TableDisplayName, out empty);
                            log.Debug((object)("LoadActionsRulesFromFile - tableName: " + empty));
                            rule1.TableName = empty;
                            string str = this.GetColumnName(nameMapping, rule1.ColumnDisplayName, empty);
                            rule1.ColumnName = str;
                            log.Debug((object)("LoadActionsRulesFromFile - ColumnName: " + str));
                            // Matches the trimmed action name exactly against the map's keys; an
                            // unknown name yields null, and the rule is then skipped below.
                            string ByActionName = this.GetSbaIdByActionName(rule1.ActionName);
                            rule1.SBAId = ByActionName;
                            log.Debug((object)("LoadActionsRulesFromFile - sbaId: " + ByActionName));
                            if (rule1.ColumnName.IsNullOrEmpty() || rule1.TableName.IsNullOrEmpty() || rule1.SBAId.IsNullOrEmpty())
                            {
                                System.Text.StringBuilder stringBuilder = this.GetProblematicFields(rule1);
                                log.DebugFormat("LoadActionsRulesFromFile - CreateActionsRuleFromFile: NOT ADDING RULE, some values are NULL or EMPTY. Rule= {0}. The following fields are problematic: {1}", (object)rule1, (object)stringBuilder);
                            }
                            else
                            {
                                CalnoRix.ZalriVio.Client.Config.DrillDownRules rule2 = this.CreateActionRule(rule1);
                                if (this.ucExpertActionsRules.IsRuleExists(rule2))
                                {
                                    log.DebugFormat("LoadActionsRulesFromFile - CreateActionsRuleFromFile: NOT ADDING RULE, it is duplicate.  Rule= {0}", (object)rule1);
                                }
                                else
                                {
                                    this.ucExpertActionsRules.AddRule(rule2);
                                    log.DebugFormat("LoadActionsRulesFromFile - CreateActionsRuleFromFile: RULE ADDED !  Rule= {0}", (object)rule1);
                                    // Only rules actually added to the list are counted; the count
                                    // appears in the final message.
                                    ++num2;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error((object)string.Format("Failed to create action rule - line {0}", (object)index1), ex);
                    }
                }
                log.Debug((object)"LoadActionsRulesFromFile DONE");
                    // Original line count minus the count after filtering, that is, the number of
                    // blank or repeated lines dropped. The message below reports this count only
                    // when it is positive.
                    var num4 = num1 - num3;
                    string str1 = num4 > 0 ? string.Format("\n Duplicates or empty lines count: {0}", (object)num4) : string.Empty;
                    MessageBox.Show(string.Format("{0} out of {1} valid rules were imported successfully.{2}", (object)num2, (object)(num3 + 1), (object)str1), "Virtual Expert Rules Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            }
        }

        /// <summary>
        /// Lists the bracketed names of the fields that failed to resolve, for the skip message in
        /// the debug log.
        /// </summary>
        private System.Text.StringBuilder GetProblematicFields(ActionFromFile rule)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            if (rule.ColumnName.IsNullOrEmpty())
                stringBuilder.Append("[ColumnName] ");
            if (rule.TableName.IsNullOrEmpty())
                stringBuilder.Append("[TableName] ");
            if (rule.SBAId.IsNullOrEmpty())
                stringBuilder.Append("[SBAId]");
            return stringBuilder;
        }

        /// <summary>
        /// Returns null when the map has no such action name.
        /// </summary>
        private string GetSbaIdByActionName(string actionName)
        {
            string empty;
            this.actionNameToSbaId.TryGetValue(actionName, out empty);
            return empty;
        }

        /// <summary>
        /// Action rules have no target view, so the target table names are empty strings. The
        /// action name and SBA id identify the action, and an empty condition becomes a null
        /// Filter.
        /// </summary>
        private CalnoRix.ZalriVio.Client.Config.DrillDownRules CreateActionRule(ActionFromFile ruleFromFile)
        {
            CalnoRix.ZalriVio.Client.Config.DrillDownCell drillDownCell = new CalnoRix.ZalriVio.Client.Config.DrillDownCell()
            {
                TableName = ruleFromFile.TableName,
                TableNameDisplay = ruleFromFile.TableDisplayName,
                ColumnOrPreset = ruleFromFile.ColumnDisplayName
            };
            DrillDownToCell drillDownToCell = new DrillDownToCell()
            {
                TableName = string.Empty,
                TableNameDisplay = string.Empty,
                ExpertAction = ruleFromFile.ActionName,
                SBAId = ruleFromFile.SBAId,
                Filter = ruleFromFile.Condition == string.Empty ? (string)null : ruleFromFile.Condition
            };
            return new CalnoRix.ZalriVio.Client.Config.DrillDownRules()
            {
                From = drillDownCell,
                To = drillDownToCell
            };
        }

        /// <summary>
        /// Reads four comma-separated fields, trimmed: table display name, column display name,
        /// action name and condition. Extra fields are ignored, so a condition containing a comma
        /// keeps only the text before it. Any exception is logged and null is returned.
        /// </summary>
        private ActionFromFile CreateActionsRuleFromFile(string line)
        {
            try
            {
                log.Debug((object)("CreateActionsRuleFromFile - line: - " + line));
                string[] fields = line.Split(',');
                string str1 = this.GetField(fields, 0)?.Trim();
                string str2 = this.GetField(fields, 1)?.Trim();
                string str3 = this.GetField(fields, 2)?.Trim();
                string str4 = this.GetField(fields, 3)?.Trim();
                log.Debug((object)("CreateActionsRuleFromFile: columnTable: " + str1 + "  columnDisplayName: " + str2 + " action " + str3 + " condition " + str4));
                return new ActionFromFile()
                {
                    ColumnDisplayName = str2,
                    TableDisplayName = str1,
                    ActionName = str3,
                    Condition = str4
                };
            }
            catch
            {
                log.Error((object)("failed to craete actione rule. line: " + line));
            }
            return (ActionFromFile)null;
        }

        /// <summary>
        /// True when either the dirty manager is flagged or a rule list has reported a change.
        /// </summary>
        private bool GetIsContentDirty()
        {
            return this.DirtyManager.IsDirty || this.rulesChanged;
        }

        /// <summary>
        /// Besides enabling or disabling the contextual list and its common toggle, this marks the
        /// control dirty on every change.
        /// </summary>
        private void OnEnableContextualNavigationChanged(bool enabled)
        {
            this.ucContextualNavigationRules.EnabledUserControl(enabled);
            this.cbxUseCommonContextual.Enabled = enabled;
            this.MarkDirty();
        }

        /// <summary>
        /// Each dependent option follows the master switch. The unstressed-metrics box and the
        /// three run-action radio buttons also need their parent box to be checked. For example,
        /// with Virtual Expert on and post-navigation highlights unchecked, the unstressed box
        /// stays disabled.
        /// </summary>
        private void OnEnableVirtualExpertChanged(bool enabled)
        {
            this.cbEnableFeedbackCollection.Enabled = enabled;
            this.cbEnablePostNavigationHighlights.Enabled = enabled;
            this.cbDisplayProblemDescription.Enabled = enabled;
            this.cbEnableTagBasedRecommendations.Enabled = enabled;
            this.cbEnableRecommendationsContextual.Enabled = enabled;
            this.cbEnableRecommendationsToRunActions.Enabled = enabled;
            this.cbDontDisplayHighlightsUnstressed.Enabled = this.cbEnablePostNavigationHighlights.Enabled && this.cbEnablePostNavigationHighlights.Checked;
            bool runActionsEnabled = this.cbEnableRecommendationsToRunActions.Enabled && this.cbEnableRecommendationsToRunActions.Checked;
            this.rbAskTheUser.Enabled = runActionsEnabled;
            this.rbDefaultDrilldown.Enabled = runActionsEnabled;
            this.rbRunTheAction.Enabled = runActionsEnabled;
        }

        /// <summary>
        /// ANDs the parent's Enabled state with its new checked value, so checking highlights while
        /// Virtual Expert is off keeps the unstressed box disabled.
        /// </summary>
        private void OnEnablePostNavigationHighlightsChanged(bool enabled)
        {
            this.cbDontDisplayHighlightsUnstressed.Enabled = this.cbEnablePostNavigationHighlights.Enabled & enabled;
        }

        /// <summary>
        /// Same rule for the radio buttons: they are enabled only when the run-actions box is both
        /// enabled and checked.
        /// </summary>
        private void OnEnableRecommendationsToRunActionsChanged(bool enabled)
        {
            bool runActionsEnabled = this.cbEnableRecommendationsToRunActions.Enabled & enabled;
            this.rbAskTheUser.Enabled = runActionsEnabled;
            this.rbDefaultDrilldown.Enabled = runActionsEnabled;
            this.rbRunTheAction.Enabled = runActionsEnabled;
        }

        /// <summary>
        /// Disposes the designer container, which holds the style manager, tooltip and layout panel
        /// created with it, before the base control cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. All General tab options share option_CheckedChanged, while
        /// the contextual navigation checkbox gets no CheckedChanged handler here; Init subscribes
        /// to it through its source instead. The feedback-collection box starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucVirtualExpertSettings));
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.rbDefaultDrilldown = new System.Windows.Forms.RadioButton();
            this.rbRunTheAction = new System.Windows.Forms.RadioButton();
            this.rbAskTheUser = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.cbEnablePostNavigationHighlights = new System.Windows.Forms.CheckBox();
            this.cbEnableFeedbackCollection = new System.Windows.Forms.CheckBox();
            this.cbDontDisplayHighlightsUnstressed = new System.Windows.Forms.CheckBox();
            this.cbEnableTagBasedRecommendations = new System.Windows.Forms.CheckBox();
            this.cbEnableRecommendationsToRunActions = new System.Windows.Forms.CheckBox();
            this.cbDisplayProblemDescription = new System.Windows.Forms.CheckBox();
            this.cbEnableRecommendationsContextual = new System.Windows.Forms.CheckBox();
            this.cbEnableVirtualExpert = new System.Windows.Forms.CheckBox();
            this.tabExpertAction = new System.Windows.Forms.TabPage();
            this.ucExpertActionsRules = new ucVirtualExpertRules();
            this.btnImportActions = new System.Windows.Forms.Button();
            this.cbxUseCommonActions = new System.Windows.Forms.CheckBox();
            this.tabContextualNavigation = new System.Windows.Forms.TabPage();
            this.ucContextualNavigationRules = new ucVirtualExpertRules();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnImportContextual = new System.Windows.Forms.Button();
            this.cbEnableDrillDowns = new System.Windows.Forms.CheckBox();
            this.cbxUseCommonContextual = new System.Windows.Forms.CheckBox();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.ucLabelHeader1 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewImageColumn2 = new System.Windows.Forms.DataGridViewImageColumn();
            this.panelEx1.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox2).BeginInit();
            this.tabExpertAction.SuspendLayout();
            this.tabContextualNavigation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).BeginInit();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.tabControl);
            this.panelEx1.Controls.Add(this.pnlTop);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(818, 607);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 1;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabGeneral);
            this.tabControl.Controls.Add(this.tabExpertAction);
            this.tabControl.Controls.Add(this.tabContextualNavigation);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 86);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(818, 521);
            this.tabControl.TabIndex = 33;
            // 
            // tabGeneral
            // 
            this.tabGeneral.BackColor = System.Drawing.Color.White;
            this.tabGeneral.Controls.Add(this.pictureBox3);
            this.tabGeneral.Controls.Add(this.pictureBox2);
            this.tabGeneral.Controls.Add(this.rbDefaultDrilldown);
            this.tabGeneral.Controls.Add(this.rbRunTheAction);
            this.tabGeneral.Controls.Add(this.rbAskTheUser);
            this.tabGeneral.Controls.Add(this.label2);
            this.tabGeneral.Controls.Add(this.cbEnablePostNavigationHighlights);
            this.tabGeneral.Controls.Add(this.cbEnableFeedbackCollection);
            this.tabGeneral.Controls.Add(this.cbDontDisplayHighlightsUnstressed);
            this.tabGeneral.Controls.Add(this.cbEnableTagBasedRecommendations);
            this.tabGeneral.Controls.Add(this.cbEnableRecommendationsToRunActions);
            this.tabGeneral.Controls.Add(this.cbDisplayProblemDescription);
            this.tabGeneral.Controls.Add(this.cbEnableRecommendationsContextual);
            this.tabGeneral.Controls.Add(this.cbEnableVirtualExpert);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabGeneral.Size = new System.Drawing.Size(810, 495);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "General";
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = (System.Drawing.Image)paConsole.UI.Properties.Resources.info;
            this.pictureBox3.Location = new System.Drawing.Point(189, 135);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(23, 24);
            this.pictureBox3.TabIndex = 57;
            this.pictureBox3.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox3, resources.GetString("pictureBox3.ToolTip"));
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = (System.Drawing.Image)paConsole.UI.Properties.Resources.info;
            this.pictureBox2.Location = new System.Drawing.Point(204, 90);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(23, 24);
            this.pictureBox2.TabIndex = 56;
            this.pictureBox2.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox2, "Display recommendations to run Script Actions which tags match the evaluated attribute and value");
            // 
            // rbDefaultDrilldown
            // 
            this.rbDefaultDrilldown.AutoSize = true;
            this.rbDefaultDrilldown.Location = new System.Drawing.Point(25, 275);
            this.rbDefaultDrilldown.Name = "rbDefaultDrilldown";
            this.rbDefaultDrilldown.Size = new System.Drawing.Size(103, 17);
            this.rbDefaultDrilldown.TabIndex = 55;
            this.rbDefaultDrilldown.TabStop = true;
            this.rbDefaultDrilldown.Text = "Default drilldown";
            this.rbDefaultDrilldown.UseVisualStyleBackColor = true;
            this.rbDefaultDrilldown.CheckedChanged += new System.EventHandler(this.option_CheckedChanged);
            // 
            // rbRunTheAction
            // 
            this.rbRunTheAction.AutoSize = true;
            this.rbRunTheAction.Location = new System.Drawing.Point(25, 252);
            this.rbRunTheAction.Name = "rbRunTheAction";
            this.rbRunTheAction.Size = new System.Drawing.Size(95, 17);
            this.rbRunTheAction.TabIndex = 54;
            this.rbRunTheAction.TabStop = true;
            this.rbRunTheAction.Text = "Run the action";
            this.rbRunTheAction.UseVisualStyleBackColor = true;
            this.rbRunTheAction.CheckedChanged += new System.EventHandler(this.option_CheckedChanged);
            // 
            // rbAskTheUser
            // 
            this.rbAskTheUser.AutoSize = true;
            this.rbAskTheUser.Location = new System.Drawing.Point(25, 229);
            this.rbAskTheUser.Name = "rbAskTheUser";
            this.rbAskTheUser.Size = new System.Drawing.Size(137, 17);
            this.rbAskTheUser.TabIndex = 53;
            this.rbAskTheUser.TabStop = true;
            this.rbAskTheUser.Text = "Ask the user what to do";
            this.rbAskTheUser.UseVisualStyleBackColor = true;
            this.rbAskTheUser.CheckedChanged += new System.EventHandler(this.option_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 213);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(410, 13);
            this.label2.TabIndex = 52;
            this.label2.Text = "Default behavior for double-clicking a cell that has a recommendation to run an action";
            // 
            // cbEnablePostNavigationHighlights
            // 
            this.cbEnablePostNavigationHighlights.AutoSize = true;
            this.cbEnablePostNavigationHighlights.Location = new System.Drawing.Point(9, 136);
            this.cbEnablePostNavigationHighlights.Margin = new System.Windows.Forms.Padding(300, 3, 3, 3);
            this.cbEnablePostNavigationHighlights.Name = "cbEnablePostNavigationHighlights";
            this.cbEnablePostNavigationHighlights.Size = new System.Drawing.Size(181, 17);
            this.cbEnablePostNavigationHighlights.TabIndex = 51;
            this.cbEnablePostNavigationHighlights.Text = "Enable post-navigation highlights";
            this.cbEnablePostNavigationHighlights.UseVisualStyleBackColor = true;
            this.cbEnablePostNavigationHighlights.CheckedChanged += new System.EventHandler(this.option_CheckedChanged);
            // 
            // cbEnableFeedbackCollection
            // 
            this.cbEnableFeedbackCollection.AutoSize = true;
            this.cbEnableFeedbackCollection.Location = new System.Drawing.Point(9, 182);
            this.cbEnableFeedbackCollection.Margin = new System.Windows.Forms.Padding(300, 3, 3, 3);
            this.cbEnableFeedbackCollection.Name = "cbEnableFeedbackCollection";
            this.cbEnableFeedbackCollection.Size = new System.Drawing.Size(256, 17);
            this.cbEnableFeedbackCollection.TabIndex = 50;
            this.cbEnableFeedbackCollection.Text = "Enable feedback-collection for recommendations";
            this.cbEnableFeedbackCollection.UseVisualStyleBackColor = true;
            this.cbEnableFeedbackCollection.Visible = false;
            this.cbEnableFeedbackCollection.CheckedChanged += new System.EventHandler(this.option_CheckedChanged);
            // 
            // cbDontDisplayHighlightsUnstressed
            // 
            this.cbDontDisplayHighlightsUnstressed.AutoSize = true;
            this.cbDontDisplayHighlightsUnstressed.Location = new System.Drawing.Point(9, 159);
            this.cbDontDisplayHighlightsUnstressed.Margin = new System.Windows.Forms.Padding(300, 3, 3, 3);
            this.cbDontDisplayHighlightsUnstressed.Name = "cbDontDisplayHighlightsUnstressed";
            this.cbDontDisplayHighlightsUnstressed.Size = new System.Drawing.Size(314, 17);
            this.cbDontDisplayHighlightsUnstressed.TabIndex = 49;
            this.cbDontDisplayHighlightsUnstressed.Text = "Don’t display post-navigation highlights for unstressed metrics";
            this.cbDontDisplayHighlightsUnstressed.UseVisualStyleBackColor = true;
            this.cbDontDisplayHighlightsUnstressed.CheckedChanged += new System.EventHandler(this.option_CheckedChanged);
            // 
            // cbEnableTagBasedRecommendations
            // 
            this.cbEnableTagBasedRecommendations.AutoSize = true;
            this.cbEnableTagBasedRecommendations.Location = new System.Drawing.Point(9, 90);
            this.cbEnableTagBasedRecommendations.Margin = new System.Windows.Forms.Padding(300, 3, 3, 3);
            this.cbEnableTagBasedRecommendations.Name = "cbEnableTagBasedRecommendAtions";
            this.cbEnableTagBasedRecommendations.Size = new System.Drawing.Size(195, 17);
            this.cbEnableTagBasedRecommendations.TabIndex = 48;
            this.cbEnableTagBasedRecommendations.Text = "Enable tag-based recommendations";
            this.cbEnableTagBasedRecommendations.UseVisualStyleBackColor = true;
            this.cbEnableTagBasedRecommendations.CheckedChanged += new System.EventHandler(this.option_CheckedChanged);
            // 
            // cbEnableRecommendationsToRunActions
            // 
            this.cbEnableRecommendationsToRunActions.AutoSize = true;
            this.cbEnableRecommendationsToRunActions.Location = new System.Drawing.Point(9, 44);
            this.cbEnableRecommendationsToRunActions.Margin = new System.Windows.Forms.Padding(300, 3, 3, 3);
            this.cbEnableRecommendationsToRunActions.Name = "cbEnableRecommendationsToRunActions";
            this.cbEnableRecommendationsToRunActions.Size = new System.Drawing.Size(212, 17);
            this.cbEnableRecommendationsToRunActions.TabIndex = 47;
            this.cbEnableRecommendationsToRunActions.Text = "Enable recommendations to run actions";
            this.cbEnableRecommendationsToRunActions.UseVisualStyleBackColor = true;
            this.cbEnableRecommendationsToRunActions.CheckedChanged += new System.EventHandler(this.option_CheckedChanged);
            // 
            // cbDisplayProblemDescription
            // 
            this.cbDisplayProblemDescription.AutoSize = true;
            this.cbDisplayProblemDescription.Location = new System.Drawing.Point(9, 113);
            this.cbDisplayProblemDescription.Margin = new System.Windows.Forms.Padding(300, 3, 3, 3);
            this.cbDisplayProblemDescription.Name = "cbDisplayProblemDescription";
            this.cbDisplayProblemDescription.Size = new System.Drawing.Size(154, 17);
            this.cbDisplayProblemDescription.TabIndex = 44;
            this.cbDisplayProblemDescription.Text = "Display problem description";
            this.cbDisplayProblemDescription.UseVisualStyleBackColor = true;
            this.cbDisplayProblemDescription.CheckedChanged += new System.EventHandler(this.option_CheckedChanged);
            // 
            // cbEnableRecommendationsContextual
            // 
            this.cbEnableRecommendationsContextual.AutoSize = true;
            this.cbEnableRecommendationsContextual.Location = new System.Drawing.Point(9, 67);
            this.cbEnableRecommendationsContextual.Margin = new System.Windows.Forms.Padding(300, 3, 3, 3);
            this.cbEnableRecommendationsContextual.Name = "cbEnableRecommendationsContextual";
            this.cbEnableRecommendationsContextual.Size = new System.Drawing.Size(264, 17);
            this.cbEnableRecommendationsContextual.TabIndex = 43;
            this.cbEnableRecommendationsContextual.Text = "Enable recommendations for contextual navigation";
            this.cbEnableRecommendationsContextual.UseVisualStyleBackColor = true;
            this.cbEnableRecommendationsContextual.CheckedChanged += new System.EventHandler(this.option_CheckedChanged);
            // 
            // cbEnableVirtualExpert
            // 
            this.cbEnableVirtualExpert.AutoSize = true;
            this.cbEnableVirtualExpert.Location = new System.Drawing.Point(9, 21);
            this.cbEnableVirtualExpert.Margin = new System.Windows.Forms.Padding(300, 3, 3, 3);
            this.cbEnableVirtualExpert.Name = "cbEnableVirtualExpert";
            this.cbEnableVirtualExpert.Size = new System.Drawing.Size(124, 17);
            this.cbEnableVirtualExpert.TabIndex = 41;
            this.cbEnableVirtualExpert.Text = "Enable Virtual Expert";
            this.cbEnableVirtualExpert.UseVisualStyleBackColor = true;
            this.cbEnableVirtualExpert.CheckedChanged += new System.EventHandler(this.option_CheckedChanged);
            // 
            // tabExpertAction
            // 
            this.tabExpertAction.BackColor = System.Drawing.Color.White;
            this.tabExpertAction.Controls.Add(this.ucExpertActionsRules);
            this.tabExpertAction.Controls.Add(this.btnImportActions);
            this.tabExpertAction.Controls.Add(this.cbxUseCommonActions);
            this.tabExpertAction.Location = new System.Drawing.Point(4, 22);
            this.tabExpertAction.Name = "tabExpertAction";
            this.tabExpertAction.Padding = new System.Windows.Forms.Padding(3);
            this.tabExpertAction.Size = new System.Drawing.Size(810, 495);
            this.tabExpertAction.TabIndex = 1;
            this.tabExpertAction.Text = "Script Action Rules";
            // 
            // ucExpertActionsRules
            // 
            this.ucExpertActionsRules.BackColor = System.Drawing.Color.White;
            this.ucExpertActionsRules.IsResetRules = false;
            this.ucExpertActionsRules.Location = new System.Drawing.Point(6, 60);
            this.ucExpertActionsRules.Name = "ucExpertActionsRules";
            this.ucExpertActionsRules.Size = new System.Drawing.Size(800, 370);
            this.ucExpertActionsRules.TabIndex = 40;
            // 
            // btnImportActions
            // 
            this.btnImportActions.Location = new System.Drawing.Point(695, 6);
            this.btnImportActions.Name = "btnImportActions";
            this.btnImportActions.Size = new System.Drawing.Size(109, 25);
            this.btnImportActions.TabIndex = 38;
            this.btnImportActions.Text = "Import";
            this.btnImportActions.UseVisualStyleBackColor = true;
            this.btnImportActions.Click += new System.EventHandler(this.btnImportActions_Click);
            // 
            // cbxUseCommonActions
            // 
            this.cbxUseCommonActions.AutoSize = true;
            this.cbxUseCommonActions.Location = new System.Drawing.Point(3, 14);
            this.cbxUseCommonActions.Margin = new System.Windows.Forms.Padding(300, 3, 3, 3);
            this.cbxUseCommonActions.Name = "cbxUseCommonActions";
            this.cbxUseCommonActions.Size = new System.Drawing.Size(292, 17);
            this.cbxUseCommonActions.TabIndex = 39;
            this.cbxUseCommonActions.Text = "Automatically update community rules for running actions";
            this.cbxUseCommonActions.UseVisualStyleBackColor = true;
            this.cbxUseCommonActions.CheckedChanged += new System.EventHandler(this.cbxUseCommonActions_CheckedChanged);
            // 
            // tabContextualNavigation
            // 
            this.tabContextualNavigation.BackColor = System.Drawing.Color.White;
            this.tabContextualNavigation.Controls.Add(this.ucContextualNavigationRules);
            this.tabContextualNavigation.Controls.Add(this.pictureBox1);
            this.tabContextualNavigation.Controls.Add(this.btnImportContextual);
            this.tabContextualNavigation.Controls.Add(this.cbEnableDrillDowns);
            this.tabContextualNavigation.Controls.Add(this.cbxUseCommonContextual);
            this.tabContextualNavigation.Location = new System.Drawing.Point(4, 22);
            this.tabContextualNavigation.Name = "tabContextualNavigation";
            this.tabContextualNavigation.Padding = new System.Windows.Forms.Padding(3);
            this.tabContextualNavigation.Size = new System.Drawing.Size(810, 495);
            this.tabContextualNavigation.TabIndex = 2;
            this.tabContextualNavigation.Text = "Contextual Navigation Rules";
            // 
            // ucContextualNavigationRules
            // 
            this.ucContextualNavigationRules.BackColor = System.Drawing.Color.White;
            this.ucContextualNavigationRules.IsResetRules = false;
            this.ucContextualNavigationRules.Location = new System.Drawing.Point(6, 60);
            this.ucContextualNavigationRules.Name = "ucContextualNavigationRules";
            this.ucContextualNavigationRules.Size = new System.Drawing.Size(800, 370);
            this.ucContextualNavigationRules.TabIndex = 41;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = (System.Drawing.Image)paConsole.UI.Properties.Resources.info;
            this.pictureBox1.Location = new System.Drawing.Point(165, 13);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(23, 24);
            this.pictureBox1.TabIndex = 36;
            this.pictureBox1.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox1, "Use contextual navigation to make sure the most relevant views and columns are displayed when you are investigating issues");
            // 
            // btnImportContextual
            // 
            this.btnImportContextual.Location = new System.Drawing.Point(695, 6);
            this.btnImportContextual.Name = "btnImportContextual";
            this.btnImportContextual.Size = new System.Drawing.Size(109, 25);
            this.btnImportContextual.TabIndex = 26;
            this.btnImportContextual.Text = "Import";
            this.btnImportContextual.UseVisualStyleBackColor = true;
            this.btnImportContextual.Click += new System.EventHandler(this.btnImportContextual_Click);
            // 
            // cbEnableDrillDowns
            // 
            this.cbEnableDrillDowns.AutoSize = true;
            this.cbEnableDrillDowns.Location = new System.Drawing.Point(3, 14);
            this.cbEnableDrillDowns.Margin = new System.Windows.Forms.Padding(300, 3, 3, 3);
            this.cbEnableDrillDowns.Name = "cbEnableDrillDowns";
            this.cbEnableDrillDowns.Size = new System.Drawing.Size(163, 17);
            this.cbEnableDrillDowns.TabIndex = 35;
            this.cbEnableDrillDowns.Text = "Enable contextual navigation";
            this.cbEnableDrillDowns.UseVisualStyleBackColor = true;
            // 
            // cbxUseCommonContextual
            // 
            this.cbxUseCommonContextual.AutoSize = true;
            this.cbxUseCommonContextual.Location = new System.Drawing.Point(3, 37);
            this.cbxUseCommonContextual.Margin = new System.Windows.Forms.Padding(300, 3, 3, 3);
            this.cbxUseCommonContextual.Name = "cbxUseCommonContextual";
            this.cbxUseCommonContextual.Size = new System.Drawing.Size(321, 17);
            this.cbxUseCommonContextual.TabIndex = 33;
            this.cbxUseCommonContextual.Text = "Automatically update community rules for contextual navigation";
            this.cbxUseCommonContextual.UseVisualStyleBackColor = true;
            this.cbxUseCommonContextual.CheckedChanged += new System.EventHandler(this.cbxUseCommonContextual_CheckedChanged);
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(51, 71, 91);
            this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTop.Controls.Add(this.ucLabelHeader1);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.pnlTop, DevComponents.DotNetBar.eAmbientSettings.None);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(818, 86);
            this.pnlTop.TabIndex = 15;
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.Description = "Configure preferences related to Virtual Expert behavior and recommendations.";
            this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(15, 179, 193);
            this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLabelHeader1.Header = "Virtual Expert Settings";
            this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(816, 84);
            this.ucLabelHeader1.TabIndex = 0;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 0;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ShowAlways = true;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 5;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 93F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 93F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 93F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 93F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 108F));
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(276, 1);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.Padding = new System.Windows.Forms.Padding(3);
            this.transparentTableLayoutPanel1.RowCount = 1;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(486, 28);
            this.transparentTableLayoutPanel1.TabIndex = 26;
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.DataPropertyName = "FilterImg";
            this.dataGridViewImageColumn1.FillWeight = 30.45685F;
            this.dataGridViewImageColumn1.HeaderText = "";
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.ReadOnly = true;
            this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewImageColumn1.Width = 79;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "From";
            this.dataGridViewTextBoxColumn1.FillWeight = 134.7716F;
            this.dataGridViewTextBoxColumn1.HeaderText = "Column Name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 391;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "To";
            this.dataGridViewTextBoxColumn2.FillWeight = 134.7716F;
            this.dataGridViewTextBoxColumn2.HeaderText = "Preset Name";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Width = 391;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "To";
            this.dataGridViewTextBoxColumn3.FillWeight = 100.9844F;
            this.dataGridViewTextBoxColumn3.HeaderText = "Target View";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 179;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.DataPropertyName = "TargetPreset";
            this.dataGridViewTextBoxColumn4.FillWeight = 88.11661F;
            this.dataGridViewTextBoxColumn4.HeaderText = "Target Preset Name";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.Width = 157;
            // 
            // dataGridViewImageColumn2
            // 
            this.dataGridViewImageColumn2.DataPropertyName = "FilterImg";
            this.dataGridViewImageColumn2.FillWeight = 22.38726F;
            this.dataGridViewImageColumn2.HeaderText = "";
            this.dataGridViewImageColumn2.Name = "dataGridViewImageColumn2";
            this.dataGridViewImageColumn2.ReadOnly = true;
            this.dataGridViewImageColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewImageColumn2.Width = 69;
            // 
            // ucVirtualExpertSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelEx1);
            this.MinimumSize = new System.Drawing.Size(818, 349);
            this.Name = "ucVirtualExpertSettings";
            this.Size = new System.Drawing.Size(818, 607);
            this.panelEx1.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox3).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox2).EndInit();
            this.tabExpertAction.ResumeLayout(false);
            this.tabExpertAction.PerformLayout();
            this.tabContextualNavigation.ResumeLayout(false);
            this.tabContextualNavigation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
