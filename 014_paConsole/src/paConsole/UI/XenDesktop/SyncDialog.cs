/*
 * Shows a modal editor for one connection's folder-sync settings. Init loads the connection's
 * stored settings into the controls and fills a checkbox tree of folders under the connection.
 * Unchecked folders become relative exclusion paths in Exclusions, which is rebuilt after every
 * user check change. On OK, btnOK_Click copies the controls into public properties that the caller
 * reads after the dialog closes. The FormClosing handler that Init attaches validates the three
 * mapping texts and keeps the dialog open on any failure. Init must run before the dialog is
 * shown, because validation relies on the site map and organization name it stores.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using DevComponents.Editors;
using paConsole.UI.TreeViews;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace paConsole.UI.XenDesktop
{
    /// <summary>
    /// Cancel closes without validation because the FormClosing handler checks only for
    /// DialogResult.OK.
    /// </summary>
    public class SyncDialog : MetroForm
    {
        /// <summary>
        /// Set in InitTreeView; at closing it supplies the list of known site names for checking
        /// site mappings.
        /// </summary>
        private ISiteMap _siteMap;

        private string _dnsMappings;
        private string _siteMappings;
        private string _folderMappings;
        private bool _syncEnabled;
        /// <summary>
        /// Stays null unless OK is pressed while the interval input is editable, so null tells the
        /// caller to keep the stored interval.
        /// </summary>
        private TimeSpan? _jobInterval;
        private TimeSpan _deleteWhenNotAvailableMoreThan;
        private bool _includeExistingComputers;
        private string _connectionPath;
        private string _connectionName;
        private string _organizationName;
        /// <summary>
        /// Holds lower-cased folder paths relative to ConnectionPath; InitTreeView replaces it with
        /// the stored keys and folders_AfterCheck rebuilds it.
        /// </summary>
        private List<string> _exclusions = new List<string>();
        /// <summary>
        /// This flag is using to define to user should use "EUCSyncConfig." PowerShell cmdlets to manage sync interval
        /// </summary>
        private bool isSyncIntervalManagedFromPS = true;

        private System.ComponentModel.IContainer components;
        private ucFoldersScopeTreeView folders;
        private RepositoryTreeImages repositoryTreeImages;
        private ButtonX btnOK;
        private ButtonX btnCancel;
        private SuperTabControlPanel superTabControlPanelFolders;
        private SuperTabControlPanel superTabControlPanelSettings;
        private PanelEx panelFolders;
        private PanelEx panelSettings;
        private CheckBoxX cbEnableSyncSettings;
        private PictureBox pictureBoxEnableSyncSettings;
        private CheckBoxX cbIncludeExistingComputers;
        private PictureBox pictureBoxIncludeExistingComputers;
        private Label labelJobIntervalBefore;
        private IntegerInput integerInputJobInterval;
        private Label labelJobIntervalAfter;
        private PictureBox picJobInterval;
        private SuperTabControl tbTabControl;
        private ToolTip toolTip;
        private Label labelDeleteWhenNotAvailableMoreThanBefore;
        private Label labelDeleteWhenNotAvailableMoreThanAfter;
        private IntegerInput integerInputDeleteWhenNotAvailableMoreThan;
        private PictureBox pictureBoxDeleteWhenNotAvailableMoreThanAfter;
        private SuperTabItem stSyncSettings;
        private SuperTabItem tabExclusions;
        private SuperTabControlPanel superTabControlPanelDnsMappings;
        private TextBoxX tbDnsMappings;
        private SuperTabItem spDnsMappings;
        private TextBoxX tbSiteMappings;
        private Label lbSiteMappings;
        private Label lbDnsMappings;
        private PictureBox pictureBoxSiteMappings;
        private PictureBox pictureBoxDnsMappings;
        private Label lbFolderMappings;
        private TextBoxX tbFolderMappings;
        private PictureBox pctFolderMappings;

        /// <summary>
        /// EntityTypeSet None keeps the tree empty until InitTreeView sets the folder and site
        /// types.
        /// </summary>
        public SyncDialog()
        {
            InitializeComponent();
            folders.EntityTypeSet = CalnoRix.ZalriVio.EntityTypes.None;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Returns the live list, which folders_AfterCheck clears and refills in place.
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

        /// <summary>
        /// Null means the interval was not taken from the form; see isSyncIntervalManagedFromPS.
        /// </summary>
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

        private string ConnectionPath
        {
            get => _connectionPath;
            set => _connectionPath = value;
        }

        private string ConnectionName
        {
            get => _connectionName;
            set => _connectionName = value;
        }

        /// <summary>
        /// With ConnectionPath "root\sites" and ConnectionName "site1", this gives
        /// "root\sites\site1" where the separator is a backslash; both parts are lower-cased in
        /// InitTreeView.
        /// </summary>
        private string ConnectionFullPath => ConnectionPath + System.IO.Path.DirectorySeparatorChar + ConnectionName;

        /// <summary>
        /// BeginUpdate and EndUpdate bracket the tree fill, and the finally block resumes painting
        /// even if InitTreeView throws.
        /// </summary>
        public void Init(CalnoRix.ZalriVio.Client.paConsoleEngine engine, CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem connection, bool exclusionEnabled, string exclusionTooltip)
        {
            try
            {
                tabExclusions.Enabled = exclusionEnabled;

                // When exclusions are disabled, the tab keeps its designer info image and gains
                // the explaining tooltip.
                if (exclusionEnabled)
                {
                    tabExclusions.Image = null;
                }
                else
                {
                    tabExclusions.Tooltip = exclusionTooltip;
                }

                folders.BeginUpdate();

                InitTreeView(engine, connection);

                FormClosing += SyncDialog_FormClosing;
            }
            finally
            {
                folders.EndUpdate();
            }
        }

        /// <summary>
        /// Loads stored settings into controls and builds the folder tree; the fields it sets are
        /// later used by the tree handlers and by closing validation.
        /// </summary>
        private void InitTreeView(CalnoRix.ZalriVio.Client.paConsoleEngine engine, CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem connection)
        {
            // Get organization name to use it in folder mapping validation
            _organizationName = engine.CurrentOrganization.OrganizationName;

            // Save SiteMap object
            _siteMap = engine.GetProvider<ISiteMap>();

            // Get sync settings
            CalnoRix.ZalriVio.Client.FolderSyncSettings folderSyncSettings = connection.FolderSyncSettings;

            // Prepare exclusion list
            Exclusions = folderSyncSettings?.Exclusions?.Select(e => e.Key).ToList() ?? new List<string>();

            // Populate necessary variables
            ConnectionPath = connection.ObjectPath.ToLower();
            // Lower-casing both parts lets later path comparisons against lower-cased record paths
            // line up.
            ConnectionName = connection.sName?.ToLower();
            // Splits the connection's full path on backslashes; the filter below hides records
            // whose path equals any of the resulting paths.
            var allExists = ConnectionFullPath.GetAllHierarchicalPaths('\\');

            // Init folder tree
            folders.EntityTypeSet = CalnoRix.ZalriVio.EntityTypeSet.For(CalnoRix.ZalriVio.eEntityType.XDFolder, CalnoRix.ZalriVio.eEntityType.XDSite, CalnoRix.ZalriVio.eEntityType.XDRFolder);
            // The lambda returns false for a record matching any listed case: the fixed GUID, the
            // connection's parent, the connection itself, a path in allExists, or a path belonging
            // to the connection's full path.
            folders.FilterFunc = record =>
            {
                var isAuthFolder = string.Equals(record.ObjectGuid, "3D7D036F-E57D-4184-9AAE-F2E1D623381E", StringComparison.InvariantCultureIgnoreCase);
                var isSiteFolder = string.Equals(record.ObjectGuid, connection.ParentGuid, StringComparison.InvariantCultureIgnoreCase);
                var isSite = string.Equals(record.ObjectGuid, connection.ObjectGuid, StringComparison.InvariantCultureIgnoreCase);
                var isParentFolder = allExists.Any(e => CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordPathEqualsToPath(record.Path, e));
                var isIntermediateFolder = CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordBelongsToPath(record.Path, ConnectionFullPath);
                return !isAuthFolder
                    && !isSiteFolder
                    && !isSite
                    && !isParentFolder
                    && !isIntermediateFolder;
            };
            // The tree must be built before RecursivelyCheckNodes can set images and check states
            // on its nodes.
            folders.InitTemporaryTree(engine);
            RecursivelyCheckNodes(folders.Nodes);
            // A zero interval becomes one hour, written back into the connection's settings
            // object, so the input shows 1.
            if (folderSyncSettings.JobInterval == TimeSpan.Zero)
                folderSyncSettings.JobInterval = TimeSpan.FromHours(1);
            cbEnableSyncSettings.Checked = folderSyncSettings.Enabled;
            // Math.Round rounds midpoints to even by default, so 2.5 hours shows as 2 and 1.5
            // hours as 2.
            integerInputJobInterval.Value = (int)Math.Round(folderSyncSettings.JobInterval.TotalHours);
            integerInputDeleteWhenNotAvailableMoreThan.Value = (int)Math.Round(folderSyncSettings.DeleteWhenNotAvailableMoreThan.TotalHours);
            cbIncludeExistingComputers.Checked = folderSyncSettings.IncludeExistingComputers;
            tbDnsMappings.Text = folderSyncSettings.DnsMappings;
            tbSiteMappings.Text = folderSyncSettings.SiteMappings;
            tbFolderMappings.Text = folderSyncSettings.FolderMappings;
            toolTip.SetToolTip(pictureBoxEnableSyncSettings, "Click the checkbox to enable built-in machine synchronization for the selected connection.");
            toolTip.SetToolTip(pictureBoxIncludeExistingComputers, "Enable this option to allow computer movements between any folders. If unchecked, only machines under the synced Cloud Connection/EUC Environment folders can be moved; those outside remain untouched.");
            toolTip.SetToolTip(picJobInterval, "Set the synchronization duration in hourly increments. The minimum allowed duration is 1 hour.");
            toolTip.SetToolTip(pictureBoxDeleteWhenNotAvailableMoreThanAfter, "Set the absent duration in hourly increments. If a machine isn't located in the source folder path after the absent duration, it will be automatically removed from the folder tree.");
            toolTip.SetToolTip(pictureBoxSiteMappings, $"Format: mode,pattern,site or pattern,site. Mode 0 matches machines and folders, 1 matches machines only, 2 matches folders only. Pattern supports * wildcards.");
            toolTip.SetToolTip(pictureBoxDnsMappings, $"Format: mode,pattern,dns or pattern,dns. Mode 0 matches machines and folders, 1 matches machines only, 2 matches folders only. Pattern supports * wildcards.");

            // Disable job interval, when job interval less than 1 hour
            if (folderSyncSettings.JobInterval.TotalHours < 1)
            {
                // For example, a stored 30-minute interval shows 30 with a "minute(s)" label, and
                // the input is disabled. Because btnOK_Click then skips JobInterval, it stays
                // null. This tooltip replaces the one set above.
                isSyncIntervalManagedFromPS = false;
                integerInputJobInterval.Value = (int)Math.Round(folderSyncSettings.JobInterval.TotalMinutes);
                integerInputJobInterval.Enabled = false;
                labelJobIntervalAfter.Text = "minute(s)";
                toolTip.SetToolTip(picJobInterval, "Please use \"EUCSyncConfig.\" PowerShell cmdlets to manage synchronization interval.");
            }
        }

        /// <summary>
        /// Checks and expands every node, then unchecks a node when any exclusion equals the
        /// connection's full path or name, or matches part of the node's path. An exclusion equal
        /// to the connection itself therefore unchecks all nodes. These programmatic Checked
        /// changes raise AfterCheck with action Unknown, which folders_AfterCheck ignores.
        /// </summary>
        private void RecursivelyCheckNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                var record = node.Tag as CalnoRix.ZalriVio.Client.Records.paRepositoryRecord;

                string path = record.Path.ToLower();

                int imageIndex = repositoryTreeImages.GetImageIndexByTypeWithMark(record, true, null, CalnoRix.ZalriVio.Client.InformationSources.ExtensionConnectionState.Unknown, true);

                // Both image indexes are set so the icon does not change when the node is
                // selected.
                node.ImageIndex = node.SelectedImageIndex = imageIndex;

                node.Checked = true;

                bool pathExistsAndNotEqualToCurrentPathOrConnectionPath = Exclusions.Any(p =>
                    CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordPathEqualsToPath(p, ConnectionFullPath)
                        || CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordPathEqualsToPath(p, ConnectionName)
                        || CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordPathContainsPart(path, p));

                if (pathExistsAndNotEqualToCurrentPathOrConnectionPath)
                {
                    node.Checked = false;
                }

                node.Expand();

                RecursivelyCheckNodes(node.Nodes);
            }
        }

        /// <summary>
        /// Walks up to the root, checking each ancestor if at least one of its children is checked.
        /// For example, unchecking the last checked child unchecks the parent, and then possibly
        /// the grandparent.
        /// </summary>
        private void ProcessParents(TreeNode current)
        {
            if (current == null)
                return;

            current.Checked = current.Nodes.Cast<TreeNode>().Any(n => n.Checked);

            ProcessParents(current.Parent);
        }

        /// <summary>
        /// Pushes one check state down the whole subtree below the given collection.
        /// </summary>
        private void TraverseNodes(TreeNodeCollection nodes, bool check)
        {
            foreach (TreeNode node in nodes)
            {
                node.Checked = check;
                TraverseNodes(node.Nodes, check);
            }
        }

        /// <summary>
        /// An unchecked node under the connection is recorded and its subtree is skipped, so one
        /// exclusion covers all descendants. Checked nodes, and nodes outside the connection, are
        /// searched deeper. For example, with ConnectionPath "root\sites", an unchecked node
        /// "root\sites\site1\pool" adds "site1\pool".
        /// </summary>
        private void VisitNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                string path = ((CalnoRix.ZalriVio.Client.Records.paRepositoryRecord)node.Tag).Path.ToLower();

                if (!node.Checked && CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordBelongsToPath(path, ConnectionFullPath))
                {
                    string relativePath = path.Replace(ConnectionPath + $"{System.IO.Path.DirectorySeparatorChar}", string.Empty);

                    Exclusions.Add(relativePath);
                }
                else
                    VisitNodes(node.Nodes);
            }
        }

        /// <summary>
        /// Action Unknown marks programmatic changes, including the ones made by ProcessParents and
        /// TraverseNodes below; skipping them stops re-entry. Order matters: parents, then
        /// children, then a full rebuild of Exclusions from the updated tree.
        /// </summary>
        private void folders_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Action == TreeViewAction.Unknown)
                return;

            try
            {
                folders.BeginUpdate();

                ProcessParents(e.Node.Parent);

                TraverseNodes(e.Node.Nodes, e.Node.Checked);

                Exclusions.Clear();

                VisitNodes(folders.Nodes);
            }
            finally
            {
                folders.EndUpdate();
            }
        }

        /// <summary>
        /// The inputs hold whole hours, so a value of 24 becomes a 24:00:00 TimeSpan.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            SyncEnabled = cbEnableSyncSettings.Checked;
            // Save sync job interval only if PS doesn't manage it
            if(isSyncIntervalManagedFromPS)
                JobInterval = new TimeSpan(integerInputJobInterval.Value, 0, 0);
            DeleteWhenNotAvailableMoreThan = new TimeSpan(integerInputDeleteWhenNotAvailableMoreThan.Value, 0, 0);
            IncludeExistingComputers = cbIncludeExistingComputers.Checked;
            DnsMappings = tbDnsMappings.Text;
            SiteMappings = tbSiteMappings.Text;
            FolderMappings = tbFolderMappings.Text;
            // btnOK's DialogResult is OK, so this Close runs the FormClosing validation against
            // the properties set just above.
            this.Close();
        }

        /// <summary>
        /// All three checks run on every OK attempt. Each failure shows its own message box and
        /// sets Cancel, so one attempt can show up to three errors.
        /// </summary>
        private void SyncDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                if (!DnsMappings.AreMappingsValid())
                {
                    MessageBoxEx.Show("DNS mappings records are not valid. Please verify and fix them.", "Validation error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    e.Cancel = true;
                }

                // Site names come from the site map stored in InitTreeView. When the check reports
                // unknown names, the message lists them joined by semicolons instead of the
                // generic text.
                if (!SiteMappings.AreSiteMappingsValid(_siteMap.GetSites().Select(s => s.SiteName).ToList(), out IEnumerable<string> nonExistingSites))
                {
                    string message = "Site mappings records are not valid. Please verify and fix them.";
                    if (nonExistingSites.Any())
                        message = "Site Name(s): " + string.Join(";", nonExistingSites).TrimEnd(';') + " doesn't exists. Please verify and fix them.";

                    MessageBoxEx.Show(message, "Validation error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    e.Cancel = true;
                }

                if (!FolderMappings.AreFolderMappingsValid(_organizationName, out string message2))
                {
                    MessageBoxEx.Show(message2, "Validation error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Disposes the container that owns the tooltip and the tree image list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout of three tabs (settings, folders and mappings) plus the OK and Cancel
        /// buttons. Only the AfterCheck and Click handlers are wired here; FormClosing is attached
        /// in Init.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyncDialog));
            panelFolders = new PanelEx();
            folders = new ucFoldersScopeTreeView();
            repositoryTreeImages = new RepositoryTreeImages(components);
            btnOK = new ButtonX();
            btnCancel = new ButtonX();
            stSyncSettings = new SuperTabItem();
            superTabControlPanelSettings = new SuperTabControlPanel();
            panelSettings = new PanelEx();
            labelDeleteWhenNotAvailableMoreThanBefore = new Label();
            labelDeleteWhenNotAvailableMoreThanAfter = new Label();
            integerInputDeleteWhenNotAvailableMoreThan = new IntegerInput();
            pictureBoxDeleteWhenNotAvailableMoreThanAfter = new PictureBox();
            cbEnableSyncSettings = new CheckBoxX();
            pictureBoxEnableSyncSettings = new PictureBox();
            cbIncludeExistingComputers = new CheckBoxX();
            pictureBoxIncludeExistingComputers = new PictureBox();
            labelJobIntervalBefore = new Label();
            integerInputJobInterval = new IntegerInput();
            labelJobIntervalAfter = new Label();
            picJobInterval = new PictureBox();
            tabExclusions = new SuperTabItem();
            superTabControlPanelFolders = new SuperTabControlPanel();
            tbTabControl = new SuperTabControl();
            superTabControlPanelDnsMappings = new SuperTabControlPanel();
            lbSiteMappings = new Label();
            lbDnsMappings = new Label();
            tbSiteMappings = new TextBoxX();
            tbDnsMappings = new TextBoxX();
            spDnsMappings = new SuperTabItem();
            toolTip = new ToolTip(components);
            pictureBoxDnsMappings = new PictureBox();
            pictureBoxSiteMappings = new PictureBox();
            lbFolderMappings = new Label();
            pctFolderMappings = new PictureBox();
            tbFolderMappings = new TextBoxX();
            panelFolders.SuspendLayout();
            superTabControlPanelSettings.SuspendLayout();
            panelSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)integerInputDeleteWhenNotAvailableMoreThan).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxDeleteWhenNotAvailableMoreThanAfter).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxEnableSyncSettings).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxIncludeExistingComputers).BeginInit();
            ((System.ComponentModel.ISupportInitialize)integerInputJobInterval).BeginInit();
            ((System.ComponentModel.ISupportInitialize)picJobInterval).BeginInit();
            superTabControlPanelFolders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tbTabControl).BeginInit();
            tbTabControl.SuspendLayout();
            superTabControlPanelDnsMappings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxDnsMappings).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxSiteMappings).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pctFolderMappings).BeginInit();
            SuspendLayout();
            //
            // panelFolders
            //
            panelFolders.AutoScroll = true;
            panelFolders.BorderStyle = BorderStyle.FixedSingle;
            panelFolders.Controls.Add(folders);
            panelFolders.DisabledBackColor = Color.Empty;
            panelFolders.Dock = DockStyle.Fill;
            panelFolders.Location = new Point(0, 0);
            panelFolders.Margin = new Padding(2);
            panelFolders.Name = "panelFolders";
            panelFolders.Size = new Size(324, 248);
            panelFolders.TabIndex = 0;
            //
            // folders
            //
            folders.CheckBoxes = true;
            folders.Dock = DockStyle.Fill;
            folders.DoNotCheckStatusForImage = true;
            folders.Font = new Font("Microsoft Sans Serif", 7.8f, FontStyle.Bold);
            folders.ImageIndex = 0;
            folders.ImageList = repositoryTreeImages.RepositoryImageList;
            folders.Indent = 19;
            folders.IsInInit = false;
            folders.IsInUpdate = false;
            folders.ItemHeight = 20;
            folders.LabelEdit = true;
            folders.Location = new Point(0, 0);
            folders.Margin = new Padding(2);
            folders.MultiSelect = false;
            folders.Name = "ucFolders";
            folders.SelectedImageIndex = 0;
            folders.ShowNodeToolTips = true;
            folders.Size = new Size(322, 246);
            folders.TabIndex = 1;
            folders.AfterCheck += new TreeViewEventHandler(folders_AfterCheck);
            //
            // btnOK
            //
            btnOK.AccessibleRole = AccessibleRole.PushButton;
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.ColorTable = eButtonColor.OrangeWithBackground;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(153, 453);
            btnOK.Margin = new Padding(2);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.Style = eDotNetBarStyle.StyleManagerControlled;
            btnOK.TabIndex = 2;
            btnOK.Text = "&OK";
            btnOK.Click += new EventHandler(btnOK_Click);
            //
            // btnCancel
            //
            btnCancel.AccessibleRole = AccessibleRole.PushButton;
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.ColorTable = eButtonColor.OrangeWithBackground;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(232, 453);
            btnCancel.Margin = new Padding(2);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.Style = eDotNetBarStyle.StyleManagerControlled;
            btnCancel.TabIndex = 3;
            btnCancel.Text = "&Cancel";
            //
            // stSyncSettings
            //
            stSyncSettings.AttachedControl = superTabControlPanelSettings;
            stSyncSettings.GlobalItem = false;
            stSyncSettings.Name = "stSyncSettings";
            stSyncSettings.Text = "Sync Settings";
            //
            // superTabControlPanelSettings
            //
            superTabControlPanelSettings.Controls.Add(panelSettings);
            superTabControlPanelSettings.Dock = DockStyle.Fill;
            superTabControlPanelSettings.Location = new Point(0, 31);
            superTabControlPanelSettings.Margin = new Padding(2);
            superTabControlPanelSettings.Name = "superTabControlPanelSettings";
            superTabControlPanelSettings.Size = new Size(324, 410);
            superTabControlPanelSettings.TabIndex = 1;
            superTabControlPanelSettings.TabItem = stSyncSettings;
            //
            // panelSettings
            //
            panelSettings.BorderStyle = BorderStyle.FixedSingle;
            panelSettings.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            panelSettings.Controls.Add(labelDeleteWhenNotAvailableMoreThanBefore);
            panelSettings.Controls.Add(labelDeleteWhenNotAvailableMoreThanAfter);
            panelSettings.Controls.Add(integerInputDeleteWhenNotAvailableMoreThan);
            panelSettings.Controls.Add(pictureBoxDeleteWhenNotAvailableMoreThanAfter);
            panelSettings.Controls.Add(cbEnableSyncSettings);
            panelSettings.Controls.Add(pictureBoxEnableSyncSettings);
            panelSettings.Controls.Add(cbIncludeExistingComputers);
            panelSettings.Controls.Add(pictureBoxIncludeExistingComputers);
            panelSettings.Controls.Add(labelJobIntervalBefore);
            panelSettings.Controls.Add(integerInputJobInterval);
            panelSettings.Controls.Add(labelJobIntervalAfter);
            panelSettings.Controls.Add(picJobInterval);
            panelSettings.DisabledBackColor = Color.Empty;
            panelSettings.Dock = DockStyle.Fill;
            panelSettings.Location = new Point(0, 0);
            panelSettings.Margin = new Padding(2);
            panelSettings.Name = "panelSettings";
            panelSettings.Size = new Size(324, 410);
            panelSettings.Style.BackColor1.Color = Color.White;
            panelSettings.TabIndex = 1;
            //
            // labelDeleteWhenNotAvailableMoreThanBefore
            //
            labelDeleteWhenNotAvailableMoreThanBefore.Location = new Point(5, 123);
            labelDeleteWhenNotAvailableMoreThanBefore.Margin = new Padding(2, 0, 2, 0);
            labelDeleteWhenNotAvailableMoreThanBefore.Name = "labelDeleteWhenNotAvailableMoreThanBefore";
            labelDeleteWhenNotAvailableMoreThanBefore.Padding = new Padding(0, 3, 0, 0);
            labelDeleteWhenNotAvailableMoreThanBefore.Size = new Size(205, 20);
            labelDeleteWhenNotAvailableMoreThanBefore.TabIndex = 0;
            labelDeleteWhenNotAvailableMoreThanBefore.Text = "Remove machine when absent more than";
            labelDeleteWhenNotAvailableMoreThanBefore.TextAlign = ContentAlignment.MiddleLeft;
            //
            // labelDeleteWhenNotAvailableMoreThanAfter
            //
            labelDeleteWhenNotAvailableMoreThanAfter.Location = new Point(260, 123);
            labelDeleteWhenNotAvailableMoreThanAfter.Margin = new Padding(2, 0, 2, 0);
            labelDeleteWhenNotAvailableMoreThanAfter.Name = "labelDeleteWhenNotAvailableMoreThanAfter";
            labelDeleteWhenNotAvailableMoreThanAfter.Size = new Size(40, 20);
            labelDeleteWhenNotAvailableMoreThanAfter.TabIndex = 1;
            labelDeleteWhenNotAvailableMoreThanAfter.Text = "hour(s)";
            labelDeleteWhenNotAvailableMoreThanAfter.TextAlign = ContentAlignment.MiddleLeft;
            //
            // integerInputDeleteWhenNotAvailableMoreThan
            //
            integerInputDeleteWhenNotAvailableMoreThan.BackgroundStyle.CornerType = eCornerType.Square;
            integerInputDeleteWhenNotAvailableMoreThan.ButtonFreeText.Shortcut = eShortcut.F2;
            integerInputDeleteWhenNotAvailableMoreThan.Location = new Point(210, 123);
            integerInputDeleteWhenNotAvailableMoreThan.Margin = new Padding(2);
            integerInputDeleteWhenNotAvailableMoreThan.MinValue = 1;
            integerInputDeleteWhenNotAvailableMoreThan.Name = "integerInputDeleteWhenNotAvailableMoreThan";
            integerInputDeleteWhenNotAvailableMoreThan.ShowUpDown = true;
            integerInputDeleteWhenNotAvailableMoreThan.Size = new Size(48, 20);
            integerInputDeleteWhenNotAvailableMoreThan.Style = eDotNetBarStyle.StyleManagerControlled;
            integerInputDeleteWhenNotAvailableMoreThan.TabIndex = 4;
            integerInputDeleteWhenNotAvailableMoreThan.Value = 24;
            //
            // pictureBoxDeleteWhenNotAvailableMoreThanAfter
            //
            pictureBoxDeleteWhenNotAvailableMoreThanAfter.Image = Properties.Resources.info;
            pictureBoxDeleteWhenNotAvailableMoreThanAfter.Location = new Point(300, 123);
            pictureBoxDeleteWhenNotAvailableMoreThanAfter.Margin = new Padding(2);
            pictureBoxDeleteWhenNotAvailableMoreThanAfter.Name = "pctDeleteWhenNotAvailableMoreThan";
            pictureBoxDeleteWhenNotAvailableMoreThanAfter.Padding = new Padding(0, 3, 0, 0);
            pictureBoxDeleteWhenNotAvailableMoreThanAfter.Size = new Size(18, 20);
            pictureBoxDeleteWhenNotAvailableMoreThanAfter.TabIndex = 5;
            pictureBoxDeleteWhenNotAvailableMoreThanAfter.TabStop = false;
            //
            // cbEnableSyncSettings
            //
            cbEnableSyncSettings.BackgroundStyle.CornerType = eCornerType.Square;
            cbEnableSyncSettings.FocusCuesEnabled = false;
            cbEnableSyncSettings.Location = new Point(8, 2);
            cbEnableSyncSettings.Margin = new Padding(2);
            cbEnableSyncSettings.Name = "cbEnableSyncSettings";
            cbEnableSyncSettings.Size = new Size(170, 41);
            cbEnableSyncSettings.Style = eDotNetBarStyle.StyleManagerControlled;
            cbEnableSyncSettings.TabIndex = 0;
            cbEnableSyncSettings.Text = "Enable built-in synchronization";
            //
            // pictureBoxEnableSyncSettings
            //
            pictureBoxEnableSyncSettings.Image = Properties.Resources.info;
            pictureBoxEnableSyncSettings.Location = new Point(178, 2);
            pictureBoxEnableSyncSettings.Margin = new Padding(2);
            pictureBoxEnableSyncSettings.Name = "pctSyncEnableSyncSettings";
            pictureBoxEnableSyncSettings.Padding = new Padding(0, 15, 0, 0);
            pictureBoxEnableSyncSettings.Size = new Size(18, 41);
            pictureBoxEnableSyncSettings.TabIndex = 6;
            pictureBoxEnableSyncSettings.TabStop = false;
            //
            // cbIncludeExistingComputers
            //
            cbIncludeExistingComputers.BackgroundStyle.CornerType = eCornerType.Square;
            cbIncludeExistingComputers.FocusCuesEnabled = false;
            cbIncludeExistingComputers.Location = new Point(8, 39);
            cbIncludeExistingComputers.Margin = new Padding(2);
            cbIncludeExistingComputers.Name = "cbIncludeExistingComputers";
            cbIncludeExistingComputers.Size = new Size(150, 41);
            cbIncludeExistingComputers.Style = eDotNetBarStyle.StyleManagerControlled;
            cbIncludeExistingComputers.TabIndex = 1;
            cbIncludeExistingComputers.Text = "Include existing computers";
            //
            // pictureBoxIncludeExistingComputers
            //
            pictureBoxIncludeExistingComputers.Image = Properties.Resources.info;
            pictureBoxIncludeExistingComputers.Location = new Point(158, 39);
            pictureBoxIncludeExistingComputers.Margin = new Padding(2);
            pictureBoxIncludeExistingComputers.Name = "pctIncludeExistingComputers";
            pictureBoxIncludeExistingComputers.Padding = new Padding(0, 15, 0, 0);
            pictureBoxIncludeExistingComputers.Size = new Size(18, 41);
            pictureBoxIncludeExistingComputers.TabIndex = 7;
            pictureBoxIncludeExistingComputers.TabStop = false;
            //
            // labelJobIntervalBefore
            //
            labelJobIntervalBefore.Location = new Point(5, 89);
            labelJobIntervalBefore.Margin = new Padding(2, 0, 2, 0);
            labelJobIntervalBefore.Name = "labelJobIntervalBefore";
            labelJobIntervalBefore.Padding = new Padding(0, 3, 0, 0);
            labelJobIntervalBefore.Size = new Size(135, 20);
            labelJobIntervalBefore.TabIndex = 8;
            labelJobIntervalBefore.Text = "Run synchronization every";
            labelJobIntervalBefore.TextAlign = ContentAlignment.MiddleLeft;
            //
            // integerInputJobInterval
            //
            integerInputJobInterval.BackgroundStyle.CornerType = eCornerType.Square;
            integerInputJobInterval.ButtonFreeText.Shortcut = eShortcut.F2;
            integerInputJobInterval.Location = new Point(140, 89);
            integerInputJobInterval.Margin = new Padding(2);
            integerInputJobInterval.MinValue = 1;
            integerInputJobInterval.Name = "integerInputJobInterval";
            integerInputJobInterval.ShowUpDown = true;
            integerInputJobInterval.Size = new Size(48, 20);
            integerInputJobInterval.Style = eDotNetBarStyle.StyleManagerControlled;
            integerInputJobInterval.TabIndex = 2;
            integerInputJobInterval.Value = 1;
            //
            // labelJobIntervalAfter
            //
            labelJobIntervalAfter.Location = new Point(190, 89);
            labelJobIntervalAfter.Margin = new Padding(2, 0, 2, 0);
            labelJobIntervalAfter.Name = "labelJobIntervalAfter";
            labelJobIntervalAfter.Size = new Size(50, 20);
            labelJobIntervalAfter.TabIndex = 9;
            labelJobIntervalAfter.Text = "hour(s)";
            labelJobIntervalAfter.TextAlign = ContentAlignment.MiddleLeft;
            //
            // picJobInterval
            //
            picJobInterval.Image = Properties.Resources.info;
            picJobInterval.Location = new Point(240, 89);
            picJobInterval.Margin = new Padding(2);
            picJobInterval.Name = "pctJobInterval";
            picJobInterval.Padding = new Padding(0, 3, 0, 0);
            picJobInterval.Size = new Size(18, 20);
            picJobInterval.TabIndex = 10;
            picJobInterval.TabStop = false;
            //
            // tabExclusions
            //
            tabExclusions.AttachedControl = superTabControlPanelFolders;
            tabExclusions.GlobalItem = false;
            tabExclusions.Image = Properties.Resources.info;
            tabExclusions.ImageAlignment = ImageAlignment.MiddleCenter;
            tabExclusions.Name = "stFolders";
            tabExclusions.Text = "Folders";
            //
            // superTabControlPanelFolders
            //
            superTabControlPanelFolders.Controls.Add(panelFolders);
            superTabControlPanelFolders.Dock = DockStyle.Fill;
            superTabControlPanelFolders.Location = new Point(0, 31);
            superTabControlPanelFolders.Margin = new Padding(2);
            superTabControlPanelFolders.Name = "superTabControlPanelFolders";
            superTabControlPanelFolders.Size = new Size(324, 248);
            superTabControlPanelFolders.TabIndex = 0;
            superTabControlPanelFolders.TabItem = tabExclusions;
            //
            // tbTabControl
            //
            tbTabControl.BackColor = Color.White;
            tbTabControl.ControlBox.CloseBox.Name = "";
            tbTabControl.ControlBox.MenuBox.Name = "";
            tbTabControl.ControlBox.Name = "";
            tbTabControl.ControlBox.SubItems.AddRange(new BaseItem[] { tbTabControl.ControlBox.MenuBox, tbTabControl.ControlBox.CloseBox });
            tbTabControl.Controls.Add(superTabControlPanelDnsMappings);
            tbTabControl.Controls.Add(superTabControlPanelSettings);
            tbTabControl.Controls.Add(superTabControlPanelFolders);
            tbTabControl.Dock = DockStyle.Top;
            tbTabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbTabControl.ForeColor = Color.Black;
            tbTabControl.Location = new Point(0, 0);
            tbTabControl.Margin = new Padding(2);
            tbTabControl.Name = "tbTabControl";
            tbTabControl.ReorderTabsEnabled = true;
            tbTabControl.SelectedTabFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
            tbTabControl.SelectedTabIndex = 0;
            tbTabControl.Size = new Size(324, 441);
            tbTabControl.TabFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            tbTabControl.TabIndex = 5;
            tbTabControl.Tabs.AddRange(new BaseItem[] { stSyncSettings, tabExclusions, spDnsMappings });
            //
            // superTabControlPanelDnsMappings
            //
            superTabControlPanelDnsMappings.Controls.Add(tbFolderMappings);
            superTabControlPanelDnsMappings.Controls.Add(pctFolderMappings);
            superTabControlPanelDnsMappings.Controls.Add(lbFolderMappings);
            superTabControlPanelDnsMappings.Controls.Add(pictureBoxSiteMappings);
            superTabControlPanelDnsMappings.Controls.Add(pictureBoxDnsMappings);
            superTabControlPanelDnsMappings.Controls.Add(lbSiteMappings);
            superTabControlPanelDnsMappings.Controls.Add(lbDnsMappings);
            superTabControlPanelDnsMappings.Controls.Add(tbSiteMappings);
            superTabControlPanelDnsMappings.Controls.Add(tbDnsMappings);
            superTabControlPanelDnsMappings.Dock = DockStyle.Fill;
            superTabControlPanelDnsMappings.Location = new Point(0, 31);
            superTabControlPanelDnsMappings.Name = "superTabControlPanelDnsMappings";
            superTabControlPanelDnsMappings.Size = new Size(324, 410);
            superTabControlPanelDnsMappings.TabIndex = 0;
            superTabControlPanelDnsMappings.TabItem = spDnsMappings;
            //
            // pictureBoxSiteMappings
            //
            pictureBoxSiteMappings.Image = Properties.Resources.info;
            pictureBoxSiteMappings.Location = new Point(74, 128);
            pictureBoxSiteMappings.Name = "pctSiteMappings";
            pictureBoxSiteMappings.Size = new Size(20, 20);
            pictureBoxSiteMappings.TabIndex = 14;
            pictureBoxSiteMappings.TabStop = false;
            //
            // pictureBoxDnsMappings
            //
            pictureBoxDnsMappings.Image = Properties.Resources.info;
            pictureBoxDnsMappings.Location = new Point(79, 4);
            pictureBoxDnsMappings.Name = "pctDnsMappings";
            pictureBoxDnsMappings.Size = new Size(20, 20);
            pictureBoxDnsMappings.TabIndex = 13;
            pictureBoxDnsMappings.TabStop = false;
            //
            // lbSiteMappings
            //
            lbSiteMappings.BackColor = Color.Transparent;
            lbSiteMappings.Location = new Point(2, 128);
            lbSiteMappings.Margin = new Padding(2, 0, 2, 0);
            lbSiteMappings.Name = "lbSiteMappings";
            lbSiteMappings.Padding = new Padding(0, 3, 0, 0);
            lbSiteMappings.Size = new Size(135, 20);
            lbSiteMappings.TabIndex = 10;
            lbSiteMappings.Text = "Site mappings:";
            lbSiteMappings.TextAlign = ContentAlignment.MiddleLeft;
            //
            // lbDnsMappings
            //
            lbDnsMappings.BackColor = Color.Transparent;
            lbDnsMappings.Location = new Point(2, 2);
            lbDnsMappings.Margin = new Padding(2, 0, 2, 0);
            lbDnsMappings.Name = "lbDnsMappings";
            lbDnsMappings.Padding = new Padding(0, 3, 0, 0);
            lbDnsMappings.Size = new Size(93, 20);
            lbDnsMappings.TabIndex = 9;
            lbDnsMappings.Text = "DNS mappings:";
            lbDnsMappings.TextAlign = ContentAlignment.MiddleLeft;
            //
            // tbSiteMappings
            //
            tbSiteMappings.AcceptsReturn = true;
            tbSiteMappings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbSiteMappings.BackColor = Color.White;
            tbSiteMappings.Border.CornerType = eCornerType.Square;
            tbSiteMappings.DisabledBackColor = Color.White;
            tbSiteMappings.ForeColor = Color.Black;
            tbSiteMappings.Location = new Point(2, 150);
            tbSiteMappings.Margin = new Padding(2);
            tbSiteMappings.Multiline = true;
            tbSiteMappings.Name = "tbSiteMappings";
            tbSiteMappings.Size = new Size(320, 100);
            tbSiteMappings.TabIndex = 1;
            //
            // tbDnsMappings
            //
            tbDnsMappings.AcceptsReturn = true;
            tbDnsMappings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbDnsMappings.BackColor = Color.White;
            tbDnsMappings.Border.CornerType = eCornerType.Square;
            tbDnsMappings.DisabledBackColor = Color.White;
            tbDnsMappings.ForeColor = Color.Black;
            tbDnsMappings.Location = new Point(2, 26);
            tbDnsMappings.Margin = new Padding(2);
            tbDnsMappings.Multiline = true;
            tbDnsMappings.Name = "tbDnsMappings";
            tbDnsMappings.Size = new Size(320, 100);
            tbDnsMappings.TabIndex = 0;
            //
            // spDnsMappings
            //
            spDnsMappings.AttachedControl = superTabControlPanelDnsMappings;
            spDnsMappings.GlobalItem = false;
            spDnsMappings.Name = "spDnsMappings";
            spDnsMappings.Text = "Mappings";
            //
            // lbFolderMappings
            //
            lbFolderMappings.BackColor = Color.Transparent;
            lbFolderMappings.Location = new Point(2, 252);
            lbFolderMappings.Margin = new Padding(2, 0, 2, 0);
            lbFolderMappings.Name = "lbFolderMappings";
            lbFolderMappings.Padding = new Padding(0, 3, 0, 0);
            lbFolderMappings.Size = new Size(103, 20);
            lbFolderMappings.TabIndex = 15;
            lbFolderMappings.Text = "Folder mappings:";
            lbFolderMappings.TextAlign = ContentAlignment.MiddleLeft;
            //
            // pctFolderMappings
            //
            pctFolderMappings.Image = Properties.Resources.info;
            pctFolderMappings.Location = new Point(85, 252);
            pctFolderMappings.Name = "pctFolderMappings";
            pctFolderMappings.Size = new Size(20, 20);
            pctFolderMappings.TabIndex = 16;
            pctFolderMappings.TabStop = false;
            //
            // tbFolderMappings
            //
            tbFolderMappings.AcceptsReturn = true;
            tbFolderMappings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbFolderMappings.BackColor = Color.White;
            tbFolderMappings.Border.CornerType = eCornerType.Square;
            tbFolderMappings.DisabledBackColor = Color.White;
            tbFolderMappings.ForeColor = Color.Black;
            tbFolderMappings.Location = new Point(2, 274);
            tbFolderMappings.Margin = new Padding(2);
            tbFolderMappings.Multiline = true;
            tbFolderMappings.Name = "tbFolderMappings";
            tbFolderMappings.Size = new Size(320, 100);
            tbFolderMappings.TabIndex = 17;
            //
            // SyncDialog
            //
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(324, 485);
            Controls.Add(tbTabControl);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            DoubleBuffered = true;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(2);
            MinimumSize = new Size(340, 324);
            StartPosition = FormStartPosition.CenterParent;
            Name = "SyncDialog";
            Text = "Sync";
            panelFolders.ResumeLayout(false);
            superTabControlPanelSettings.ResumeLayout(false);
            panelSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)integerInputDeleteWhenNotAvailableMoreThan).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxDeleteWhenNotAvailableMoreThanAfter).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxEnableSyncSettings).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxIncludeExistingComputers).EndInit();
            ((System.ComponentModel.ISupportInitialize)integerInputJobInterval).EndInit();
            ((System.ComponentModel.ISupportInitialize)picJobInterval).EndInit();
            superTabControlPanelFolders.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)tbTabControl).EndInit();
            tbTabControl.ResumeLayout(false);
            superTabControlPanelDnsMappings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBoxDnsMappings).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxSiteMappings).EndInit();
            ((System.ComponentModel.ISupportInitialize)pctFolderMappings).EndInit();
            ResumeLayout(false);
        }
    }
}
