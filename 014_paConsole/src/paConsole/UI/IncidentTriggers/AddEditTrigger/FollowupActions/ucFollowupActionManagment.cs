/*
 * A WinForms user control lists, adds, edits and removes the follow-up actions attached to one
 * incident trigger, and edits the trigger's minimum wait before an incident repeats. Init must run
 * first: it stores the trigger, engine and configuration, prepares the wait controls, then fills a
 * binding list of wrappers that the grid displays. Add, edit and remove write straight into the
 * trigger's Actions collection and keep the binding list in step. Each add or delete in that list
 * refreshes the repository flags, raises ActionsListChanged with the new count and resizes the
 * name column. The cloud repository set through SetCloudRepository is handed to every action
 * dialog.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;
using log4net;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Store.Domain;
using ZalriVio.Common.Enums;
using TimeUnits = ZalriVio.Common.Enums.TimeUnits;
using DevComponents.DotNetBar;
using System.ComponentModel;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Collections;
using System.Threading.Tasks;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
    public class ucFollowupActionManagment : UserControl
    {
        /// <summary>
        /// One logger shared by every instance, named after this control's type.
        /// </summary>
        protected static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private IncidentTriggerManageItem _triggerItem;
        private paConsoleEngine _engine = null;
        private PublicConfiguration _publicConfig;
        private System.ComponentModel.IContainer components;
        private ButtonX btnChange;
        private ButtonX btnAddAction;
        private ButtonX btnRemove;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private PanelEx panelEx1;
        private sxSortableBindingList<TriggerActionWrapper> _triggerSourceCollection;
        private bool _initializing = false;
        private System.Windows.Forms.Label lblRepeating;
        private System.Windows.Forms.ComboBox cbxTimeUnits;
        private System.Windows.Forms.NumericUpDown numericUpDownWait;
        private System.Windows.Forms.DataGridView dgvActions;
        private System.Windows.Forms.DataGridViewTextBoxColumn FriendlyName;
        private LabelX lblWaitAtLeast;
        /// <summary>
        /// True for ComputerDown, SessionStateChanged and stress incident types; only these show
        /// and edit the minimum time between incidents.
        /// </summary>
        private bool _isAdvancedElement = false;
        /// <summary>
        /// Set only through SetCloudRepository. When no engine is given, a non-null value alone
        /// marks actions that have an ActionID as present in the repository.
        /// </summary>
        private SBADescriptorCollection _cloudDirectory;
        public event EventHandler<ActionsListChangedEventArgs> ActionsListChanged;

        public ucFollowupActionManagment()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Copies the delegate to a local first, so a handler that unsubscribes between the null
        /// check and the call cannot cause a null invocation.
        /// </summary>
        private void OnActionsListChanged(ActionsListChangedEventArgs e)
        {
            var h = this.ActionsListChanged;
            if (h != null)
            {
                h(this, e);
            }
        }

        /// <summary>
        /// Call SetCloudRepository before this if no engine is passed, because loadActions reads
        /// _cloudDirectory to set the repository flags. Exceptions are logged, not rethrown, so a
        /// failure can leave the grid partly loaded.
        /// </summary>
        public void Init(IncidentTriggerManageItem TriggerItem, PublicConfiguration publicConfig, paConsoleEngine engine)
        {
            try
            {
                _isAdvancedElement = TriggerItem.Type == eIncidentType.ComputerDown
                    || TriggerItem.Type == eIncidentType.SessionStateChanged
                    || IncidentsSchema.IsStressIncident(TriggerItem.Type)
                    ;

                // Raised before the wait controls are filled, so their change events do not write
                // the just-loaded values back into the configuration.
                _initializing = true;
                _publicConfig = publicConfig;
                _engine = engine;
                _triggerItem = TriggerItem;

                // A missing collection is replaced with an empty one, so later adds never meet a
                // null. An existing collection is cleaned of UserStatus actions instead.
                if (_triggerItem.ConfigElement.Actions == null)
                {
                    _triggerItem.ConfigElement.Actions = new CalnoRix.Configuration.KeyedConfigurationCollection<TriggerAction>();
                }
                else
                {
                    RemoveMemberStatusActionsFromComputerDown();
                }

                initMinTimeBetweenIncidents();

                loadActions();

                toggleNotificationSection();
            }
            catch (Exception ex)
            {
                log.Error("Failed during Init of ucFollowupActionManagment.", ex);
            }
            finally
            {
                _initializing = false;
            }

        }
        /// <summary>
        /// For ComputerDown triggers, deletes every UserStatus action from the configuration
        /// itself, not just from the grid. Matches are gathered in a separate list first, because
        /// removing from Actions while enumerating its Values would break the enumeration.
        /// </summary>
        private void RemoveMemberStatusActionsFromComputerDown()
        {
            if (_triggerItem.Type == eIncidentType.ComputerDown)
            {
                List<TriggerAction> _removeCollection = new List<TriggerAction>();

                if (_triggerItem.ConfigElement.Actions == null) { return; }
                else
                {
                    foreach (TriggerAction action in _triggerItem.ConfigElement.Actions.Values)
                    {
                        if (action.TriggerActionType == (short)eIncidentTaskType.UserStatus)
                        {
                            _removeCollection.Add(action);
                            continue;
                        }
                    }

                    foreach (TriggerAction action in _removeCollection)
                    {
                        _triggerItem.ConfigElement.Actions.Remove(action.GetKey());
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the grid's binding list from the configuration, skipping disabled actions
        /// (Disable == 1), so removed common actions stay hidden. Each call creates a new list,
        /// binds it and raises ActionsListChanged with the fresh count.
        /// </summary>
        private void loadActions()
        {
            _triggerSourceCollection = new sxSortableBindingList<TriggerActionWrapper>();

            if (_triggerItem.ConfigElement.Actions == null) { return; }
            foreach (TriggerAction action in _triggerItem.ConfigElement.Actions.Values)
            {
                if (action.Disable == 1) { continue; }
                
                TriggerActionProperty actionID;
                var exists = action.Properties.TryGetValue("ActionID", out actionID);

                // If the engine's shared repository holds the script-based action under this
                // ActionID and its latest name differs, the stored action is renamed in place. For
                // example, Name "Restart", cloud name "Restart Service" and FriendlyName "Run
                // Restart" become "Run Restart Service", with Name and the ActionName property
                // updated to match.
                if (actionID != null && _engine != null)
                {
                    CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain.SBA workingSBA;
                    if (_engine.ZalriVioStore.SharedRepository.SBACollection.TryGetValue(actionID.Value, out workingSBA))
                    {
                        string actionNameInCloud = workingSBA.LatestVersion.SBADescriptor.Name;
                        if (!actionNameInCloud.Equals(action.Name))
                        {
                            action.FriendlyName = action.FriendlyName.Replace(action.Name, actionNameInCloud);
                            action.Name = actionNameInCloud;
                            action.Properties["ActionName"].Value = actionNameInCloud;
                        }
                    }
                }

                var wrapper = new TriggerActionWrapper(action);

                // With an engine, the flag is set only when the ID is in the shared repository.
                // Without one, any action with an ActionID counts as present once a cloud
                // directory is set.
                if (exists)
                {
                    if (_engine != null && _engine.ZalriVioStore.SharedRepository.SBACollection.ContainsKey(actionID.Value))
                        wrapper.ExistsInRepository = true;
                    else if (_engine == null && _cloudDirectory != null)
                        wrapper.ExistsInRepository = true;
                }
                _triggerSourceCollection.Add(wrapper);
            }

            // Columns come only from the designer's FriendlyName column, so wrapper properties are
            // not turned into extra columns.
            dgvActions.AutoGenerateColumns = false;
            dgvActions.DataSource = _triggerSourceCollection;

            _triggerSourceCollection.ListChanged += CollectionChanged;

            OnActionsListChanged(new ActionsListChangedEventArgs(_triggerSourceCollection.Count));

            updateFriendlyNameColumnWidth();
        }

        /// <summary>
        /// If the widest cell needs more room than the grid minus its padding, the column sizes to
        /// its content; otherwise it fills the grid. Example: a preferred width of 400 in a grid
        /// 305 wide switches to AllCells.
        /// </summary>
        private void updateFriendlyNameColumnWidth()
        {
            if (dgvActions.Columns[0].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true) > dgvActions.Width - dgvActions.Padding.Left - dgvActions.Padding.Right)
                dgvActions.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            else
                dgvActions.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        /// <summary>
        /// Only additions and deletions matter here. Item changes and resets leave the count and
        /// the flags as they are.
        /// </summary>
        private void CollectionChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                case ListChangedType.ItemDeleted:
                    UpdateActionExists();
                    OnActionsListChanged(new ActionsListChangedEventArgs(_triggerSourceCollection.Count));
                    updateFriendlyNameColumnWidth();
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Repeats loadActions' repository check over the current list. It only ever sets
        /// ExistsInRepository to true, never back to false.
        /// </summary>
        private void UpdateActionExists()
        {
            foreach (TriggerActionWrapper action in _triggerSourceCollection)
            {
                TriggerActionProperty actionID;
                if (action.Action.Disable == 1) { continue; }
                
                var exists = action.Action.Properties.TryGetValue("ActionID", out actionID);
                if (exists)
                {
                    if (_engine != null && _engine.ZalriVioStore.SharedRepository.SBACollection.ContainsKey(actionID.Value))
                        action.ExistsInRepository = true;
                    else if (_engine == null && _cloudDirectory != null)
                        action.ExistsInRepository = true;
                }
            }
        }
        /// <summary>
        /// Chooses the largest unit in which the stored span has a whole part, and shows the span
        /// in that unit, fractions included. For example, 2.5 days shows as Days 2.5, and 90
        /// minutes has TotalDays 0.06 but TotalHours 1.5, so it shows as Hours 1.5. 45 seconds
        /// falls through to Seconds 45.
        /// </summary>
        private void initMinTimeBetweenIncidents()
        {
            if (!_isAdvancedElement) { return; }

            // The units list is rebuilt from the enum on each call, so repeated Init calls do not
            // duplicate entries.
            this.cbxTimeUnits.Items.Clear();
            foreach (TimeUnits unit in Enum.GetValues(typeof(TimeUnits)))
            {
                this.cbxTimeUnits.Items.Add(unit);
            }

            if ((int)_triggerItem.ConfigElement.MinTimeBetweenIncidents.TotalDays != 0)
            {
                this.cbxTimeUnits.SelectedItem = TimeUnits.Days;
                this.numericUpDownWait.Value = Convert.ToDecimal(_triggerItem.ConfigElement.MinTimeBetweenIncidents.TotalDays);
            }
            else if ((int)_triggerItem.ConfigElement.MinTimeBetweenIncidents.TotalHours != 0)
            {
                this.cbxTimeUnits.SelectedItem = TimeUnits.Hours;
                this.numericUpDownWait.Value = Convert.ToDecimal(_triggerItem.ConfigElement.MinTimeBetweenIncidents.TotalHours);
            }
            else if (_triggerItem.ConfigElement.MinTimeBetweenIncidents.TotalHours >= 1)
            {
                this.cbxTimeUnits.SelectedItem = TimeUnits.Hours;
                this.numericUpDownWait.Value = Convert.ToDecimal(_triggerItem.ConfigElement.MinTimeBetweenIncidents.TotalHours);
            }
            else if (_triggerItem.ConfigElement.MinTimeBetweenIncidents.TotalMinutes >= 1)
            {
                this.cbxTimeUnits.SelectedItem = TimeUnits.Minutes;
                this.numericUpDownWait.Value = Convert.ToDecimal(_triggerItem.ConfigElement.MinTimeBetweenIncidents.TotalMinutes);
            }
            else
            {
                this.cbxTimeUnits.SelectedItem = TimeUnits.Seconds;
                this.numericUpDownWait.Value = Convert.ToDecimal(_triggerItem.ConfigElement.MinTimeBetweenIncidents.TotalSeconds);
            }
        }
        /// <summary>
        /// Turns the number and the selected unit back into a TimeSpan on the configuration, so 3
        /// with Minutes stores 00:03:00. A unit outside these four cases leaves the stored span
        /// unchanged.
        /// </summary>
        private void updateMinTimeBetweenIncidents()
        {
            if (_initializing) { return; }

            TimeUnits timeUnit = (TimeUnits)this.cbxTimeUnits.SelectedItem;
            switch (timeUnit)
            {
                case TimeUnits.Seconds:
                    _triggerItem.ConfigElement.MinTimeBetweenIncidents = TimeSpan.FromSeconds(Convert.ToDouble(this.numericUpDownWait.Value));
                    break;
                case TimeUnits.Minutes:
                    _triggerItem.ConfigElement.MinTimeBetweenIncidents = TimeSpan.FromMinutes(Convert.ToDouble(this.numericUpDownWait.Value));
                    break;
                case TimeUnits.Hours:
                    _triggerItem.ConfigElement.MinTimeBetweenIncidents = TimeSpan.FromHours(Convert.ToDouble(this.numericUpDownWait.Value));
                    break;
                case TimeUnits.Days:
                    _triggerItem.ConfigElement.MinTimeBetweenIncidents = TimeSpan.FromDays(Convert.ToDouble(this.numericUpDownWait.Value));
                    break;
            }
        }

        private void cbxTimeUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateMinTimeBetweenIncidents();
        }

        private void numericUpDownWait_ValueChanged(object sender, EventArgs e)
        {
            updateMinTimeBetweenIncidents();
        }

        /// <summary>
        /// Opens the action dialog for a new action of the given type. On OK the action is stored
        /// under its TriggerActionID, replacing any entry with that key, and added to the binding
        /// list, which in turn raises ActionsListChanged. Returns the dialog's result, or Cancel
        /// after showing an error message.
        /// </summary>
        public async Task<DialogResult> AddAction(eIncidentTaskType actionType)
        {
            try
            {
                using (FollowupActionDialog actionSelectionForm = new FollowupActionDialog())
                {
                    log.Debug($"{nameof(ucFollowupActionManagment)}:: {nameof(AddAction)} - " +
                        $"{nameof(_cloudDirectory)} is NULL = {_cloudDirectory == null}");
                    // The repository is handed over before Init, so the dialog has it while it
                    // prepares its contents.
                    if (_cloudDirectory != null)
                        await actionSelectionForm.SetCloudRepository(_cloudDirectory);
                    actionSelectionForm.Init(_triggerItem.ConfigElement, null, actionType, _publicConfig, _engine, _triggerItem.IsAdvanced, _triggerItem);

                    var dialogResult = actionSelectionForm.ShowDialog();
                    if (dialogResult == DialogResult.OK)
                    {
                        // If Actions is null the dialog's result is still returned, but nothing is
                        // stored or shown.
                        if (_triggerItem.ConfigElement.Actions != null)
                        {
                            _triggerItem.ConfigElement.Actions[actionSelectionForm.ActionItem.TriggerActionID] = actionSelectionForm.ActionItem;
                            _triggerSourceCollection.Add(new TriggerActionWrapper(actionSelectionForm.ActionItem));
                        }
                    }

                    return actionSelectionForm.DialogResult;
                }

            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Unexpected error occurred." + "\r\n" + ex.GetRecursiveException());

                return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Manual incidents open the dialog on DumpToDisk; every other trigger type starts on
        /// Email.
        /// </summary>
        private async void btnAddAction_Click(object sender, EventArgs e)
        {
            var actionType = eIncidentTaskType.Email;
            if (_triggerItem.ConfigElement.TriggerType == (short)eIncidentType.ManualIncident)
            {
                actionType = eIncidentTaskType.DumpToDisk;
            }
            await this.AddAction(actionType);
        }
        /// <summary>
        /// Stores the collection used by later dialogs and repository checks. Call it before Init
        /// when no engine is supplied.
        /// </summary>
        public void SetCloudRepository(SBADescriptorCollection collection)
        {
            log.Debug($"{nameof(ucFollowupActionManagment)}:: {nameof(SetCloudRepository)} - " +
                $"{nameof(collection)} is NULL = {collection == null}");
            _cloudDirectory = collection;
        }
        private async void btnChange_Click(object sender, EventArgs e)
        {
            await ChangeActionSettings();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            removeActionFromList();
        }

        /// <summary>
        /// Works on a list of selected wrappers taken up front, so removing rows from the bound
        /// list does not disturb the loop over the grid's selection. Only actions whose key is
        /// still in the configuration are removed from the grid.
        /// </summary>
        private void removeActionFromList()
        {
            try
            {
                foreach (TriggerActionWrapper action in getSelectedTriggers())
                {
                    if (action != null && _triggerItem.ConfigElement.Actions != null && _triggerItem.ConfigElement.Actions.ContainsKey(action.Action.GetKey()))
                    {
                        //We should not physically remove a common action, as he might exists in another trigger
                        if (action.Action.IsCommon)
                        {
                            action.Action.Disable = 1;
                        }
                        else // if its not a common action we can remove it from our list
                        {
                            _triggerItem.ConfigElement.Actions.Remove(action.Action.GetKey());
                        }

                        // Removing from the bound list raises ItemDeleted, which sends the new
                        // count through ActionsListChanged.
                        _triggerSourceCollection.Remove(action);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Unexpected error occurred." + "\r\n" + ex.GetRecursiveException());
            }
        }

        private TriggerActionWrapper GetSelectedAction()
        {
            //This method is used when "changing" an action - hence - we want to allow there to be only one selection.
            if (dgvActions.SelectedRows.Count != 1)
                return null;

            return dgvActions.SelectedRows[0].DataBoundItem as TriggerActionWrapper;
        }

        /// <summary>
        /// Skips rows with no wrapper behind them. Any exception while reading the selection is
        /// swallowed and the wrappers found so far are returned.
        /// </summary>
        private List<TriggerActionWrapper> getSelectedTriggers()
        {
            List<TriggerActionWrapper> triggerActions = new List<TriggerActionWrapper>();

            try
            {
                foreach (DataGridViewRow selectedRow in dgvActions.SelectedRows)
                {
                    TriggerActionWrapper w = selectedRow.DataBoundItem as TriggerActionWrapper;

                    if (w != null)
                        triggerActions.Add(w);
                }
            }
            catch
            {
            }

            return triggerActions;
        }

        /// <summary>
        /// Edit needs exactly one selected row, matching GetSelectedAction; Remove accepts any
        /// non-zero number.
        /// </summary>
        private void toggleButtonsState()
        {
            int selectedRows = dgvActions.SelectedRows.Count;
            bool editable = selectedRows == 1;

            this.btnChange.Enabled = editable;
            this.btnRemove.Enabled = selectedRows > 0;
        }

        /// <summary>
        /// Edits the single selected action. Nothing opens when zero or several rows are selected.
        /// On OK the configuration entry under the action's TriggerActionID is replaced and the
        /// whole grid is rebuilt through loadActions, because the dialog may return a different
        /// object than the one in the list.
        /// </summary>
        private async Task ChangeActionSettings()
        {
            try
            {
                using (FollowupActionDialog actionSelectionForm = new FollowupActionDialog())
                {
                    var selectedAction = GetSelectedAction();

                    log.Debug($"{nameof(ucFollowupActionManagment)}:: {nameof(ChangeActionSettings)} - " +
                        $"{nameof(_cloudDirectory)} is NULL = {_cloudDirectory == null}");
                    await actionSelectionForm.SetCloudRepository(_cloudDirectory);

                    if (selectedAction != null)
                    {
                        actionSelectionForm.Init(_triggerItem.ConfigElement, selectedAction.Action, (eIncidentTaskType)selectedAction.Action.TriggerActionType, _publicConfig, _engine, _triggerItem.IsAdvanced, _triggerItem);
                        if (_cloudDirectory != null)
                        {
                            await actionSelectionForm.SetCloudRepository(_cloudDirectory);
                        }
                        var dialogResult = actionSelectionForm.ShowDialog();

                        if (dialogResult == DialogResult.OK)
                        {
                            if (_triggerItem.ConfigElement.Actions != null)
                            {
                                _triggerItem.ConfigElement.Actions[actionSelectionForm.ActionItem.TriggerActionID] = actionSelectionForm.ActionItem;

                                loadActions();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Unexpected error occurred." + "\r\n" + ex.GetRecursiveException());
            }
        }

        private void dgvActions_SelectionChanged(object sender, EventArgs e)
        {
            toggleButtonsState();
        }

        /// <summary>
        /// Returns early with no selection, so Delete and Enter do nothing on an empty grid.
        /// Setting Handled stops the grid's own handling of the key, such as moving to the next row
        /// on Enter.
        /// </summary>
        private void dgvActions_KeyDown(object sender, KeyEventArgs e)
        {
            var selectedRows = dgvActions.SelectedRows.Count;
            if (selectedRows == 0)
                return;

            //We allow removal of multiple rows
            if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                removeActionFromList();
            }

            //We allow editing only if a single row is selected
            if (selectedRows == 1 && e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                ChangeActionSettings();
            }
        }

        /// <summary>
        /// A negative row index means the header was double-clicked, which must not open the
        /// editor.
        /// </summary>
        private void dgvActions_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            ChangeActionSettings();
        }

        /// <summary>
        /// Shows or hides the four wait controls together, following the trigger type found in
        /// Init.
        /// </summary>
        private void toggleNotificationSection()
        {
            this.lblRepeating.Visible = this.lblWaitAtLeast.Visible = this.numericUpDownWait.Visible = this.cbxTimeUnits.Visible = _isAdvancedElement;

        }

        /// <summary>
        /// Disposes the component container along with the control's base resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls: three buttons in a table layout, a read-only full-row-select
        /// grid with one FriendlyName column, and the wait controls anchored to the bottom. The
        /// wait number starts at 5 before Init replaces it. The handler wiring here is what routes
        /// clicks, keys, selection and value changes to the methods above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnChange = new DevComponents.DotNetBar.ButtonX();
            this.btnAddAction = new DevComponents.DotNetBar.ButtonX();
            this.btnRemove = new DevComponents.DotNetBar.ButtonX();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.lblWaitAtLeast = new DevComponents.DotNetBar.LabelX();
            this.lblRepeating = new System.Windows.Forms.Label();
            this.cbxTimeUnits = new System.Windows.Forms.ComboBox();
            this.numericUpDownWait = new System.Windows.Forms.NumericUpDown();
            this.dgvActions = new System.Windows.Forms.DataGridView();
            this.FriendlyName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.panelEx1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWait)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvActions)).BeginInit();
            this.SuspendLayout();
            // 
            // btnChange
            // 
            this.btnChange.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnChange.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnChange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnChange.FocusCuesEnabled = false;
            this.btnChange.Image = global::paConsole.UI.Properties.Resources.Rename_16;
            this.btnChange.Location = new System.Drawing.Point(106, 6);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(94, 18);
            this.btnChange.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnChange.TabIndex = 1;
            this.btnChange.Text = "&Edit...";
            this.btnChange.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnChange.TextColor = System.Drawing.Color.Black;
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // btnAddAction
            // 
            this.btnAddAction.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
            this.btnAddAction.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnAddAction.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAddAction.FocusCuesEnabled = false;
            this.btnAddAction.Image = global::paConsole.UI.Properties.Resources.New_Report;
            this.btnAddAction.Location = new System.Drawing.Point(6, 6);
            this.btnAddAction.Name = "btnAddAction";
            this.btnAddAction.Size = new System.Drawing.Size(94, 18);
            this.btnAddAction.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAddAction.TabIndex = 0;
            this.btnAddAction.Text = "Add";
            this.btnAddAction.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnAddAction.TextColor = System.Drawing.Color.Black;
            this.btnAddAction.Click += new System.EventHandler(this.btnAddAction_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRemove.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnRemove.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnRemove.FocusCuesEnabled = false;
            this.btnRemove.Image = global::paConsole.UI.Properties.Resources.Delete;
            this.btnRemove.Location = new System.Drawing.Point(206, 6);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(94, 18);
            this.btnRemove.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnRemove.TextColor = System.Drawing.Color.Black;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 3;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.transparentTableLayoutPanel1.Controls.Add(this.btnAddAction, 0, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnChange, 1, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnRemove, 2, 0);
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.Padding = new System.Windows.Forms.Padding(3);
            this.transparentTableLayoutPanel1.RowCount = 1;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(305, 30);
            this.transparentTableLayoutPanel1.TabIndex = 0;
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.lblWaitAtLeast);
            this.panelEx1.Controls.Add(this.lblRepeating);
            this.panelEx1.Controls.Add(this.cbxTimeUnits);
            this.panelEx1.Controls.Add(this.numericUpDownWait);
            this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelEx1.Controls.Add(this.dgvActions);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(315, 248);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // lblWaitAtLeast
            // 
            this.lblWaitAtLeast.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblWaitAtLeast.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblWaitAtLeast.Location = new System.Drawing.Point(9, 217);
            this.lblWaitAtLeast.Name = "lblWaitAtLeast";
            this.lblWaitAtLeast.Size = new System.Drawing.Size(75, 23);
            this.lblWaitAtLeast.TabIndex = 2;
            this.lblWaitAtLeast.Text = "Wait at least";
            // 
            // lblRepeating
            // 
            this.lblRepeating.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRepeating.AutoSize = true;
            this.lblRepeating.Location = new System.Drawing.Point(228, 222);
            this.lblRepeating.Name = "lblRepeating";
            this.lblRepeating.Size = new System.Drawing.Size(84, 13);
            this.lblRepeating.TabIndex = 5;
            this.lblRepeating.Text = "before repeating";
            // 
            // cbxTimeUnits
            // 
            this.cbxTimeUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbxTimeUnits.BackColor = System.Drawing.SystemColors.Window;
            this.cbxTimeUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxTimeUnits.FormattingEnabled = true;
            this.cbxTimeUnits.Location = new System.Drawing.Point(128, 219);
            this.cbxTimeUnits.Name = "cbxTimeUnits";
            this.cbxTimeUnits.Size = new System.Drawing.Size(94, 21);
            this.cbxTimeUnits.TabIndex = 4;
            this.cbxTimeUnits.SelectedIndexChanged += new System.EventHandler(this.cbxTimeUnits_SelectedIndexChanged);
            // 
            // numericUpDownWait
            // 
            this.numericUpDownWait.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.numericUpDownWait.Location = new System.Drawing.Point(86, 220);
            this.numericUpDownWait.Name = "numericUpDownWait";
            this.numericUpDownWait.Size = new System.Drawing.Size(36, 20);
            this.numericUpDownWait.TabIndex = 3;
            this.numericUpDownWait.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericUpDownWait.ValueChanged += new System.EventHandler(this.numericUpDownWait_ValueChanged);
            // 
            // dgvActions
            // 
            this.dgvActions.AllowUserToAddRows = false;
            this.dgvActions.AllowUserToDeleteRows = false;
            this.dgvActions.AllowUserToResizeColumns = false;
            this.dgvActions.AllowUserToResizeRows = false;
            this.dgvActions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvActions.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvActions.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvActions.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvActions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvActions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FriendlyName});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvActions.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvActions.GridColor = System.Drawing.Color.White;
            this.dgvActions.Location = new System.Drawing.Point(3, 39);
            this.dgvActions.Name = "dgvActions";
            this.dgvActions.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvActions.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvActions.RowHeadersVisible = false;
            this.dgvActions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvActions.Size = new System.Drawing.Size(305, 174);
            this.dgvActions.TabIndex = 1;
            this.dgvActions.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvActions_CellDoubleClick);
            this.dgvActions.SelectionChanged += new System.EventHandler(this.dgvActions_SelectionChanged);
            this.dgvActions.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvActions_KeyDown);
            // 
            // FriendlyName
            // 
            this.FriendlyName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.FriendlyName.DataPropertyName = "FriendlyName";
            this.FriendlyName.HeaderText = "Follow-up actions";
            this.FriendlyName.Name = "FriendlyName";
            this.FriendlyName.ReadOnly = true;
            // 
            // ucFollowupActionManagment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.Name = "ucFollowupActionManagment";
            this.Size = new System.Drawing.Size(315, 248);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.panelEx1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWait)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvActions)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
