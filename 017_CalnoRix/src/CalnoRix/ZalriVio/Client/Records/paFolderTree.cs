/*
 * Keeps the in-memory repository tree of records and exposes it through IRepositoryTree: a
 * case-insensitive GUID map of records, fixed-GUID lookups for the hypervisor, XenDesktop, cloud,
 * NetScaler and Linux DC roots, and sets of hidden items. Changes follow one of two paths.
 * Embedded records are built locally, added to pendingConfiguration, attached to their parent
 * folder and registered. Other records are first sent to the owning agent as an action, and its
 * result is passed to ApplyRecordChange. Unload, rollback and XD folder building take syncRoot,
 * and ClearRepositoryFromDb must read recordsByGuid before Unload empties it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Client.Base.Contracts.WebSocket;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.UserManagement.Contracts.Members;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Master.Client;
using Google.Protobuf;
using ZalriVio.UM.Contracts.Users.Enums;
using ZalriVio.UM.Contracts.Users.Models;
using ZalriVio.UserManagement.Contracts.Users.Model;
using ZalriVio.WebSocket.MicroServices.Common.Extensions;
using ZalriVio.PowerShell.Common.Objects;

namespace CalnoRix.ZalriVio.Client.Records
{
    public partial class paFolderTree : IRepositoryTree
    {
        /// <summary>
        /// One logger shared by all instances, named by a fixed string rather than by the type.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Records.paFolderTree");
        /// <summary>
        /// Lock taken by Unload, RollbackAddedItems, ClearRepositoryFromDb, AddNewConnection and
        /// the XD folder builders; C# locks are re-entrant, so ClearRepositoryFromDb and AddXd* can
        /// take it again while their caller already holds it on the same thread.
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// Assigned only by the adapter constructor; the parameterless constructor leaves it null,
        /// and DB transactions, agent checks and record creation all go through it.
        /// </summary>
        private readonly IRepositoryTreeAdapter repositoryTreeAdapter;
        /// <summary>
        /// Machine names stored lower-cased by AddHiddenMachine and RemoveHiddenMachine, so "PC01"
        /// and "pc01" become one entry; HiddenMachines returns a copy of this set.
        /// </summary>
        private HashSet<string> computerFqdns = new HashSet<string>();
        private HashSet<AwsData> awsConnections = new HashSet<AwsData>();
        private HashSet<EucData> eucConnections = new HashSet<EucData>();
        private HashSet<NetScalerData> hiddenNetScalerItems = new HashSet<NetScalerData>();
        private HashSet<HypervisorData> hiddenHypervisorItems = new HashSet<HypervisorData>();
        private HashSet<string> hiddenFolderNames = new HashSet<string>();
        /// <summary>
        /// GUID strings differing only in letter case reach the same record; ClearRepositoryFromDb
        /// walks these values to remove each record from the DB.
        /// </summary>
        private readonly Dictionary<string, paRepositoryRecord> recordsByGuid = new Dictionary<string, paRepositoryRecord>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Stays null unless the constructor runs in virtual-servers console mode or SetTreeFilter
        /// is called.
        /// </summary>
        protected ITreeFilter treeFilter = null;

        private Dictionary<Guid, CachedItem> recordStatesById = new Dictionary<Guid, CachedItem>();
        private CancellationTokenSource cancellationSource = new CancellationTokenSource();

        private bool? hypervisorsRootPresent = null;
        private Dictionary<string, bool> hypervisorNameStates = null;
        private bool hypervisorsPermissionChangedFlag = false;
        private bool? isTreeReadyFlag = null;
        private readonly Dictionary<string, int> computerCounts = new Dictionary<string, int>();
        private bool isHypervisorsCheckPending = false;

        private TreeNode<cuTreeItem> rootNode = null;
        /// <summary>
        /// Created on first read of HypervisorsLastState, so that property never returns null.
        /// </summary>
        private Dictionary<string, bool> lastHypervisorsState = null;
        private string administrationFolderId;
        /// <summary>
        /// Non-null means the tree is loaded (IsLoaded); Unload resets it to null.
        /// </summary>
        private cuFolderTreeConfiguration configuration = null;
        /// <summary>
        /// Receives embedded RDP connections and folders before their records are created;
        /// IsPendingConfigurationItem checks membership here to reject edits on items not yet
        /// committed.
        /// </summary>
        private cuFolderTreeConfiguration pendingConfiguration = null;
        private paFolderRecord cachedRootFolder;
        private paFolderRecord hypervisorFolder;
        private paFolderRecord hypervisorRootCache;
        private EventHandler<HypervisorViewPermissionRestoredEventArgs> hypervisorViewPermissionGranted;
        private EventHandler<RepositoryChangedEventArgs> repositoryChanged;
        private EventHandler<RepositoryChangedEventArgs> repositoryChangedStart;
        private EventHandler<RepositoryChangedEventArgs> repositoryChangedCommit;
        private EventHandler<RDPPropertiesCommitedEventArgs> rdpPropertiesCommitted;
        private EventHandler<VolatileFoldersCreatedArgs> volatileFoldersCreated;
        private EventHandler treeLoaded;
        private EventHandler treeUnLoaded;
        private EventHandler treeUpdated;
        private int computersCount;
        /// <summary>
        /// Volatile so that reads on other threads see the latest value without taking syncRoot.
        /// </summary>
        private volatile bool isRefreshPending;
        /// <summary>
        /// Separate logger, named "QueryTimingLog", kept apart from the class logger.
        /// </summary>
        private ILog infoLog = log4net.LogManager.GetLogger("QueryTimingLog");


        /// <summary>
        /// Resolves the dispatcher singleton on every access instead of caching it in a field.
        /// </summary>
        private static CalnoRix.ZalriVio.CoreComponents.ITreeItemUpdateDispatcher TreeUpdateDispatcher
        {
            get
            {
                return CalnoRix.ZalriVio.CoreComponents.TreeItemUpdateDispatcher.Instance;
            }
        }
        /// <summary>
        /// Static and mutable, so its value is shared by every tree instance.
        /// </summary>
        public static bool AllowVirtualObjects = false;

        /// <summary>
        /// Installs CuForVirtualServersTreeFilter only when the console runs in that mode;
        /// otherwise treeFilter stays null.
        /// </summary>
        public paFolderTree()
        {
            if (CalnoRix.ZalriVio.ConsoleEdition.IsConsoleInCuForVirtualServersMode)
                SetTreeFilter(new CuForVirtualServersTreeFilter());

        }
        /// <summary>
        /// Chains to the parameterless constructor, so filter setup happens before the adapter is
        /// stored.
        /// </summary>
        public paFolderTree(IRepositoryTreeAdapter adapter) : this()
        {
            repositoryTreeAdapter = adapter;
        }

        /// <summary>
        /// Set back to false by RegisterCurrentHypervisorState after the hypervisor state is
        /// recorded.
        /// </summary>
        public bool HypervisorsViewPermissionChanged { get { return hypervisorsPermissionChangedFlag; } set { hypervisorsPermissionChangedFlag = value; } }
        public bool IsLoaded { get { return configuration != null; } }
        /// <summary>
        /// Lower-cases the name before adding it; a duplicate is ignored by the HashSet, and a null
        /// name fails at ToLower.
        /// </summary>
        public void AddHiddenMachine(string machinName)
        {
            var name = machinName.ToLower();
            var cpRemoved = computerFqdns.Add(name);
        }

        /// <summary>
        /// Lower-cases the name the same way AddHiddenMachine does, so the removal matches
        /// regardless of the case the caller passes.
        /// </summary>
        public void RemoveHiddenMachine(string machinName)
        {
            var name = machinName.ToLower();
            if (computerFqdns.Contains(name))
            {
                var removed = computerFqdns.Remove(name);
            }
        }

        /// <summary>
        /// Wraps the one computer as a removed item in a change set and runs it through
        /// UpdateOrganizationTreeCore with false; the returned changes are not used here.
        /// </summary>
        public void RemoveComputerRecord(cuComputerTreeItem computerTreeItem)
        {
            log.Debug($"event_name=RemoveComputerRecord computerGuid={computerTreeItem.ObjectGuid} computerName={computerTreeItem.sName}");
            RepositoryTreeConfigurationChanges oChanges = new RepositoryTreeConfigurationChanges();
            oChanges.AddRemovedItem(computerTreeItem);
            ReposirotyTreeChanges oUpdates = UpdateOrganizationTreeCore(oChanges, false);
        }

        /// <summary>
        /// Each of these properties returns a ToArray snapshot, so later additions or removals do
        /// not affect an array already handed out.
        /// </summary>
        public string[] HiddenMachines { get { return computerFqdns.ToArray(); } }
        public AwsData[] HiddenAws { get { return awsConnections.ToArray(); } }
        public EucData[] HiddenEucs { get { return eucConnections.ToArray(); } }
        public NetScalerData[] HiddenNetScalers { get { return hiddenNetScalerItems.ToArray(); } }
        public HypervisorData[] HiddenHypervisors { get { return hiddenHypervisorItems.ToArray(); } }
        public Dictionary<string, bool> HypervisorsLastState
        {
            get
            {
                if (lastHypervisorsState == null)
                    lastHypervisorsState = new Dictionary<string, bool>();
                return lastHypervisorsState;
            }
        }

        /// <summary>
        /// Looks up a fixed GUID and casts with as, so the result is null both when no record
        /// exists and when the record has another type; the other root properties use the same
        /// pattern.
        /// </summary>
        public paHyperContainter HypervisorRoot
        {
            get
            {
                return FindRecordByGuid("B038F852-470F-46B3-9F70-A0B38AE892CD") as paHyperContainter;
            }
        }

        /// <summary>
        /// Both GetXenDesktopConnectionRootFolder and GetXenDesktopRootFolder return this property,
        /// and CreateXDRoot looks up the same GUID in configuration.XDFolders.
        /// </summary>
        public CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDContainer XenDesktopRoot
        {
            get
            {
                return FindRecordByGuid("3D7D036F-E57D-4184-9AAE-F2E1D623381E") as CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDContainer;
            }
        }

        public paAwsContainer CloudConnectionRoot
        {
            get
            {
                return FindRecordByGuid("1F5A2FA5-9369-4211-9D75-5BBA047527EC") as paAwsContainer;
            }
        }

        public paNetScalerContainer NetScalerRoot
        {
            get
            {
                return FindRecordByGuid("178EF5B4-FA53-4104-BF88-CDD35E335F7F") as paNetScalerContainer;
            }

        }

        public paLinuxDCContainer LinuxDCRoot
        {
            get
            {
                return FindRecordByGuid("21a2b8cf-0b7f-4f21-b36c-57ad7b1cd5d0") as paLinuxDCContainer;
            }

        }

        /// <summary>
        /// Returns the live configuration object, not a copy; this is null after Unload.
        /// </summary>
        public cuFolderTreeConfiguration GetTreeConfiguration()
        {
            return configuration;
        }

        public ITreeFilter GetTreeFilter()
        {
            return treeFilter;
        }

        public void SetTreeFilter(ITreeFilter filter)
        {
            treeFilter = filter;
        }

        /// <summary>
        /// Only queues the attributes on the singleton component; the call returns without touching
        /// any record here.
        /// </summary>
        public void UpdateComputerAttributes(cuComputerAttributes data)
        {
            global::FolderTreeSync.ComputerAttributesComponent.Instance.QueueUpdate(data);
        }

        /// <summary>
        /// Saves the last state only when a hypervisor root record exists, but clears the
        /// permission-changed flag in either case.
        /// </summary>
        public void RegisterCurrentHypervisorState()
        {
            if (HypervisorRoot != null)
            {
                SaveHypervisorsLastState();
            }
            HypervisorsViewPermissionChanged = false;

        }

        #region IRepositoryTree Impl

        /// <summary>
        /// Order matters: ClearRepositoryFromDb reads recordsByGuid, so it must run before the map
        /// is cleared, or nothing would be removed from the DB. An exception is traced and
        /// swallowed, and the steps after the failing one do not run.
        /// </summary>
        void IRepositoryTree.Unload()
        {
            try
            {
                lock (syncRoot)
                {
                    ClearRepositoryFromDb();
                    recordsByGuid.Clear();
                    RootFolder = null;
                    hypervisorFolder = null;
                    ComputersCount = 0;
                    ClearTreeRecordEntries();
                    configuration = null;
                    computerCounts.Clear();
                    // Raised while syncRoot is still held, so handlers run inside the lock.
                    RaiseTreeUnLoaded();
                }
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during unload repository tree." + Environment.NewLine + sxEventLog.GetExceptionDescription(e, true), new string[] { });
            }

        }

        /// <summary>
        /// Maps each tree item to its record, drops items with no record, and arranges the rest as
        /// a tree. Each node's subtree is then removed inside one ConfigurationChanged transaction,
        /// committed once after the loop.
        /// </summary>
        void IRepositoryTree.RollbackAddedItems(List<cuTreeItem> oItems)
        {
            lock (syncRoot)
            {
                var addedRecords = oItems.Select(FindRecordByTreeItem).Where(record => record != null);
                Tree<paRepositoryRecord> recordTree = BuildRecordTree(addedRecords);
                DBTransaction transaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.ConfigurationChanged);

                foreach (TreeNode<paRepositoryRecord> oNode in recordTree.Nodes)
                {
                    paRepositoryRecord oRecord = oNode.Data;
                    RemoveSubtree(oRecord, true, true, transaction, true);
                    log.InfoFormat("Rollback on add tree item '{0}' configuration failure, removing item.", oRecord.sName);
                }

                transaction.Commit();
            }
        }

        paFolderRecord IRepositoryTree.GetRootFolder()
        {
            return RootFolder;
        }

        public paFolderRecord GetHypervisorRootFolder()
        {
            return HypervisorRoot;
        }

        public paFolderRecord GetNetScalerRootFolder()
        {
            return NetScalerRoot;
        }

        public paFolderRecord GetLinuxDCRootFolder()
        {
            return LinuxDCRoot;
        }

        public paFolderRecord GetXenDesktopConnectionRootFolder()
        {
            return XenDesktopRoot;
        }

        public paFolderRecord GetCloudConnectionRootFolder()
        {
            return CloudConnectionRoot;
        }

        public paFolderRecord GetXenDesktopRootFolder()
        {
            return XenDesktopRoot;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Queues removal of every known record in a single ConfigurationUnloaded transaction. On
        /// an exception the error is traced, Commit is skipped and nothing is rethrown.
        /// </summary>
        private void ClearRepositoryFromDb()
        {
            lock (syncRoot)
            {
                try
                {
                    var DB = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.ConfigurationUnloaded);

                    foreach (paRepositoryRecord itemToRemove in recordsByGuid.Values)
                    {
                        DB.RemoveRecord(itemToRemove.EntityName, itemToRemove.ID, true);
                    }

                    DB.Commit();
                }
                catch (Exception e)
                {
                    sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during clear repository from db." + Environment.NewLine + sxEventLog.GetExceptionDescription(e, true), new string[] { });

                }
            }
        }

        #endregion

        /// <summary>
        /// Builds a local-only RDP connection. The name is checked against the folder first, a new
        /// GUID is generated locally, and the item goes into pendingConfiguration before its record
        /// is created. RDP properties and credentials are keyed by the record GUID, and only then
        /// is the record attached to the folder and registered.
        /// </summary>
        public paRepositoryRecord AddPrivateRDPConnection(paFolderRecord oFolder, string sConnection, RDPProperties rdpProperties)
        {
            if (!oFolder.IsNameAvailable(sConnection))
                throw new ItemAlreadyExistsException();

            cuRDPConnectionTreeItem oRDPConnection = new cuRDPConnectionTreeItem() { ObjectGuid = Guid.NewGuid().ToString(), sName = sConnection, ParentGuid = oFolder.oGuid.ToString() };
            oRDPConnection.ResolvePath(oFolder.TreeItemConfiguration);
            pendingConfiguration.RDPConnections.Add(oRDPConnection);

            paRepositoryRecord oRecord = repositoryTreeAdapter.CreateRepositoryRecord(this, oFolder, oRDPConnection);
            // A null rdpProperties gives an empty credentials key, which is still passed to
            // SetRecordRDPCredentials.
            string credentialsKey = (rdpProperties == null) ? String.Empty : rdpProperties.CredentialsKey;
            repositoryTreeAdapter.SetRDPProperties(oRecord.oGuid.ToString(), rdpProperties);
            repositoryTreeAdapter.SetRecordRDPCredentials(oRecord.oGuid.ToString(), credentialsKey, true);

            oFolder.AddChild(oRecord);
            AddNewRecord(oRecord);

            return oRecord;
        }

        /// <summary>
        /// Same local path as AddPrivateRDPConnection but for a folder, and without a
        /// name-availability check or RDP settings.
        /// </summary>
        public void AddRdpFolder(paFolderRecord oFolder, string name)
        {
            var item = new cuFolderTreeItem() { ObjectGuid = Guid.NewGuid().ToString(), sName = name, ParentGuid = oFolder.oGuid.ToString() };
            item.ResolvePath(oFolder.TreeItemConfiguration);
            pendingConfiguration.Folders.Add(item);

            var record = repositoryTreeAdapter.CreateRepositoryRecord(this, oFolder, item);
            oFolder.AddChild(record);
            AddNewRecord(record);

        }

        /// <summary>
        /// Returns false when no pending configuration exists, via the null-conditional call and ??
        /// false.
        /// </summary>
        private bool IsPendingConfigurationItem(paRepositoryRecord oRecord)
        {
            cuTreeItem oItem = oRecord.TreeItemConfiguration;
            return pendingConfiguration?.Contains(oItem.ObjectGuid, oItem.eType) ?? false;
        }

        public async Task Rename(paRepositoryRecord oRecord, string name, TreeUpdateSource source)
        {
            // An empty name is rejected before any remote call; it throws ArgumentNullException,
            // not ArgumentException.
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException();

            // Connections owned by the public user account cannot be renamed, whatever their type.
            if (oRecord.EntityType == eEntityType.Connection && oRecord.Account == HorizonRDPConstsants.PublicUser)
            {
                throw new CalnoRixFriendlyException("These folders cannot be renamed");
            }

            // Only types in IsAllowedRenameType pass; anything else fails as access denied before
            // the name-block check.
            if (!IsAllowedRenameType(oRecord.EntityType))
            {
                throw new CalnoRixFriendlyException("Access denied");
            }

            // A Server source is recorded as the SECURITY_AND_MANAGEMENT constant; any other
            // source uses the local machine name.
            var sourceServerName = source == TreeUpdateSource.Server ? CalnoRix.ZalriVio.Constants.SECURITY_AND_MANAGEMENT : System.Environment.MachineName;

            // The new name is checked remotely before any local or agent change; a blocked name
            // throws with the returned reason.
            var blockResponse = await CalnoRix.ZalriVio.WS.CuCloudConnector.CuCloudApiClient.CheckObjectNameIsBlocked(name, "/health");

            if (blockResponse.IsBlocked)
                throw new CalnoRixFriendlyException(blockResponse.BlockReason);

            // Embedded records skip the agent and are renamed only locally, unless they are still
            // pending. Non-embedded records go through the agent unless the source carries the
            // External flag, in which case only the local change below applies.
            if (oRecord.IsEmbededRecord())
            {
                if (IsPendingConfigurationItem(oRecord))
                    throw new TreeItemChangedException();
            }
            else if(!source.HasFlag(TreeUpdateSource.External))
            {
                try
                {
                    // The agent is located from the record ID; if it is not connected, the rename
                    // stops before any action is sent.
                    string agentMachineName = GetAgentEntityGuid(oRecord.ID);
                    if (repositoryTreeAdapter.IsAgentConnected(agentMachineName) == false)
                    {
                        throw new CalnoRixFriendlyException("Unable to rename the item, connection to originating machine is missing");
                    }
                    // Machine records also need permission to run computer commands; without it
                    // the rename is refused.
                    if (oRecord.EntityType == eEntityType.Machine && !InstructionsInterface.GetInstructionsInterfaceByComputerGuid(oRecord.ID).AllowedToExecuteComputerCommand(oRecord))
                    {
                        throw new CalnoRixFriendlyException("Operation cancelled as the agent may be installed on this machine, it may be later added to the ZalriVio repository under a different folder");
                    }

                    rto_ActionRequest action = rto_ActionRequest.Rename(oRecord, name);
                    rto_ActionResult result = repositoryTreeAdapter.PerformAsynchronousAction(action);

                    // Applies the agent's result first, using the returned CUID and both
                    // parameters; a false return means a name clash and throws
                    // ItemAlreadyExistsException.
                    if (!ApplyRecordChange(oRecord, RepositoryRecordBase.eChangeType.Rename, result.CUID, result.sParam01, result.sParam02, source, sourceServerName))
                    {
                        throw new ItemAlreadyExistsException();
                    }

                    // The agent reports failure as text in sParam01, matched case-insensitively,
                    // so "Rename Failed" is caught. This check runs only after ApplyRecordChange
                    // above has already been called.
                    if (!string.IsNullOrEmpty(result.sParam01) && result.sParam01.ToLower().Contains("failed"))
                    {
                        sxTrace.WriteLine(result.sParam01);
                        throw new CalnoRixFriendlyException(result.sParam01);
                    }

                    repositoryTreeAdapter.SetRecordUpdated(string.Empty);
                    // For computer records, the item state is also reported to the SCOM tree
                    // controller, when one exists, with a fixed code.
                    if (oRecord.IsComputerRecord() == true)
                        cuSCOMManagementPack.GetSCOMTreeController()?.ReportItemState(oRecord.sName, "CA70");
                }
                catch (SocketCommunicationException ex1)
                {
                    // Socket failures are traced and replaced by a retry-later message.
                    sxTrace.WriteEvent(TraceEventType.Error, ex1.Message + Environment.NewLine + sxEventLog.GetExceptionDescription(ex1));
                    throw new CalnoRixFriendlyException("Unable to rename the item, a connection issue to the agent was identified, please try again in a few moments.");
                }
                catch (CalnoRixFriendlyException)
                {
                    // Rethrown unchanged so the generic handler below does not wrap it a second
                    // time.
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other exception is traced and surfaced as a friendly exception carrying
                    // the original message.
                    sxTrace.WriteEvent(TraceEventType.Error, sxEventLog.GetExceptionDescription(ex));
                    throw new CalnoRixFriendlyException(ex.Message);
                }
            }

            // Reached by embedded records, External sources and successful agent renames; it
            // applies the new name locally, and a false result again means a name clash.
            if (!ApplyRecordChange(oRecord, RepositoryRecordBase.eChangeType.Rename, name, string.Empty, source, sourceServerName))
            {
                throw new ItemAlreadyExistsException();
            }

            // Commands directly under the computers command container also have their name, and a
            // full path taken from the record Description, saved to user management; the update is
            // sent only when HasChanged reports a difference.
            if (oRecord.EntityType == eEntityType.Command && oRecord.Parent != null && oRecord.Parent.oGuid == CalnoRix.ZalriVio.Master.Client.ctrmCommandsRepositoryRecord.ComputersCRecordContainerGuid)
            {
                var commandRecord = UserManagementClientApi.Instance.Commands().FindByID(oRecord.ID);
                commandRecord.Name = name;
                commandRecord.FullPath = oRecord.Description;
                if (UserManagementClientApi.Instance.Commands().HasChanged(commandRecord))
                {
                    await UserManagementClientApi.Instance.Commands()
                        .UpdateAsync(CancellationToken.None, commandRecord);
                }

            }
        }

        /// <summary>
        /// Whitelist of six entity types that may be renamed: Folder, Machine, Command, VMHost,
        /// Connection and Hypervisor.
        /// </summary>
        public static bool IsAllowedRenameType(eEntityType type)
        {
            if (type == eEntityType.Folder ||
            type == eEntityType.Machine ||
                type == eEntityType.Command ||
                type == eEntityType.VMHost ||
                    type == eEntityType.Connection ||
                    type == eEntityType.Hypervisor)
            {
                return true;
            }
            return false;
        }

        public async Task AddRDPConnection(paFolderRecord oFolder, string sConnection, RDPProperties rdpProperties)
        {
            // Name blocking is checked before either path, so a blocked name never reaches
            // pendingConfiguration or an agent.
            var blockRequestResponse = await CalnoRix.ZalriVio.WS.CuCloudConnector.CuCloudApiClient.CheckObjectNameIsBlocked(sConnection, "/health");

            if (blockRequestResponse.IsBlocked)
                throw new CalnoRixFriendlyException(blockRequestResponse.BlockReason);

            // Embedded folders take the local path through AddPrivateRDPConnection after the
            // pending-item check; other folders publish the connection through their agent.
            if (oFolder.IsEmbededRecord())
            {
                if (IsPendingConfigurationItem(oFolder))
                    throw new TreeItemChangedException();

                AddPrivateRDPConnection(oFolder, sConnection, rdpProperties);
            }
            else
            {
                // The agent is resolved from the folder ID before the try block, so failures here
                // are not turned into friendly exceptions.
                string sAgentGuid = GetAgentEntityGuid(oFolder.ID);
                rto_ActionResult oResult = null;

                try
                {
                    if (repositoryTreeAdapter.IsAgentConnected(sAgentGuid) == false)
                    {
                        throw new CalnoRixFriendlyException("Unable to add RDP connection, connection to originating machine is missing");
                    }
                    else
                    {
                        // The agent creates the connection and returns its CUID. The tree item is
                        // built from that CUID, and its record is created with a null parent, then
                        // passed to ApplyRecordChange.
                        rto_ActionRequest oAction = rto_ActionRequest.PublishRDPConnection(oFolder.oGuid.ToString(), sConnection, false);
                        oResult = repositoryTreeAdapter.PerformAsynchronousAction(oAction);

                        cuRDPConnectionTreeItem oItem = new cuRDPConnectionTreeItem(oResult.CUID)
                        {
                            sName = sConnection,
                            ParentGuid = oFolder.oGuid.ToString()
                        };
                        oItem.ResolvePath(oFolder.TreeItemConfiguration);

                        paRepositoryRecord oConnectionItem = repositoryTreeAdapter.CreateRepositoryRecord(this, null, oItem);
                        repositoryTreeAdapter.SetRDPProperties(oConnectionItem.oGuid.ToString(), rdpProperties);

                        ApplyRecordChange(oConnectionItem);

                        // As in Rename, the failure text is checked only after the change has
                        // already been applied.
                        if (!string.IsNullOrEmpty(oResult.sParam01) && oResult.sParam01.ToLower().Contains("failed"))
                        {
                            sxTrace.WriteLine(oResult.sParam01);
                            throw new CalnoRixFriendlyException(oResult.sParam01);
                        }

                    }

                }
                catch (SocketCommunicationException ex1)
                {
                    // Error mapping matches Rename: socket errors give a retry message, friendly
                    // exceptions pass through, and others are wrapped.
                    sxTrace.WriteEvent(TraceEventType.Error, ex1.Message + Environment.NewLine + sxEventLog.GetExceptionDescription(ex1));
                    throw new CalnoRixFriendlyException("Unable to add RDP connection, a connection issue to the agent was identified, please try again in a few moments.");
                }
                catch (CalnoRixFriendlyException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    sxTrace.WriteEvent(TraceEventType.Error, sxEventLog.GetExceptionDescription(ex));
                    throw new CalnoRixFriendlyException(ex.Message);
                }
            }
        }

        /// <summary>
        /// Queues the connection folder under its parent, then adds the XD subfolders that match
        /// its site type, all under syncRoot.
        /// </summary>
        public void AddNewConnection(BatchFolderUpdate batchFolderUpdate, cuTreeItem parent, cuFolderTreeItem item)
        {
            lock (syncRoot)
            {
                batchFolderUpdate.AddFolderItem(parent, item);
                AddFolderItemsByType(batchFolderUpdate, item);
            }
        }


        /// <summary>
        /// Reuses an existing XD root from the loaded configuration under the fixed GUID; only when
        /// none exists is a new root created and queued on the batch.
        /// </summary>
        public cuXDFolderTreeItem CreateXDRoot(BatchFolderUpdate batchFolderUpdate, bool isHorizon)
        {
            if (!configuration.XDFolders.TryGetValue("3D7D036F-E57D-4184-9AAE-F2E1D623381E", out cuXDFolderTreeItem xdContainer))
            {
                xdContainer = cuFolderTreeConfiguration.CreateXDRootFolder(isHorizon);
                batchFolderUpdate.AddFolderItem(xdContainer);
            }

            return xdContainer;
        }
        /// <summary>
        /// Only cuXDSiteConnectionItem adds subfolders. XenApp gets broker folders, Horizon gets
        /// farm folders and Horizon Cloud gets delivery-group folders; any other type or extension
        /// type adds nothing.
        /// </summary>
        private void AddFolderItemsByType(BatchFolderUpdate batchFolderUpdate, cuTreeItem folderItem)
        {
            if (folderItem is cuXDSiteConnectionItem connectionItem)
            {
                switch (connectionItem.eXDFolderTypes)
                {
                    case ExtensionTypes.SiteCitrixXENAPP:
                        {
                            AddXdBrokerItems(batchFolderUpdate, folderItem);
                            break;
                        }
                    case ExtensionTypes.SiteVMWareHorizon:
                        {
                            AddXdFarmItems(batchFolderUpdate, folderItem);
                            break;
                        }
                    case ExtensionTypes.SiteVMWareHorizonCloud:
                        {
                            AddXdDeliveryGroupItems(batchFolderUpdate, folderItem);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Horizon Cloud sites get a delivery-group folder and a cloud-connectors folder, both
        /// parented to the site's ObjectGuid.
        /// </summary>
        private void AddXdDeliveryGroupItems(BatchFolderUpdate batchFolderUpdate, cuTreeItem folderItem)
        {
            lock (syncRoot)
            {
                cuXDDevliveryGroupTreeItem deliveryGroupTreeItem = cuFolderTreeConfiguration.CreateDeliveryGroupFolder(folderItem.ObjectGuid);

                cuXDBrokerTreeItem xdBrokerTreeItem = cuFolderTreeConfiguration.CreateCloudConnectorsFolder(folderItem.ObjectGuid);

                
                batchFolderUpdate.AddFolderItem(folderItem, deliveryGroupTreeItem);
                batchFolderUpdate.AddFolderItem(folderItem, xdBrokerTreeItem);
            }
        }

        /// <summary>
        /// XenApp sites get a delivery-group folder and a broker folder.
        /// </summary>
        private void AddXdBrokerItems(BatchFolderUpdate batchFolderUpdate, cuTreeItem folderItem)
        {
            lock (syncRoot)
            {
                cuXDDevliveryGroupTreeItem deliveryGroupTreeItem = cuFolderTreeConfiguration.CreateDeliveryGroupFolder(folderItem.ObjectGuid);
                cuXDBrokerTreeItem xdBrokerTreeItem = cuFolderTreeConfiguration.CreateBrokerFolder(folderItem.ObjectGuid);

                batchFolderUpdate.AddFolderItem(folderItem, deliveryGroupTreeItem);
                batchFolderUpdate.AddFolderItem(folderItem, xdBrokerTreeItem);
            }
        }

        /// <summary>
        /// Horizon sites always get desktop-pool, connection-server and farm folders; the UAG
        /// container is added only when HorizonUagSettings is non-null.
        /// </summary>
        private void AddXdFarmItems(BatchFolderUpdate batchFolderUpdate, cuTreeItem folderItem)
        {
            lock (syncRoot)
            {
                var deliveryGroupTreeItem = cuFolderTreeConfiguration.CreateDesktopPoolsFolder(folderItem.ObjectGuid);
                cuTreeItem applicationDeliveryGroupTreeItem = cuFolderTreeConfiguration.CreateConnectionServersFolder(folderItem.ObjectGuid);
                cuXDFarmTreeItem farmTreeItem = cuFolderTreeConfiguration.CreateFarmFolder(folderItem.ObjectGuid);

                batchFolderUpdate.AddFolderItem(folderItem, deliveryGroupTreeItem);
                batchFolderUpdate.AddFolderItem(folderItem, applicationDeliveryGroupTreeItem);
                batchFolderUpdate.AddFolderItem(folderItem, farmTreeItem);

                if (folderItem is cuXDSiteConnectionItem connectionItem)
                {
                    if (connectionItem.HorizonUagSettings != null)
                    {
                        cuXDUagContainerTreeItem uagContainerItem = cuFolderTreeConfiguration.CreateHZUagContainerFolder(folderItem.ObjectGuid);
                        batchFolderUpdate.AddFolderItem(folderItem, uagContainerItem);
                    }
                }
            }
        }

        /// <summary>
        /// Queues the new environment folder under the given parent and returns it, so the caller
        /// can attach children to it on the same batch.
        /// </summary>
        public cuHorizonEnvItem CreateHZEnvironmentFolder(BatchFolderUpdate batchFolderUpdate, string name, string objectGuid, cuTreeItem parent)
        {
            var item = cuFolderTreeConfiguration.CreateHorizonEnvironmentFolder(name, objectGuid);
            batchFolderUpdate.AddFolderItem(parent, item);

            return item;
        }
        /// <summary>
        /// Hands off to AddComputers with a factory that turns each setup item into a computer tree
        /// item carrying its name and credentials.
        /// </summary>
        public Task AddNewComputers(paFolderRecord oFolder, IEnumerable<paMachineSetupItem> newComputers)
        {
            return AddComputers(oFolder, newComputers, newComputer => new cuComputerTreeItem(newComputer.Name) { Credentials = newComputer.Credentials, sName = newComputer.Name });
        }
    }

}
