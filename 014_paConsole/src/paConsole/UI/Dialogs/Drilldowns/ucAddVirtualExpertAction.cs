/*
 * Lets the user pick a view, a column, an optional filter and a script action, and builds a
 * drill-down rule from them. The embedded rule control handles the view, column and filter; this
 * control owns the action combo. The rule control raises two events: a view change refills the
 * actions, and a column or filter change rebuilds the rule. Every rebuild ends by delivering
 * DataValidity, which runs CheckValidity. The Init overloads must run before any selection,
 * because they load the views, the provider and the existing rules.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Schema;
using System.Dataflow;



namespace paConsole.UI.Dialogs.Drilldowns
{
    #region Constructor
    public partial class ucAddVirtualExpertAction : AddVirtualExpertRuleCommon
    {
        /// <summary>
        /// Placeholder kept at index 0; validity and commit logic treat index 0 as "nothing
        /// chosen".
        /// </summary>
        private const string PLEASE_SELECT = "<Select an action>";

        public ucAddVirtualExpertAction()
            : base()
        {
            InitializeComponent();

            // CheckValidity backs DataValidity, so whatever reads the source sees the current
            // combo state.
            DataValidity = new FuncSource<Fallible>(CheckValidity);

            // The rule control uses SelectionChangeCommitted, which fires only on user input, so
            // programmatic selections in Init do not raise these events and the Init overloads
            // call FillComboActions and CommitChanges themselves.
            ucAddVirtualExpertRule1.ComboFromViewSelectionChanged += ComboFromView_SelectedIndexChanged;
            ucAddVirtualExpertRule1.NeedCommitChanges += NeedCommitChanges_SelectionChanged;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// CreateViews must run first because the rule control's Init reads AllViews; the action
        /// combo starts with only its placeholder.
        /// </summary>
        public void Init(ViewDataProvider dataProvider,
                         List<DrillDownRules> currentRules,
                         Dictionary<string, List<string>> drillDownViews)
        {
            DataProvider = dataProvider;

            CreateViews();
            ucAddVirtualExpertRule1.Init(AllViews, drillDownViews);

            InitExpertCombo();
            CurrentRules = currentRules;
        }

        /// <summary>
        /// The view must be selected before FillComboActions reads it, and the actions must be
        /// loaded before the saved action can be found; CommitChanges then builds NewRule from the
        /// restored state.
        /// </summary>
        public void Init(ViewDataProvider dataProvider,
                         DrillDownRules editRule,
                         List<DrillDownRules> currentRules,
                         Dictionary<string, List<string>> drillDownViews, bool fromManager)
        {
            Init(dataProvider, currentRules, drillDownViews);
            Current = editRule;
            ucAddVirtualExpertRule1.InitEditMode(editRule, fromManager);
            FillComboActions();
            SetSelectedExpertActionValue(editRule?.To?.SBAId);
            CommitChanges();
        }

        public void Init(ViewDataProvider dataProvider,
                         string fromTableName,
                         List<DrillDownRules> currentRules,
                         Dictionary<string, List<string>> drillDownViews)
        {
            Init(dataProvider, currentRules, drillDownViews);
            ucAddVirtualExpertRule1.InitEditMode(fromTableName);
            FillComboActions();
            CommitChanges();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Finds the action by SBAId rather than by reference, because the combo holds objects
        /// newly returned by the provider.
        /// </summary>
        private void SetSelectedExpertActionValue(string sbaId)
        {
            if (sbaId.IsNullOrEmpty())
            {
                return;
            }
            CalnoRix.ZalriVio.Client.VirtualExpertAction selected = null;
            foreach (VirtualExpertAction item in comboExpertAction.Items)
            {
                if (item.SBAId == sbaId)
                {
                    selected = item;
                }
            }
            if (selected != null)
            {
                SetSelectedIndex(comboExpertAction, comboExpertAction.Items.IndexOf(selected));
            }
        }


        private void CommitChanges()
        {
            // A rule is built only when all three combos are past their placeholders; otherwise
            // NewRule keeps its previous value.
            if (comboExpertAction.SelectedIndex > 0 && ucAddVirtualExpertRule1.ComboFromViewSelectedIndex > 0 && ucAddVirtualExpertRule1.ComboFromColumnSelectedIndex > 0)
            {
                CuViews selectedView = ucAddVirtualExpertRule1.ComboFromViewSelectedItem;
                string fromTableName = "Computers";
                string tableNameDisplay = "Machines";
                if (selectedView != null)
                {
                    fromTableName = selectedView.TableName;
                    tableNameDisplay = selectedView.DisplayName;
                }
                string fromColumn = ucAddVirtualExpertRule1.ComboFromColumnSelectedItem;
                DrillDownCell from = new DrillDownCell
                {
                    TableName = fromTableName,
                    TableNameDisplay = tableNameDisplay,
                    ColumnOrPreset = fromColumn
                };

                VirtualExpertAction editingAction = (VirtualExpertAction)comboExpertAction.Items[comboExpertAction.SelectedIndex];

                // The target has empty table names and points at the action; an empty filter is
                // stored as null.
                DrillDownToCell to = new DrillDownToCell
                {
                    TableName = String.Empty,
                    TableNameDisplay = String.Empty,
                    SBAId = editingAction?.SBAId,
                    ExpertAction = DataProvider.GetExpertActionNameById(editingAction?.SBAId),
                    Filter = ucAddVirtualExpertRule1.Filter == string.Empty ? null : ucAddVirtualExpertRule1.Filter

                };

                // When editing, the new rule is constructed from the edited rule's ConfigElement;
                // otherwise a fresh rule is created.
                if (Current != null)
                {
                    NewRule = new DrillDownRules(Current.ConfigElement);
                }
                else
                {
                    NewRule = new DrillDownRules();
                }
                NewRule.From = from;
                NewRule.To = to;
            }

            // Delivered even when no rule was built, so the validity result also tracks an
            // incomplete selection.
            DataValidity.Deliver();
        }
        private void NeedCommitChanges_SelectionChanged(object sender, System.EventArgs e)
        {
            CommitChanges();
        }

        private void ComboFromView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            FillComboActions();
        }

        private void InitExpertCombo()
        {
            comboExpertAction.Items.Clear();
            comboExpertAction.Items.Add(new VirtualExpertAction() { SBAName = PLEASE_SELECT });
            comboExpertAction.SelectedIndex = 0;
            comboExpertAction.Enabled = true;
        }

        /// <summary>
        /// Always resets to the placeholder first, so changing the view clears any chosen action.
        /// While the view combo is at its placeholder, the selected item is a CuViews with no
        /// TableName, so only the placeholder stays.
        /// </summary>
        public void FillComboActions()
        {
            InitExpertCombo();
            string fromTable = ucAddVirtualExpertRule1.ComboFromViewSelectedItem?.TableName;
           
            if (fromTable.IsNullOrEmpty())
            {
                return;
            }
            var eet = ZalriVioSchema.TableNameToEntityType(fromTable);
            var expertActionsForTableType = DataProvider.GetExpertActionsByTable(eet);


            foreach (var action in expertActionsForTableType)
            {
                comboExpertAction.Items.Add(action);
            }
        }

        /// <summary>
        /// An empty failure message marks an incomplete selection; the duplicate message appears
        /// only when a full selection matches another stored rule.
        /// </summary>
        private Fallible CheckValidity()
        {
            if (comboExpertAction.SelectedIndex <= 0 || ucAddVirtualExpertRule1.ComboFromViewSelectedIndex <= 0 || ucAddVirtualExpertRule1.ComboFromColumnSelectedIndex <= 0)
            {
                return Fallible.Failure("");
            }

            // When NewRule is still the edited rule, nothing changed and the duplicate check is
            // skipped.
            if (Current == null || (Current != null && Current != NewRule))
            {
                if (ContainsDrillDownRule(NewRule))
                {
                    return Fallible.Failure("You already have a rule from this column to that action. \nPlease edit or remove it and then continue");
                }
            }

            return Fallible.Success("");
        }

        private void comboExpertAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            CommitChanges();
        }
        #endregion
    }
}
