/*
 * Drives the "from" side of a drill-down rule: a view combo, a column combo for that view, and a
 * button that edits an LDAP filter. Init fills the view combo, and each InitEditMode overload then
 * preselects a view and column. When the user picks a view, the control reloads the columns and
 * raises ComboFromViewSelectionChanged. A column choice or an accepted filter raises
 * NeedCommitChanges so the parent can rebuild its rule. Index 0 of each combo is a placeholder and
 * is treated as "no selection".
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Config;


namespace paConsole.UI.Dialogs.Drilldowns
{
    #region Constructor
    public partial class ucAddVirtualExpertRule : AddVirtualExpertRuleCommon
    {
        /// <summary>
        /// Only the keys are used here: a view is offered only if its key appears in this
        /// dictionary.
        /// </summary>
        private Dictionary<string, List<string>> m_drillDownViews;
        private string m_filter;

        public ucAddVirtualExpertRule()
            : base()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Properties
        public int ComboFromViewSelectedIndex { get { return comboFromView.SelectedIndex; } }
        public int ComboFromColumnSelectedIndex { get { return comboFromColumn.SelectedIndex; } }

        /// <summary>
        /// At index 0 this returns the placeholder CuViews, whose TableName is null.
        /// </summary>
        public CuViews ComboFromViewSelectedItem { get { return (CuViews)comboFromView.Items[comboFromView.SelectedIndex]; } }
        public string ComboFromColumnSelectedItem { get { return comboFromColumn.Items[comboFromColumn.SelectedIndex].ToString(); } }
        public string Filter { get { return m_filter; } set { m_filter = value; } }
        #endregion 
        #region Events

        private EventHandler ComboFromViewSelectionChangedEvent;
        public event EventHandler ComboFromViewSelectionChanged
        {
            add { ComboFromViewSelectionChangedEvent += value; }
            remove { ComboFromViewSelectionChangedEvent -= value; }
        }

        private EventHandler NeedCommitChangesEvent;
        public event EventHandler NeedCommitChanges
        {
            add { NeedCommitChangesEvent += value; }
            remove { NeedCommitChangesEvent -= value; }
        }
        #endregion 

        #region Public methods
        /// <summary>
        /// Must run before either InitEditMode overload, because it creates the placeholder items
        /// those overloads rely on.
        /// </summary>
        public void Init(Dictionary<string, CuViews> allViews, Dictionary<string, List<string>> drillDownViews)
        {
            AllViews = allViews;
            m_drillDownViews = drillDownViews;

            InitCombos();
            btnAddFilter.Enabled = false;
        }

        /// <summary>
        /// Restores view, column and filter from the saved rule, then locks the view. A saved
        /// column not in the list leaves the column placeholder selected.
        /// </summary>
        public void InitEditMode(DrillDownRules editRule, bool fromManager)
        {
            SetSelectedViewValue(comboFromView, editRule.From.TableName);
            SetFromColumn(editRule.From.TableName);
            SetSelectedValue(comboFromColumn, editRule.From.ColumnOrPreset);

            comboFromView.Enabled = false;
            btnAddFilter.Enabled = true;
            Filter = editRule.To.Filter;
            ChangeAddFilterText();

            // A community rule opened from outside the manager also has its column and filter
            // locked.
            if (editRule.Community && !fromManager)
            {
                comboFromColumn.Enabled = false;
                btnAddFilter.Enabled = false;
            }

        }

        public void InitEditMode(string fromTableName)
        {
            SetSelectedViewValue(comboFromView, fromTableName);
            SetFromColumn(fromTableName);

            btnAddFilter.Enabled = true;
        }
        #endregion

        #region Events handlers

        /// <summary>
        /// Selecting the placeholder is ignored. Otherwise the columns are reloaded and reset to
        /// their placeholder before the event fires, so listeners see no column chosen.
        /// </summary>
        private void ComboFromView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (comboFromView.SelectedIndex <= 0)
            {
                return;
            }

            CuViews selectedView = (CuViews)comboFromView.Items[comboFromView.SelectedIndex];
            SetFromColumn(selectedView.TableName);

            ComboFromViewSelectionChangedEvent?.Invoke(this, null);
            btnAddFilter.Enabled = true;
        }

        /// <summary>
        /// The dialog opens with the current filter; only OK stores the returned LDAP string and
        /// asks the parent to rebuild. Errors are shown in a message box, and the button text is
        /// refreshed in every case.
        /// </summary>
        private void btnAddFilter_Click(object sender, System.EventArgs e)
        {
            if (comboFromView.SelectedIndex < 0)
            {
                return;
            }

            if (!(comboFromView.Items[comboFromView.SelectedIndex] is CuViews selectedView))
            {
                return;
            }

            try
            {
                using (var filterEditorDialog = new FilterEditor.FilterEditorDialog())
                {
                    filterEditorDialog.InitFormLDAPString(selectedView.TableName, Filter, true, true);
                    if (filterEditorDialog.ShowDialog() == DialogResult.OK)
                    {
                        Filter = filterEditorDialog.LDAPString;
                       NeedCommitChanges_SelectionChanged();
                    }
                }
            }
            catch (System.Exception Ex)
            {
                DevComponents.DotNetBar.MessageBoxEx.Show("Unexpected error occurred.\r\n" + sxDebug.GetRecursiveException(Ex));
            }

            ChangeAddFilterText();
        }

        private void ComboFromColumn_SelectionChangeCommitted(object sender, EventArgs e)
        {
            NeedCommitChanges_SelectionChanged();
        }

        private void NeedCommitChanges_SelectionChanged()
        {
            NeedCommitChangesEvent?.Invoke(this, null);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Views are added in AllViews enumeration order after the placeholder.
        /// </summary>
        private void InitCombos()
        {
            comboFromView.Items.Add(new CuViews() { UIDisplayName = SELECT_VIEW });
            comboFromView.SelectedIndex = 0;



            foreach (var viewKeyVal in AllViews)
            {
                if (m_drillDownViews.TryGetValue(viewKeyVal.Key, out List<string> fromColumns))
                {

                    comboFromView.Items.Add(viewKeyVal.Value);
                }
            }

            InitColumnsCombo();
        }

        private void SetFromColumn(string selectedView)
        {
            List<string> columnsFrom = GetViewColumns(selectedView);

            InitColumnsCombo();
            foreach (string name in columnsFrom)
            {
                comboFromColumn.Items.Add(name);
            }
        }

        /// <summary>
        /// Keeps fields that have the Console or Score role and are neither DBIgnore nor internal,
        /// and returns their headers sorted as strings.
        /// </summary>
        private List<string> GetViewColumns(string viewName)
        {
            List<string> fieldList = new List<string>();

            // Loop on each attribute
            foreach (ZalriVioFieldDescriptor descriptor in ZalriVioSchemaFactory.Schema.GetFields(viewName))
            {
                if (descriptor.IsInRole(SchemaRole.Console) || descriptor.IsInRole(SchemaRole.Score))
                {
                    if (descriptor.DBIgnore || descriptor.InternalProperty)
                    {
                        continue;
                    }

                    fieldList.Add(descriptor.Header);
                }
            }
            fieldList.Sort();



            return fieldList;
        }

        /// <summary>
        /// Clears any previous column list, so each reload starts from the placeholder.
        /// </summary>
        private void InitColumnsCombo()
        {
            comboFromColumn.Items.Clear();
            comboFromColumn.Items.Add(SELECT_COLUMN);
            comboFromColumn.SelectedIndex = 0;
        }

        /// <summary>
        /// The label reflects whether a filter exists: "Edit Filter" when one is set, "Add Filter"
        /// when it is null or empty.
        /// </summary>
        private void ChangeAddFilterText()
        {
            if (!Filter.IsNullOrEmpty())
            {
                btnAddFilter.Text = "Edit Filter";
                return;
            }

            btnAddFilter.Text = "Add Filter";
        }
        #endregion
    }
}
