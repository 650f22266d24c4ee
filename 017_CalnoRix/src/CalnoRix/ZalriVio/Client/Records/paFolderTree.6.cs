/*
 * Adds or removes the hypervisor subtree of the repository tree when the hypervisor view
 * permission changes, and provides helpers to collect and walk subtrees. When permission is
 * granted, a fresh hypervisor tree is built from configuration. Each of its records is added to
 * one configuration-changed transaction and to the volatile records, and a restore event is then
 * raised for the hypervisor root. When permission is revoked, each hypervisor child's connection
 * state is saved into HypervisorsLastState before the subtree leaves the volatile records. The
 * fields isHypervisorsCheckPending and hypervisorsRootPresent carry state between calls.
 */
using CalnoRix.ZalriVio.Client.Config;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using CalnoRix.Configuration;
using System.Windows.Forms;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Exceptions;
using log4net;
using paUtils.Messages;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.GUI;
using CalnoRix.ZalriVio.Client.GUI.Management;
using CalnoRix.ZalriVio.Client.GUI.OrchestrationWorkspace;
using CalnoRix.ZalriVio.Client.GUI.EditMachineGroupMembersForm;
using CalnoRix.ZalriVio.Client.Helpers;
using CalnoRix.ZalriVio.Client.Objects.Entities;
using CalnoRix.ZalriVio.Client.Objects.Entities.Converters;
using CalnoRix.ZalriVio.Client.Objects.GUI.Reporter;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.ManagementBackup;
using CalnoRix.ZalriVio.Client.Records.Migration;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.ZalriVio_cloud.MasterService;
using CalnoRix.ZalriVio.Incidents.Transport;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Master.GUI.MachineGroup;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Entities;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Store.MachineSetup;
using CalnoRix.ZalriVio.Config.Interfaces;
using sxcuStore = CalnoRix.ZalriVio.Store;


namespace CalnoRix.ZalriVio.Client.Records
{
	public partial class paFolderTree : IRepositoryTree
    {
        /// <summary>
        /// Updates the Hypervisors tree when the root folder is updated according to new visibility and readonly flags, while keeping the connection state as is
        /// </summary>
        /// <param name="newFolderHypervisorPermission">New Hypervisors permission flag</param>
        internal void ApplyHypervisorsViewPermission(bool newFolderHypervisorPermission)
        {
            if (newFolderHypervisorPermission)
            {
                // Set after a successful rebuild and cleared on revoke, so a grant arriving while
                // the subtree is already built returns here without updating
                // hypervisorsRootPresent.
                if (isHypervisorsCheckPending)
                {
                    return;
                }

                // Stored on the instance; true on the very first call, when nothing has been
                // recorded yet, or when the flag differs from the value recorded at the end of an
                // earlier call.
                this.HypervisorsViewPermissionChanged = this.HasPermissionChanged(newFolderHypervisorPermission);

                if (this.HypervisorsViewPermissionChanged)
                {
                    // With no folder item for this GUID in the configuration, the method returns
                    // before building anything, so the pending flag stays false and
                    // hypervisorsRootPresent is left unchanged.
                    if (repositoryTreeAdapter.GetConfigurationItem("B038F852-470F-46B3-9F70-A0B38AE892CD", EntityTypeSet.For(eEntityType.Folder)) == null)
                    {
                        return;
                    }

                    Tree<cuTreeItem> virginTree = configuration.CreateHypervisorTree();
                    Tree<paRepositoryRecord> organizedHypervisorTree = BuildFolderTree(virginTree, true, true, null, null);

                    // One transaction collects every record of the built tree, so they are
                    // committed together once the walk is done.
                    IDBTransaction dbTransaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.ConfigurationChanged);
                    isHypervisorsCheckPending = true;

                    organizedHypervisorTree.PreOrder(
                        delegate (paRepositoryRecord record)
                        {
                            dbTransaction.AddRecord(record);
                            AddToVolatileRecords(record);
                        });

                    // The restore event covers only the root, non-recursively, and is raised only
                    // if a hypervisor root folder can be found after the commit.
                    dbTransaction.Commit();
                    paFolderRecord hypervisorRootFolder = this.GetHypervisorRootFolder();
                    if (hypervisorRootFolder != default(paFolderRecord))
                    {
                        DoFireHypervisorPermissionRestoreEvent(hypervisorRootFolder, restoreIsRecursive: false);
                    }
                }
            }
            else
            {
                // Uses the same GUID as above; if the record is missing or is not a
                // paHyperContainter, nothing is removed and the pending flag keeps its value.
                if (this.FindRecordByGuid("B038F852-470F-46B3-9F70-A0B38AE892CD") is paHyperContainter hyperRoot)
                {
                    // Must run before RemoveSubtree, while the children can still be reached
                    // through HypervisorRoot.
                    SaveHypervisorsLastState();

                    Tree<paRepositoryRecord> organizedHypervisorTree = RemoveSubtree(hyperRoot, true);

                    isHypervisorsCheckPending = false;
                }
            }

            // Reached on both branches unless an early return happened, so HasPermissionChanged
            // compares against the last value actually applied.
            this.hypervisorsRootPresent = newFolderHypervisorPermission;
        }

        /// <summary>
        /// Example: after true was stored, another true gives false and false gives true; while no
        /// value is stored, it always reports a change.
        /// </summary>
        private bool HasPermissionChanged(bool newFolderHypervisorPermission)
        {
            if (this.hypervisorsRootPresent.HasValue)
            {
                return newFolderHypervisorPermission != this.hypervisorsRootPresent.Value;
            }
            else
            {
                return true;
            }
        }

        private void SaveHypervisorsLastState()
        {
            paHyperContainter hyperRoot = this.HypervisorRoot;

            if (hyperRoot == null)
            {
                return;
            }

            if (hyperRoot.Children != null)
            {
                foreach (var hyper in hyperRoot.Children)
                {
                    // Keyed by the child's dictionary key and overwritten on repeat, so only the
                    // newest connection state per hypervisor is kept.
                    this.HypervisorsLastState[hyper.Key] = hyper.Value.IsConnected;
                }
            }
        }

        /// <summary>
        /// Collects the subtree with GetSubTree, then deletes the records from volatile records,
        /// children before parents, through PostOrder. When no transaction is passed, one is
        /// created and committed here; a transaction supplied by the caller is not committed.
        /// </summary>
        private Tree<paRepositoryRecord> RemoveSubtree(paRepositoryRecord record, bool isRecursive = false, bool isReloaded = false, IDBTransaction dbTransaction = null, bool doTransaction = true)
        {
            log.Debug($"event_name=RemoveSubtree objectGuid={record?.oGuid}");
            Tree<paRepositoryRecord> recordsToRemove = GetSubTree(record);

            bool innerCommit = false;
            if (dbTransaction == null)
            {
                dbTransaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.ConfigurationChanged);
                innerCommit = true;
            }

            recordsToRemove.PostOrder(delegate (paRepositoryRecord node)
                {
                    this.DeleteFromVolatileRecords(node.oGuid);
                });

            if (innerCommit)
            {
                dbTransaction.Commit();
            }

            return recordsToRemove;
        }

        public Tree<paRepositoryRecord> GetSubTree(paRepositoryRecord folder)
        {
            Tree<paRepositoryRecord> recordsToRemove = new Tree<paRepositoryRecord>();
            AddSubtreeNodes(recordsToRemove, folder);
            return recordsToRemove;
        }

        /// <summary>
        /// Recursive: each node is attached under its Parent, and a folder recurses into its
        /// Children values while non-folder children are attached directly under it. For folder F
        /// holding folder G and item i, with G holding item j, and enumeration in that order, the
        /// nodes are added as F, G, j, i.
        /// </summary>
        private void AddSubtreeNodes( 
            Tree<paRepositoryRecord> subtree, 
            paRepositoryRecord node)
        {
            subtree.AddNode(node.Parent, node);
            if (node is paFolderRecord)
            {
                foreach (paRepositoryRecord child in ((paFolderRecord)node).Children.Values)
                {
                    if (child is paFolderRecord)
                    {
                        AddSubtreeNodes(subtree, child as paFolderRecord);
                    }
                    else
                    {
                        TreeNode<paRepositoryRecord> childNode = subtree.AddNode(node, child);
                    }
                }
            }
        }
   
        public void PreOrder(paRepositoryRecord record, Action<paRepositoryRecord> action)
        {
            PreOrder(
                    record,
                    delegate (paRepositoryRecord record_, TraversialLoopContext context)
                    {
                        action(record_);
                    });
        }

        /// <summary>
        /// Visits records breadth-first with a queue: the start record, then its children, then
        /// their children. Each record gets a fresh TraversialLoopContext. IsCancelled ends the
        /// whole walk at once, while Skip only stops that record's children from being queued.
        /// </summary>
        public virtual void PreOrder(
            paRepositoryRecord record,
            Action<paRepositoryRecord, TraversialLoopContext> action)
        {
            Queue<paRepositoryRecord> queue = new Queue<paRepositoryRecord>();
            queue.Enqueue(record);

            while (queue.Count > 0)
            {
                paRepositoryRecord x = queue.Dequeue();
                TraversialLoopContext traversialContext = new TraversialLoopContext();
                action(x, traversialContext);

                if (traversialContext.IsCancelled)
                {
                    return;
                }

                if (!traversialContext.Skip)
                {
                    if (x is paFolderRecord)
                    {
                        foreach (paRepositoryRecord child in ((paFolderRecord)x).GetChildren())
                        {
                            queue.Enqueue(child);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Children are visited before their parents, walking the Tree built by GetSubTree rather
        /// than calling GetChildren.
        /// </summary>
        public void PostOrder(paRepositoryRecord record,Action<paRepositoryRecord> action)
        {
            this.GetSubTree(record).PostOrder(action);
        }

        public KeyedConfigurationCollection<cuLinuxDCConnectionTreeItem> GetLinuxConnections()
        {
            // Returns null rather than throwing when no configuration is loaded, so callers must
            // check the result.
            if (this.configuration == null)
            {
                return null;
            }
            return configuration.LinuxDCConnections;
        }

        private paRepositoryRecord FindRecordByTreeItem(cuTreeItem item)
        {
            return FindRecordByGuid(item.ObjectGuid);
        }

        private void SetRootFolder(paFolderRecord folder)
        {
            RootFolder = folder;
            // Besides keeping the reference, marks the folder itself as the root through its
            // FolderType property.
            folder.Properties["FolderType"].Value = eFolderType.RootFolder;
        }

        private void SetHypervisorFolder(paFolderRecord record)
        {
            hypervisorFolder = record;
        }

        private void RemoveRecord(paRepositoryRecord record)
        {
            IndexRecord(record);
        }

        /// <summary>
        /// A key with no entry counts as visible; a key with an entry is visible only when its
        /// count is exactly 1, so a count of 2 hides it.
        /// </summary>
        private bool IsGuidVisible(string key)
        {
            if (computerCounts.ContainsKey(key))
            {
                return (computerCounts[key] == 1);
            }
            else
            {
                return true;
            }
        }

        private paRepositoryRecord LookupRecordByGuid(string recordGuid)
        {
            return FindRecordByGuid(recordGuid);
        }

        /// <summary>
        /// Pairs a tree item with the local time it was cached. ObjectGuid and ParentGuid parse the
        /// item's GUID strings on every access, so a malformed string throws FormatException.
        /// </summary>
        private class CachedItem
        {
            public cuTreeItem Item;
            public DateTime CachedAt;
            public int HitCount;

            public CachedItem(cuTreeItem item)
            {
                Item = item;
                CachedAt = DateTime.Now;
            }

            public Guid ObjectGuid
            {
                get { return new Guid(Item.ObjectGuid); }
            }

            public Guid ParentGuid
            {
                get { return new Guid(Item.ParentGuid); }
            }

            internal string GetDescription()
            {
                // Items that supply their own description use it; all others fall back to
                // ToString.
                if (Item is IDescriptionConfigurationItem descriptionItem)
                {
                    return descriptionItem.GetDescriptionItem();
                }
                return Item.ToString();
            }
        }
    }
}
