/*
 * The record tree. It loads from a public and a private folder configuration plus orphan items,
 * exposes several root folders, and finds records by Guid, path or name. Volatile folders,
 * computer records, connections and hidden machines are added and removed through it. The tree is
 * walked pre-order or post-order, changes are raised through RepositoryChanged, and TreeLoaded is
 * a separate event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.Records
{
    public interface IRepositoryTree
    {
        void RollbackAddedItems(List<cuTreeItem> items);
        void Unload();

        paFolderRecord GetRootFolder();
        paFolderRecord GetHypervisorRootFolder();
        paFolderRecord GetNetScalerRootFolder();
        paFolderRecord GetLinuxDCRootFolder();
        paFolderRecord GetXenDesktopConnectionRootFolder();
        paFolderRecord GetCloudConnectionRootFolder();
        paFolderRecord GetXenDesktopRootFolder();

        /// <summary>
        /// The public and private configurations arrive separately, and orphan items are passed as
        /// their own sequence.
        /// </summary>
        void Load(cuFolderTreeConfiguration publicTree,
            cuFolderTreeConfiguration privateTree, IEnumerable<cuTreeItem> orphanItems);

        void CreateAdministrationFolder(paConsoleEngine engine);
        void RemoveAdministrationFolder();
        paRepositoryRecord FindRecordByGuid(Guid guid);
        paRepositoryRecord FindRecordByPath(string path);

        paRepositoryRecord FindRecordByGuid(string strGuid);

        /// <summary>
        /// This overload adds an out flag named existHidden alongside the returned record.
        /// </summary>
        paRepositoryRecord FindRecordByGuid(string strGuid, out bool existHidden);

        ReposirotyTreeChanges UpdateOrganizationTree(IReadRepositoryTreeConfigurationChanges configChanges);
        /// <summary>
        /// Generic over cuFolderTreeItem. The transaction defaults to null and fromDataSource
        /// defaults to true, so a caller passing neither supplies no explicit transaction.
        /// </summary>
        List<paRepositoryRecord> CreateVolatileFolders<T>(IEnumerable<T> byTreeOrder, IDBTransaction transaction = null, bool fromDataSource = true)
	        where T : cuFolderTreeItem;

        /// <summary>
        /// Takes string identifiers rather than tree items, with the same transaction and
        /// fromDataSource defaults as creation.
        /// </summary>
        List<paRepositoryRecord> RemoveVolatileFolders(IEnumerable<string> toRemove, IDBTransaction transaction = null, bool fromDataSource = true);
        paMachineRecord CreateComputerRecord(cuComputerTreeItem computerTreeItem);
        void RemoveComputerRecord(cuComputerTreeItem computerTreeItem);
        /// <summary>
        /// This overload passes a TraversialLoopContext to each visit as well as the record;
        /// PostOrder has no such overload.
        /// </summary>
        void PreOrder(paRepositoryRecord record, Action<paRepositoryRecord, TraversialLoopContext> action);
        void PreOrder(paRepositoryRecord record, Action<paRepositoryRecord> action);
        void PostOrder(paRepositoryRecord record, Action<paRepositoryRecord> action);
        void SetTreeFilter(ITreeFilter filter);
        /// <summary>
        /// Follows the try pattern: it returns a bool and puts the record in an out parameter.
        /// FindAllRecordsByName instead returns a read-only collection.
        /// </summary>
        bool TryFindRecordByName(string name, out paRepositoryRecord record);
        IReadOnlyCollection<paRepositoryRecord> FindAllRecordsByName(string name);
        /// <summary>
        /// Takes a user context and a set of entity types to skip, and returns TreeItemInfo keyed
        /// by string.
        /// </summary>
        Dictionary<string, TreeItemInfo> GetTreeByUser(PrincipleContext user, EntityTypeSet nodeTypesToSkip);
        ITreeFilter GetTreeFilter();
        cuFolderTreeConfiguration GetTreeConfiguration();
        void AddHiddenMachine(string machinName);
        void RemoveHiddenMachine(string machinName);
        event EventHandler<RepositoryChangedEventArgs> RepositoryChanged;
        event EventHandler TreeLoaded;
        void AddNewConnection(BatchFolderUpdate batchFolderUpdate, cuTreeItem parent, cuFolderTreeItem item);
        cuXDFolderTreeItem CreateXDRoot(BatchFolderUpdate batchFolderUpdate, bool isHorizon);

        /// <summary>
        /// The only async member of the tree; isRemoveHorizonEnv defaults to true.
        /// </summary>
        Task Remove(IEnumerable<paRepositoryRecord> oRecords, TreeUpdateSource source, bool isRemoveHorizonEnv = true);
    }
}
