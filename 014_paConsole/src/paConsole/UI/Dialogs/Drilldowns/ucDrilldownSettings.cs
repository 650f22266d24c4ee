using paConsole.UI.Common;
using System;
using System.Collections.Generic;
using System.Dataflow;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Schema;
using log4net;


namespace paConsole.UI.Dialogs.Drilldowns
{
    public partial class ucDrilldownSettings: UserControl
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private paConsoleEngine consoleEngine;
        public event EventHandler DisableVirtualExpert = null;

        private VariableSource<List<DrillDownRules>> rulesSource;

        //to save the context when user switch the table
        private Dictionary<string, Dictionary<string, DrillDownRules>> rulesByView;

        private Dictionary<string, List<DrillDownRules>> orderedRulesByView;
        private PublicConfiguration publicConfiguration;

        private const int FromTableField = 0;
        private const int FromColumnField = 1;
        private const int ToViewField = 2;
        private const int PresetField = 3;
        private const int FilterField = 4;
        private const int SortByField = 5;
        private const int SortOrderField = 6;
        private CommonConfiguration commonConfiguration;
        private ConfigurationAdapter<CommonConfiguration> commonAdapter;
        private Dictionary<string,Dictionary<string, DrillDownRules>> sourceRules;
        private List<string> changedViews;
        public Source<bool> IsContentDirty;
        public DirtyManager DirtyManager { get; set; }
        private bool rulesDisabled;
        private bool suggestedDrilldownDisabled;

        private bool isCommonEditing;

        private Dictionary<string, List<string>> drillDownViews;
        private Dictionary<string, List<string>> drillUpViews;
        private bool isResetPending;
        private ViewDataProvider viewDataProvider;
        private string dialogDescription = "The parameters below determine what preset will be shown when a specific column is clicked";

        public ucDrilldownSettings()
        {
            InitializeComponent();
            PresetName.DefaultCellStyle.NullValue = null;

            drillDownViews = ZalriVioSchema.GetDrillDownViews();
            drillUpViews = ZalriVioSchema.GetDrillUpViews();
            rulesByView = new Dictionary<string, Dictionary<string, DrillDownRules>>();
            changedViews = new List<string>();

            orderedRulesByView = new Dictionary<string, List<DrillDownRules>>();
        }

        public void Init(paConsoleEngine engine, CommonConfiguration commonConfig, DrillDownEventArgs args = null)
        {
            if (this.DirtyManager == null) this.DirtyManager = new DirtyManager();
            Log.Debug("Init uc drilldown settings");
            consoleEngine = engine;
            commonConfiguration = commonConfig;
            isResetPending = false;

            bool useDefaultSettings = false;
            bool useSuggestedSettings = false;

            InitViews();

            if (consoleEngine != null)
            {
                btnImport.Visible = false;
                publicConfiguration = engine.ConfigurationManager.CurrentPublicConfiguration;
                sourceRules = consoleEngine.VirtualExpertManager.DrillDownRules;
                useDefaultSettings = engine.ConfigurationManager.PrivateConfig.DisableDrillDowns;
                rulesDisabled = engine.ConfigurationManager.PrivateConfig.DisableDrillDowns;
                useSuggestedSettings = engine.ConfigurationManager.PrivateConfig.DisableSuggestedDrillDowns;
                suggestedDrilldownDisabled = engine.ConfigurationManager.PrivateConfig.DisableSuggestedDrillDowns;
                viewDataProvider = new EngineViewDataProvider(consoleEngine);
                consoleEngine.VirtualExpertManager.ConfigurationUpdate += Current_ConfigurationUpdate;
                radioButtonUseDefault.Checked = engine.ConfigurationManager.PrivateConfig.UseDefaultDrillDownSettings;
                radioButtonApply.Checked = !engine.ConfigurationManager.PrivateConfig.UseDefaultDrillDownSettings;
            }
            else
            {
                radioButtonApply.Checked = true;
                radioButtonUseDefault.Checked = false;
                isCommonEditing = true;
                sourceRules = TransformCommonToDictionary();
                rulesDisabled = false;
                suggestedDrilldownDisabled = false;
                viewDataProvider = new ManagerViewDataProvider();
            }


            IsContentDirty = new FuncSource<bool>(() => DirtyManager.IsDirty || useDefaultSettings != rulesDisabled || useSuggestedSettings != suggestedDrilldownDisabled);

            var leftSource = TransformTViewsToList(sourceRules);

            rulesSource = new VariableSource<List<DrillDownRules>>(leftSource);

            rulesSource.Subscribe(ShowRules);
            radioButtonApply.ToSource().Subscribe(DisableDefaultViewSettings);

            checkBoxEnableSuggestedDrilldown.Checked = !useSuggestedSettings;
            checkBoxEnableSuggestedDrilldown.ToSource().Subscribe(DisableSuggestedDrilldown);

            if (publicConfiguration != null && publicConfiguration.DrillDownCustomConfiguration != null)
            {
                chkUseCommon.Checked = Convert.ToBoolean(publicConfiguration.DrillDownCustomConfiguration.UserApprovedCommonConfig);
            }

            gridRules.ToSelectedRowsSource().Subscribe(ChangeSelection);

            ApplyDrilldownArgs(args);
        }

        private List<DrillDownRules> TransformTViewsToList(Dictionary<string, Dictionary<string, DrillDownRules>> frontDictionary)
        {
            var rules_List = new List<DrillDownRules>();
            if (frontDictionary != null)
            {
                lock (frontDictionary)
                {
                    foreach(var tview in frontDictionary)
                    {
                        if(!rulesByView.ContainsKey(tview.Key))
                        {
                            rulesByView[tview.Key] = new Dictionary<string, DrillDownRules>();
                        }                        

                        if (tview.Value != null)
                        {
                            foreach (var rule in tview.Value)
                            {
                                rulesByView[tview.Key][rule.Key] = new DrillDownRules(rule.Value);

                            }
                        }
                    }
                }
            }

            var cuViews = drpFilterView.SelectedItem as CuViews;
            if (cuViews != null)
            {
                var tViewDicTemp = new Dictionary<string, DrillDownRules>();
                if (rulesByView.TryGetValue(cuViews.DisplayName, out tViewDicTemp))
                {
                    // own rules before community rules, each group by descending priority
                    rules_List = tViewDicTemp.Values.OrderBy(rule => rule.Community)
                        .ThenByDescending(rule => rule.Priority)
                        .ToList();
                }
                orderedRulesByView[cuViews.DisplayName] = rules_List;
            }
            

            return rules_List;
        }

        private void InitViews()
        {
            Dictionary<string, string> fromViews = ZalriVioSchema.GetViews();

            CuViews defaultView = null;
            foreach (var pair in fromViews)
            {
                CuViews item = new CuViews() { DisplayName = pair.Key, TableName = pair.Value };

                if (item.DisplayName == "Computers")
                {
                    defaultView = item;
                }

                drpFilterView.Items.Add(item);
            }

            drpFilterView.SelectedItem = defaultView;
        }


        public void Current_ConfigurationUpdate(object sender, EventArgs e)
        {
            if (CalnoRix.General.sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            ClearFrontRuleConfiguration();
            UpdateRules();
                
            if (publicConfiguration != null && publicConfiguration.DrillDownCustomConfiguration != null)
            {
                chkUseCommon.Checked = Convert.ToBoolean(publicConfiguration.DrillDownCustomConfiguration.UserApprovedCommonConfig);
            }
        }

        private void ClearFrontRuleConfiguration()
        {
            rulesSource.Value.Clear();
            rulesByView.Clear();
            orderedRulesByView.Clear();
        }

        private void UpdateRules()
        {
            sourceRules = consoleEngine.VirtualExpertManager.DrillDownRules;

            var newSource = TransformTViewsToList(sourceRules);

            rulesSource.SetValue(new List<DrillDownRules>(newSource));
        }

        // Update the cached list based on the UI->Backend config
        private void SaveFrontSettings()
        {
            var cuViews = drpFilterView.SelectedItem as CuViews;
            if (cuViews != null)
            {
                List<DrillDownRules> store = new List<DrillDownRules>();

                foreach (var rule in rulesSource.Value)
                {
                    store.Add(new DrillDownRules(rule.ConfigElement));
                }

                orderedRulesByView[cuViews.DisplayName] = store;

            }
        }

        public void SetCommonAdapter(ConfigurationAdapter<CommonConfiguration> adapter)
        {
            commonAdapter = adapter;
        }

        private Dictionary<string,Dictionary<string, DrillDownRules>> TransformCommonToDictionary()
        {
            var commonPresetRules = new Dictionary<string,Dictionary<string, DrillDownRules>>();

            if (commonConfiguration == null || commonConfiguration.DrillDownCommonConfiguration == null)
            {
                return commonPresetRules;
            }

            foreach (var rules_list in commonConfiguration.DrillDownCommonConfiguration.RulesByTable)
            {
                commonPresetRules[rules_list.Key] = new Dictionary<string, DrillDownRules>();

                foreach (var rule in rules_list.Value.Rules)
                {
                    commonPresetRules[rules_list.Key][rule.Value.DrillDownRuleID] = new DrillDownRules(rule.Value);
                }
            }

            return commonPresetRules;
        }

        private Dictionary<string, Dictionary<string,DrillDownRules>> TransformPublicToDictionary()
        {
            var publicPresetRules = new Dictionary<string, Dictionary<string, DrillDownRules>>();

            var drillDownExpandConfig = consoleEngine?.ConfigurationManager.CurrentPublicConfiguration?.DrillDownExpandConfiguration;

            if (drillDownExpandConfig == null || drillDownExpandConfig.RulesByTable == null)
            {
                return publicPresetRules;
            }

            foreach (var view in drillDownExpandConfig.RulesByTable)
            {
                publicPresetRules[view.Key] = new Dictionary<string, DrillDownRules>();

                foreach (var rule in view.Value.Rules)
                {
                    publicPresetRules[view.Key][rule.Value.DrillDownRuleID] = new DrillDownRules(rule.Value);
                }
            }
            return publicPresetRules;
        }

        private void SelectRows(DataGridViewSelectedRowCollection selected)
        {
            if (rulesDisabled)
            {
                // If the Disable Rules switch is on - don't allow the user to select rows.
                return;
            }

            FlipGird(selected.Count >= 1);

            if (selected.Count == 0)
            {
                return;
            }

            DataGridViewRow selectedRow = selected.Cast<DataGridViewRow>().Single();


            btnMoveDown.Enabled = selectedRow.Index <= rulesSource.Value.Count - 2;

            btnMoveUp.Enabled = selectedRow.Index >= 1;
        }

        private void gridRules_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (rulesDisabled || e.RowIndex == -1)
            {
                // If the Disable Rules switch is on - don't allow the user to select rows.
                return;
            }

            btnChange_Click(null, null);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you would like to delete the selected drilldown?", "Remove Rule", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                try
                {
                    var selectedIndexSet = gridRules.SelectedRows.Cast<DataGridViewRow>().Select(row => row.Index).ToHashSet();

                    var tViewDicTemp = new Dictionary<string, DrillDownRules>();


                    var cuViews = drpFilterView.SelectedItem as CuViews;

                    if (cuViews != null && rulesByView.TryGetValue(cuViews.DisplayName, out tViewDicTemp))
                    {
                        foreach (var selectedIndex in selectedIndexSet)
                        {
                            try
                            {
                                tViewDicTemp.Remove(rulesSource?.Value[selectedIndex]?.DrillDownRuleID);
                            }

                            catch (Exception)
                            {
                                // If the rule is already missing from the dictionary - do nothing and continue the loop.
                            }
                        }
                    }

                    DrillDownRules selectedRowAfterDelete = FindReferenceRowAfterRuleDeletion(selectedIndexSet);

                    var leftSource = rulesSource.Value.Where((rule, index) => !selectedIndexSet.Contains(index)).ToList();

                    rulesSource.SetValue(leftSource);

                    gridRules.ClearSelection();
                    if (selectedRowAfterDelete != null)
                    {
                        gridRules.Rows.Cast<DataGridViewRow>().First(row => (DrillDownRules)row.DataBoundItem == selectedRowAfterDelete).Selected = true;
                    }

                    DataAltered();
                }
                catch (Exception)
                {
                }
            }
        }

        private DrillDownRules FindReferenceRowAfterRuleDeletion(HashSet<int> selectedIndexSet)
        {
            // Find first index where tail sequence is unbroken
            var sortedIndices = selectedIndexSet.OrderBy(_ => _).ToList();
            var selectedIndex = sortedIndices[0] + 1;

            foreach (var index in sortedIndices.Skip(1))
            {
                if (index > selectedIndex)
                {
                    break;
                }

                selectedIndex = index + 1;
            }

            if (selectedIndex == rulesSource.Value.Count)
            {
                selectedIndex = sortedIndices[0] - 1;
            }

            if (selectedIndex < 0 || selectedIndex >= rulesSource.Value.Count)
            {
                return null;
            }

            
            return rulesSource.Value[selectedIndex];
        }

        public void SaveCommonConfig()
        {
            Log.Debug("starting SaveCommonConfig");
            
            foreach (var store in orderedRulesByView)
            {
                Dictionary<string, DrillDownRules> tViewDicTemp;

                if (rulesByView.TryGetValue(store.Key, out tViewDicTemp))
                {
                    int count = store.Value.Count - 1;
                    for (int i = 0; i < store.Value.Count; i++)
                    {
                        var ruleID = store.Value[i]?.DrillDownRuleID;

                        if(ruleID != null)
                        {
                            DrillDownRules opDescription;
                            tViewDicTemp.TryGetValue(ruleID, out opDescription);
                            if (opDescription != null)
                            {
                                opDescription.Priority = count;
                                count--;
                            }
                        }
                    }
                }
            }

            if (commonConfiguration == null)
            {
                return;
            }

            try
            {
                if (!IsContentDirty.Value)
                {
                    return;
                }

                var isCommonConfigNewElement = true;

                if (commonConfiguration.DrillDownCommonConfiguration == null)
                {
                    commonConfiguration.DrillDownCommonConfiguration = DrillDownConfiguration.Default;
                    isCommonConfigNewElement = false;
                }

                var commonConfig = commonConfiguration.DrillDownCommonConfiguration;

                var rulesByTable = commonConfig.RulesByTable;

                var missing = new List<string>();

                foreach (var rulesDictionary_by_Tview in rulesByView)
                {
                    foreach (var rule in rulesDictionary_by_Tview.Value.Values)
                    {
                        if (rule.ConfigElement.IsCommon)
                        {
                            DrilldownRuleConfig existingRule;

                            if (commonConfig.TryGetRule(rule.ConfigElement, out existingRule))
                            {
                                // Update existing rule

                                var updates = ConfigurationAdapter<DrilldownRuleConfig>.GetElementUpdates(rule.ConfigElement, existingRule, existingRule);

                                if (!updates.IsEmpty)
                                {
                                    ConfigurationAdapter<DrilldownRuleConfig>.ApplyChanges(existingRule, updates);
                                }
                            }
                            else
                            {
                                // Add new rule

                                existingRule = rule.ConfigElement;

                                commonConfig.SetRule(existingRule);
                            }
                        }
                    }
                }

                foreach (var tViewPreset in rulesByTable)
                {
                    Dictionary<string, DrillDownRules> publicTViewRules;

                    if (rulesByView.TryGetValue(tViewPreset.Key, out publicTViewRules))
                    {
                        foreach (var ruleByTargetPreset in tViewPreset.Value.Rules)
                        {
                            if (!publicTViewRules.ContainsKey(ruleByTargetPreset.Value.DrillDownRuleID))
                            {
                                commonConfig.Remove(ruleByTargetPreset.Value.From.TableNameDisplay, ruleByTargetPreset.Value.DrillDownRuleID);
                            }
                        }
                    }
                    else
                    {
                        foreach (var ruleByTargetPreset in tViewPreset.Value.Rules)
                        {
                            commonConfig.Remove(ruleByTargetPreset.Value.From.TableNameDisplay, ruleByTargetPreset.Value.DrillDownRuleID);
                        }
                    }
                }


                if (!isCommonConfigNewElement)
                {
                    commonAdapter.BeginCommitChanges(commonConfiguration, null);
                }
                else
                {
                    commonAdapter.BeginCommitChanges(commonConfiguration.DrillDownCommonConfiguration, null);
                }
                
            }
            catch (Exception ex)
            {
                Log.Error("error in SaveCommonConfig", ex);
                Trace.WriteLine($@"Unexpected error occurred during save changes on Drilldown collection.
Error: ", ex.Message.ToString());
            }

        }

        //
        // In this event handler we make the add rules dialog appear
        // Once we add a rule we will save it
        //
        private void btnAddRule_Click(object sender, EventArgs e)
        {
            using (ucAddDrillDown uc = new ucAddDrillDown())
            {
                var cuViews = drpFilterView.SelectedItem as CuViews;

                if (cuViews != null)
                {
                    uc.Init(viewDataProvider, cuViews.TableName, string.Empty, rulesSource.Value, drillDownViews, drillUpViews);
                }
                else
                {
                    uc.Init(viewDataProvider, rulesSource.Value, drillDownViews, drillUpViews);
                }


                ShowDrillDownCellDetails(uc);
            }
        }

        private void ShowDrillDownCellDetails(ucAddDrillDown uc)
        {
            using (paConsole.UI.Common.GenericDialog dialog = new GenericDialog("Add Contextual Navigation Rule", "Add Contextual Navigation Rule", dialogDescription, uc, uc.DataValidity))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        var rule = uc.NewRule;

                        AddNewRuleToBackend(rule);
                    }

                    catch (Exception)
                    {
                    }

                }
            }
        }

        private void AddNewRuleToBackend(DrillDownRules rule)
        {
            rule.Enabled = true;

            if(this.isCommonEditing)
            {
                rule.Community = true;
            }

            SaveRuleToField(rule);

            rulesSource.SetValue(orderedRulesByView[GetTableDisplayName()]);

            gridRules.ClearSelection();

            if (gridRules.Rows.Count > 0)
            {
                gridRules.Rows.Cast<DataGridViewRow>().First().Selected = true;
            }

            DataAltered();
        }
        //
        // Call this function after we initialize the add rule form.
        // It gets a preseeded description for an existing rule. The preseed will cause the dialog
        // to switch table and select the suggested row. 
        //
        private void ApplyDrilldownArgs(DrillDownEventArgs args)
        {
            if (args == null) return;
            // The from field is a display name, needs to be converted to logical table name for a correct compare.
            string fromField = ZalriVioSchema.EntityTypeToAssociatedTableName(args.Record.EntityType);
            string fromFieldDisplay = ZalriVioSchema.TableNameToTableDisplayName(fromField);

            foreach (CuViews viewItem in drpFilterView.Items)
            {
                if (viewItem.DisplayName == fromFieldDisplay)
                {
                    drpFilterView.SelectedItem = viewItem;
                    drpFilterView_SelectionChangeCommitted(null, null);
                    break;
                }
            }

            if (args.ToCell != null)
            {
                foreach(DataGridViewRow gridRow in gridRules.Rows)
                {
                    var decription = gridRow.DataBoundItem as DrillDownRules;
                    
                    if(decription.From.TableName == fromField && decription.From.ColumnOrPreset == args.FromColumnName 
                        && decription.To == args.ToCell)
                    {
                        // Got an existing description, select the row and perform edit.
                        gridRules.Rows[gridRow.Index].Selected = true;
                        btnChange_Click(null, null);
                        return;
                    }
                }
            }
            else if(args.IsAddNewRule)
            {
                using (ucAddDrillDown uc = new ucAddDrillDown())
                {
                    uc.Init(viewDataProvider, fromField, args.FromColumnName, rulesSource.Value, drillDownViews, drillUpViews);

                    ShowDrillDownCellDetails(uc);
                }
            }
        }

        private void SaveRuleToField(DrillDownRules rule, bool isChanging = false)
        {
            string tViewName = rule?.From?.TableNameDisplay;

            if (!string.IsNullOrEmpty(tViewName))

            {
                if (!rulesByView.ContainsKey(tViewName))
                {
                    rulesByView[tViewName] = new Dictionary<string, DrillDownRules>();
                }

                if(!isChanging)
                {
                    int prior = 0;
                    foreach (var item in rulesByView[tViewName].Values)
                    {
                        if (item.Priority > prior)
                        {
                            prior = item.Priority;
                        }
                    }
                    rule.Priority = prior + 1;
                }

                rulesByView[tViewName][rule.DrillDownRuleID] = rule;

                orderedRulesByView[tViewName] = rulesByView[tViewName].Values.OrderBy(item => item.Community)
                        .ThenByDescending(item => item.Priority)
                        .ToList();
            }

        }

        //
        // Edit the selected rule
        //

        private void btnChange_Click(object sender, EventArgs e)
        {
            if (gridRules.SelectedRows.Count == 0)
            {
                return;
            }

            DataGridViewRow selectedRow = gridRules.SelectedRows.Cast<DataGridViewRow>().Single();

            var oldindex = selectedRow.Index;

            //rule to be edited
            var oldRule = selectedRow.DataBoundItem as DrillDownRules;
            
            // Do not edit rules who expand rather than switch context.
            if (oldRule == null || oldRule.To.ExpandType != 0)
            {
                return;
            }

            using (ucAddDrillDown uc = new ucAddDrillDown())
            {
                uc.Init(viewDataProvider, oldRule, rulesSource.Value, drillDownViews, isCommonEditing, drillUpViews);


                using (paConsole.UI.Common.GenericDialog dialog = new GenericDialog("Edit Contextual Navigation Rule", "Edit Contextual Navigation Rule", dialogDescription, uc, uc.DataValidity))
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {

                        uc.MakeSureNotNull();

                        var newRule = uc.NewRule;

                        SaveRuleToField(newRule, true);

                        rulesSource.SetValue(orderedRulesByView[GetTableDisplayName()]);

                        gridRules.ClearSelection();

                        gridRules.Rows[oldindex].Selected = true;

                        DataAltered();
                    }
                }
            }
        }

        public void Save(List<Object> publicObjectToCommit)
        {
            if (IsContentDirty.Value)
            {
                consoleEngine.ConfigurationManager.PrivateConfig.UseDefaultDrillDownSettings = radioButtonUseDefault.Checked;

                consoleEngine.ConfigurationManager.PrivateConfig.DisableSuggestedDrillDowns = suggestedDrilldownDisabled;
                
                if(suggestedDrilldownDisabled)
                {
                    this.DisableVirtualExpert?.Invoke(new object(), new EventArgs());
                }

                consoleEngine.ConfigurationManager.PrivateConfig.DisableDrillDowns = rulesDisabled;

                if (!isResetPending)
                {
                    foreach (var store in orderedRulesByView)
                    {
                        Dictionary<string, DrillDownRules> tViewDicTemp;
                        
                        if (rulesByView.TryGetValue(store.Key, out tViewDicTemp))
                        {
                            int count = store.Value.Count - 1;
                            for (int i = 0; i < store.Value.Count; i++)
                            {
                                var ruleID = store.Value[i]?.DrillDownRuleID;

                                if(ruleID != null)
                                {
                                    DrillDownRules opDescription;
                                    tViewDicTemp.TryGetValue(ruleID, out opDescription);
                                    if (opDescription != null)
                                    {
                                        opDescription.Priority = count;
                                        count--;
                                    }
                                }
                            }
                        }
                        
                    }
                    var isPublicConfigValueAl = true;
                    var isDrilldownConfigValueAl = false;
                    var isFrontCustomNewElement = false;
                    var isExpandConfigValueAl = false;

                    isDrilldownConfigValueAl = commitPublicChange(ref isPublicConfigValueAl);
                    isFrontCustomNewElement = commitFrontCustom(ref isPublicConfigValueAl);
                    isExpandConfigValueAl = commitExpandChange(ref isPublicConfigValueAl);

                    if (!isPublicConfigValueAl)
                    {
                        publicObjectToCommit.Add(consoleEngine.ConfigurationManager.CurrentPublicConfiguration);
                    }
                    else
                    {
                        if(isDrilldownConfigValueAl)
                        {
                            publicObjectToCommit.Add(consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownConfiguration);
                        }

                        if(isFrontCustomNewElement)
                        {
                            publicObjectToCommit.Add(consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownCustomConfiguration);
                        }

                        if(isExpandConfigValueAl)
                        {
                            publicObjectToCommit.Add(consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownExpandConfiguration);
                        }
                    }

                }
                else
                {
                    RemoveUnapprovedCommonRulesFromPublicConfig(consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownConfiguration);
                    RemoveUnapprovedCommonRulesFromPublicConfig(consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownCustomConfiguration);
                    publicObjectToCommit.Add(consoleEngine.ConfigurationManager.CurrentPublicConfiguration);
                    isResetPending = false;
                }

                DirtyManager.SetIsDirty(false);
            }
        }

        private void RemoveUnapprovedCommonRulesFromPublicConfig(DrillDownConfiguration publicConfigElement)
        {
            var removals = new List<KeyValuePair<string, string>>();

            if(publicConfigElement != null && publicConfigElement.RulesByTable != null)
            {
                foreach(var view in publicConfigElement.RulesByTable)
                {
                    if(view.Value != null && view.Value.Rules != null)
                    {
                        foreach(var rule in view.Value.Rules)
                        {
                            var targetTable = view.Value.TableDisplayName;
                            var ruleID = rule.Value?.DrillDownRuleID;

                            if (!string.IsNullOrEmpty(targetTable) && !string.IsNullOrEmpty(ruleID)
                                && rule.Value?.To?.ExpandType == 0)
                            {
                                removals.Add(new KeyValuePair<string, string>(view.Value.TableDisplayName, rule.Value?.DrillDownRuleID));
                            }
                        }
                    }
                }
            }

            foreach (var removal in removals)
            {
                publicConfigElement.Remove(removal.Key, removal.Value);
            }
            publicConfigElement.UserApprovedCommonConfig = 1;
        }

        private bool commitPublicChange(ref bool primaryFlag)
        {
            var newPropertyValue = true;
            var primaryFlag_temp = false;

            if (consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownConfiguration == null)
            {
                consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownConfiguration = DrillDownConfiguration.Default;
                primaryFlag = false;
            }

            var publicConfig = consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownConfiguration;

            var rulesByTable = publicConfig.RulesByTable;

            var removals = new List<KeyValuePair<string, string>>();

            foreach (var rulesDictionary_by_Tview in rulesByView)
            {
                if (!publicConfig.RulesByTable.ContainsKey(rulesDictionary_by_Tview.Key))
                {
                    publicConfig.RulesByTable[rulesDictionary_by_Tview.Key] = new DrilldownViewConfig(rulesDictionary_by_Tview.Key, null);
                }

                var publicTableRules = publicConfig.RulesByTable[rulesDictionary_by_Tview.Key];

                foreach (var rule in rulesDictionary_by_Tview.Value.Values)
                {
                    if(!rule.ConfigElement.IsCommon && rule.ConfigElement.To.ExpandType == 0)
                    {
                        DrilldownRuleConfig config;

                        if (publicTableRules.Rules.TryGetValue(rule.ConfigElement.DrillDownRuleID, out config))
                        {
                            // Update element
                            var originalElement = GetCommon(config.From.TableNameDisplay, config.DrillDownRuleID);

                            if (originalElement != null)
                            {
                                var updates = ConfigurationAdapter<DrilldownRuleConfig>.GetElementUpdates(rule.ConfigElement, originalElement, config);

                                if (!updates.IsEmpty)
                                {
                                    ConfigurationAdapter<DrilldownRuleConfig>.ApplyChanges(config, updates);

                                    primaryFlag_temp = newPropertyValue;
                                }
                            }
                        }
                        else
                        {
                            // Add rule
                            config = rule.ConfigElement.Clone();

                            publicTableRules.Rules[config.DrillDownRuleID] = config;

                            primaryFlag_temp = newPropertyValue;
                        }
                    }
                    
                }
            }

            var marker = false;
            foreach (var viewRules in rulesByTable)
            {
                Dictionary<string, DrillDownRules> publicTViewRules;

                if (rulesByView.TryGetValue(viewRules.Key, out publicTViewRules))
                {
                    foreach (var ruleByTargetPreset in viewRules.Value.Rules)
                    {
                        if (!publicTViewRules.ContainsKey(ruleByTargetPreset.Value.DrillDownRuleID))
                        {
                            publicConfig.Remove(ruleByTargetPreset.Value.From.TableNameDisplay, ruleByTargetPreset.Value.DrillDownRuleID);
                            marker = true;
                        }
                    }
                }
                else
                {
                    foreach (var ruleByTargetPreset in viewRules.Value.Rules)
                    {

                        // Did not find common rule - record for removal
                        publicConfig.Remove(ruleByTargetPreset.Value.From.TableNameDisplay, ruleByTargetPreset.Value.DrillDownRuleID);
                        marker = true;
                    }
                }
            }

            if (!primaryFlag_temp)
            {
                primaryFlag_temp |= marker;
            }

            return primaryFlag_temp;
        }

        private bool commitExpandChange(ref bool primaryFlag)
        {
            var noConfigFlag = true;
            var primaryFlag_temp = false;

            if (consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownExpandConfiguration == null)
            {
                consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownExpandConfiguration = DrillDownConfiguration.Default;
                primaryFlag = false;
            }

            var publicConfig = consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownExpandConfiguration;

            var rulesByTable = publicConfig.RulesByTable;

            var removals = new List<KeyValuePair<string, string>>();

            foreach (var rulesDictionary_by_Tview in rulesByView)
            {
                if (!publicConfig.RulesByTable.ContainsKey(rulesDictionary_by_Tview.Key))
                {
                    publicConfig.RulesByTable[rulesDictionary_by_Tview.Key] = new DrilldownViewConfig(rulesDictionary_by_Tview.Key, null);
                }

                var publicTableRules = publicConfig.RulesByTable[rulesDictionary_by_Tview.Key];

                foreach (var rule in rulesDictionary_by_Tview.Value.Values)
                {
                    if (rule.To.ExpandType != 0)
                    {
                        DrilldownRuleConfig config;

                        if (publicTableRules.Rules.TryGetValue(rule.ConfigElement.DrillDownRuleID, out config))
                        {
                            // Update element
                            var originalElement = GetCommon(config.From.TableNameDisplay, config.DrillDownRuleID);

                            if (originalElement != null)
                            {
                                var updates = ConfigurationAdapter<DrilldownRuleConfig>.GetElementUpdates(rule.ConfigElement, originalElement, config);

                                if (!updates.IsEmpty)
                                {
                                    ConfigurationAdapter<DrilldownRuleConfig>.ApplyChanges(config, updates);

                                    primaryFlag_temp = noConfigFlag;
                                }
                            }
                        }
                        else
                        {
                            // Add rule
                            config = rule.ConfigElement.Clone();

                            publicTableRules.Rules[config.DrillDownRuleID] = config;

                            primaryFlag_temp = noConfigFlag;
                        }
                    }

                }
            }
            
            return primaryFlag_temp;
        }

        private DrilldownRuleConfig GetCommon(string tViewNameDisplay, string ruleID)
        {
            DrillDownRules desByPreset;
            var result = consoleEngine.VirtualExpertManager.TryGetRuleById(tViewNameDisplay, ruleID, out desByPreset);

            if (result)
            {
                return desByPreset.ConfigElement;
            }
            return null;
        }

        private bool commitFrontCustom(ref bool noDefault)
        {
            var primaryFlag = true;
            var excuteResult = false;

            if (consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownCustomConfiguration == null)
            {
                consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownCustomConfiguration = DrillDownConfiguration.Default;
                noDefault = false;
            }

            if (consoleEngine.ConfigurationManager.CommonConfig == null)
            {
                return false;
            }

            var publicConfig = consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownCustomConfiguration;

            var rulesByTable = publicConfig.RulesByTable;

            var affectRules = new List<KeyValuePair<string, string>>();

            var missing = new List<KeyValuePair<string, string>>();

            foreach (var rulesDictionary_by_Tview in rulesByView)
            {
                DrilldownViewConfig publicViewConfig_forCustom = null;
                DrilldownViewConfig targetViewRules_forCommon = null;
                DrilldownViewConfig customViewRulesToDelete = null;

                if (consoleEngine.ConfigurationManager.CommonConfig.DrillDownCommonConfiguration == null)
                {
                    consoleEngine.ConfigurationManager.CommonConfig.DrillDownCommonConfiguration = new DrillDownConfiguration();
                }

                if (!consoleEngine.ConfigurationManager.CommonConfig.DrillDownCommonConfiguration.RulesByTable.TryGetValue(rulesDictionary_by_Tview.Key, out targetViewRules_forCommon))
                {
                    consoleEngine.ConfigurationManager.CommonConfig.DrillDownCommonConfiguration.RulesByTable[rulesDictionary_by_Tview.Key] = new DrilldownViewConfig(rulesDictionary_by_Tview.Key, null);

                    targetViewRules_forCommon = consoleEngine.ConfigurationManager.CommonConfig.DrillDownCommonConfiguration.RulesByTable[rulesDictionary_by_Tview.Key];
                }

                if (!consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownCustomConfiguration.RulesByTable.TryGetValue(rulesDictionary_by_Tview.Key, out publicViewConfig_forCustom))
                {
                    consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownCustomConfiguration.RulesByTable[rulesDictionary_by_Tview.Key] = new DrilldownViewConfig(rulesDictionary_by_Tview.Key, null);

                    publicViewConfig_forCustom = consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownCustomConfiguration.RulesByTable[rulesDictionary_by_Tview.Key];
                }

                if (!consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownConfiguration.RulesByTable.TryGetValue(rulesDictionary_by_Tview.Key, out customViewRulesToDelete))
                {
                    consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownConfiguration.RulesByTable[rulesDictionary_by_Tview.Key] = new DrilldownViewConfig(rulesDictionary_by_Tview.Key, null);
                    customViewRulesToDelete = consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownConfiguration.RulesByTable[rulesDictionary_by_Tview.Key];
                }

                foreach (var rule in rulesDictionary_by_Tview.Value.Values)
                {
                    if (rule.ConfigElement.IsCommon)
                    {
                        DrilldownRuleConfig existingCommonRule;

                        if (targetViewRules_forCommon.Rules.TryGetValue(rule.ConfigElement.DrillDownRuleID, out existingCommonRule))
                        {
                            // Update existing common rule

                            DrilldownRuleConfig sourceBasicRules = GetCommon(existingCommonRule.From.TableNameDisplay, existingCommonRule.DrillDownRuleID);

                            if (sourceBasicRules != null)
                            {
                                DrilldownRuleConfig destinationTargetEditedRules = null;

                                bool addedToCustom = false;

                                if (!publicViewConfig_forCustom.Rules.TryGetValue(rule.ConfigElement.DrillDownRuleID, out destinationTargetEditedRules))
                                {
                                    if (CheckIfEqual(sourceBasicRules, rule.ConfigElement))
                                    {
                                        continue;
                                    }

                                    destinationTargetEditedRules = rule.ConfigElement.Clone();

                                    addedToCustom = true;
                                }

                                var changePendingSet = ConfigurationAdapter<DrilldownRuleConfig>.GetElementUpdates(rule.ConfigElement, sourceBasicRules, destinationTargetEditedRules);

                                if (!changePendingSet.IsEmpty)
                                {
                                    if (addedToCustom)
                                    {
                                        publicViewConfig_forCustom.Rules[destinationTargetEditedRules.DrillDownRuleID] = destinationTargetEditedRules;
                                    }

                                    ConfigurationAdapter<DrilldownRuleConfig>.ApplyChanges(destinationTargetEditedRules, changePendingSet);

                                    excuteResult = primaryFlag;
                                }
                            }
                        }
                        else
                        {
                            DrilldownRuleConfig tempDepository;

                            if(customViewRulesToDelete.Rules.TryGetValue(rule.ConfigElement.DrillDownRuleID, out tempDepository))
                            {
                                if (tempDepository.IsCommon)
                                {
                                    // Common rules were marked changed by mistake
                                    tempDepository.IsCommon = false;

                                    noDefault = true;
                                    Log.WarnFormat("The Rule '{0}' was defined as common by mistake.", rule.ConfigElement.From);
                                }
                            }
                            else
                            {
                                // Did not find common rule - record for removal
                                missing.Add(new KeyValuePair<string, string>(rule.ConfigElement.From.TableNameDisplay, rule.ConfigElement.DrillDownRuleID));
                            }
                        }                        
                    }
                }
            }

            // remove missing rules from the config
            foreach (var missingViewGroup in missing.GroupBy(item => item.Key))
            {
                Dictionary<string, DrillDownRules> publicTViewRules;

                if (rulesByView.TryGetValue(missingViewGroup.Key, out publicTViewRules))
                {
                    foreach (var missingRule in missingViewGroup)
                    {
                        publicTViewRules.Remove(missingRule.Value);
                    }
                }
            }

            var theFlagInRemoval = false;
            foreach (var viewRules in rulesByTable)
            {
                Dictionary<string, DrillDownRules> publicTViewRules;

                if (rulesByView.TryGetValue(viewRules.Key, out publicTViewRules))
                {
                    foreach (var ruleByTargetPreset in viewRules.Value.Rules)
                    {
                        if (!publicTViewRules.ContainsKey(ruleByTargetPreset.Value.DrillDownRuleID))
                        {
                            publicConfig.Remove(ruleByTargetPreset.Value.From.TableNameDisplay, ruleByTargetPreset.Value.DrillDownRuleID);
                            theFlagInRemoval = true;
                        }
                    }
                }
                else
                {
                    foreach (var ruleByTargetPreset in viewRules.Value.Rules)
                    {

                        // Did not find common rule - record for removal
                        publicConfig.Remove(ruleByTargetPreset.Value.From.TableNameDisplay, ruleByTargetPreset.Value.DrillDownRuleID);
                        theFlagInRemoval = true;
                    }
                }
            }

            if (!excuteResult)
            {
                excuteResult |= theFlagInRemoval;
            }

            return excuteResult;
        }

        // Check to see if there are any differences between the configs to determine
        // if there's a need for a user settings change to be saved from the common to the user config.
        private bool CheckIfEqual(DrilldownRuleConfig original, DrilldownRuleConfig drillDownDisplayList)
        {
            return ConfigurationAdapter<DrilldownRuleConfig>.GetElementUpdates(drillDownDisplayList, original).IsEmpty;
        }

        private void FlipButtons(bool isFlip)
        {
            FlipGird(isFlip);
            btnAddRule.Enabled = isFlip;
        }

        private void FlipGird(bool selection)
        {
            btnRemove.Enabled = selection && GetSelectedRule() != null && (!GetSelectedRule().Community || isCommonEditing) && GetSelectedRule().To.ExpandType == 0;
            btnChange.Enabled = selection && GetSelectedRule() != null && GetSelectedRule().To.ExpandType == 0;
            
            btnMoveDown.Enabled = selection;
            btnMoveUp.Enabled = selection;
            btbDisable.Enabled = selection;
            btnReset.Enabled = selection;
        }

        private void SetGridEnabled(bool enabled)
        {
            gridRules.Enabled = enabled;

            if (enabled)
            {
                gridRules.RowsDefaultCellStyle.ForeColor = Color.Black;
                gridRules.ColumnHeadersDefaultCellStyle.ForeColor = Color.Black;
                return;
            }

            gridRules.ClearSelection();
            gridRules.RowsDefaultCellStyle.ForeColor = Color.Gray;
            gridRules.ColumnHeadersDefaultCellStyle.ForeColor = Color.Gray;
        }

        private void ShowRules(List<DrillDownRules> rules)
        {
            gridRules.DataSource = rules;
            DataAltered();
        }

        private void DisableDefaultViewSettings(bool applyRules)
        {
            rulesDisabled = !applyRules;
            FlipButtons(applyRules);
            SetGridEnabled(applyRules);
            checkBoxEnableSuggestedDrilldown.Enabled = applyRules;
            chkUseCommon.Enabled = applyRules;
            drpFilterView.Enabled = applyRules;
            DataAltered();
        }

        private void DisableSuggestedDrilldown(bool enabled)
        {
            suggestedDrilldownDisabled = !enabled;
            DataAltered();
        }

        private void ChangeSelection(DataGridViewSelectedRowCollection selected)
        {
            SelectRows(selected);
        }

        private void MoveRule(Direction dir)
        {
            DrillDownRules[] arr = rulesSource.Value.ToArray();

            var selectedRows = gridRules.SelectedRows.Cast<DataGridViewRow>().OrderBy(row => row.Index).ToList();
            var selectedRules = selectedRows.Select(row => row.DataBoundItem as DrillDownRules).ToHashSet();
            var selectedIndices = selectedRows.Select(row => row.Index).ToList();

            arr = MoveItems(
                arr,
                selectedIndices,
                dir: dir,
                targetPosition: dir == Direction.Up ? 0 : arr.Length - 1);

            rulesSource.SetValue(arr.ToList());

            SaveFrontSettings();

            gridRules.ClearSelection();
            foreach (var row in gridRules.Rows.Cast<DataGridViewRow>())
            {
                if (selectedRules.Contains(row.DataBoundItem as DrillDownRules))
                {
                    row.Selected = true;
                }
            }
        }

        // Shifts the items at the given indices one step in the given direction, stopping at the target position.
        private static T[] MoveItems<T>(T[] items, IEnumerable<int> indices, Direction dir, int targetPosition)
        {
            var result = items.ToArray();

            List<int> orderedIndices = dir != Direction.Down
                ? indices.OrderBy(index => index).ToList()
                : indices.OrderByDescending(index => index).ToList();

            Action<int, int> swap = (first, second) =>
            {
                T temp = result[first];
                result[first] = result[second];
                result[second] = temp;
            };

            foreach (var index in orderedIndices)
            {
                if (dir == Direction.Up)
                {
                    if (index > targetPosition)
                    {
                        swap(index - 1, index);
                    }

                    targetPosition = index - 1;
                }
                else
                {
                    if (index < targetPosition)
                    {
                        swap(index + 1, index);
                    }

                    targetPosition = index + 1;
                }
            }

            return result;
        }

        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            MoveRule(Direction.Up);
        }


        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            MoveRule(Direction.Down);
        }

        private void btbDisable_Click(object sender, EventArgs e)
        {
            try
            {

                var selectedRows = gridRules.SelectedRows.Cast<DataGridViewRow>().OrderBy(row => row.Index).ToList();
                var selectedRules = selectedRows.Select(row => row.DataBoundItem as DrillDownRules).ToHashSet();

                foreach (var desc in selectedRules)
                {
                    desc.Enabled = !desc.Enabled;
                }

                UpdateButtonLook();
            }
            catch(Exception)
            {
                throw;
            }
        }

        private void UpdateButtonLook()
        {
            if(rulesDisabled)
            {
                return;
            }

            var drilldown = GetSelectedRule();

            if (drilldown != null)
            {
                if (drilldown.Enabled)
                {
                    btbDisable.Text = "Disable";
                    btbDisable.Image = Properties.Resources.Deny3_16;
                }
                else
                {
                    btbDisable.Text = "Enable";
                    btbDisable.Image = Properties.Resources.enable;
                }

                DataAltered();
            }                
        }

        private void FlipDiffient()
        {
            if(rulesDisabled)
            {
                return;
            }

            var selected = GetSelectedRule();

            if (selected != null)
            {
                if (selected.Community && !isCommonEditing || selected.To.ExpandType != 0)
                {
                    btnRemove.Enabled = false;
                    return;
                }

                btnRemove.Enabled = true;
            }
        }

        private void gridRules_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                lock (rulesSource)
                {
                    if (rulesSource.Value.Count == 0 || gridRules.Rows.Count == 0)
                    {
                        return;
                    }

                    var cell = gridRules.Rows[e.RowIndex].Cells[e.ColumnIndex];

                    if(!gridRules.Enabled)
                    {
                        cell.Style.ForeColor = Color.Gray;
                        return;
                    }

                    var description = gridRules.Rows[e.RowIndex].DataBoundItem as DrillDownRules;
                    
                    if (description == null)
                    {
                        return;
                    }

                    var colName = gridRules.Columns[e.ColumnIndex].Name;

                    if (!description.Enabled || (colName.Equals("TargetPresetName") && description.To.ExpandType != 0))
                    {
                        cell.Style.ForeColor = Color.Gray;

                    }
                    else
                    {
                        cell.Style.ForeColor = Color.Black;
                    }

                    if(colName.Equals("Source") && description.Community)
                    {
                        cell.ToolTipText = "Virtual Expert";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("gridRules_CellFormatting: ", ex);
            }
        }

        private DrillDownRules GetSelectedRule()
        {
            if(gridRules?.SelectedRows?.Count <= 0)
            {
                return null;
            }

            return gridRules?.SelectedRows[0]?.DataBoundItem as DrillDownRules;
        }

        private void gridRules_SelectionChanged(object sender, EventArgs e)
        {
            UpdateButtonLook();
            FlipDiffient();
        }

        //
        // On data changed - set the dirty flag, marking the tab as dirty
        //
        private void DataAltered()
        {
            if (this.DirtyManager != null)
            {
                this.DirtyManager.SetIsDirty(true);
            }
            IsContentDirty.Deliver();
        }


        //
        // Serialize user approved common config value
        //
        private void chkUseCommon_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                UserApprovedCommonConfig(chkUseCommon.Checked);
            }
            catch (Exception)
            {
            }
        }

        private void UserApprovedCommonConfig(bool userApprovedCommonConfig)
        {
            var noDefault = true;

            if (consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownCustomConfiguration == null)
            {
                consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownCustomConfiguration = DrillDownConfiguration.Default;
                noDefault = false;
            }

            short uAC = Convert.ToInt16(userApprovedCommonConfig);

            if (consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownCustomConfiguration.UserApprovedCommonConfig != uAC)
            {
                consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownCustomConfiguration.UserApprovedCommonConfig = uAC;

                if (noDefault)
                {
                    consoleEngine.ConfigurationAdapterInterface.BeginCommitChanges(consoleEngine.ConfigurationManager.CurrentPublicConfiguration.DrillDownCustomConfiguration, null);
                }
                else
                {
                    consoleEngine.ConfigurationAdapterInterface.BeginCommitChanges(consoleEngine.ConfigurationManager.CurrentPublicConfiguration, null);
                }
                
            }

        }

        private void drpFilterView_SelectionChangeCommitted(object sender, EventArgs e)
        {
            RefreshTableDisplay();
        }

        private string GetTableDisplayName()
        {
            var cuViews = drpFilterView.SelectedItem as CuViews;

            if (cuViews != null)
            {
                return (cuViews).DisplayName;
            }
            return string.Empty;
        }

        private void RefreshTableDisplay()
        {
            var cuViews = drpFilterView.SelectedItem as CuViews;

            if (cuViews != null)
            {
                List<DrillDownRules> rules;

                if (orderedRulesByView.ContainsKey(cuViews.DisplayName))
                {
                    rules = new List<DrillDownRules>(orderedRulesByView[cuViews.DisplayName]);
                }
                else
                {
                    rules = TransformTViewsToList(sourceRules);
                }

                rulesSource.SetValue(new List<DrillDownRules>(rules));
            }
        }

        //
        // Restore the default rules, dropping the rules the user created
        //

        private void btnReset_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show("Restoring the default rules will delete all other rules you have created. Are you sure you want to proceed?", "Reset Rules", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
            {
                ClearFrontRuleConfiguration();
                ResetSelf();

                var cVSource = TransformTViewsToList(sourceRules);

                rulesSource.SetValue(new List<DrillDownRules>(cVSource));

                isResetPending = true;
            }
        }

        //
        // Rebuild the source rules from the public expand rules merged with the common rules
        //
        private void ResetSelf()
        {
            sourceRules = TransformPublicToDictionary();

            foreach (var tViewPreset in TransformCommonToDictionary())
            {
                if (sourceRules.ContainsKey(tViewPreset.Key))
                {
                    sourceRules[tViewPreset.Key].AddMany(tViewPreset.Value);
                }
                else
                {
                    sourceRules.Add(tViewPreset.Key, tViewPreset.Value);
                }
            }
        }

        //
        // import rules from file
        //

        private void btnImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string file = openFileDialog.FileName;

                ImportRulesFromFile(file);
            }
        }

        private void ImportRulesFromFile(string file)
        {
            if (File.Exists(file))
            {
                var fromFields = ZalriVioSchema.GetViews();
                //order with columnNameMapping :Column name is the key
                var ColumnNameMapping = ZalriVioSchemaFactory.Schema.GetHeaderToColumnNameMapping();
                string[] Lines = File.ReadAllLines(file);
                for (int i = Lines.Count() - 1; i > -1; i--)
                {
                    var rule = ReadRuleFromFile(Lines[i]);
                    string fromtableName = string.Empty;
                    string totableName = string.Empty;
                    fromFields.TryGetValue(rule.TableDisplayName, out fromtableName);
                    fromFields.TryGetValue(rule.ToViewDisplay, out totableName);

                    rule.TableName = fromtableName;
                    rule.ToViewName = totableName;

                    //get the code value
                    rule.ColumnName = GetCode(ColumnNameMapping, rule.ColumnDisplayName, fromtableName);

                    rule.SortByName = GetCode(ColumnNameMapping, rule.SortByDisplay, totableName);

                    if (!string.IsNullOrEmpty(rule.SortByName) || !string.IsNullOrEmpty(rule.ColumnName) || !string.IsNullOrEmpty(totableName) || !string.IsNullOrEmpty(fromtableName))
                    {
                        AddNewRuleToBackend(GenerateDDRule(rule));
                    }
                }

            }
        }

        private string GetCode(Dictionary<string,Dictionary<string,string>> ColumnNameMapping, string displayName,string table)
        {
            Dictionary<string, string> codeMapping;
            string result = string.Empty;

            if (!string.IsNullOrEmpty(table) && ColumnNameMapping.TryGetValue(table, out codeMapping))
            {
                if (!string.IsNullOrEmpty(displayName))
                {
                    codeMapping.TryGetValue(displayName, out result);
                }
            }

            return result;
        }

        private DrillDownRules GenerateDDRule(DrillDownFromFile from)
        {
            var lhs = new DrillDownCell() { TableName = from.TableName, TableNameDisplay = from.TableDisplayName, ColumnOrPreset = from.ColumnDisplayName };

            var rhs = new DrillDownToCell()
            {
                TableName = from.ToViewName,
                TableNameDisplay = from.ToViewDisplay,
                ColumnOrPreset = from.ToPreset,
                SortedType = CheckDirection(from.Direction),
                SortByColumn = from.SortByName,
                SortByColumnHeader = from.SortByDisplay,
                Filter = from.Condition == string.Empty ? null : from.Condition
            };

            return new DrillDownRules() { From = lhs, To = rhs };
        }

        private global::ZalriVio.Common.Enums.SortedType CheckDirection(string direction)
        {
            if (direction.CompareTo(string.Empty) == 0)
            {
                return global::ZalriVio.Common.Enums.SortedType.None;
            }
            else
            {
                return direction.Contains("Asc") ? global::ZalriVio.Common.Enums.SortedType.Ascending :  global::ZalriVio.Common.Enums.SortedType.Descending;
            }
        }

        private string ReadString(string[] values, int index)
        {
            try
            {
                if (values.Count() > index)
                {
                    return values[index];
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        private DrillDownFromFile ReadRuleFromFile(string line)
        {
            string[] values = line.Split(',');
            string fromtableName = ReadString(values, 0);
            string fromColName = ReadString(values, 1);
            string totable = ReadString(values, 2);
            string presetName = ReadString(values, 3);
            string filter = ReadString(values, 4);
            string sortBy = ReadString(values, 5);
            string sortOrder = ReadString(values, 6);
            return new DrillDownFromFile()
            {
                ColumnDisplayName = fromColName,
                Condition = filter,
                Direction = sortOrder,
                SortByDisplay = sortBy,
                TableDisplayName = fromtableName,
                ToPreset = presetName,
                ToViewDisplay = totable
            };
        }
    }
}
