/*
 * Defines small name-and-id structs for several kinds of items and renames a repository item. A
 * rename is ignored when only letter case differs, and it is rejected on a name clash among
 * siblings or for a disallowed entity type. Ordinary items are renamed through a batched tree
 * update. Items pending configuration are renamed directly: the name is set under the tree lock,
 * every location in the subtree is updated in one database transaction, and the repository rename
 * runs after the lock is released.
 */
using ZalriVio.ServiceDiscovery.Common;
using Newtonsoft.Json.Linq;
using CalnoRix.ConfigPluginPkg.Connection.Model;
using CalnoRix.ConfigPluginPkg.ServerContracts;
using CalnoRix.ConfigPluginPkg.Service;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Models;
using CalnoRix.ZalriVio.Client.LicensingServer;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.DB.PGResultProcessor;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Dialogs;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.VMwareClient;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Client.Records
{
    public partial class paFolderTree : IRepositoryTree
    {
        public struct HypervisorData
        {
            public String name;
            public String objGuid;
        }


        public struct AwsData
        {
            public String name;
            public String objGuid;
        }


        public struct NetScalerData
        {
            public String name;
            public String objGuid;
        }


        public struct EucData
        {
            public String name;
            public String URL;
            public KeyedConfigurationCollection<FailOverItem> failOverList;
            public String objGuid;
        }

        public async Task RenameAsync(paRepositoryRecord item, string sNewName)
        {
            // The comparison ignores case, so renaming "Host" to "HOST" returns before any check
            // or update.
            if (string.Equals(item.sName, sNewName, StringComparison.OrdinalIgnoreCase))
                return;

            // Items with no parent skip the sibling name check.
            if (item.Parent != null && !item.Parent.IsNameAvailable(sNewName))
                throw new ItemAlreadyExistsException();

            if (!IsAllowedRenameType(item.EntityType))
                throw new InvalidOperationException("Rename is not allowed.");

            // Items that are not pending configuration go through a batched tree update and return
            // here, so the direct database path below and renameRecordInRepository are never reached for
            // them.
            if (!IsPendingConfigurationItem(item))
            {
                BatchFolderUpdate changes = TreeUpdateDispatcher.InitializeUpdate();
                changes.UpdateItem(item.TreeItemConfiguration, delegate (cuTreeItem re)
                {
                    re.sName = sNewName;
                });
                await TreeUpdateDispatcher.SubmitChanges(changes);
                return;
            }

            String sOldFullName = string.Empty;

            // The name change and the location updates happen together under syncRoot, while
            // renameRecordInRepository below runs outside the lock.
            lock (syncRoot)
            {
                item.TreeItemConfiguration.sName = sNewName;

                // This reads sName after the configuration name was set on the line above, so it
                // is the value that gets passed to renameRecordInRepository as the old name.
                sOldFullName = item.sName;

                // An empty name ends the method here, before any transaction is created and
                // without calling renameRecordInRepository.
                if (string.IsNullOrEmpty(sOldFullName))
                    return;

                Tree<paRepositoryRecord> moveTree = GetSubTree(item);

                DBTransaction transaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.ConfigurationChanged);

                List<paRepositoryRecord> lstRecords = new List<paRepositoryRecord>();

                // Pre-order lists the renamed item first and then its descendants, so every record
                // whose location depends on this item is updated in the same transaction.
                moveTree.PreOrder(delegate (paRepositoryRecord record)
                {
                    lstRecords.Add(record);
                });

                repositoryTreeAdapter.LocationChanged(lstRecords, transaction);
                transaction.Commit();
            }

            renameRecordInRepository(item, sOldFullName);
        }
    }
}
