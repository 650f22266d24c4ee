/*
 * Represents a folder node in a repository tree. It keeps its child records in a case-insensitive
 * dictionary keyed by FolderKey, tracks machine children in a separate set, and resolves
 * backslash-separated paths by walking that dictionary. Tree edits arrive through AddChild,
 * AddChildren, RemoveChild and RekeyChild, and recursive helpers collect records by entity type or
 * push exclude-from-monitor state down the subtree. Preset and override changes go through the
 * folder's tree item, either into a BatchFolderUpdate or into a queued dispatcher, after an
 * edit-permission step. The nested FolderStat classes sum per-machine figures through Append, so a
 * folder's totals are built by appending each child's stat.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.Attributes;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.DataTypes;
using CalnoRix.ZalriVio.Client.SchemaFields.MicroSoft.SCVMM;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.CellValues;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Schema.Adapters;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Defines a single folder.
    /// </summary>
    [MeasureClass(IncludeProperty = "oData")]
    public class paFolderRecord : paTreeContainerEntityRecord, global::FolderTreeSync.IMovableItem
    {
        private bool _repositioning = false;
        /// <summary>
        /// Machine children of this folder; AddChild, AddChildren and RemoveChild keep it in step
        /// with the machine entries of the children dictionary.
        /// </summary>
        private paMachineRecordSet _oMachinesInDescendents;
        private paAccountRecordSet _oParticipatedUsers;
        private paProcessGroupRecordSet _oParticipatedProcessGroups;

        /// <summary>
        /// Folder-specific data object, created in the constructor with a back reference to this
        /// record.
        /// </summary>
        private paFolderRecordData _oData;
        /// <summary>
        /// Child records keyed by FolderKey; the constructor makes lookups case-insensitive, and
        /// the indexer and IsNameAvailable rely on that.
        /// </summary>
        private Dictionary<string, paRepositoryRecord> children;
        /// <summary>
        /// Set from the creation parameters only when the parent record there is itself a folder,
        /// otherwise null.
        /// </summary>
        internal paFolderRecord parentFolder;
        private bool isMovable;

        public paFolderRecord(FolderRecordCreationParams param)
            : base(param)
        {
            // The collections must exist before OnCanonicalDeserializationCompleted runs below and
            // before any AddChild call, which writes to both Children and Machines.
            Machines = new paMachineRecordSet();
            Users = new paAccountRecordSet();
            ProcessGroups = new paProcessGroupRecordSet();
            // Keys ignore case, so "Servers" and "servers" map to the same child, and a second add
            // with either spelling replaces the first.
            Children = new Dictionary<string, paRepositoryRecord>(StringComparer.InvariantCultureIgnoreCase);
            oData = new paFolderRecordData(this);
            // The as cast leaves the field null for a root or for a parent of another record type,
            // without throwing.
            parentFolder = param.repositoryRecord as paFolderRecord;
            // Runs last so that name, path, description and type are pushed into the record's
            // properties once the collections and data exist; GetFolderType is virtual and is
            // reached from this constructor, so a subclass override runs before that subclass's
            // own constructor body.
            OnCanonicalDeserializationCompleted();
        }

        //indicates that a computer in the tree is going through reposition from one folder to another
        public bool Repositioning
        {
            get { return _repositioning; }
            set { _repositioning = value; }
        }
        /// <summary>
        /// The path separator.
        /// </summary>
        public static string sPathSeperator = "\\";

        //machine records
        public paMachineRecordSet Machines
        {
            get
            {
                return _oMachinesInDescendents;
            }
            set
            {
                _oMachinesInDescendents = value;
            }
        }
        public paAccountRecordSet Users
        {
            get { return this._oParticipatedUsers; }
            set { this._oParticipatedUsers = value; }
        }
        public paProcessGroupRecordSet ProcessGroups
        {
            get { return this._oParticipatedProcessGroups; }
            set { this._oParticipatedProcessGroups = value; }
        }

        public paFolderRecordData oData
        {
            get { return _oData; }
            set { _oData = value; }
        }


        public cuFolderTreeItem FolderTreeItem
        {
            get
            {
                // The explicit cast throws InvalidCastException when the configured tree item is
                // of another type; a null configuration yields null.
                return (cuFolderTreeItem)TreeItemConfiguration;
            }
        }


        public Dictionary<string, paRepositoryRecord> Children
        {
            // A dictionary assigned through this setter keeps its own comparer, so keys stay
            // case-insensitive only if it was created with such a comparer.
            get => children;
            set => children = value;
        }

        /// <summary>
        /// Connected as soon as the "ConnectedSources" counter is above zero: a count of 1 makes
        /// the folder connected, 0 leaves it disconnected.
        /// </summary>
        public override bool IsConnected => GetCounterValue("ConnectedSources") > 0;

        public List<paRepositoryRecord> GetChildren()
        {
            // Returns a new list holding the current children, so callers can change the list
            // without touching Children; the order is the dictionary's enumeration order.
            var res = new List<paRepositoryRecord>();
            res.AddRange(Children.Values);
            return res;
        }

        public bool IsPrivateRdp { get; set; }

        /// <summary>
        /// Batched variant: the preset change is handed to the given BatchFolderUpdate rather than
        /// applied directly to the tree item.
        /// </summary>
        public void SetPreset(string viewName, string presetName, BatchFolderUpdate batchFolderUpdate)
        {
            SetPreset(viewName, presetName, () =>
            {
                batchFolderUpdate.UpdateItem(FolderTreeItem, item => item.SetViewPreset(viewName, presetName));
            });
        }

        /// <summary>
        /// Queued variant: the same change goes to the shared TreeItemUpdateDispatcher queue
        /// instead of a caller-owned batch.
        /// </summary>
        public void SetPresetViaQueue(string viewName, string presetName)
        {
            SetPreset(viewName, presetName, () =>
            {
                TreeItemUpdateDispatcher.Instance.QueueUpdate(FolderTreeItem, item => item.SetViewPreset(viewName, presetName));
            });
        }

        private void SetPreset(string viewName, string presetName, Action action)
        {
            // Comparison is ordinal string equality, so a change only in letter case still counts
            // as different and goes ahead.
            var currentPresetName = GetViewPreset(viewName);

            // An unchanged preset returns before the permission step, so setting a preset to its
            // current value never evaluates permissions or records an update.
            if (currentPresetName == presetName) return;

            // Runs before the action, so if the evaluation throws, the update is never batched or
            // queued.
            EvaluateEditPermission();

            action();
        }

        public void SetOverridePreset(bool overridePresets, BatchFolderUpdate batchFolderUpdate)
        {
            // Unlike SetPreset there is no equality check here, so the permission step runs and
            // the item update is recorded even when the value is unchanged.
            EvaluateEditPermission();

            batchFolderUpdate.UpdateItem(FolderTreeItem, item => item.OverridePresets = overridePresets);
        }

        private void EvaluateEditPermission()
        {
            // The permission id comes from GetRenamePermissionId, and evaluation is skipped when
            // that id is null or empty.
            string permissionID = GetRenamePermissionId();
            if (!string.IsNullOrEmpty(permissionID))
            {
                SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(SecurableRecord, permissionID, null, null);
            }
        }

        public bool OverridePresets
        {
            get
            {
                // Read from the folder tree item on every access; this record keeps no copy of its
                // own.
                return FolderTreeItem.OverridePresets;
            }
        }

        public string GetViewPreset(string viewName)
        {
            return FolderTreeItem.GetViewPreset(viewName);
        }

        private string GetRenamePermissionId()
        {
            return string.Empty;
        }

        private void OnCanonicalDeserializationCompleted()
        {
            // Every UpdateProperty call below shares one update result and one context, and the
            // context is disposed at the end of the using block.
            RecordUpdateResult updateResult = CreateUpdateResult();

            using (RecordPropertyUpdateContext context = CreateUpdateContext())
            {
                UpdateProperty("Name", sName, context, updateResult);
                UpdateProperty("Path", Path, context, updateResult);
                UpdateProperty("Description", Description, context, updateResult);
                // The type comes from the virtual GetFolderType, which is Default unless a
                // subclass overrides it.
                UpdateProperty("FolderType", GetFolderType(), context, updateResult);

                // Hypervisor folders additionally store their own FolderType under
                // "ContainerType".
                if (this is paHypervisorFolder)
                {
                    paHypervisorFolder hypervisorFolder = this as paHypervisorFolder;
                    UpdateProperty("ContainerType", hypervisorFolder.FolderType, context, updateResult);
                }

                if (TreeItemConfiguration is cuXDFolderTreeItem)
                {
                    cuXDFolderTreeItem CTItem = (TreeItemConfiguration as cuXDFolderTreeItem);
                    // The enum is stored as its integer value; Site folders also get "xdSiteName"
                    // and HzSite folders get "hzSite", both taken from the tree item's name, and
                    // other types store neither.
                    UpdateProperty("xdFolderType", Convert.ToInt32(CTItem.FolderType), context, updateResult);
                    if (CTItem.FolderType == XDFolderTypes.Site)
                    {
                        UpdateProperty("xdSiteName", CTItem.sName, context, updateResult);
                    }
                    else if (CTItem.FolderType == XDFolderTypes.HzSite)
                    {
                        UpdateProperty("hzSite", CTItem.sName, context, updateResult);
                    }
                }
            }
        }
        protected virtual eFolderType GetFolderType()
        {
            return eFolderType.Default;
        }

        #region Setting

        /// <summary>
        /// Renames the folder.
        /// </summary>
        /// <param name="sNewName">The new name.</param>
        public async Task Rename(string sNewName, TreeUpdateSource source)
        {
            // Delegates to the owning tree's Rename, passing along the source of the change.
            await tree.Rename(this, sNewName, source);
        }

        #endregion
        /// <summary>
        /// Like GetChildren but typed as paRecord, and virtual so subclasses can return a different
        /// set.
        /// </summary>
        public virtual ICollection<paRecord> GetChildrens()
        {
            List<paRecord> res = new List<paRecord>();
            foreach (paRepositoryRecord r in this.Children.Values)
            {
                res.Add(r);
            }
            return res;
        }

        #region Tree manipulation
        internal void RekeyChild(paRepositoryRecord node)
        {
            // A folder without a dictionary has nothing to rekey.
            if (children == null)
                return;

            // The child is found by value with a linear scan because its current FolderKey may no
            // longer match the key it was stored under.
            string foundKey = null;
            //find the child by value
            foreach (var current in children)
            {
                if (current.Value == node)
                {
                    foundKey = current.Key;
                    break;
                }
            }
            // A record that is not a child of this folder is ignored.
            if (foundKey == null)
                return;
            // The old entry is removed first and the record is re-added under its current
            // FolderKey, replacing any other child already under that key. Example: a child stored
            // as "old" whose FolderKey is now "new" ends up stored only under "new".
            children.Remove(foundKey);
            //remap
            children[node.FolderKey] = node;
        }

        /// <summary>
        /// Accepts children only on a plain paFolderRecord; any derived folder type always refuses.
        /// </summary>
        public override bool CanContainChildren(IEnumerable<paRepositoryRecord> children)
        {
            if (GetType() != typeof(paFolderRecord))
                return false;
            // Each candidate must be non-null, already have a parent, not already be a child of
            // this folder, and be either a plain paFolderRecord or any paMachineRecord; the first
            // failing candidate rejects the whole set.
            foreach (paRepositoryRecord child in children)
            {
                if (child == null)
                    return false;
                if (child.Parent == null)
                    return false;
                if (child.Parent == this)
                    return false;
                if (child.GetType() == typeof(paFolderRecord)
                    || child is paMachineRecord)
                {
                    continue;
                }

                return false;
            }
            // When every candidate passes, the answer is the negation of IsContainterIsASubChild
            // for this folder and the candidates; an empty set reaches this call directly.
            return !IsContainterIsASubChild(this, children);
        }

        internal void AddChild(paRepositoryRecord node)
        {
            // Indexer assignment replaces any existing child with the same key, compared without
            // regard to case, instead of throwing.
            children[node.FolderKey] = node;
            if (node is paMachineRecord)
            {
                Machines.Add((paMachineRecord)node);
            }

            // The hook runs after both the dictionary and the machine set are updated, so an
            // override sees the new child in place.
            OnChildAdded(node);
        }

        /// <summary>
        /// Bulk form of AddChild: it fills the dictionary and loads all machine children into
        /// Machines in one LoadRange call, but does not call OnChildAdded.
        /// </summary>
        internal void AddChildren(IEnumerable<paRepositoryRecord> childrenRecordsWhichNeedToBeAdded)
        {
            foreach (paRepositoryRecord child in childrenRecordsWhichNeedToBeAdded)
            {
                children[child.FolderKey] = child;
            }
            // The query is deferred, so the input sequence is enumerated a second time when
            // LoadRange consumes it.
            var machines = from childMachine in childrenRecordsWhichNeedToBeAdded where childMachine is paMachineRecord select (paMachineRecord)childMachine;
            Machines.LoadRange(machines);
        }


        internal void RemoveChild(paRepositoryRecord node)
        {
            // Removal uses the child's current FolderKey, so a child whose key changed without a
            // RekeyChild call is not found here.
            bool res = children.Remove(node.FolderKey);

            // The machine-set removal and the hook below run whether or not the dictionary held
            // the key.
            if (node is paMachineRecord)
            {
                Machines.Remove((paMachineRecord)node);
            }

            OnChildRemoved(node);
        }

        /// <summary>
        /// Empty hook for subclasses, called by RemoveChild after its own updates.
        /// </summary>
        protected virtual void OnChildRemoved(paRepositoryRecord child)
        {

        }

        /// <summary>
        /// Empty hook for subclasses, called by AddChild after its own updates.
        /// </summary>
        protected virtual void OnChildAdded(paRepositoryRecord child)
        {

        }
        #endregion

        protected override string GetDescriptionPermissionId()
        {
            return "3B80D37A-3E04-4C31-883F-DF5868E0B985";
        }

        public override eEntityType EntityType
        {
            get
            {
                return eEntityType.Folder;
            }
        }

        public override string NameColumn
        {
            get
            {
                // Reads the "Name" property set in OnCanonicalDeserializationCompleted; a null
                // value makes the ToString call throw NullReferenceException.
                return Properties["Name"].Value.ToString();
            }
        }

        /// <summary>
        /// Gets the sub path.
        /// </summary>
        /// <param name="sPath">The S path.</param>
        public paRepositoryRecord this[string sPath]
        {
            get
            {
                // Resolves a full path to a record beneath this folder; null or empty input, or a
                // folder without a path, yields null.
                paRepositoryRecord res = null;

                if (string.IsNullOrEmpty(sPath) || string.IsNullOrEmpty(this.Path))
                {
                    return res;
                }

                // Both paths are lower-cased and stripped of trailing backslashes, so "Root\A\"
                // and "root\a" compare equal and the folder returns itself.
                sPath = sPath.ToLower().TrimEnd('\\');
                string parentPath = this.Path.ToLower().TrimEnd('\\');

                if (string.Compare(parentPath, sPath, true) == 0)
                {
                    return this;
                }

                // A path outside this folder's prefix returns null without walking the tree.
                if (!sPath.StartsWith(parentPath))
                {
                    return null;
                }

                // Example: with Path "Root\A" and input "root\a\b\c", the remainder is "b\c",
                // which splits into the segments "b" and "c".
                string[] arrFolders = sPath.Substring(parentPath.Length).TrimStart('\\').Split(new string[] { sPathSeperator }, StringSplitOptions.None);

                paFolderRecord tmpRootNode = this;
                if (arrFolders != null && arrFolders.Length > 0)
                {
                    // Segments are matched against the case-insensitive child keys. A segment with
                    // no matching child is skipped and the walk stays on the current folder, while
                    // a non-folder match is returned at once even if segments remain.
                    foreach (string strFolder in arrFolders)
                    {
                        if (tmpRootNode.Children.ContainsKey(strFolder))
                        {
                            paRepositoryRecord tmpNode = tmpRootNode.Children[strFolder];
                            if (tmpNode is paFolderRecord)
                            {
                                tmpRootNode = (paFolderRecord)tmpNode;
                            }
                            else
                            {
                                return tmpNode;
                            }
                        }
                    }
                    // The folder reached is returned only if the last segment equals its FolderKey
                    // under ordinary case-sensitive string equality; otherwise the result stays
                    // null.
                    if (arrFolders[arrFolders.Length - 1] == tmpRootNode.FolderKey)
                    {
                        res = tmpRootNode;
                    }
                }

                return res;
            }
        }

        public override void SetExcludeFromMonitorState(AutoConnectState value, BatchFolderUpdate batchFolderUpdate)
        {
            // This folder's own item is updated only when the state differs, but the loop below
            // runs either way.
            if (eExcludeFromMonitor != value)
            {
                batchFolderUpdate.UpdateItem(TreeItemConfiguration, item => item.ExcludeFromMonitor = (int)value);
            }
            // Every direct child is set to Inherit, and children that are paFolderRecord run this
            // same method, so everything below this folder ends up inheriting.
            foreach (paRepositoryRecord child in Children.Values)
            {
                child.SetExcludeFromMonitorState(AutoConnectState.Inherit, batchFolderUpdate);
            }
        }

        public bool IsNameAvailable(string name)
        {
            // Null or empty names throw ArgumentException instead of returning a result.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Error checking name availability. Name is empty.");
            }
            // The lower-casing does not change the outcome, since the child keys are already
            // compared without regard to case.
            return !Children.ContainsKey(name.ToLower());
        }

        /// <summary>
        /// Extracts all records except folders
        /// </summary>
        /// <returns>Extracted records</returns>
        public List<paRepositoryRecord> ExtractRecordsWithNoFolders()
        {
            List<paRepositoryRecord> result = new List<paRepositoryRecord>();
            // Recurses through all nested folders, adding every non-folder record and never a
            // folder.
            ExtractRecordWithNoFolders(result);
            return result;
        }


        /// <summary>
        /// Extracts satisfying records
        /// </summary>
        /// <param name="entityTypes">Entity types</param>
        /// <returns>Extracted records</returns>
        public List<paRepositoryRecord> ExtractRecords(EntityTypeSet entityTypes)
        {
            List<paRepositoryRecord> result = new List<paRepositoryRecord>();
            // Searches the whole subtree.
            ExtractRecord(result, entityTypes, true);
            return result;
        }

        /// <summary>
        /// Gets all direct child of an entity type
        /// </summary>
        /// <param name="entityType">Child entity type</param>
        /// <returns>List of direct children of an entity type</returns>
        public List<paRepositoryRecord> GetDirectChildren(eEntityType entityType)
        {
            // Looks only at direct children, in dictionary order.
            return Children.Values.Where(c => c.EntityType == entityType).ToList();
        }


        /// <summary>
        /// Extracts satisfying records
        /// </summary>
        /// <param name="entityTypes">Entity types</param>
        public List<paRepositoryRecord> ExtractRecords(EntityTypeSet entityTypes, bool subTree)
        {
            List<paRepositoryRecord> result = new List<paRepositoryRecord>();
            // With subTree false, only direct children are examined.
            ExtractRecord(result, entityTypes, subTree);
            return result;

        }

        private void ExtractRecordWithNoFolders(List<paRepositoryRecord> records)
        {
            // Depth-first: the records inside a child folder are added at the point where that
            // folder comes in the enumeration order.
            foreach (paRepositoryRecord child in Children.Values)
            {
                if (child is paFolderRecord)
                {
                    ((paFolderRecord)child).ExtractRecordWithNoFolders(records);
                }
                else
                {
                    records.Add(child);
                }
            }
        }

        /// <summary>
        /// Collects matching records, descending into a child folder only when that folder has no
        /// RDP properties of its own; below that level ExtractRecord walks the full subtree without
        /// checking the flag again. Example: if folder A has no RDP properties and contains B,
        /// which has them, records in both A and B are collected, while a top-level folder C with
        /// RDP properties contributes only itself, if its type matches.
        /// </summary>
        public List<paRepositoryRecord> GetAllAffectedRDPPropertiesChildren(EntityTypeSet entityTypes)
        {
            List<paRepositoryRecord> res = new List<paRepositoryRecord>();
            foreach (paRepositoryRecord child in Children.Values)
            {
                if (entityTypes.Contains(child.EntityType))
                {
                    res.Add(child);
                }
                paFolderRecord childFolder = child as paFolderRecord;
                if (childFolder != null && !childFolder.bHasRDPProperties)
                {
                    childFolder.ExtractRecord(res, entityTypes, true);
                }
            }
            return res;
        }

        /// <summary>
        /// A matching record is added before the contents of a child folder, so a parent appears
        /// ahead of its descendants; a folder is itself included when its entity type is in the
        /// set, and its children are still searched.
        /// </summary>
        private void ExtractRecord(List<paRepositoryRecord> records, EntityTypeSet entityTypes, bool subTree)
        {
            foreach (paRepositoryRecord child in Children.Values)
            {
                if (entityTypes.Contains(child.EntityType))
                {
                    records.Add(child);
                }
                if (subTree)
                {
                    paFolderRecord childFolder = child as paFolderRecord;
                    if (childFolder != null)
                    {
                        childFolder.ExtractRecord(records, entityTypes, subTree);
                    }
                }
            }
        }

        public override string IncidentSubject
        {
            get
            {
                return "Folder " + Path;
            }
        }


        /// <summary>
        /// Explicit interface implementation that forwards get and set to the IsMovable member.
        /// </summary>
        bool global::FolderTreeSync.IMovableItem.IsMovable { get => IsMovable; set => IsMovable = value; }

        public override string ToString()
        {
            // Never returns null; a folder without a name prints as an empty string.
            return sName ?? String.Empty;
        }

        /// <summary>
        /// Aggregated statistics for a subtree. The machine constructor builds one instance per
        /// machine, and folders combine their children's instances with Append, so counts and sums
        /// add up level by level.
        /// </summary>
        protected class FolderStat
        {
            public int Computers;
            public int Sessions;
            public int Processes;
            public int LogicalDisks;
            public int MonitoredProcesses;
            public int UserSessions;
            public int OnlineComputers;
            public double CPU;
            public double PFPerSec;
            public StressDistribution MachineStress;
            public StressDistribution SessionsStress;
            public StressDistribution ProcessesStress;
            /// <summary>
            /// Per-computer session range; the constructor sets the minimum to -1 to mark that no
            /// online computer has been seen yet.
            /// </summary>
            public int MinSessionPerComp;
            public int MaxSessionPerComp;

            public CounterAvgBuilder LogonDurationAvg;
            public CounterAvgBuilder GPUUsageAvg;
            public CounterAvgBuilder GPUFrameBufferUsageAvg;
            public int GPUComputers;

            public int ManagedComputerCount;
            public int ConnectedManagedComputers;

            public CounterAvgBuilder AverageComputerMemoryUtilization;
            public CounterAvgBuilder ComputerDiskTransfersSec;
            public CounterAvgBuilder ComputerDiskIOAvgLatency;
            public CounterAvgBuilder ComputerNetTotal;



            public FolderStat()
            {
                MachineStress = new StressDistribution();
                SessionsStress = new StressDistribution();
                ProcessesStress = new StressDistribution();
                MinSessionPerComp = -1;
                LogonDurationAvg = new CounterAvgBuilder();
                GPUUsageAvg = new CounterAvgBuilder();
                GPUFrameBufferUsageAvg = new CounterAvgBuilder();
                AverageComputerMemoryUtilization = new CounterAvgBuilder();
                ComputerDiskTransfersSec = new CounterAvgBuilder();
                ComputerDiskIOAvgLatency = new CounterAvgBuilder();
                ComputerNetTotal = new CounterAvgBuilder();
            }
            /// <summary>
            /// Every machine counts as one computer, but only a ready machine contributes online
            /// status, load figures, averages and stress counts; a machine that is not ready leaves
            /// everything else at its defaults, with MinSessionPerComp still -1.
            /// </summary>
            public FolderStat(paMachineRecord childMachine)
                : this()
            {
                Computers = 1;
                if (childMachine.IsReady)
                {
                    OnlineComputers = 1;
                    paMachineRecordData data = childMachine.GetData();

                    int sessionCount = data.TotalSessions;
                    Processes = data.TotalProcesses;
                    MonitoredProcesses = data.TotalMonitoredProcesses;
                    Sessions = sessionCount;
                    UserSessions = data.UserSessions;
                    CPU = data.CPUUsage;
                    PFPerSec = data.PFPerSec;

                    // Each CounterAvgBuilder receives one sample here, and a later Append between
                    // stats merges the builders, so the averages span all machines.
                    LogonDurationAvg.Append(childMachine.GetCounter("LogonDurationAvg") as PerfData, 0);
                    GPUUsageAvg.Append(data.GPUUsage, 0);
                    GPUFrameBufferUsageAvg.Append(data.GPUFrameBufferUsage, 0);
                    GPUComputers = data.HasGPU ? 1 : 0;
                    LogicalDisks = data.TotalLogicalDisks;
                    AverageComputerMemoryUtilization.Append(data.MemoryInUse, 0);
                    ComputerDiskTransfersSec.Append(data.DiskTransfersPerSec, 0);
                    ComputerNetTotal.Append(data.NetTotalData, 0);
                    ComputerDiskIOAvgLatency.Append(data.AvgDiskReadPerSec, 0);
                    // Read and write latency go into the same builder, giving two samples per
                    // machine.
                    ComputerDiskIOAvgLatency.Append(data.AvgDiskWritePerSec, 0);

                    // The machine's own severity adds one to the matching bucket; any other
                    // severity value adds nothing.
                    switch (childMachine.RecordSeverityLevel)
                    {
                        case eRecordSeverityLevel.Low:
                            MachineStress.Low++;
                            break;
                        case eRecordSeverityLevel.Medium:
                            MachineStress.Medium++;
                            break;
                        case eRecordSeverityLevel.High:
                            MachineStress.High++;
                            break;
                        case eRecordSeverityLevel.Critical:
                            MachineStress.Critical++;
                            break;
                    }

                    ResourceSeverityDistribution machineSessionsSeverity = childMachine.SessionsSeverityDistribution;
                    // Session and process stress copy the counts from the machine's severity
                    // distributions rather than incrementing.
                    SessionsStress.Low = machineSessionsSeverity[eRecordSeverityLevel.Low].Count;
                    SessionsStress.Medium = machineSessionsSeverity[eRecordSeverityLevel.Medium].Count;
                    SessionsStress.High = machineSessionsSeverity[eRecordSeverityLevel.High].Count;
                    SessionsStress.Critical = machineSessionsSeverity[eRecordSeverityLevel.Critical].Count;

                    ResourceSeverityDistribution machineProcessesSeverity = childMachine.ProcessesSeverityDistribution;
                    ProcessesStress.Low = machineProcessesSeverity[eRecordSeverityLevel.Low].Count;
                    ProcessesStress.Medium = machineProcessesSeverity[eRecordSeverityLevel.Medium].Count;
                    ProcessesStress.High = machineProcessesSeverity[eRecordSeverityLevel.High].Count;
                    ProcessesStress.Critical = machineProcessesSeverity[eRecordSeverityLevel.Critical].Count;

                    // With a single machine both checks hold, so the minimum and maximum both
                    // become that machine's session count; for example, 7 sessions gives a range
                    // of 7 to 7.
                    if (MinSessionPerComp < 0 || MinSessionPerComp > sessionCount)
                    {
                        MinSessionPerComp = sessionCount;
                    }
                    if (MaxSessionPerComp < sessionCount)
                    {
                        MaxSessionPerComp = sessionCount;
                    }
                }
            }

            /// <summary>
            /// Builds a PerfData from the merged logon-duration builder, stamped with the current
            /// local time and carrying the request's tag.
            /// </summary>
            public PerfData GetAvgLogonDuration()
            {
                PerfCounterUpdateRequest request = LogonDurationAvg.CreateUpdateRequest();
                return new PerfData()
                {
                    LastValue = new HistoryValue() { Value = request.Value, TimeStamp = DateTime.Now },
                    Tag = request.Tag
                };
            }
            public virtual int GetTotalComputes()
            {
                return Computers;
            }
            /// <summary>
            /// Example: 5 computers with 3 online gives 2 disconnected.
            /// </summary>
            public virtual int GetDisconnectedComputers()
            {
                return Computers - OnlineComputers;
            }

            /// <summary>
            /// Returns value as a percentage of max, so 30 of 120 gives 25; a zero, negative or NaN
            /// max returns 0.
            /// </summary>
            public float GetPercent(double value, double max)
            {
                if (!(max > 0))
                {
                    return 0;
                }
                return (float)value * 100 / (float)max;
            }



            /// <summary>
            /// Virtual so subclasses can choose which parts of a child's stat to merge.
            /// </summary>
            public virtual void Append(FolderStat childStat)
            {
                UpdateBuiltInStats(childStat);
            }

            /// <summary>
            /// Counts and sums add, averages merge builder into builder, and stress buckets add per
            /// level; the child stat is only read.
            /// </summary>
            protected void UpdateBuiltInStats(FolderStat childStat)
            {
                Computers += childStat.Computers;
                OnlineComputers += childStat.OnlineComputers;
                Sessions += childStat.Sessions;
                Processes += childStat.Processes;
                LogicalDisks += childStat.LogicalDisks;
                UserSessions += childStat.UserSessions;
                CPU += childStat.CPU;
                PFPerSec += childStat.PFPerSec;
                LogonDurationAvg.Append(childStat.LogonDurationAvg);
                GPUUsageAvg.Append(childStat.GPUUsageAvg);
                GPUFrameBufferUsageAvg.Append(childStat.GPUFrameBufferUsageAvg);
                GPUComputers += childStat.GPUComputers;
                AverageComputerMemoryUtilization.Append(childStat.AverageComputerMemoryUtilization);
                ComputerDiskTransfersSec.Append(childStat.ComputerDiskTransfersSec);
                ComputerNetTotal.Append(childStat.ComputerNetTotal);
                ComputerDiskIOAvgLatency.Append(childStat.ComputerDiskIOAvgLatency);
                MachineStress.Low += childStat.MachineStress.Low;
                MachineStress.Medium += childStat.MachineStress.Medium;
                MachineStress.High += childStat.MachineStress.High;
                MachineStress.Critical += childStat.MachineStress.Critical;

                SessionsStress.Low += childStat.SessionsStress.Low;
                SessionsStress.Medium += childStat.SessionsStress.Medium;
                SessionsStress.High += childStat.SessionsStress.High;
                SessionsStress.Critical += childStat.SessionsStress.Critical;

                ProcessesStress.Low += childStat.ProcessesStress.Low;
                ProcessesStress.Medium += childStat.ProcessesStress.Medium;
                ProcessesStress.High += childStat.ProcessesStress.High;
                ProcessesStress.Critical += childStat.ProcessesStress.Critical;

                // The minimum is taken against the child's minimum and the maximum against the
                // child's maximum, with -1 on this side meaning no value yet.
                if (MinSessionPerComp < 0 || MinSessionPerComp > childStat.MinSessionPerComp)
                {
                    MinSessionPerComp = childStat.MinSessionPerComp;
                }

                if (MaxSessionPerComp < childStat.MaxSessionPerComp)
                {
                    MaxSessionPerComp = childStat.MaxSessionPerComp;
                }
            }

        }

        /// <summary>
        /// Extends the machine statistics with host, VM and datastore figures, and its Append
        /// merges both the built-in fields and the extra ones.
        /// </summary>
        protected class HFolderStat : FolderStat
        {
            public int UnmanagedVmsCount;
            public int HostCount;

            public double SumHostCPU;
            public double SumHostMem;
            public StressDistribution VMsStress;
            public StressDistribution HostsStress;

            public int SumHostCPUSockets;


            public int VMHostCount;
            public int RunningVMCount;
            public float HostNICDroppedPackets;

            public CounterAvgBuilder HostAverageDiskIOPS;
            public CounterAvgBuilder ReadWriteAverageDiskLatency;
            public CounterAvgBuilder HostNICAverageUsage;

            public int DatastoreCount;
            public double TotalDatastoresCapacity;
            public double DatastoreFreeSpace;
            public double DatastoreReadIOPS;
            public double DatastoreWriteIOPS;

            public CounterAvgBuilder DatastoreReadLatency;
            public CounterAvgBuilder DatastoreWriteLatency;
            public CounterAvgBuilder DatastoreReadRate;
            public CounterAvgBuilder DatastoreWriteRate;

            public double VMPhysicalMemoryUsed;
            public double VMActiveMemory;
            public double VMVirtualDiskReadIOPS;
            public double VMVirtualDiskWriteIOPS;
            public double VMVirtualDiskReadsKBps;
            public double VMVirtualDiskWritesKBps;

            public CounterAvgBuilder VMHostCPUUsage;
            public CounterAvgBuilder VMCPUReady;
            public CounterAvgBuilder VMVirtualDiskReadLatency;
            public CounterAvgBuilder VMVirtualDiskWritLatency;

            /// <summary>
            /// Decides whether unmanaged VMs count toward GetTotalComputes; on by default.
            /// </summary>
            public bool IncludeVMsInTotal = true;

            public HFolderStat()
            {
                VMsStress = new StressDistribution();
                HostsStress = new StressDistribution();

                HostAverageDiskIOPS = new CounterAvgBuilder();
                ReadWriteAverageDiskLatency = new CounterAvgBuilder();
                HostNICAverageUsage = new CounterAvgBuilder();

                DatastoreReadLatency = new CounterAvgBuilder();
                DatastoreWriteLatency = new CounterAvgBuilder();
                DatastoreReadRate = new CounterAvgBuilder();
                DatastoreWriteRate = new CounterAvgBuilder();

                VMHostCPUUsage = new CounterAvgBuilder();
                VMCPUReady = new CounterAvgBuilder();
                VMVirtualDiskReadLatency = new CounterAvgBuilder();
                VMVirtualDiskWritLatency = new CounterAvgBuilder();
            }

            public override void Append(FolderStat childStat)
            {
                UpdateBuiltInStats(childStat);
                UpdateAuxStats(childStat);
            }

            protected void UpdateAuxStats(FolderStat childStat)
            {
                // A plain FolderStat child has none of the extra fields, so nothing is merged for
                // it.
                HFolderStat child = childStat as HFolderStat;
                if (child == null)
                {
                    return;
                }
                UnmanagedVmsCount += child.UnmanagedVmsCount;
                HostCount += child.HostCount;
                SumHostMem += child.SumHostMem;
                SumHostCPU += child.SumHostCPU;
                SumHostCPUSockets += child.SumHostCPUSockets;
                VMHostCount += child.VMHostCount;
                RunningVMCount += child.RunningVMCount;
                HostNICDroppedPackets += child.HostNICDroppedPackets;
                HostAverageDiskIOPS.Append(child.HostAverageDiskIOPS);
                ReadWriteAverageDiskLatency.Append(child.ReadWriteAverageDiskLatency);
                HostNICAverageUsage.Append(child.HostNICAverageUsage);
                DatastoreCount += child.DatastoreCount;
                TotalDatastoresCapacity += child.TotalDatastoresCapacity;
                DatastoreFreeSpace += child.DatastoreFreeSpace;
                DatastoreReadIOPS += child.DatastoreReadIOPS;
                DatastoreWriteIOPS += child.DatastoreWriteIOPS;

                DatastoreReadLatency.Append(child.DatastoreReadLatency);
                DatastoreWriteLatency.Append(child.DatastoreWriteLatency);
                DatastoreReadRate.Append(child.DatastoreReadRate);
                DatastoreWriteRate.Append(child.DatastoreWriteRate);

                VMPhysicalMemoryUsed += child.VMPhysicalMemoryUsed;
                VMActiveMemory += child.VMActiveMemory;
                VMVirtualDiskReadIOPS += child.VMVirtualDiskReadIOPS;
                VMVirtualDiskWriteIOPS += child.VMVirtualDiskWriteIOPS;
                VMVirtualDiskReadsKBps += child.VMVirtualDiskReadsKBps;
                VMVirtualDiskWritesKBps += child.VMVirtualDiskWritesKBps;

                VMHostCPUUsage.Append(child.VMHostCPUUsage);
                VMCPUReady.Append(child.VMCPUReady);
                VMVirtualDiskReadLatency.Append(child.VMVirtualDiskReadLatency);
                VMVirtualDiskWritLatency.Append(child.VMVirtualDiskWritLatency);
                // Stress distributions merge bucket by bucket through StressDistribution.Append.
                VMsStress.Append(child.VMsStress);
                HostsStress.Append(child.HostsStress);

            }


            /// <summary>
            /// Example: 10 computers and 4 unmanaged VMs give 14 with IncludeVMsInTotal set, and 10
            /// without it.
            /// </summary>
            public override int GetTotalComputes()
            {
                if (IncludeVMsInTotal)
                {
                    return base.GetTotalComputes() + UnmanagedVmsCount;
                }
                return base.GetTotalComputes();
            }

            /// <summary>
            /// Mean host CPU over HostCount, so a sum of 150 over 3 hosts gives 50; zero hosts
            /// gives 0 instead of a division by zero.
            /// </summary>
            public double AvgHostCPU
            {
                get
                {
                    if (HostCount == 0)
                    {
                        return 0;
                    }

                    return SumHostCPU / HostCount;
                }
            }

            /// <summary>
            /// Same rule for memory: the sum divided by HostCount, or 0 when there are no hosts.
            /// </summary>
            public double AvgHostMem
            {
                get
                {
                    if (HostCount == 0)
                    {
                        return 0;
                    }

                    return SumHostMem / HostCount;
                }
            }
        }

        /// <summary>
        /// Merges a hypervisor child only into the extra fields and a plain child only into the
        /// built-in fields, so neither kind is counted twice in one call.
        /// </summary>
        private class HybridFolderStat : HFolderStat
        {
            public override void Append(FolderStat childStat)
            {
                if (childStat is HFolderStat)
                {
                    UpdateAuxStats(childStat);
                }
                else
                {
                    UpdateBuiltInStats(childStat);
                }
            }
        }
        // Used to define a distribution of severity factor.
        // e.g. 2 Medium, 3 High, 4 Critical
        public class StressDistribution
        {
            public double Low;
            public double Medium;
            public double High;
            public double Critical;

            public StressDistribution() { }

            /// <summary>
            /// Adds the other distribution into this one bucket by bucket, leaving the argument
            /// unchanged.
            /// </summary>
            public void Append(StressDistribution stress)
            {
                this.Low += stress.Low;
                this.Medium += stress.Medium;
                this.High += stress.High;
                this.Critical += stress.Critical;
            }

            /// <summary>
            /// Divides the distribution by a certain value
            /// </summary>
            /// <param name="value">The value to divide by</param>
            /// <returns>A new distribution object holding the new divided values</returns>
            public StressDistribution Devide(double value)
            {
                // Dividing by zero returns an all-zero distribution instead of buckets that are
                // infinite or NaN.
                if (value == 0)
                {
                    return new StressDistribution();
                }

                // The result is a new object and this distribution is left unchanged. Example: Low
                // 4 and High 2 divided by 2 give Low 2 and High 1.
                StressDistribution dividedDistribution = new StressDistribution();

                dividedDistribution.Low = this.Low / value;
                dividedDistribution.Medium = this.Medium / value;
                dividedDistribution.High = this.High / value;
                dividedDistribution.Critical = this.Critical / value;

                return dividedDistribution;
            }

            /// <summary>
            /// Multiply the distribution by a certain value
            /// </summary>
            /// <param name="value">The value to multiply by</param>
            /// <returns>A new distribution object holding the new multiply values</returns>
            public StressDistribution Multiply(double value)
            {
                // Multiplying by zero takes a shortcut to a fresh all-zero distribution, which
                // matches the arithmetic result.
                if (value == 0)
                {
                    return new StressDistribution();
                }

                StressDistribution multipliedDistribution = new StressDistribution();

                // Example: Medium 3 multiplied by 1.5 gives 4.5 in the new object, and this one
                // keeps 3.
                multipliedDistribution.Low = this.Low * value;
                multipliedDistribution.Medium = this.Medium * value;
                multipliedDistribution.High = this.High * value;
                multipliedDistribution.Critical = this.Critical * value;

                return multipliedDistribution;
            }

            /// <summary>
            /// Adds one to the bucket for the given severity; values other than the four listed add
            /// nothing.
            /// </summary>
            public void Increment(eRecordSeverityLevel severity)
            {
                switch (severity)
                {
                    case eRecordSeverityLevel.Low:
                        this.Low++;
                        break;
                    case eRecordSeverityLevel.Medium:
                        this.Medium++;
                        break;
                    case eRecordSeverityLevel.High:
                        this.High++;
                        break;
                    case eRecordSeverityLevel.Critical:
                        this.Critical++;
                        break;
                }
            }
        }
    }
}
