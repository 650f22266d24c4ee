/*
 * Edits the folder synchronization settings of one cloud connection in a modal dialog. Init copies
 * the connection's stored settings into the controls, loads a checkbox tree of folders and
 * registers the closing validator. While the dialog is open, unchecked tree nodes become the
 * Exclusions list. The OK click copies the control values into the public properties and then
 * closes the form. The FormClosing handler parses the DNS, site and folder mapping text and
 * cancels the close when any of them fails, so Init must run before the dialog is shown and
 * callers read the properties afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using DevComponents.Editors;
using paConsole.UI.AWS.Sync.CustomControls;
using paConsole.UI.Properties;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Interfaces;

// ReSharper disable CheckNamespace
namespace paConsole.UI.AWS.Sync
// ReSharper restore CheckNamespace
{
    public class SyncDialog : MetroForm
    {
        /// <summary>
        /// Container that owns toolTip1 and ucFolders, which are both created with it; Dispose
        /// releases it.
        /// </summary>
        private IContainer components;
        private ButtonX buttonXOK;
        private ButtonX buttonXCancel;

        private PanelEx panelFolders;
        private TreeViewWithoutCheckboxEvents ucFolders;

        /// <summary>
        /// Obtained in Init and read only by the closing validator to list the known site names, so
        /// it is null until Init runs.
        /// </summary>
        private ISiteMap _siteMap;
        /// <summary>
        /// Folder paths left unchecked in the tree. Init seeds it from the stored settings, and
        /// every user check change rebuilds it.
        /// </summary>
        private List<string> _exclusions = new List<string>();

        private string _dnsMappings;
        private string _siteMappings;
        private string _folderMappings;

        /// <summary>
        /// The backing fields below are written only by the OK click handler (or by callers through
        /// the setters), never by Init.
        /// </summary>
        private bool _syncEnabled;
        /// <summary>
        /// Stays null unless the OK handler assigns it, which it skips when the stored interval is
        /// measured in minutes.
        /// </summary>
        private TimeSpan? _jobInterval;
        private TimeSpan _deleteWhenNotAvailableMoreThan;
        private bool _includeExistingComputers;

        /// <summary>
        /// Organization name from Init, passed to the folder mapping parser during validation.
        /// </summary>
        private string _tenantName;
        private SuperTabControlPanel superTabControlPanelSettings;
        private SuperTabItem superTabItemFolders;
        private SuperTabItem superTabItemSyncSettings;
        private PanelEx panelSettings;
        private CheckBoxX checkBoxXEnableSyncSettings;
        private PictureBox pctEnableSyncSettings;
        private CheckBoxX checkBoxXIncludeExistingComputers;
        private PictureBox pctIncludeExistingComputers;
        private Label labelJobIntervalBefore;
        private IntegerInput integerInputJobInterval;
        private Label labelJobIntervalAfter;
        private PictureBox pctJobInterval;
        private SuperTabControl superTabControl;
        private SuperTabControlPanel superTabControlPanels;
        private SuperTabControlPanel superTabControlPanelMappings;
        private ToolTip toolTip1;
        private Label labelDeleteWhenNotAvailableMoreThanBefore;
        private Label labelDeleteWhenNotAvailableMoreThanAfter;
        private IntegerInput integerInputDeleteWhenNotAvailableMoreThan;
        private PictureBox pctDeleteWhenNotAvailableMoreThan;
        private SuperTabItem superTabItemMappings;
        private Label lbSiteMappings;
        private PictureBox pctSiteMappings;
        private Label lbDnsMappings;
        private PictureBox pctDnsMappings;
        private TextBoxX tbSiteMappings;
        private TextBoxX tbDnsMappings;
        private Label lbFolderMappings;
        private PictureBox pctFolderMappings;
        private TextBoxX tbFolderMappings;

        /// <summary>
        /// Cleared by Init for intervals under one hour, so the OK handler leaves JobInterval
        /// untouched.
        /// </summary>
        private bool _jobIntervalChangeAllowed = true;

        public SyncDialog()
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
        }
        
        /// <summary>
        /// Returns the live list that the tree handlers mutate, not a copy.
        /// </summary>
        public List<string> Exclusions
        {
            get => _exclusions;
            private set => _exclusions = value;
        }

        public string DnsMappings
        {
            get => _dnsMappings;
            set => _dnsMappings = value;
        }

        public string SiteMappings
        {
            get => _siteMappings;
            set => _siteMappings = value;
        }
        
        public string FolderMappings
        {
            get => _folderMappings;
            set => _folderMappings = value;
        }
        
        public bool SyncEnabled
        {
            get => _syncEnabled;
            set => _syncEnabled = value;
        }

        public TimeSpan? JobInterval
        {
            get => _jobInterval;
            set => _jobInterval = value;
        }
        
        public TimeSpan DeleteWhenNotAvailableMoreThan
        {
            get => _deleteWhenNotAvailableMoreThan;
            set => _deleteWhenNotAvailableMoreThan = value;
        }

        public bool IncludeExistingComputers
        {
            get => _includeExistingComputers;
            set => _includeExistingComputers = value;
        }
        
        /// <summary>
        /// Must be called before the dialog is shown, because it fills every control from
        /// connection.FolderSyncSettings, obtains the site provider and hooks the closing
        /// validator.
        /// </summary>
        public void Init(
            paConsoleEngine engine, 
            cuAzureConnectionTreeItem connection, 
            bool exclusionEnabled,
            string exclusionTooltip)
        {
            _tenantName = engine.CurrentOrganization.OrganizationName;
            _siteMap = engine.GetProvider<ISiteMap>();

            var settings = connection.FolderSyncSettings;
            // Only the keys of the stored exclusion pairs are kept; a null collection yields an
            // empty list.
            Exclusions = settings.Exclusions?.Select(kv => kv.Key).ToList() ?? new List<string>();

            var treeDb = new FolderTreeDb(engine.RecordsDB);
            superTabItemFolders.Enabled = exclusionEnabled;
            // The Folders tab is enabled by the flag alone, but the tree is loaded only when AVD
            // collection is also on; otherwise the tab only gets the explanatory tooltip.
            if (exclusionEnabled && !connection.IsAvdCollectionDisabled)
            {
                // Removes the info icon that the designer places on the tab, since the tab is
                // usable here.
                superTabItemFolders.Image = null;

                var parents = new CloudConnectionParents(
                    connection.sName, 
                    connection.SubscriptionId, 
                    !connection.IsAvdCollectionDisabled);

                ucFolders.PerformTreeTrimQuery(new TreeTrimQuery(treeDb, parents));

                // Runs after the tree is filled so stored exclusions show as unchecked nodes.
                // Programmatic changes raise AfterCheck with TreeViewAction.Unknown, which the
                // handler ignores, so the seeded list is not rebuilt here.
                ApplyExclusionsToCheckboxes(ucFolders.Nodes);
            }
            else
            {
                superTabItemFolders.Tooltip = exclusionTooltip;
            }
            
            // A zero interval is shown as one hour, matching the input's minimum of 1.
            if (settings.JobInterval == TimeSpan.Zero)
            {
                settings.JobInterval = TimeSpan.FromHours(1);
            }

            checkBoxXEnableSyncSettings.Checked = settings.Enabled;
            // Math.Round uses banker's rounding, so 1.5 hours displays as 2 and 2.5 hours also
            // displays as 2.
            integerInputJobInterval.Value = (int)Math.Round(settings.JobInterval.TotalHours);
            integerInputDeleteWhenNotAvailableMoreThan.Value = 
                (int)Math.Round(settings.DeleteWhenNotAvailableMoreThan.TotalHours);
            checkBoxXIncludeExistingComputers.Checked = settings.IncludeExistingComputers;
            tbDnsMappings.Text = settings.DnsMappings;
            tbSiteMappings.Text = settings.SiteMappings;
            tbFolderMappings.Text = settings.FolderMappings;
            
            toolTip1.SetToolTip(this.pctEnableSyncSettings, "Click the checkbox to enable built-in machine synchronization for the selected connection.");
            toolTip1.SetToolTip(this.pctIncludeExistingComputers, "Enable this option to allow computer movements between any folders. If unchecked, only machines under the synced Cloud Connection/EUC Environment folders can be moved; those outside remain untouched.");
            toolTip1.SetToolTip(this.pctJobInterval, "Set the synchronization duration in hourly increments. The minimum allowed duration is 1 hour.");
            toolTip1.SetToolTip(this.pctDeleteWhenNotAvailableMoreThan, "Set the absent duration in hourly increments. If a machine isn't located in the source folder path after the absent duration, it will be automatically removed from the folder tree.");
            toolTip1.SetToolTip(this.pctSiteMappings, "Format: mode,pattern,site or pattern,site. Mode 0 matches machines and folders, 1 matches machines only, 2 matches folders only. Pattern supports * wildcards.");
            toolTip1.SetToolTip(this.pctDnsMappings, "Format: mode,pattern,dns or pattern,dns. Mode 0 matches machines and folders, 1 matches machines only, 2 matches folders only. Pattern supports * wildcards.");
            toolTip1.SetToolTip(this.pctFolderMappings, "Enter a folder path or a machine name pattern, using '*' as a wildcard. Separate multiple entries with a comma, followed by the ZalriVio folder name.");

            // An interval under an hour, such as 30 minutes, would display as 0 hours. It is shown
            // in minutes instead, read-only, and the flag stops OK from converting it back to
            // hours.
            if (settings.JobInterval.TotalHours < 1)
            {
                _jobIntervalChangeAllowed = false;
                integerInputJobInterval.Value = (int)Math.Round(settings.JobInterval.TotalMinutes);
                integerInputJobInterval.Enabled = false;
                labelJobIntervalAfter.Text = "minute(s)";
                toolTip1.SetToolTip(this.pctJobInterval, "Please use \"EUCSyncConfig.\" PowerShell cmdlets to manage synchronization interval.");
            }

            // Validation exists only after Init, because it needs _siteMap and _tenantName set
            // above.
            FormClosing += panelFolders_OnFormClosing;
        }

        /// <summary>
        /// Depth-first walk that unchecks every node whose path matches an exclusion and always
        /// continues into the children. A node without TreeNodeAttributes passes a null path to the
        /// comparison.
        /// </summary>
        private void ApplyExclusionsToCheckboxes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                var path = (node.Tag as TreeNodeAttributes)?.Path;
                if (Exclusions.Any(x => CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordPathEqualsToPath(x, path)))
                {
                    ucFolders.SetCheckedWithoutEvent(node, false);
                }

                ApplyExclusionsToCheckboxes(node.Nodes);
            }
        }
        
        /// <summary>
        /// Ignores programmatic changes (Unknown action). For user clicks it clears the list and
        /// derives it again from the whole tree.
        /// </summary>
        private void ucFolders_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Action == TreeViewAction.Unknown)
            {
                return;
            }

            Exclusions.Clear();
            AddExclusionsFromNodes(ucFolders.Nodes);
        }

        /// <summary>
        /// An unchecked node contributes only its own path and its children are not visited. For
        /// example, with A checked, A/B unchecked and A/B/C unchecked, only A/B is added. Checked
        /// nodes recurse into their children.
        /// </summary>
        private void AddExclusionsFromNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                var path = (node.Tag as TreeNodeAttributes)?.Path;
                if (!node.Checked)
                {
                    Exclusions.Add(path);
                }
                else
                {
                    AddExclusionsFromNodes(node.Nodes);
                }
            }
        }
        
        /// <summary>
        /// The properties are set before Close() so that the FormClosing handler validates the
        /// values just entered. Hour counts become whole-hour spans, for example 3 becomes
        /// 03:00:00.
        /// </summary>
        private void panelFolders_OkSync(object sender, EventArgs e)
        {
            SyncEnabled = checkBoxXEnableSyncSettings.Checked;
            if (_jobIntervalChangeAllowed)
            {
                JobInterval = new TimeSpan(integerInputJobInterval.Value, 0, 0);
            }
            DeleteWhenNotAvailableMoreThan = new TimeSpan(integerInputDeleteWhenNotAvailableMoreThan.Value, 0, 0);
            IncludeExistingComputers = checkBoxXIncludeExistingComputers.Checked;
            DnsMappings = tbDnsMappings.Text;
            SiteMappings = tbSiteMappings.Text;
            FolderMappings = tbFolderMappings.Text;

            Close();
        }
        
        /// <summary>
        /// Runs only for an OK result. The three checks are independent, so several error boxes can
        /// appear in turn, and any failure cancels the close so the user can fix the text.
        /// </summary>
        private void panelFolders_OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                if (!MappingParser.ParseDnsMappings(DnsMappings))
                {
                    MessageBoxEx.Show(
                        "DNS mappings records are not valid. Please verify and fix them.",
                        "Validation error", 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Error);
                    e.Cancel = true;
                }

                // Site mappings are checked against the names currently returned by the site
                // provider. Unknown names come back in missingSiteNames for a more specific
                // message.
                if (!MappingParser.ParseSiteMappings(
                        SiteMappings,
                        _siteMap.GetSites().Select(x => x.SiteName).ToList(),
                        out var missingSiteNames))
                {
                    var message = "Site mappings records are not valid. Please verify and fix them.";
                    if (missingSiteNames.Any())
                    {
                        // Joins the missing names as "A;B". TrimEnd drops any trailing separators.
                        message = "Site Name(s): " + 
                                  String.Join(";", missingSiteNames).TrimEnd(';') +
                                  " doesn't exists. Please verify and fix them.";
                    }
                    
                    MessageBoxEx.Show(
                        message,
                        "Validation error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    e.Cancel = true;
                }

                // The parser supplies the error text itself through invalidMapping, which is shown
                // as-is.
                if (!MappingParser.ParseFolderMappings(FolderMappings, _tenantName, out var invalidMapping))
                {
                    MessageBoxEx.Show(
                        invalidMapping,
                        "Validation error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// When disposing, releases the component container, including the tooltip and the folder
        /// tree, before the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout with three tabs in the order Sync Settings, Folders, Mappings. OK and
        /// Cancel are the Accept and Cancel buttons and set DialogResult. Both integer inputs have
        /// a minimum of 1, with defaults of 1 and 24.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyncDialog));
            this.panelFolders = new DevComponents.DotNetBar.PanelEx();
            this.ucFolders = new paConsole.UI.AWS.Sync.CustomControls.TreeViewWithoutCheckboxEvents(this.components);
            this.buttonXOK = new DevComponents.DotNetBar.ButtonX();
            this.buttonXCancel = new DevComponents.DotNetBar.ButtonX();
            this.superTabItemSyncSettings = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanelSettings = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.panelSettings = new DevComponents.DotNetBar.PanelEx();
            this.labelDeleteWhenNotAvailableMoreThanBefore = new System.Windows.Forms.Label();
            this.labelDeleteWhenNotAvailableMoreThanAfter = new System.Windows.Forms.Label();
            this.integerInputDeleteWhenNotAvailableMoreThan = new DevComponents.Editors.IntegerInput();
            this.pctDeleteWhenNotAvailableMoreThan = new System.Windows.Forms.PictureBox();
            this.checkBoxXEnableSyncSettings = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.pctEnableSyncSettings = new System.Windows.Forms.PictureBox();
            this.checkBoxXIncludeExistingComputers = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.pctIncludeExistingComputers = new System.Windows.Forms.PictureBox();
            this.labelJobIntervalBefore = new System.Windows.Forms.Label();
            this.integerInputJobInterval = new DevComponents.Editors.IntegerInput();
            this.labelJobIntervalAfter = new System.Windows.Forms.Label();
            this.pctJobInterval = new System.Windows.Forms.PictureBox();
            this.superTabItemFolders = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanels = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.superTabControl = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanelMappings = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.pctFolderMappings = new System.Windows.Forms.PictureBox();
            this.lbFolderMappings = new System.Windows.Forms.Label();
            this.pctSiteMappings = new System.Windows.Forms.PictureBox();
            this.pctDnsMappings = new System.Windows.Forms.PictureBox();
            this.lbSiteMappings = new System.Windows.Forms.Label();
            this.lbDnsMappings = new System.Windows.Forms.Label();
            this.tbSiteMappings = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.tbDnsMappings = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.superTabItemMappings = new DevComponents.DotNetBar.SuperTabItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tbFolderMappings = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.panelFolders.SuspendLayout();
            this.superTabControlPanelSettings.SuspendLayout();
            this.panelSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integerInputDeleteWhenNotAvailableMoreThan)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctDeleteWhenNotAvailableMoreThan)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctEnableSyncSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctIncludeExistingComputers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.integerInputJobInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctJobInterval)).BeginInit();
            this.superTabControlPanels.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl)).BeginInit();
            this.superTabControl.SuspendLayout();
            this.superTabControlPanelMappings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctFolderMappings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctSiteMappings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctDnsMappings)).BeginInit();
            this.SuspendLayout();
            // 
            // panelFolders
            // 
            this.panelFolders.AutoScroll = true;
            this.panelFolders.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelFolders.Controls.Add(this.ucFolders);
            this.panelFolders.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelFolders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFolders.Location = new System.Drawing.Point(0, 0);
            this.panelFolders.Margin = new System.Windows.Forms.Padding(2);
            this.panelFolders.Name = "panelFolders";
            this.panelFolders.Size = new System.Drawing.Size(324, 248);
            this.panelFolders.TabIndex = 0;
            // 
            // ucFolders
            // 
            this.ucFolders.CheckBoxes = true;
            this.ucFolders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucFolders.Indent = 19;
            this.ucFolders.ItemHeight = 20;
            this.ucFolders.LabelEdit = true;
            this.ucFolders.Location = new System.Drawing.Point(0, 0);
            this.ucFolders.Margin = new System.Windows.Forms.Padding(2);
            this.ucFolders.MultiSelect = false;
            this.ucFolders.Name = "ucFolders";
            this.ucFolders.ShowNodeToolTips = true;
            this.ucFolders.Size = new System.Drawing.Size(314, 254);
            this.ucFolders.TabIndex = 1;
            this.ucFolders.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.ucFolders_AfterCheck);
            // 
            // buttonXOK
            // 
            this.buttonXOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonXOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonXOK.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonXOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonXOK.Location = new System.Drawing.Point(153, 453);
            this.buttonXOK.Margin = new System.Windows.Forms.Padding(2);
            this.buttonXOK.Name = "btnOK";
            this.buttonXOK.Size = new System.Drawing.Size(75, 23);
            this.buttonXOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonXOK.TabIndex = 2;
            this.buttonXOK.Text = "&OK";
            this.buttonXOK.Click += new System.EventHandler(this.panelFolders_OkSync);
            // 
            // buttonXCancel
            // 
            this.buttonXCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonXCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonXCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonXCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonXCancel.Location = new System.Drawing.Point(232, 453);
            this.buttonXCancel.Margin = new System.Windows.Forms.Padding(2);
            this.buttonXCancel.Name = "btnCancel";
            this.buttonXCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonXCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonXCancel.TabIndex = 3;
            this.buttonXCancel.Text = "&Cancel";
            // 
            // superTabItemSyncSettings
            // 
            this.superTabItemSyncSettings.AttachedControl = this.superTabControlPanelSettings;
            this.superTabItemSyncSettings.GlobalItem = false;
            this.superTabItemSyncSettings.Name = "stSyncSettings";
            this.superTabItemSyncSettings.Text = "Sync Settings";
            // 
            // superTabControlPanelSettings
            // 
            this.superTabControlPanelSettings.Controls.Add(this.panelSettings);
            this.superTabControlPanelSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanelSettings.Location = new System.Drawing.Point(0, 31);
            this.superTabControlPanelSettings.Margin = new System.Windows.Forms.Padding(2);
            this.superTabControlPanelSettings.Name = "superTabControlPanelSettings";
            this.superTabControlPanelSettings.Size = new System.Drawing.Size(324, 410);
            this.superTabControlPanelSettings.TabIndex = 1;
            this.superTabControlPanelSettings.TabItem = this.superTabItemSyncSettings;
            // 
            // panelSettings
            // 
            this.panelSettings.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSettings.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelSettings.Controls.Add(this.labelDeleteWhenNotAvailableMoreThanBefore);
            this.panelSettings.Controls.Add(this.labelDeleteWhenNotAvailableMoreThanAfter);
            this.panelSettings.Controls.Add(this.integerInputDeleteWhenNotAvailableMoreThan);
            this.panelSettings.Controls.Add(this.pctDeleteWhenNotAvailableMoreThan);
            this.panelSettings.Controls.Add(this.checkBoxXEnableSyncSettings);
            this.panelSettings.Controls.Add(this.pctEnableSyncSettings);
            this.panelSettings.Controls.Add(this.checkBoxXIncludeExistingComputers);
            this.panelSettings.Controls.Add(this.pctIncludeExistingComputers);
            this.panelSettings.Controls.Add(this.labelJobIntervalBefore);
            this.panelSettings.Controls.Add(this.integerInputJobInterval);
            this.panelSettings.Controls.Add(this.labelJobIntervalAfter);
            this.panelSettings.Controls.Add(this.pctJobInterval);
            this.panelSettings.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSettings.Location = new System.Drawing.Point(0, 0);
            this.panelSettings.Margin = new System.Windows.Forms.Padding(2);
            this.panelSettings.Name = "panelSettings";
            this.panelSettings.Size = new System.Drawing.Size(324, 410);
            this.panelSettings.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelSettings.TabIndex = 1;
            // 
            // labelDeleteWhenNotAvailableMoreThanBefore
            // 
            this.labelDeleteWhenNotAvailableMoreThanBefore.Location = new System.Drawing.Point(5, 123);
            this.labelDeleteWhenNotAvailableMoreThanBefore.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelDeleteWhenNotAvailableMoreThanBefore.Name = "labelDeleteWhenNotAvailableMoreThanBefore";
            this.labelDeleteWhenNotAvailableMoreThanBefore.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.labelDeleteWhenNotAvailableMoreThanBefore.Size = new System.Drawing.Size(205, 20);
            this.labelDeleteWhenNotAvailableMoreThanBefore.TabIndex = 0;
            this.labelDeleteWhenNotAvailableMoreThanBefore.Text = "Remove machine when absent more than";
            this.labelDeleteWhenNotAvailableMoreThanBefore.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelDeleteWhenNotAvailableMoreThanAfter
            // 
            this.labelDeleteWhenNotAvailableMoreThanAfter.Location = new System.Drawing.Point(260, 123);
            this.labelDeleteWhenNotAvailableMoreThanAfter.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelDeleteWhenNotAvailableMoreThanAfter.Name = "labelDeleteWhenNotAvailableMoreThanAfter";
            this.labelDeleteWhenNotAvailableMoreThanAfter.Size = new System.Drawing.Size(40, 20);
            this.labelDeleteWhenNotAvailableMoreThanAfter.TabIndex = 1;
            this.labelDeleteWhenNotAvailableMoreThanAfter.Text = "hour(s)";
            this.labelDeleteWhenNotAvailableMoreThanAfter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // integerInputDeleteWhenNotAvailableMoreThan
            // 
            this.integerInputDeleteWhenNotAvailableMoreThan.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.integerInputDeleteWhenNotAvailableMoreThan.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.integerInputDeleteWhenNotAvailableMoreThan.Location = new System.Drawing.Point(210, 123);
            this.integerInputDeleteWhenNotAvailableMoreThan.Margin = new System.Windows.Forms.Padding(2);
            this.integerInputDeleteWhenNotAvailableMoreThan.MinValue = 1;
            this.integerInputDeleteWhenNotAvailableMoreThan.Name = "integerInputDeleteWhenNotAvailableMoreThan";
            this.integerInputDeleteWhenNotAvailableMoreThan.ShowUpDown = true;
            this.integerInputDeleteWhenNotAvailableMoreThan.Size = new System.Drawing.Size(48, 20);
            this.integerInputDeleteWhenNotAvailableMoreThan.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.integerInputDeleteWhenNotAvailableMoreThan.TabIndex = 4;
            this.integerInputDeleteWhenNotAvailableMoreThan.Value = 24;
            // 
            // pctDeleteWhenNotAvailableMoreThan
            // 
            this.pctDeleteWhenNotAvailableMoreThan.Image = global::paConsole.UI.Properties.Resources.info;
            this.pctDeleteWhenNotAvailableMoreThan.Location = new System.Drawing.Point(300, 123);
            this.pctDeleteWhenNotAvailableMoreThan.Margin = new System.Windows.Forms.Padding(2);
            this.pctDeleteWhenNotAvailableMoreThan.Name = "pctDeleteWhenNotAvailableMoreThan";
            this.pctDeleteWhenNotAvailableMoreThan.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.pctDeleteWhenNotAvailableMoreThan.Size = new System.Drawing.Size(18, 20);
            this.pctDeleteWhenNotAvailableMoreThan.TabIndex = 5;
            this.pctDeleteWhenNotAvailableMoreThan.TabStop = false;
            // 
            // checkBoxXEnableSyncSettings
            // 
            this.checkBoxXEnableSyncSettings.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.checkBoxXEnableSyncSettings.FocusCuesEnabled = false;
            this.checkBoxXEnableSyncSettings.Location = new System.Drawing.Point(8, 2);
            this.checkBoxXEnableSyncSettings.Margin = new System.Windows.Forms.Padding(2);
            this.checkBoxXEnableSyncSettings.Name = "cbEnableSyncSettings";
            this.checkBoxXEnableSyncSettings.Size = new System.Drawing.Size(170, 41);
            this.checkBoxXEnableSyncSettings.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.checkBoxXEnableSyncSettings.TabIndex = 0;
            this.checkBoxXEnableSyncSettings.Text = "Enable built-in synchronization";
            // 
            // pctEnableSyncSettings
            // 
            this.pctEnableSyncSettings.Image = global::paConsole.UI.Properties.Resources.info;
            this.pctEnableSyncSettings.Location = new System.Drawing.Point(178, 2);
            this.pctEnableSyncSettings.Margin = new System.Windows.Forms.Padding(2);
            this.pctEnableSyncSettings.Name = "pctSyncEnableSyncSettings";
            this.pctEnableSyncSettings.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.pctEnableSyncSettings.Size = new System.Drawing.Size(18, 41);
            this.pctEnableSyncSettings.TabIndex = 6;
            this.pctEnableSyncSettings.TabStop = false;
            // 
            // checkBoxXIncludeExistingComputers
            // 
            this.checkBoxXIncludeExistingComputers.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.checkBoxXIncludeExistingComputers.FocusCuesEnabled = false;
            this.checkBoxXIncludeExistingComputers.Location = new System.Drawing.Point(8, 39);
            this.checkBoxXIncludeExistingComputers.Margin = new System.Windows.Forms.Padding(2);
            this.checkBoxXIncludeExistingComputers.Name = "cbIncludeExistingComputers";
            this.checkBoxXIncludeExistingComputers.Size = new System.Drawing.Size(150, 41);
            this.checkBoxXIncludeExistingComputers.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.checkBoxXIncludeExistingComputers.TabIndex = 1;
            this.checkBoxXIncludeExistingComputers.Text = "Include existing computers";
            // 
            // pctIncludeExistingComputers
            // 
            this.pctIncludeExistingComputers.Image = global::paConsole.UI.Properties.Resources.info;
            this.pctIncludeExistingComputers.Location = new System.Drawing.Point(158, 39);
            this.pctIncludeExistingComputers.Margin = new System.Windows.Forms.Padding(2);
            this.pctIncludeExistingComputers.Name = "pctIncludeExistingComputers";
            this.pctIncludeExistingComputers.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.pctIncludeExistingComputers.Size = new System.Drawing.Size(18, 41);
            this.pctIncludeExistingComputers.TabIndex = 7;
            this.pctIncludeExistingComputers.TabStop = false;
            // 
            // labelJobIntervalBefore
            // 
            this.labelJobIntervalBefore.Location = new System.Drawing.Point(5, 89);
            this.labelJobIntervalBefore.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelJobIntervalBefore.Name = "labelJobIntervalBefore";
            this.labelJobIntervalBefore.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.labelJobIntervalBefore.Size = new System.Drawing.Size(135, 20);
            this.labelJobIntervalBefore.TabIndex = 8;
            this.labelJobIntervalBefore.Text = "Run synchronization every";
            this.labelJobIntervalBefore.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // integerInputJobInterval
            // 
            this.integerInputJobInterval.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.integerInputJobInterval.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.integerInputJobInterval.Location = new System.Drawing.Point(140, 89);
            this.integerInputJobInterval.Margin = new System.Windows.Forms.Padding(2);
            this.integerInputJobInterval.MinValue = 1;
            this.integerInputJobInterval.Name = "integerInputJobInterval";
            this.integerInputJobInterval.ShowUpDown = true;
            this.integerInputJobInterval.Size = new System.Drawing.Size(48, 20);
            this.integerInputJobInterval.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.integerInputJobInterval.TabIndex = 2;
            this.integerInputJobInterval.Value = 1;
            // 
            // labelJobIntervalAfter
            // 
            this.labelJobIntervalAfter.Location = new System.Drawing.Point(190, 89);
            this.labelJobIntervalAfter.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelJobIntervalAfter.Name = "labelJobIntervalAfter";
            this.labelJobIntervalAfter.Size = new System.Drawing.Size(50, 20);
            this.labelJobIntervalAfter.TabIndex = 9;
            this.labelJobIntervalAfter.Text = "hour(s)";
            this.labelJobIntervalAfter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pctJobInterval
            // 
            this.pctJobInterval.Image = global::paConsole.UI.Properties.Resources.info;
            this.pctJobInterval.Location = new System.Drawing.Point(240, 89);
            this.pctJobInterval.Margin = new System.Windows.Forms.Padding(2);
            this.pctJobInterval.Name = "pctJobInterval";
            this.pctJobInterval.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.pctJobInterval.Size = new System.Drawing.Size(18, 20);
            this.pctJobInterval.TabIndex = 10;
            this.pctJobInterval.TabStop = false;
            // 
            // superTabItemFolders
            // 
            this.superTabItemFolders.AttachedControl = this.superTabControlPanels;
            this.superTabItemFolders.GlobalItem = false;
            this.superTabItemFolders.Image = global::paConsole.UI.Properties.Resources.info;
            this.superTabItemFolders.ImageAlignment = DevComponents.DotNetBar.ImageAlignment.MiddleCenter;
            this.superTabItemFolders.Name = "stFolders";
            this.superTabItemFolders.Text = "Folders";
            // 
            // superTabControlPanels
            // 
            this.superTabControlPanels.Controls.Add(this.panelFolders);
            this.superTabControlPanels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanels.Location = new System.Drawing.Point(0, 31);
            this.superTabControlPanels.Margin = new System.Windows.Forms.Padding(2);
            this.superTabControlPanels.Name = "superTabControlPanelFolders";
            this.superTabControlPanels.Size = new System.Drawing.Size(324, 248);
            this.superTabControlPanels.TabIndex = 0;
            this.superTabControlPanels.TabItem = this.superTabItemFolders;
            // 
            // superTabControl
            // 
            this.superTabControl.BackColor = System.Drawing.Color.White;
            this.superTabControl.ControlBox.CloseBox.Name = "";
            this.superTabControl.ControlBox.MenuBox.Name = "";
            this.superTabControl.ControlBox.Name = "";
            this.superTabControl.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControl.ControlBox.MenuBox,
            this.superTabControl.ControlBox.CloseBox});
            this.superTabControl.Controls.Add(this.superTabControlPanelMappings);
            this.superTabControl.Controls.Add(this.superTabControlPanelSettings);
            this.superTabControl.Controls.Add(this.superTabControlPanels);
            this.superTabControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.superTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.superTabControl.ForeColor = System.Drawing.Color.Black;
            this.superTabControl.Location = new System.Drawing.Point(0, 0);
            this.superTabControl.Margin = new System.Windows.Forms.Padding(2);
            this.superTabControl.Name = "tbTabControl";
            this.superTabControl.ReorderTabsEnabled = true;
            this.superTabControl.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.superTabControl.SelectedTabIndex = 0;
            this.superTabControl.Size = new System.Drawing.Size(324, 441);
            this.superTabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.superTabControl.TabIndex = 5;
            this.superTabControl.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabItemSyncSettings,
            this.superTabItemFolders,
            this.superTabItemMappings});
            // 
            // superTabControlPanelMappings
            // 
            this.superTabControlPanelMappings.Controls.Add(this.tbFolderMappings);
            this.superTabControlPanelMappings.Controls.Add(this.pctFolderMappings);
            this.superTabControlPanelMappings.Controls.Add(this.lbFolderMappings);
            this.superTabControlPanelMappings.Controls.Add(this.pctSiteMappings);
            this.superTabControlPanelMappings.Controls.Add(this.pctDnsMappings);
            this.superTabControlPanelMappings.Controls.Add(this.lbSiteMappings);
            this.superTabControlPanelMappings.Controls.Add(this.lbDnsMappings);
            this.superTabControlPanelMappings.Controls.Add(this.tbSiteMappings);
            this.superTabControlPanelMappings.Controls.Add(this.tbDnsMappings);
            this.superTabControlPanelMappings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanelMappings.Location = new System.Drawing.Point(0, 31);
            this.superTabControlPanelMappings.Name = "superTabControlPanelDnsMappings";
            this.superTabControlPanelMappings.Size = new System.Drawing.Size(324, 410);
            this.superTabControlPanelMappings.TabIndex = 0;
            this.superTabControlPanelMappings.TabItem = this.superTabItemMappings;
            // 
            // pctFolderMappings
            // 
            this.pctFolderMappings.Image = global::paConsole.UI.Properties.Resources.info;
            this.pctFolderMappings.Location = new System.Drawing.Point(85, 252);
            this.pctFolderMappings.Name = "pctFolderMappings";
            this.pctFolderMappings.Size = new System.Drawing.Size(20, 20);
            this.pctFolderMappings.TabIndex = 17;
            this.pctFolderMappings.TabStop = false;
            // 
            // lbFolderMappings
            // 
            this.lbFolderMappings.BackColor = System.Drawing.Color.Transparent;
            this.lbFolderMappings.Location = new System.Drawing.Point(2, 252);
            this.lbFolderMappings.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFolderMappings.Name = "lbFolderMappings";
            this.lbFolderMappings.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lbFolderMappings.Size = new System.Drawing.Size(103, 20);
            this.lbFolderMappings.TabIndex = 16;
            this.lbFolderMappings.Text = "Folder mappings:";
            this.lbFolderMappings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pctSiteMappings
            // 
            this.pctSiteMappings.Image = global::paConsole.UI.Properties.Resources.info;
            this.pctSiteMappings.Location = new System.Drawing.Point(74, 128);
            this.pctSiteMappings.Name = "pctSiteMappings";
            this.pctSiteMappings.Size = new System.Drawing.Size(20, 20);
            this.pctSiteMappings.TabIndex = 14;
            this.pctSiteMappings.TabStop = false;
            // 
            // pctDnsMappings
            // 
            this.pctDnsMappings.Image = global::paConsole.UI.Properties.Resources.info;
            this.pctDnsMappings.Location = new System.Drawing.Point(79, 4);
            this.pctDnsMappings.Name = "pctDnsMappings";
            this.pctDnsMappings.Size = new System.Drawing.Size(20, 20);
            this.pctDnsMappings.TabIndex = 13;
            this.pctDnsMappings.TabStop = false;
            // 
            // lbSiteMappings
            // 
            this.lbSiteMappings.BackColor = System.Drawing.Color.Transparent;
            this.lbSiteMappings.Location = new System.Drawing.Point(2, 128);
            this.lbSiteMappings.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbSiteMappings.Name = "lbSiteMappings";
            this.lbSiteMappings.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lbSiteMappings.Size = new System.Drawing.Size(98, 20);
            this.lbSiteMappings.TabIndex = 10;
            this.lbSiteMappings.Text = "Site mappings:";
            this.lbSiteMappings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbDnsMappings
            // 
            this.lbDnsMappings.BackColor = System.Drawing.Color.Transparent;
            this.lbDnsMappings.Location = new System.Drawing.Point(2, 2);
            this.lbDnsMappings.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDnsMappings.Name = "lbDnsMappings";
            this.lbDnsMappings.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lbDnsMappings.Size = new System.Drawing.Size(98, 20);
            this.lbDnsMappings.TabIndex = 9;
            this.lbDnsMappings.Text = "DNS mappings:";
            this.lbDnsMappings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbSiteMappings
            // 
            this.tbSiteMappings.AcceptsReturn = true;
            this.tbSiteMappings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSiteMappings.BackColor = System.Drawing.Color.White;
            this.tbSiteMappings.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tbSiteMappings.DisabledBackColor = System.Drawing.Color.White;
            this.tbSiteMappings.ForeColor = System.Drawing.Color.Black;
            this.tbSiteMappings.Location = new System.Drawing.Point(2, 150);
            this.tbSiteMappings.Margin = new System.Windows.Forms.Padding(2);
            this.tbSiteMappings.Multiline = true;
            this.tbSiteMappings.Name = "tbSiteMappings";
            this.tbSiteMappings.Size = new System.Drawing.Size(320, 100);
            this.tbSiteMappings.TabIndex = 1;
            // 
            // tbDnsMappings
            // 
            this.tbDnsMappings.AcceptsReturn = true;
            this.tbDnsMappings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDnsMappings.BackColor = System.Drawing.Color.White;
            this.tbDnsMappings.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tbDnsMappings.DisabledBackColor = System.Drawing.Color.White;
            this.tbDnsMappings.ForeColor = System.Drawing.Color.Black;
            this.tbDnsMappings.Location = new System.Drawing.Point(2, 26);
            this.tbDnsMappings.Margin = new System.Windows.Forms.Padding(2);
            this.tbDnsMappings.Multiline = true;
            this.tbDnsMappings.Name = "tbDnsMappings";
            this.tbDnsMappings.Size = new System.Drawing.Size(320, 100);
            this.tbDnsMappings.TabIndex = 0;
            // 
            // superTabItemMappings
            // 
            this.superTabItemMappings.AttachedControl = this.superTabControlPanelMappings;
            this.superTabItemMappings.GlobalItem = false;
            this.superTabItemMappings.Name = "spDnsMappings";
            this.superTabItemMappings.Text = "Mappings";
            // 
            // tbFolderMappings
            // 
            this.tbFolderMappings.AcceptsReturn = true;
            this.tbFolderMappings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFolderMappings.BackColor = System.Drawing.Color.White;
            this.tbFolderMappings.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tbFolderMappings.DisabledBackColor = System.Drawing.Color.White;
            this.tbFolderMappings.ForeColor = System.Drawing.Color.Black;
            this.tbFolderMappings.Location = new System.Drawing.Point(2, 274);
            this.tbFolderMappings.Margin = new System.Windows.Forms.Padding(2);
            this.tbFolderMappings.Multiline = true;
            this.tbFolderMappings.Name = "tbFolderMappings";
            this.tbFolderMappings.Size = new System.Drawing.Size(320, 100);
            this.tbFolderMappings.TabIndex = 18;
            // 
            // SyncDialog
            // 
            this.AcceptButton = this.buttonXOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonXCancel;
            this.ClientSize = new System.Drawing.Size(324, 485);
            this.Controls.Add(this.superTabControl);
            this.Controls.Add(this.buttonXCancel);
            this.Controls.Add(this.buttonXOK);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(340, 324);
            this.Name = "SyncDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sync";
            this.panelFolders.ResumeLayout(false);
            this.superTabControlPanelSettings.ResumeLayout(false);
            this.panelSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.integerInputDeleteWhenNotAvailableMoreThan)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctDeleteWhenNotAvailableMoreThan)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctEnableSyncSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctIncludeExistingComputers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.integerInputJobInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctJobInterval)).EndInit();
            this.superTabControlPanels.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl)).EndInit();
            this.superTabControl.ResumeLayout(false);
            this.superTabControlPanelMappings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctFolderMappings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctSiteMappings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctDnsMappings)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
