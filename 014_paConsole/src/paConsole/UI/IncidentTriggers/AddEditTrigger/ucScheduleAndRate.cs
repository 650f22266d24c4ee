/*
 * A user control that edits an incident trigger's folder scope and schedule, writing both straight
 * into the trigger's configuration element. Init must run first: it stores the trigger, engine,
 * folder tree and configuration, then builds a checkbox folder tree whose marks mirror the
 * trigger's current scope, loads the schedule drop-down and disables the tree for the two stress
 * trigger types. Checking a folder cascades that state to all its descendants, then rebuilds the
 * included and excluded folder lists from the whole tree. Choosing a schedule stores its ID in the
 * same configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using log4net;
using paConsole.UI.IncidentTriggers.IncidentsTriggersScheduler;
using paConsole.UI.TreeViews;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.General;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger
{
    public partial class ucScheduleAndRate : UserControl
    {
        #region Fields

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Re-entrancy guard for AfterFolderCheckedChanged: setting child Checked values raises
        /// AfterCheck again, and this flag makes those nested events return at once.
        /// </summary>
        private bool _checkingIsInProgress;
        private IncidentTriggerManageItem _triggerItem;
        private paFolderTree _folderTree;
        private PublicConfiguration _publicConfig;
        private paConsoleEngine _maExplorerEngine;
        private List<paFolderRecord> _tempRepositoryEneities;

        #endregion Fields

        #region C'Tors

        public ucScheduleAndRate()
        {
            InitializeComponent();
            // No entity types are shown until InitUcFoldersScopeTreeView switches the tree to the
            // trigger scope folder types.
            ucFoldersScope.EntityTypeSet = EntityTypes.None;
        }

        #endregion C'Tors

        #region Properties

        private bool CheckingIsInProgress
        {
            get { return _checkingIsInProgress; }
            set { _checkingIsInProgress = value; }
        }

        /// <summary>
        /// Reads through _triggerItem, so it fails with a NullReferenceException if used before
        /// Init has run.
        /// </summary>
        private IncidentTriggerConfig TriggerItemConfiguration
        {
            get
            {
                return _triggerItem.ConfigElement;
            }
        }

        #endregion Properties

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void Init(IncidentTriggerManageItem triggerItem,
            paConsoleEngine engine,
            paFolderTree folderTree,
            PublicConfiguration publicConfig)
        {
            // Fields are assigned before any init step, because the permission check, scope
            // application and scheduler setup all read them.
            _maExplorerEngine = engine;
            _triggerItem = triggerItem;
            _publicConfig = publicConfig;
            _folderTree = folderTree;

            _tempRepositoryEneities = new List<paFolderRecord>();

            // When the folder tree or its root is missing, the permission check returns true
            // without evaluating anything.
            if (hasMachinesAddPermittion())
            {
                _tempRepositoryEneities.Add(_folderTree.RootFolder);
            }

            if (_folderTree?.RootFolder != null)
            {
                FillTempRepositoryEneities(_folderTree.RootFolder, _tempRepositoryEneities);
                InitUcFoldersScopeTreeView(engine);
            }

            InitUcScheduler();
            SetEnabilityByTriggerType();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitNodesDepth();
        }

        public void SetError(string msg)
        {
            scopeErrorProvider.SetError(labelXTO, msg);
        }

        #endregion Methods

        #region reference fron AddEditIncTriggerDlg

        /// <summary>
        /// The check handler is detached while the tree is built and its check marks are set from
        /// the stored scope, so those programmatic changes neither cascade to children nor
        /// overwrite the configuration; it is reattached at the end.
        /// </summary>
        private void InitUcFoldersScopeTreeView(paConsoleEngine _maExplorerEngine)
        {
            ucFoldersScope.AfterCheck -= AfterFolderCheckedChanged;
            ucFoldersScope.DoNotCheckStatusForImage = true;
            ucFoldersScope.EntityTypeSet = TriggerScope.TriggerScopeFolderEntities;
            ucFoldersScope.MultiSelect = false;

            ucFoldersScope.CheckBoxes = true;

            ucFoldersScope.ImageList = _redesingedMachineExporerImages.RepositoryImageList;

            ucFoldersScope.InitTemporaryTree(_maExplorerEngine);
            UpdateTreeImages(ucFoldersScope.Nodes);

            ApplyCurrentScopeToGUI();

            ucFoldersScope.AfterCheck += AfterFolderCheckedChanged;
        }

        private void ApplyCurrentScopeToGUI()
        {
            // The scope is built from the saved trigger configuration, so the tree opens showing
            // what was last stored.
            var scope = TriggerScope.CreateForTriggerEdit(TriggerItemConfiguration, _maExplorerEngine);

            ucFoldersScope.IsInInit = true;
            ucFoldersScope.BeginUpdate();

            // Each node is set from IsInScope on its own record, and no cascade runs because the
            // check handler is detached at this point.
            ApplyScopeByTreeNodeCollectionRecursively(ucFoldersScope.Nodes, ref scope);

            ucFoldersScope.IsInInit = false;
            ucFoldersScope.EndUpdate();
        }

        private void AfterFolderCheckedChanged(object sender, TreeViewEventArgs e)
        {
            if (CheckingIsInProgress)
            {
                return;
            }

            CheckingIsInProgress = true;

            try
            {
                TreeNode currentNode = e.Node;

                // Every descendant takes the clicked node's state, so a checked folder checks its
                // whole subtree before the scope is recollected.
                CheckOrUncheckNodes(currentNode, currentNode.Checked);

                UpdateTriggerScope();
            }
            finally
            {
                // Cleared in finally so an exception during cascading or collecting cannot leave
                // later check events ignored.
                CheckingIsInProgress = false;
            }
        }

        private static void CheckOrUncheckNodes(TreeNode currentNode, bool check)
        {
            foreach (TreeNode node in currentNode.Nodes)
            {
                node.Checked = check;
                CheckOrUncheckNodes(node, check);
            }
        }


        /// <summary>
        /// Collecting starts at Nodes[0], so the tree must hold at least one node; both lists in
        /// the configuration are replaced, not merged.
        /// </summary>
        public void UpdateTriggerScope()
        {
            var includedTriggerScopeFolders = new KeyedConfigurationCollection<TriggerScopeFolder>();
            var excludedTriggerScopeFolders = new KeyedConfigurationCollection<TriggerScopeFolder>();

            CollectTriggerScopeRecursively(ucFoldersScope.Nodes[0], ref includedTriggerScopeFolders, ref excludedTriggerScopeFolders);

            TriggerItemConfiguration.TriggerScopeIncludedFolders = includedTriggerScopeFolders;
            TriggerItemConfiguration.TriggerScopeExcludedFolders = excludedTriggerScopeFolders;
        }



        private void InitNodesDepth()
        {
            ucFoldersScope.BeginUpdate();
            ucFoldersScope.EndUpdate();
        }

        private void UpdateNodeImage(TreeNode node)
        {
            int imageIndex = GetTreeNodeImageIndex(node);
            node.ImageIndex = node.SelectedImageIndex = imageIndex;
        }

        /// <summary>
        /// The image index is chosen by the record's type with inherit set to false.
        /// </summary>
        private int GetTreeNodeImageIndex(TreeNode node)
        {
            var repositoryRecord = node.Tag as paRepositoryRecord;
            return _redesingedMachineExporerImages.GetImageIndexByTypeWithMark(
                repositoryRecord, inherit: false);
        }


        #endregion

        #region pageAndRateControl

        private void InitUcScheduler()
        {
            ucScheduleAndRate_Scheduler.Init(TriggerItemConfiguration.IncidentScheduleID, _publicConfig, _maExplorerEngine);
        }

        /// <summary>
        /// Runs on every drop-down change, including during scheduler setup; errors are logged
        /// rather than thrown so a bad item cannot break the dialog.
        /// </summary>
        private void ucScheduler1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                IncidentSchedule schedule = ucScheduleAndRate_Scheduler.ScheduleValue;

                if (schedule == null)
                {
                    return; // during init may be null
                }

                var emptyGUID = Guid.Empty;

                // Both comparisons ignore case; the empty-GUID entry and the Manage entry are not
                // real schedules and leave the stored ID unchanged.
                if (string.Compare(emptyGUID.ToString(), schedule.ID, true) == 0 ||
                    string.Compare(IncidentSchedule.Manage.ID, schedule.ID, true) == 0)
                {
                    return; // ignore empty and manage
                }

                // The ID stored comes from the schedule's configuration item, not from
                // schedule.ID.
                TriggerItemConfiguration.IncidentScheduleID = schedule.GetConfigItem().ID;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during " +
                    "selected item changed.{0}", ex.GetRecursiveException());
            }
        }

        #endregion

        #region SetEnabilityByTriggerType
        private void SetEnabilityByTriggerType()
        {
            if (_triggerItem == null)
            {
                return;
            }

            // The item's own type is the default; if the configuration converts to a scheduled
            // record type, that type wins.
            eIncidentType triggerType = _triggerItem.Type;

            eIncidentType configType;
            if (IncidentTrigger.TryConvertScheduledTriggerRecordType(_triggerItem.ConfigElement, out configType))
            {
                triggerType = configType;
            }

            // Folder scope is editable for every type except ExecutableStress and AccountStress.
            bool enabled =
                triggerType != eIncidentType.ExecutableStress &&
                triggerType != eIncidentType.AccountStress;

            ucFoldersScope.Enabled = enabled;
        }

        #endregion SetEnabilityByTriggerType

        #region EvaluatePermissions

        /// <summary>
        /// Walks the folder hierarchy depth first, visiting only children that are folders; each
        /// folder found is added when the permission check passes.
        /// </summary>
        private void FillTempRepositoryEneities(paFolderRecord folder, List<paFolderRecord> tempRepositoryEneities)
        {
            if (folder?.Children == null)
            {
                return;
            }

            foreach (paRepositoryRecord record in folder.Children.Values)
            {
                if (!(record is paFolderRecord childFolder))
                {
                    continue; // it is not a folder
                }

                if (hasMachinesAddPermittion())
                {
                    tempRepositoryEneities.Add(childFolder);
                }

                FillTempRepositoryEneities(childFolder, tempRepositoryEneities); // recursion
            }
        }

        /// <summary>
        /// Returns true when there is no root folder, or when the evaluation call returns without
        /// throwing; any exception is logged and gives false.
        /// </summary>
        private bool hasMachinesAddPermittion()
        {
            try
            {
                if (_folderTree?.RootFolder == null)
                {
                    return true;
                }

                // Evaluated against the root folder's securable record with a fixed permission
                // identifier; the result is signalled only by whether it throws.
                SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(
                    _folderTree.RootFolder.SecurableRecord, "571F5916-C447-4CFE-8514-35C32C2D05D5");

                return true;
            }
            catch (EvaluationFailedException ex)
            {
                log.Error($"Unexpected error occurred.\r\n{sxEventLog.GetExceptionDescription(ex, true)}");
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during add machines permission " +
                    "evaluation.\r\n" + ex.GetRecursiveException());
            }

            return false;
        }

        #endregion

        #region retedwork code

        /// <summary>
        /// Sets the normal and selected image of every node, depth first.
        /// </summary>
        private void UpdateTreeImages(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                UpdateNodeImage(node);
                UpdateTreeImages(node.Nodes);
            }
        }

        private static void ApplyScopeByTreeNodeCollectionRecursively(TreeNodeCollection nodes, ref TriggerScope scope)
        {
            foreach (TreeNode node in nodes)
            {
                // Children are handled before their parent; since each node is set only from its
                // own record's scope membership, the order does not change the result.
                ApplyScopeByTreeNodeCollectionRecursively(node.Nodes, ref scope);

                var record = (paRepositoryRecord)node.Tag;
                node.Checked = scope.IsInScope(record);
            }
        }


        private static void CollectTriggerScopeRecursively(TreeNode node, ref KeyedConfigurationCollection<TriggerScopeFolder> includedTriggerScopeFolders, ref KeyedConfigurationCollection<TriggerScopeFolder> excludedTriggerScopeFolders)
        {
            // We only look at whether the node is included or not. 
            // We should skip child nodes who belong to checked node cause they comes from the checked node
            if (node.Checked != (node.Parent?.Checked ?? !node.Checked))
            {
                // Example: root checked, child A unchecked, A's child B checked gives root
                // included, A excluded and B included, while checked children of the root add
                // nothing. The root has no parent, so the test compares Checked with its own
                // negation, which is always true; the root is therefore always recorded, as
                // included when checked and excluded when not.
                TriggerScopeFolder triggerScopeFolder = ((paRepositoryRecord)node.Tag).ToTriggerScopeFolder();
                if (node.Checked)
                {
                    includedTriggerScopeFolders.Add(triggerScopeFolder);
                }
                else
                {
                    excludedTriggerScopeFolders.Add(triggerScopeFolder);
                }
            }

            // Recursion continues under every node, recorded or not, so a change deep inside an
            // unchanged branch is still found.
            foreach (var child in node.Nodes)
            {
                CollectTriggerScopeRecursively((TreeNode)child, ref includedTriggerScopeFolders, ref excludedTriggerScopeFolders);
            }
        }
        #endregion
    }
}
