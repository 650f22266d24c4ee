using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Links tree records to configuration, permissions and transactions.
    /// </summary>
    public interface IRepositoryTreeAdapter
    {
        void SetRDPProperties(string recordId, RDPProperties rdpProperties);
        /// <summary>
        /// Saves unless save is false.
        /// </summary>
        void SetRecordRDPCredentials(string recordId, string newCredentials, bool save = true);
        /// <summary>
        /// The value parameter sets the auto connect state.
        /// </summary>
        void SetAutoConnectState(string recordId, AutoConnectState inherit);

        /// <summary>
        /// Tries to resolve a configuration item by record ID
        /// </summary>
        /// <param name="recordId">unique record ID to resolve</param>
        /// <param name="entityTypes">Types to limit the search for</param>
        /// <returns>a new cuTreeItem object that represents the configuration item of the given ID and context</returns>
        cuTreeItem GetConfigurationItem(string recordId, EntityTypeSet entityTypes);

        /// <summary>
        /// When user is null the check has no explicit user.
        /// </summary>
        bool ConfirmFolderVisibility(cuFolderTreeItem folderItem, PrincipleContext user = null);
        paRepositoryRecord CreateRepositoryRecord(paFolderTree tree, paFolderRecord parent, cuTreeItem item);

        /// <summary>
        /// Checks inherited permissions unless told not to.
        /// </summary>
        bool EvaluateViewPermission(paRepositoryRecord record, bool checkInheritedPermissions = true,
            PrincipleContext user = null);

        /// <summary>
        /// Creates a DB transaction of the given type.
        /// </summary>
        DBTransaction CreateDBTrasaction(DBTransactionType transactionType);

        /// <summary>
        /// Reports location changes within the given transaction.
        /// </summary>
        void LocationChanged(
            IEnumerable<paRepositoryRecord> records, DBTransaction transaction);

        /// <summary>
        /// Checks permission to add record under target, and to remove it.
        /// </summary>
        void EvaluateAddPermissions(paFolderRecord target, paRepositoryRecord record);
        void EvaluateRemovePermissions(paRepositoryRecord record);
    }
}
