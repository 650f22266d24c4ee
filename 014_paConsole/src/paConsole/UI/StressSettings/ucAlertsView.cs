/*
 * Edits the per-counter stress (alert) settings of one folder across six entity tables: Folders,
 * Computers, Sessions, Processes, Accounts and ProcessGroups (the Executables view). Init builds
 * one ucCounterStressSettingsPanel per counter column of each table and subscribes to the events
 * of the UI manager's StressSettingsManager. When a folder is shown, BindToFolder refreshes the
 * shared stressState from the cache, stages a record descriptor taken from the folder or its
 * nearest ancestor, and binds every counter panel to it. Saving first writes dirty counter infos
 * into that staged descriptor and then merges it into the folder's tree item. The toolbar buttons
 * pick tabs that have hidden headers, and each button's icon switches to a marked image when its
 * table holds explicit settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.General;
using System.Runtime.InteropServices;
using CalnoRix.API;

namespace paConsole.UI.StressSettings
{
    public partial class ucAlertsView : UserControl
    {
        /// <summary>
        /// One map per table from counter name (taken from the column's CounterDescriptor) to its
        /// panel. BuildPanel fills each map once, and FillNewRecordPanel and GetCounterPanel look
        /// panels up by that key.
        /// </summary>
        private Dictionary<string, ucCounterStressSettingsPanel> _computersControls;
        private Dictionary<string, ucCounterStressSettingsPanel> _sessionsControls;
        private Dictionary<string, ucCounterStressSettingsPanel> _processesControls;
        private Dictionary<string, ucCounterStressSettingsPanel> _accountsControls;
        private Dictionary<string, ucCounterStressSettingsPanel> _executablesControls;
        private Dictionary<string, ucCounterStressSettingsPanel> _foldersControls;

        private paConsoleEngine _engine;
        private ZalriVioUIManager _uiManager;
        /// <summary>
        /// The entity whose tab is shown. Only SwitchViewTab sets it; SetCounterHeader and
        /// EnableAllowedViews read it.
        /// </summary>
        private eEntityType currentView;
        /// <summary>
        /// Set by CountersDirty. Cleared by OnResetDirty, after every DisplayedFolderChanged, and
        /// by SaveSettings only when the merge into the tree item actually happens.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// True from Init until the first BindToFolder finishes, and again while each bind runs.
        /// During that time BeforeFolderChanged does not report unsaved changes.
        /// </summary>
        private bool _isOnLoad;
        /// <summary>
        /// The folder bound last. It is assigned at the start of BindToFolder, before the check
        /// that can make the bind return early.
        /// </summary>
        private paFolderRecord CurrentFolder;
        /// <summary>
        /// Staged settings for CurrentFolder. SaveSettings(entity) writes counter changes into it,
        /// and SaveSettings() merges it into the folder's CustomStressSettings.
        /// </summary>
        private RecordStressDescriptor CurrenRecordDescriptor;
        /// <summary>
        /// The title panel under the mouse that the delay timer will show a tooltip for, or whose
        /// tooltip is showing now. HidePanelTooltip resets it to null.
        /// </summary>
        private PanelEx _lastMouseOverPanel;
        /// <summary>
        /// Radio group used by CheckFlatViewButton. While it is null (before Init), checking a
        /// button does nothing.
        /// </summary>
        private ButtonItem[] flatViewButtons;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region constructors

        /// <summary>
        /// Returns null when no UI manager or stress settings manager is attached. The callers in
        /// this class use the result without checking it.
        /// </summary>
        private UIStressState stressState
        {
            get
            {
                if (_uiManager == null || _uiManager.StressSettingsManager == null)
                    return null;

                return _uiManager.StressSettingsManager.stressState;
            }
        }

        /// <summary>
        /// Base widths for ResizeNavigation. The constructor replaces these literals with the
        /// designer widths, and Load replaces them again.
        /// </summary>
        int iPnlBtnsSize = 109;
        int iPnlFilterSize = 261;
        int iPnlNavigation = 627;

        public ucAlertsView()
        {
            InitializeComponent();

            // Read after InitializeComponent so the bases match the designer layout rather than
            // the literals above.
            iPnlBtnsSize = pnlBtns.Width;
            iPnlFilterSize = pnlFilter.Width;
            iPnlNavigation = pnlNavigation.Width;
        }

        /// <summary>
        /// Init user control.
        /// </summary>
        /// <param name="uiManager"></param>
        public void Init(ZalriVioUIManager uiManager, paConsoleEngine engine)
        {
            // This stays true until BindToFolder's finally clears it. Before any folder is bound,
            // BeforeFolderChanged never reports dirty.
            _isOnLoad = true;

            // Only works if the control already has a Parent when Init runs. Otherwise no wheel
            // forwarding is set up.
            RegisterTpParentMouseWheel();

            _engine = engine;
            _uiManager = uiManager;

            // The manager's events drive everything here: dirty tracking, folder binding, saving
            // and the inheritance icons.
            if (uiManager != null)
            {
                _uiManager.StressSettingsManager.CountersDirty += new EventHandler(StressSettingsManager_CountersDirty);
                _uiManager.StressSettingsManager.CheckedChanged += new EventHandler(StressSettingsManager_CheckedChanged);
                _uiManager.StressSettingsManager.ConfigurationLoaded += new EventHandler(StressSettingsManager_ConfigurationLoaded);
                _uiManager.StressSettingsManager.DisplayedFolderChanged += new EventHandler<DisplayRecordStressSettingsEventArgs>(StressSettingsManager_DisplayedFolderChanged);
                _uiManager.StressSettingsManager.SaveSettingsRequest += new EventHandler(StressSettingsManager_SaveSettingsRequest);
                _uiManager.StressSettingsManager.BeforeFolderOrViewChanged += new EventHandler<BeforeFolderChangedEventArgs>(StressSettingsManager_BeforeFolderChanged);
                _uiManager.StressSettingsManager.OnResetDirty += new EventHandler(StressSettingsManager_OnResetDirty);
            }

            _computersControls = new Dictionary<string, ucCounterStressSettingsPanel>();
            _sessionsControls = new Dictionary<string, ucCounterStressSettingsPanel>();
            _processesControls = new Dictionary<string, ucCounterStressSettingsPanel>();
            _accountsControls = new Dictionary<string, ucCounterStressSettingsPanel>();
            _executablesControls = new Dictionary<string, ucCounterStressSettingsPanel>();
            _foldersControls = new Dictionary<string, ucCounterStressSettingsPanel>();

            // The table names must match schema table names. They are also the keys understood by
            // SetTableExplicit and GetCounterPanel, which is why the Executables panel is built
            // from "ProcessGroups".
            BuildPanel(panelComputers, _computersControls, "Computers");
            BuildPanel(panelSessions, _sessionsControls, "Sessions");
            BuildPanel(panelProcesses, _processesControls, "Processes");
            BuildPanel(panelAccounts, _accountsControls, "Accounts");
            BuildPanel(panelExecutables, _executablesControls, "ProcessGroups");
            BuildPanel(panelFolders, _foldersControls, "Folders");

            // The order of this list does not matter, because CheckFlatViewButton compares every
            // entry with the chosen button.
            List<ButtonItem> lst = new List<ButtonItem>();

            lst.Add(btnFolders);
            lst.Add(btnComputers);
            lst.Add(btnProcesses);
            lst.Add(btnSessions);
            lst.Add(btnExecutables);
            lst.Add(btnAccounts);

            flatViewButtons = lst.ToArray();

            // When the alerts configuration changes, Current_ConfigurationUpdate rebinds the
            // current folder.
            AlertsFactory.Current.ConfigurationUpdate += new EventHandler(Current_ConfigurationUpdate);

            // Initial layout pass. Later passes come from pnlTop_SizeChanged.
            ResizeNavigation();
        }

        private void RegisterTpParentMouseWheel()
        {
            if(this.Parent != null)
                this.Parent.MouseWheel += new MouseEventHandler(Parent_MouseWheel);
        }

        /// <summary>
        /// Forwards wheel input that reaches the parent to the visible tab's scroll panel, so the
        /// list scrolls without having focus. Nothing is sent when no tab is selected or the panel
        /// has no vertical scrollbar showing.
        /// </summary>
        private void Parent_MouseWheel(object sender, MouseEventArgs e)
        {
            Control senderControl = sender as Control;
            if(senderControl == null)
                return;

            SuperTabItem stab = superTabControl1.SelectedTab;
            if(stab == null)
                return;

            // The first child of the selected tab's attached control is the PanelEx that
            // BuildPanel filled with counter controls.
            ScrollableControl sc = stab.AttachedControl.Controls[0] as ScrollableControl;
            if(sc != null && sc.VerticalScroll.Visible)
            {
                // The message point is sent in screen coordinates, so e.Location is converted from
                // the sender's client area.
                Point p = senderControl.PointToScreen(e.Location);
                IntPtr lparam = apiHelperFunctions.MAKELPARAM(p.X, p.Y);
                IntPtr wpara = new System.IntPtr(apiHelperFunctions.MAKELONG(0, e.Delta));
                // Passes the packed delta and point straight to the scroll panel's window handle.
                SendMessage(sc.Handle, 522, wpara, lparam);
            }
        }

        private void StressSettingsManager_OnResetDirty(object sender, EventArgs e)
        {
            _isDirty = false;
        }

        /// <summary>
        /// This handler only ever sets the flag and never clears it, so a true value set by another
        /// subscriber survives.
        /// </summary>
        void StressSettingsManager_BeforeFolderChanged(object sender, BeforeFolderChangedEventArgs e)
        {
            if (_isDirty && !_isOnLoad)
                e.IsDirty = true;
        }

        void StressSettingsManager_SaveSettingsRequest(object sender, EventArgs e)
        {
            // Moving focus to the parent raises the active counter panel's focus-loss events
            // before SaveSettings reads the state.
            ucCounterStressSettingsPanel activeControl = this.ActiveControl as ucCounterStressSettingsPanel;
            if (activeControl != null && activeControl.Parent != null)
                activeControl.Parent.Focus();
            SaveSettings();
        }

        void StressSettingsManager_DisplayedFolderChanged(object sender, DisplayRecordStressSettingsEventArgs e)
        {
            try
            {
                // A null record, or one whose user changes are dismissed, is not rebound. The
                // finally block still clears _isDirty in both cases.
                if (e.Record != null && !e.DismissUserChanges)
                {
                    var folder = e.Record;

                    if (folder == null)
                        return;


                    BindToFolder(folder);

                    try
                    {
                        // Editing is enabled only if the security policy allows it for this
                        // folder. If the evaluation fails, editing is turned off rather than the
                        // error being passed on.
                        _uiManager.StressSettingsManager.Enabled = CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowChangeStressSettings(folder);
                    }
                    catch (CalnoRix.ZalriVio.Client.SecurityPolicy.EvaluationFailedException)
                    {
                        _uiManager.StressSettingsManager.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error has occurred during selected new folder node." + Environment.NewLine + sxDebug.GetRecursiveException(ex));
            }
            finally
            {
                _isDirty = false;
            }
        }

        void StressSettingsManager_ConfigurationLoaded(object sender, EventArgs e)
        {
            try
            {
                log.Debug("Start Stress after configuration loaded");

                // This calls CheckFlatViewButton and SwitchViewTab directly instead of
                // SwitchToView, so lblHeader keeps whatever text it already had.
                CheckFlatViewButton(btnComputers);
                SwitchViewTab(eEntityType.Machine);

                // With no root folder nothing is bound, but the security check still runs with a
                // null folder.
                paFolderRecord folder = _engine.FolderTree.RootFolder;
                if (folder != null)
                    BindToFolder(folder);
                try
                {
                    _uiManager.StressSettingsManager.Enabled = CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowChangeStressSettings(folder);
                }
                catch (CalnoRix.ZalriVio.Client.SecurityPolicy.EvaluationFailedException)
                {
                    _uiManager.StressSettingsManager.Enabled = false;

                }
                log.Debug("End Stress after configuration loaded");
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error has occurred during load root folder alert settings." + Environment.NewLine + sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// Refreshes each table's icon and the node-level inheritance flag from the current filter
        /// states. A table is marked explicit when any counter has a non-inherited filter.
        /// nodeInherit stays true only if every filter in every table checked is inherited.
        /// </summary>
        void StressSettingsManager_CheckedChanged(object sender, EventArgs e)
        {
            bool nodeInherit = true;
            bool explicitly = true;
            bool cellInherit = true;

            foreach (var info in GetEntityCounterInfos(eEntityType.Folder))
            {
                // Example: with three counter infos where the second has one filter that is not
                // inherited, explicitly becomes false, and the table is marked with index + 6.
                cellInherit = CheckInheritState(info);
                explicitly = explicitly & cellInherit;
                nodeInherit = nodeInherit & cellInherit;
            }

            // The flag is negated because explicitly actually tracks "all inherited".
            SetTableExplicit("Folders", !explicitly);

            explicitly = true;
            foreach (var info in GetEntityCounterInfos(eEntityType.Machine))
            {
                cellInherit = CheckInheritState(info);
                explicitly = explicitly & cellInherit;
                nodeInherit = nodeInherit & cellInherit;
            }

            SetTableExplicit("Computers", !explicitly);

            explicitly = true;
            foreach (var info in GetEntityCounterInfos(eEntityType.Session))
            {
                cellInherit = CheckInheritState(info);
                explicitly = explicitly & cellInherit;
                nodeInherit = nodeInherit & cellInherit;
            }

            SetTableExplicit("Sessions", !explicitly);

            explicitly = true;
            foreach (var info in GetEntityCounterInfos(eEntityType.Process))
            {
                cellInherit = CheckInheritState(info);
                explicitly = explicitly & cellInherit;
                nodeInherit = nodeInherit & cellInherit;

            }

            SetTableExplicit("Processes", !explicitly);

            explicitly = true;

            // Accounts and ProcessGroups count only at the root folder. Elsewhere their icons are
            // reset to plain and they do not affect nodeInherit.
            if (IsRootFolder())
            {
                foreach (var info in GetEntityCounterInfos(eEntityType.Account))
                {
                    cellInherit = CheckInheritState(info);
                    explicitly = explicitly & cellInherit;
                    nodeInherit = nodeInherit & cellInherit;
                    nodeInherit = nodeInherit & CheckInheritState(info);
                }

                SetTableExplicit("Accounts", !explicitly);

                explicitly = true;

                foreach (var info in GetEntityCounterInfos(eEntityType.ProcessGroup))
                {
                    cellInherit = CheckInheritState(info);
                    explicitly = explicitly & cellInherit;
                    nodeInherit = nodeInherit & cellInherit;
                }

                SetTableExplicit("ProcessGroups", !explicitly);

                explicitly = true;

            }
            else
            {
                SetTableExplicit("Accounts", false);
                SetTableExplicit("ProcessGroups", false);
            }

            // Publishes the combined flag through the manager's OnNodeInheritanceChanged.
            InheritanceChnaged(nodeInherit);

        }

        /// <summary>
        /// Returns true only if every filter of the counter is inherited. A counter with no filters
        /// counts as inherited.
        /// </summary>
        private bool CheckInheritState(UICounterInfo info)
        {
            bool cellInherit = true;
            foreach (CachedCounterStressSettings filter in info.CountersFilterCollection.Values)
                cellInherit &= filter.Inherited;
            return cellInherit;
        }

        private void InheritanceChnaged(bool inherited)
        {
            _uiManager.StressSettingsManager.OnNodeInheritanceChanged(this, new NodeInheritanceChangedEventArgs(inherited));
        }

        void StressSettingsManager_CountersDirty(object sender, EventArgs e)
        {
            _isDirty = true;
        }

        /// <summary>
        /// Builds tab panel with counter stress settings controls for all counter columns of the table.
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="controls"></param>
        /// <param name="tableName"></param>
        private void BuildPanel(PanelEx panel, Dictionary<string, ucCounterStressSettingsPanel> controls, string tableName)
        {
            // Adds a 7-pixel spacer and a counter control for each counter column, followed by one
            // final spacer. Any exception, such as a table name the schema does not hold or a
            // repeated counter name in the dictionary Add, is logged and leaves the panel partly
            // built.
            try
            {
            
                List<ColumnProperties> columns = new List<ColumnProperties>();
                columns.AddRange(ZalriVioSchemaProperties.Current[tableName].Columns.Values);
                // Sorting uses ColumnProperties' own ordering, so the panels appear in that order
                // rather than schema order.
                columns.Sort();

                // y only seeds Location. Controls docked Top have their position set by the
                // docking layout.
                int y = 3;
                foreach (ColumnProperties oColumn in columns)
                {
                    if (oColumn.IsCounter)
                    {
                        ucCounterStressSettingsPanel UC = new ucCounterStressSettingsPanel();

                        PanelEx spacePanel = new PanelEx();

                        spacePanel.AutoScroll = true;
                        spacePanel.CanvasColor = System.Drawing.SystemColors.Control;
                        spacePanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
                        spacePanel.Dock = System.Windows.Forms.DockStyle.Top;
                        spacePanel.Location = new System.Drawing.Point(3, y);
                        spacePanel.Name = "spacePanel";
                        spacePanel.Size = new System.Drawing.Size(UC.Width, 7);
                        spacePanel.Style.Alignment = System.Drawing.StringAlignment.Center;
                        spacePanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
                        spacePanel.Style.BackColor1.Color = Color.White;
                        spacePanel.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
                        spacePanel.Style.BackColor2.Color = Color.White;
                        spacePanel.Style.Border = DevComponents.DotNetBar.eBorderType.None;
                        spacePanel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
                        spacePanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
                        spacePanel.Style.GradientAngle = 90;
                        spacePanel.TabIndex = 0;
                        panel.Controls.Add(spacePanel);


                        y = y + 8;

                        // Each control is bound to its table, column and display name, and shares
                        // the same StressSettingsManager.
                        UC.Init(tableName, oColumn.Name, oColumn.sDisplayName, _uiManager.StressSettingsManager);

                        UC.Dock = DockStyle.Top;
                        UC.Location = new System.Drawing.Point(3, y);
                        // The provider is kept in TitlePanel.Tag so ShowColumnHeaderTooltip and
                        // HidePanelTooltip can find it from the panel alone.
                        TitleToolTipProvider provider = new TitleToolTipProvider(UC.TitlePanel, oColumn.Description);
                        UC.TitlePanel.Tag = provider;
                        UC.TitlePanel.MouseDown += new MouseEventHandler(TitlePanel_MouseDown);
                        UC.TitlePanel.MouseLeave += new EventHandler(TitlePanel_MouseLeave);
                        UC.TitlePanel.MouseMove += new MouseEventHandler(TitlePanel_MouseMove);
                        superTooltip1.SetSuperTooltip(provider, new SuperTooltipInfo(oColumn.sDisplayName, "", oColumn.Description, null, null, eTooltipColor.System));
                        panel.Controls.Add(UC);
                        // The key must be the counter name, because FillNewRecordPanel matches
                        // these keys against stressState's table info keys.
                        controls.Add(oColumn.CounterDescriptor.CounterName, UC);

                        y = y + 30;
                    }
                }


                PanelEx finalSpacePanel = new PanelEx();

                finalSpacePanel.AutoScroll = true;
                finalSpacePanel.CanvasColor = System.Drawing.SystemColors.Control;
                finalSpacePanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
                finalSpacePanel.Dock = System.Windows.Forms.DockStyle.Top;
                finalSpacePanel.Location = new System.Drawing.Point(3, y);
                finalSpacePanel.Name = "finalSpacePanel";
                finalSpacePanel.Size = new System.Drawing.Size(7, 7);
                finalSpacePanel.Style.Alignment = System.Drawing.StringAlignment.Center;
                finalSpacePanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
                finalSpacePanel.Style.BackColor1.Color = Color.White;
                finalSpacePanel.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
                finalSpacePanel.Style.BackColor2.Color = Color.White;
                finalSpacePanel.Style.Border = DevComponents.DotNetBar.eBorderType.None;
                finalSpacePanel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
                finalSpacePanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
                finalSpacePanel.Style.GradientAngle = 90;
                finalSpacePanel.TabIndex = 0;

                panel.Controls.Add(finalSpacePanel);


                y = y + 8;

                // Top docking stacks controls by z-order, so the spacers and counter controls are
                // brought to front in collection order to set their stacking.
                foreach (Control c in panel.Controls)
                {
                    if (c is ucCounterStressSettingsPanel || c is PanelEx)
                        c.BringToFront();
                }

            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error has occurred during build panel of stress settings for '" + tableName + "'." + Environment.NewLine + sxDebug.GetRecursiveException(ex));
            }
        }

        private void Current_ConfigurationUpdate(object sender, EventArgs e)
        {
            // If QueueSafeInvoke reports true, this call ends here without rebinding.
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { sender, e }) == true)
                return;

            if (CurrentFolder != null)
                BindToFolder(CurrentFolder);

            // The manager is notified after the rebind, so its listeners see the refreshed state.
            _uiManager.StressSettingsManager.OnConfigurationUpdate();
        }

        /// <summary>
        /// Save user settings for folder.
        /// </summary>
        private void SaveSettings()
        {
            // Writes staged changes for the bound folder. Nothing happens when no folder is bound.
            paFolderRecord folder = this.CurrentFolder;

            if (folder == null)
                return;

            bool isRootFolder = false;
            // Reference comparison with the root record, unlike IsRootFolder, which compares
            // paths.
            if (folder == this._engine.FolderTree.RootFolder)
                isRootFolder = true;

            SaveSettings(eEntityType.Folder);

            SaveSettings(eEntityType.Machine);

            SaveSettings(eEntityType.Process);

            SaveSettings(eEntityType.Session);

            // Accounts and ProcessGroups settings are saved only at the root, matching the views
            // that EnableAllowedViews allows.
            if (isRootFolder)
            {
                SaveSettings(eEntityType.Account);
                SaveSettings(eEntityType.ProcessGroup);
            }

            if (CurrentFolder == null)
                return;

            cuFolderTreeItem folderTreeItem = CurrentFolder.TreeItemConfiguration as cuFolderTreeItem;
            if (CurrenRecordDescriptor == null || folderTreeItem == null)
                return;

            // A folder without its own settings gets an empty descriptor here, so the staged
            // changes become its custom settings.
            if (folderTreeItem.CustomStressSettings == null)
                folderTreeItem.CustomStressSettings = new RecordStressDescriptor();

            // _isDirty is cleared only when this merge runs. If the descriptor or the tree item is
            // missing, the flag stays as it was.
            folderTreeItem.CustomStressSettings.SynchronizeChanges(CurrenRecordDescriptor, false);
            _isDirty = false;
        }

        private void SetCurrentRecordDescriptor(cuFolderTreeItem folderTreeItem)
        {
            // With no custom settings, the staged descriptor comes from the nearest ancestor that
            // has some. Otherwise it comes from the folder's own settings. In both cases it is the
            // Clone() result, not the stored object. A null tree item leaves the previous
            // descriptor in place.
            if (folderTreeItem != null)
                if (folderTreeItem.CustomStressSettings == null)
                    CurrenRecordDescriptor = RetrieveRecordDescriptorFromParent(CurrentFolder.Parent);
                else
                    CurrenRecordDescriptor = folderTreeItem.CustomStressSettings.Clone();
        }

        /// <summary>
        /// Walks up Parent links recursively and returns a Clone() of the first
        /// CustomStressSettings found. Above the top of the tree it returns
        /// RecordStressDescriptor.Empty.
        /// </summary>
        private RecordStressDescriptor RetrieveRecordDescriptorFromParent(paFolderRecord folder)
        {
            if (folder == null)
                return RecordStressDescriptor.Empty;

            if (folder.TreeItemConfiguration != null)
                if ((folder.TreeItemConfiguration as cuFolderTreeItem).CustomStressSettings != null)
                    return (folder.TreeItemConfiguration as cuFolderTreeItem).CustomStressSettings.Clone();

            return RetrieveRecordDescriptorFromParent(folder.Parent);
        }

        /// <summary>
        /// For each dirty counter info, finds or creates the table, counter and filter descriptors
        /// under CurrenRecordDescriptor, then copies or removes the filter settings. An exception
        /// stops the rest of this entity's pass and is logged, but the other entities are still
        /// saved.
        /// </summary>
        private void SaveSettings(eEntityType entity)
        {
            try
            {
                string tableName = ZalriVioSchema.EntityTypeToTableName(entity);

                foreach (UICounterInfo info in this.GetEntityCounterInfos(entity))
                {
                    // Clean infos are skipped, so only counters changed since the last save or
                    // bind are written.
                    if (!info.Dirty)
                        continue;

                    foreach (var counterFilter in info.CountersFilterCollection.Values)
                    {
                        string counterName = counterFilter.StressDescriptor.CounterName;
                        TableStressDescriptor tableStressDescriptor;
                        if (!CurrenRecordDescriptor.TryGetTable(tableName,out tableStressDescriptor))
                        {
                            tableStressDescriptor = new TableStressDescriptor(tableName);
                            CurrenRecordDescriptor.Add(tableStressDescriptor);
                        }
                        CounterStressDescriptorEx counterSettings;
                        if (!tableStressDescriptor.CountersStress.TryGetValue(counterName, out counterSettings))
                        {
                            counterSettings = new CounterStressDescriptorEx(counterName);
                            tableStressDescriptor.CountersStress[counterName] = counterSettings;
                        }
                        string filterName = counterFilter.StressDescriptor.FilterName;
                        CounterStressDescriptor settings;
                        if (!counterSettings.CountersStressSettings.TryGetValue(filterName, out settings))
                        {
                            settings = new CounterStressDescriptor(counterName, filterName);
                            counterSettings.CountersStressSettings[filterName] = settings;
                        }

                        // An inherited filter has its entry removed (even one created just above),
                        // so the folder falls back to its ancestor's value. The counter and table
                        // entries stay in place.
                        if (counterFilter.Inherited)
                        {
                            counterSettings.CountersStressSettings.Remove(filterName);
                        }
                        else
                            settings.SynchronizeChanges(counterFilter.StressDescriptor);
                    }

                    // Cleared only after every filter of the info has been handled.
                    info.Dirty = false;
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error has occurred during save alert settings." + Environment.NewLine +  "Error: " +  sxDebug.GetRecursiveException(ex));
            }
        }

        private IEnumerable<UICounterInfo> GetEntityCounterInfos(eEntityType entity)
        {
            // Keys are counter names for the table that matches the entity type.
            Dictionary<string, UICounterInfo> dict = this.stressState.GetTableInfo(ZalriVioSchema.EntityTypeToTableName(entity));
            return dict.Values;
        }

        private bool IsRootFolder()
        {
            // Root is decided by an ordinal path comparison with the tree's root folder. It needs
            // CurrentFolder to be set.
            return string.Compare(CurrentFolder.Path, this._engine.FolderTree.RootFolder.Path) == 0;
        }

        /// <summary>
        /// Set Title of right panel.
        /// </summary>
        private void SetCounterHeader()
        {
            // Example: with currentView Session, the header reads "'Session' view on folder : "
            // followed by the full path. Only Machine and ProcessGroup get friendlier names.
            string viewName = string.Empty;

            if (currentView == eEntityType.Machine)
                viewName = "Computers";
            else if (currentView == eEntityType.ProcessGroup)
                viewName = "Executables";
            else
                viewName = currentView.ToString();

            lblCountersHeader.Text = string.Format("'{0}' view on folder : {1} ",
                viewName, CurrentFolder.RetrieveFullPath());
        }

        private void BindToFolder(paFolderRecord folderRecord)
        {
            try
            {
                // Set first so that CountersDirty events raised while rebinding are not reported
                // as unsaved changes.
                this._isOnLoad = true;
                CurrentFolder = folderRecord;
                cuFolderTreeItem folderTreeItem = folderRecord.TreeItemConfiguration as cuFolderTreeItem;

                if (folderTreeItem == null)
                    return;

                // The shared state is cleared before the descriptor is staged and refilled from
                // the cache, so no counters from the previous folder remain.
                stressState.Clear();
                SetCurrentRecordDescriptor(folderTreeItem);

                // Must run after CurrentFolder is assigned, because IsRootFolder reads it.
                EnableAllowedViews();

                // The state must be filled before FillNewRecordPanel, which reads
                // stressState.GetTableInfo.
                stressState.UpdateFromCache(folderRecord);

                // The returned cache is not used here.
                CalnoRix.ZalriVio.Client.AlertsFactory.Current.AlertsCache.GetFolderCache(folderRecord);

                string folderPath = folderRecord.RetrieveFullPath();

                // Each fill also resets the table's icon from the bind results.
                FillNewRecordPanel(folderPath, _computersControls, "Computers");
                FillNewRecordPanel(folderPath, _sessionsControls, "Sessions");
                FillNewRecordPanel(folderPath, _processesControls, "Processes");
                FillNewRecordPanel(folderPath, _foldersControls, "Folders");

                // The Accounts and ProcessGroups panels are rebound only for a folder whose oGuid
                // is Guid.Empty. Otherwise their icons are reset to plain.
                if (folderRecord.oGuid.CompareTo(System.Guid.Empty) == 0)
                {
                    FillNewRecordPanel(folderPath, _accountsControls, "Accounts");
                    FillNewRecordPanel(folderPath, _executablesControls, "ProcessGroups");
                }
                else
                {
                    SetTableExplicit("Accounts", false);
                    SetTableExplicit("ProcessGroups", false);
                }

                SetCounterHeader();

            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error has occurred during retrieve selected folder stress settings." + Environment.NewLine + sxDebug.GetRecursiveException(ex));
            }
            finally
            {
                // This always runs, including after the early return for a folder without a
                // cuFolderTreeItem.
                _isOnLoad = false;
            }

        }

        /// <summary>
        /// Accounts and Executables are available only at the root. If one of them is showing on
        /// another folder, the view moves to Computers.
        /// </summary>
        private void EnableAllowedViews()
        {
            var isRootFolder = this.IsRootFolder();
            btnAccounts.Enabled = btnExecutables.Enabled = isRootFolder;

            if (!isRootFolder)
            {
                if (currentView == eEntityType.Account ||
                    currentView == eEntityType.ProcessGroup)
                {
                    CheckFlatViewButton(btnComputers);
                    SwitchViewTab(eEntityType.Machine);
                }
            }
        }

        /// <summary>
        /// Binds each counter control to the counter info with the same key. The table is marked
        /// explicit when at least one BindToCachedCounter call returns true. Keys that are missing
        /// from either dictionary are skipped.
        /// </summary>
        private void FillNewRecordPanel(string folderPath, Dictionary<string, ucCounterStressSettingsPanel> dictControls, string tableName)
        {
            int counter = 0;

            Dictionary<string, UICounterInfo> dictCounters = stressState.GetTableInfo(tableName);

            foreach (var key in dictControls.Keys)
            {
                ucCounterStressSettingsPanel uc;
                UICounterInfo counterInfo;

                if (dictControls.TryGetValue(key, out uc) && dictCounters.TryGetValue(key, out counterInfo))
                {

                    bool changed = uc.BindToCachedCounter(counterInfo, folderPath);

                    if (changed)
                        counter++;
                }
            }

            SetTableExplicit(tableName, counter > 0);
        }

        /// <summary>
        /// Maps a table name to its control dictionary. An unknown table or counter gives null.
        /// </summary>
        private ucCounterStressSettingsPanel GetCounterPanel(string tableName, string counterName)
        {
            Dictionary<string, ucCounterStressSettingsPanel> controls = null;

            switch (tableName)
            {
                case "Computers":
                    controls = _computersControls;
                    break;
                case "Sessions":
                    controls = _sessionsControls;
                    break;
                case "Processes":
                    controls = _processesControls;
                    break;
                case "Accounts":
                    controls = _accountsControls;
                    break;
                case "ProcessGroups":
                    controls = _executablesControls;
                    break;
                case "Folders":
                    controls = _foldersControls;
                    break;
                default:
                    return null;
            }

            if (controls == null)
                return null;

            ucCounterStressSettingsPanel ret = null;
            controls.TryGetValue(counterName, out ret);
            return ret;
        }

        /// <summary>
        /// Example: "Processes" gets index 3 in plain state and 3 + 6 = 9 when explicit, which is
        /// the "with mark" image in imagesList. Unknown table names are ignored.
        /// </summary>
        private void SetTableExplicit(string tableName, bool isExplicit)
        {
            ButtonItem btn = GetBtnFromTableName(tableName);
            int index = GetIndexFromTableName(tableName);

            if (btn == null || index < 0)
                return;

            if (!isExplicit)
                btn.ImageIndex = index;
            else
                btn.ImageIndex = index + 6;
        }

        /// <summary>
        /// These indices must match the plain images at positions 0–5 in imagesList.
        /// </summary>
        private int GetIndexFromTableName(string tableName)
        {
            switch (tableName)
            {
                case "Accounts":
                    return 4;
                case "ProcessGroups":
                    return 5;
                case "Folders":
                    return 0;
                case "Computers":
                    return 1;
                case "Processes":
                    return 3;
                case "Sessions":
                    return 2;
            }

            return -1;
        }

        private ButtonItem GetBtnFromTableName(string tableName)
        {
            switch (tableName)
            {
                case "Accounts":
                    return btnAccounts;
                case "ProcessGroups":
                    return btnExecutables;
                case "Folders":
                    return btnFolders;
                case "Computers":
                    return btnComputers;
                case "Processes":
                    return btnProcesses;
                case "Sessions":
                    return btnSessions;
            }

            return null;
        }


        /// <summary>
        /// Entering a new title panel hides the old tooltip and restarts the delay timer. Moving
        /// within the same panel does not restart it. The designer leaves the timer at its default
        /// interval.
        /// </summary>
        void TitlePanel_MouseMove(object sender, MouseEventArgs e)
        {
            PanelEx panel = sender as PanelEx;

            if (panel != _lastMouseOverPanel)
            {
                HidePanelTooltip();
                if (panel != null)
                {
                    this._lastMouseOverPanel = panel;
                    this.panelTooltipDisplayDelay.Start();
                }
            }
        }

        /// <summary>
        /// Clicking hides the tooltip. Because that resets _lastMouseOverPanel, the next mouse move
        /// on the same panel starts a new delay.
        /// </summary>
        void TitlePanel_MouseDown(object sender, MouseEventArgs e)
        {
            HidePanelTooltip();
        }

        /// <summary>
        /// Stopping the timer too prevents a pending tooltip from appearing after the mouse has
        /// left.
        /// </summary>
        void TitlePanel_MouseLeave(object sender, EventArgs e)
        {
            HidePanelTooltip();
            panelTooltipDisplayDelay.Stop();
        }

        /// <summary>
        /// Shows the provider stored in the panel's Tag and records the panel so HidePanelTooltip
        /// can hide it later.
        /// </summary>
        void ShowColumnHeaderTooltip(PanelEx panel)
        {
            if (panel == null)
            {
                return;
            }
            TitleToolTipProvider provider = panel.Tag as TitleToolTipProvider;
            if (provider == null)
            {
                return;
            }

            provider.Show();
            _lastMouseOverPanel = panel;
        }

        /// <summary>
        /// If the tracked panel has no provider, the reference is kept and nothing is hidden.
        /// </summary>
        void HidePanelTooltip()
        {
            if (_lastMouseOverPanel != null)
            {
                TitleToolTipProvider provider = _lastMouseOverPanel.Tag as TitleToolTipProvider;
                if (provider == null)
                {
                    return;
                }

                provider.Hide();
                _lastMouseOverPanel = null;
            }
        }

        /// <summary>
        /// The timer fires once per hover: it is stopped before the tooltip is shown.
        /// </summary>
        private void panelTooltipDisplayDelay_Tick(object sender, EventArgs e)
        {
            panelTooltipDisplayDelay.Stop();
            if (_lastMouseOverPanel != null)
            {
                ShowColumnHeaderTooltip(_lastMouseOverPanel);
            }
        }

        #endregion

        /// <summary>
        /// Each view button passes its entity type to SwitchToView.
        /// </summary>
        private void btnComputers_Click(object sender, EventArgs e)
        {
            SwitchToView(eEntityType.Machine);
        }

        private void btnSessions_Click(object sender, EventArgs e)
        {
            SwitchToView(eEntityType.Session);
        }

        private void btnProcesses_Click(object sender, EventArgs e)
        {
            SwitchToView(eEntityType.Process);
        }

        private void btnAccounts_Click(object sender, EventArgs e)
        {
            SwitchToView(eEntityType.Account);
        }

        private void btnExecutables_Click(object sender, EventArgs e)
        {
            SwitchToView(eEntityType.ProcessGroup);
        }

        private void btnFolders_Click(object sender, EventArgs e)
        {
            SwitchToView(eEntityType.Folder);
        }

        /// <summary>
        /// Updates the header caption and the checked button, then selects the tab. An unknown type
        /// changes neither the caption nor the buttons.
        /// </summary>
        private void SwitchToView(eEntityType entityType)
        {
            switch (entityType)
            {
                case eEntityType.Folder:
                    lblHeader.Text = "Folders";
                    CheckFlatViewButton(btnFolders);
                    break;
                case eEntityType.Machine:
                    lblHeader.Text = "Computers";
                    CheckFlatViewButton(btnComputers);
                    break;
                case eEntityType.Session:
                    lblHeader.Text = "Sessions";
                    CheckFlatViewButton(btnSessions);
                    break;
                case eEntityType.Process:
                    lblHeader.Text = "Processes";
                    CheckFlatViewButton(btnProcesses);
                    break;
                case eEntityType.Account:
                    lblHeader.Text = "Accounts";
                    CheckFlatViewButton(btnAccounts);
                    break;
                case eEntityType.ProcessGroup:
                    lblHeader.Text = "Executables";
                    CheckFlatViewButton(btnExecutables);
                    break;
                default:
                    break;
            }

            SwitchViewTab(entityType);
        }

        /// <summary>
        /// Sets currentView and the hidden tab together, then refreshes the counter header when a
        /// folder is bound.
        /// </summary>
        private void SwitchViewTab(eEntityType type)
        {
            switch (type)
            {
                case eEntityType.Machine:
                    currentView = eEntityType.Machine;
                    superTabControl1.SelectedTab = tabComputers;
                    break;
                case eEntityType.Session:
                    currentView = eEntityType.Session;
                    superTabControl1.SelectedTab = tabSessions;
                    break;
                case eEntityType.Process:
                    currentView = eEntityType.Process;
                    superTabControl1.SelectedTab = tabProcesses;
                    break;
                case eEntityType.ProcessGroup:
                    currentView = eEntityType.ProcessGroup;
                    superTabControl1.SelectedTab = tabExecutables;
                    break;
                case eEntityType.Account:
                    currentView = eEntityType.Account;
                    superTabControl1.SelectedTab = tabAccounts;
                    break;
                case eEntityType.Folder:
                    currentView = eEntityType.Folder;
                    superTabControl1.SelectedTab = tabFolders;
                    break;
                default:
                    break;
            }

            if (this.CurrentFolder != null)
                SetCounterHeader();
        }

        /// <summary>
        /// Checks the given button and unchecks all others. Passing null unchecks them all.
        /// </summary>
        private void CheckFlatViewButton(ButtonItem btn)
        {
            if (flatViewButtons == null)
                return;

            foreach (ButtonItem b in flatViewButtons)
            {
                b.Checked = b == btn;
            }
        }

        /// <summary>
        /// The next BindToFolder runs EnableAllowedViews, which turns the two buttons back on at
        /// the root.
        /// </summary>
        public void DisableAccountsAndExecutables()
        {
            btnAccounts.Enabled = btnExecutables.Enabled = false;
        }

        /// <summary>
        /// Switches to the view for the counter's table, expands that counter's control, selects
        /// the requested filter node and scrolls the control into view. Nothing happens past the
        /// switch if no control matches the counter.
        /// </summary>
        internal void OpenCounterInfo(CounterInfoToDisplay counterInfo)
        {
            eEntityType entityType = ZalriVioSchema.TableNameToEntityType(counterInfo.TableName);
            SwitchToView(entityType);

            Control control = superTabControl1.SelectedTab.AttachedControl.Controls[0];

            if (control == null)
                return;

            PanelEx panel = control as PanelEx;

            ucCounterStressSettingsPanel uc = GetCounterPanel(counterInfo.TableName, counterInfo.CounterName);
            if (uc != null && panel != null)
            {
                uc.ExpandControl();
                uc.SelectFilterNode(counterInfo.RecordFilter);
                panel.ScrollControlIntoView(uc);
            }
        }

        private void pnlTop_SizeChanged(object sender, EventArgs e)
        {
            ResizeNavigation();
        }

        /// <summary>
        /// Splits the control's width between the left spacer, the navigation buttons and the
        /// filter panel. Example with width 945, bases 109 and 261: navWidth is 575, which is below
        /// 618, so text is hidden and buttons are 30 wide. margin is (575 − 180) / 2 = 197, so
        /// pnlBtns becomes 306. At width 1200: navWidth is 830, so text is shown and buttons are
        /// 103 wide. margin is (830 − 618) / 2 = 106, so pnlBtns becomes 215.
        /// </summary>
        private void ResizeNavigation()
        {
            int width = this.Width;

            // The width of the whole control is used, not pnlTop's, although pnlTop's size change
            // triggers this method.
            int navWidth = width - iPnlBtnsSize - pnlFilter.Width;

            // When very narrow, the filter shrinks by 30 and the method returns without touching
            // the buttons. Further shrinking waits for the next resize.
            if (navWidth < 30 && pnlFilter.Width > 30)
            {
                pnlFilter.Width -= 30;
                return;
            }

            int margin = 0;
            int minBtnWidth = 0;
            // 618 equals six buttons at 103 pixels each with text. Below that, icon-only 30-pixel
            // buttons are used.
            if (navWidth < 618)
            {
                HideBtnsText();
                minBtnWidth = 30;

                // Example: navWidth 150 is below 180, so the filter loses 30 pixels, navWidth
                // becomes 180 and the margin becomes 0.
                if (navWidth < minBtnWidth * 6)
                {
                    int minus = (minBtnWidth * 6) - navWidth;
                    pnlFilter.Width -= minus;
                }
                else
                    pnlFilter.Width = iPnlFilterSize;

                // Recomputed because the filter width may have just changed.
                navWidth = width - iPnlBtnsSize - pnlFilter.Width;

            }
            else
            {
                ShowBtnsText();
                minBtnWidth = 103;
                pnlFilter.Width = iPnlFilterSize;
            }

            margin = (navWidth - (minBtnWidth * 6)) / 2;

            // A margin of zero or less leaves the left spacer at its base width.
            if (margin > 0)
                pnlBtns.Width = iPnlBtnsSize + margin;
            else
                pnlBtns.Width = iPnlBtnsSize;

        }

        /// <summary>
        /// Clears the captions of every ButtonItem on bar2, leaving only the icons.
        /// </summary>
        private void HideBtnsText()
        {
            foreach (var item in bar2.Items)
            {
                var btnItem = item as ButtonItem;
                if (btnItem != null)
                    btnItem.Text = null;
            }
        }

        /// <summary>
        /// Restores fixed captions. These must match the designer texts for the two layouts to
        /// agree.
        /// </summary>
        private void ShowBtnsText()
        {
            btnFolders.Text = "Folders";
            btnComputers.Text = "Computers";
            btnSessions.Text = "Sessions";
            btnProcesses.Text = "Processes";
            btnAccounts.Text = "Accounts";
            btnExecutables.Text = "Executables";
        }

        /// <summary>
        /// From now on, ResizeNavigation uses 100 as the left base instead of the designer width.
        /// </summary>
        private void ucAlertsView_Load(object sender, EventArgs e)
        {
            iPnlBtnsSize = 100;
            iPnlFilterSize = pnlFilter.Width;
            iPnlNavigation = pnlNavigation.Width;
        }
    }
}
