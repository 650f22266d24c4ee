/*
 * Models a folder node in a record tree: it keeps its direct children in a dictionary keyed by
 * folder key, mirrors the machine children into a separate set, and answers path lookups, subtree
 * extractions and drag-and-drop checks by walking that dictionary recursively. Preset and
 * monitoring changes are not applied directly; they are queued as updates on the folder's tree
 * item, either through a batch object or a shared dispatcher. The nested stat classes roll machine
 * readings up the tree: a per-machine FolderStat seeds each leaf, and parent stats absorb children
 * through Append, with HFolderStat adding hypervisor totals and StressDistribution counting
 * records per severity level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using A;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Attributes;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema.Adapters;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.Records
{
    [MeasureClass(IncludeProperty = "oData")]
    public partial class paFolderRecord : paTreeContainerEntityRecord, IMovable
    {
        /// <summary>
        /// Plain flag; nothing in this part reads or writes it.
        /// </summary>
        public bool Repositioning { get; set; }

        /// <summary>
        /// Holds only the machine children; AppendChild, LoadChildrens and RemoveChild keep it in
        /// step with Children.
        /// </summary>
        public paMachineRecordSet Machines { get; set; }
        public paAccountRecordSet Users { get; set; }
        public paProcessGroupRecordSet ProcessGroups { get; set; }
        public paFolderRecordData oData { get; set; }

        /// <summary>
        /// Cast, not 'as', so a tree item of another type throws InvalidCastException on first use
        /// rather than yielding null.
        /// </summary>
        public cuFolderTreeItem FolderTreeItem => (cuFolderTreeItem)TreeItemConfiguration;

        /// <summary>
        /// Direct children keyed by each child's FolderKey; the constructor makes the keys
        /// case-insensitive, so "Srv" and "srv" are one entry.
        /// </summary>
        public Dictionary<string, paRepositoryRecord> Children { get; set; }

        /// <summary>
        /// Separator the path indexer splits on.
        /// </summary>
        private static string sPathSeperator = "\\";


        protected partial class FolderStat
        {
            /// <summary>
            /// Every averaging builder is created here so Append and the per-machine constructor
            /// can call them without null checks.
            /// </summary>
            public FolderStat()
            {
                MachineStress = new StressDistribution();
                SessionsStress = new StressDistribution();
                ProcessesStress = new StressDistribution();

                // -1 marks "no minimum yet"; the first real session count always replaces it
                // because of the < 0 test in both comparisons.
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
            /// Seeds a leaf stat from one machine: it always counts as one computer, but readings
            /// are copied only when the machine is ready, so an offline machine adds to Computers
            /// and not OnlineComputers.
            /// </summary>
            public FolderStat(paMachineRecord childMachine) : this()
            {
                Computers = 1;


                if (childMachine.IsReady)
                {
                    this.OnlineComputers = 1;

                    paMachineRecordData childInfo = childMachine.GetData();

                    int childSessions = childInfo.TotalSessions;

                    this.Processes = childInfo.TotalProcesses;
                    this.MonitoredProcesses = childInfo.TotalMonitoredProcesses;
                    this.Sessions = childSessions;
                    this.UserSessions = childInfo.UserSessions;

                    this.CPU = childInfo.CPUUsage;
                    this.PFPerSec = childInfo.PFPerSec;
                    // The second argument 0 is passed to every Append of a single reading here.
                    LogonDurationAvg.Append(childMachine.GetCounter("LogonDurationAvg") as PerfData, 0);
                    GPUUsageAvg.Append(childInfo.GPUUsage, 0);
                    GPUFrameBufferUsageAvg.Append(childInfo.GPUFrameBufferUsage, 0);
                    GPUComputers = childInfo.HasGPU ? 1 : 0;

                    LogicalDisks = childInfo.TotalLogicalDisks;
                    AverageComputerMemoryUtilization.Append(childInfo.MemoryInUse, 0);
                    ComputerDiskTransfersSec.Append(childInfo.DiskTransfersPerSec, 0);
                    ComputerNetTotal.Append(childInfo.NetTotalData, 0);
                    ComputerDiskIOAvgLatency.Append(childInfo.AvgDiskReadPerSec, 0);
                    // Read and write latency both feed one builder, so its average mixes the two
                    // kinds of sample.
                    ComputerDiskIOAvgLatency.Append(childInfo.AvgDiskWritePerSec, 0);

                    // A severity outside the four listed levels leaves MachineStress unchanged.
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

                    {
                        // Session and process distributions are copied as counts, not incremented,
                        // because this stat covers a single machine.
                        ResourceSeverityDistribution dis = childMachine.SessionsSeverityDistribution;

                        SessionsStress.Low = dis[eRecordSeverityLevel.Low].Count;
                        SessionsStress.Medium = dis[eRecordSeverityLevel.Medium].Count;
                        SessionsStress.High = dis[eRecordSeverityLevel.High].Count;
                        SessionsStress.Critical = dis[eRecordSeverityLevel.Critical].Count;
                    }
                    {
                        ResourceSeverityDistribution dis = childMachine.ProcessesSeverityDistribution;

                        ProcessesStress.Low = dis[eRecordSeverityLevel.Low].Count;
                        ProcessesStress.Medium = dis[eRecordSeverityLevel.Medium].Count;
                        ProcessesStress.High = dis[eRecordSeverityLevel.High].Count;
                        ProcessesStress.Critical = dis[eRecordSeverityLevel.Critical].Count;
                    }

                    // For one machine both bounds become its own session count; e.g. 7 sessions
                    // gives Min = Max = 7.
                    if (this.MinSessionPerComp < 0 || this.MinSessionPerComp > childSessions) this.MinSessionPerComp = childSessions;
                    if (this.MaxSessionPerComp < childSessions) this.MaxSessionPerComp = childSessions;
                }
            }

            /// <summary>
            /// Builds a one-sample PerfData from the averaged logon duration, stamped with local
            /// time at the moment of the call.
            /// </summary>
            public PerfData GetAvgLogonDuration()
            {
                PerfCounterUpdateRequest req = LogonDurationAvg.CreateUpdateRequest();
                PerfData data = new PerfData
                {
                    LastValue = new HistoryValue { Value = req.Value, TimeStamp = DateTime.Now },
                    Tag = req.Tag
                };
                return data;
            }

            public virtual int GetTotalComputes() => Computers;
            /// <summary>
            /// Offline machines are derived, not stored: 10 computers with 8 online gives 2.
            /// </summary>
            public virtual int GetDisconnectedComputers() => Computers - OnlineComputers;
            public float GetPercent(double value, double max)
            {
                // The negated test also returns 0 when max is NaN; otherwise e.g. value 25, max
                // 200 gives 12.5.
                if (!(max > 0)) return 0;
                return (float)value * 100 / (float)max;
            }

            /// <summary>
            /// Base roll-up merges only the built-in counters; subclasses override to add more.
            /// </summary>
            public virtual void Append(FolderStat childStat)
            {
                UpdateBuiltInStats(childStat);
            }
            /// <summary>
            /// Sums counts and merges averaging builders, so parents hold totals and combined
            /// averages rather than averages of averages.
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
                this.MachineStress.Low += childStat.MachineStress.Low;
                this.MachineStress.Medium += childStat.MachineStress.Medium;
                this.MachineStress.High += childStat.MachineStress.High;
                this.MachineStress.Critical += childStat.MachineStress.Critical;

                this.SessionsStress.Low += childStat.SessionsStress.Low;
                this.SessionsStress.Medium += childStat.SessionsStress.Medium;
                this.SessionsStress.High += childStat.SessionsStress.High;
                this.SessionsStress.Critical += childStat.SessionsStress.Critical;

                this.ProcessesStress.Low += childStat.ProcessesStress.Low;
                this.ProcessesStress.Medium += childStat.ProcessesStress.Medium;
                this.ProcessesStress.High += childStat.ProcessesStress.High;
                this.ProcessesStress.Critical += childStat.ProcessesStress.Critical;

                // The child's minimum replaces ours when ours is still unset (-1) or larger; e.g.
                // ours 5, child 3 gives 3.
                if (this.MinSessionPerComp < 0 || this.MinSessionPerComp > childStat.MinSessionPerComp) this.MinSessionPerComp = childStat.MinSessionPerComp;
                if (this.MaxSessionPerComp < childStat.MaxSessionPerComp) this.MaxSessionPerComp = childStat.MaxSessionPerComp;
            }
        }

        protected partial class HFolderStat : FolderStat
        {
            public HFolderStat()
            {
                // Unmanaged VMs count toward GetTotalComputes unless a caller clears this flag.
                IncludeVMsInTotal = true;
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

            /// <summary>
            /// Merges both the built-in and the hypervisor totals from the same child.
            /// </summary>
            public override void Append(FolderStat childStat)
            {
                UpdateBuiltInStats(childStat);
                UpdateAuxStats(childStat);
            }
            protected void UpdateAuxStats(FolderStat childStat)
            {
                // A child that is only a FolderStat has no hypervisor totals, so the method
                // returns without changing anything.
                HFolderStat hChildStat = childStat as HFolderStat;
                if (hChildStat == null)
                    return;

                UnmanagedVmsCount += hChildStat.UnmanagedVmsCount;
                HostCount += hChildStat.HostCount;
                SumHostMem += hChildStat.SumHostMem;
                SumHostCPU += hChildStat.SumHostCPU;
                SumHostCPUSockets += hChildStat.SumHostCPUSockets;
                VMHostCount += hChildStat.VMHostCount;
                RunningVMCount += hChildStat.RunningVMCount;
                HostNICDroppedPackets += hChildStat.HostNICDroppedPackets;
                this.HostAverageDiskIOPS.Append(hChildStat.HostAverageDiskIOPS);
                this.ReadWriteAverageDiskLatency.Append(hChildStat.ReadWriteAverageDiskLatency);
                this.HostNICAverageUsage.Append(hChildStat.HostNICAverageUsage);
                DatastoreCount += hChildStat.DatastoreCount;
                TotalDatastoresCapacity += hChildStat.TotalDatastoresCapacity;
                DatastoreFreeSpace += hChildStat.DatastoreFreeSpace;
                DatastoreReadIOPS += hChildStat.DatastoreReadIOPS;
                DatastoreWriteIOPS += hChildStat.DatastoreWriteIOPS;
                DatastoreReadLatency.Append(hChildStat.DatastoreReadLatency);
                DatastoreWriteLatency.Append(hChildStat.DatastoreWriteLatency);
                DatastoreReadRate.Append(hChildStat.DatastoreReadRate);
                DatastoreWriteRate.Append(hChildStat.DatastoreWriteRate);
                VMPhysicalMemoryUsed += hChildStat.VMPhysicalMemoryUsed;
                VMActiveMemory += hChildStat.VMActiveMemory;
                VMVirtualDiskReadIOPS += hChildStat.VMVirtualDiskReadIOPS;
                VMVirtualDiskWriteIOPS += hChildStat.VMVirtualDiskWriteIOPS;
                VMVirtualDiskReadsKBps += hChildStat.VMVirtualDiskReadsKBps;
                VMVirtualDiskWritesKBps += hChildStat.VMVirtualDiskWritesKBps;
                VMHostCPUUsage.Append(hChildStat.VMHostCPUUsage);
                VMCPUReady.Append(hChildStat.VMCPUReady);
                VMVirtualDiskReadLatency.Append(hChildStat.VMVirtualDiskReadLatency);
                VMVirtualDiskWritLatency.Append(hChildStat.VMVirtualDiskWritLatency);

                VMsStress.Append(hChildStat.VMsStress);
                HostsStress.Append(hChildStat.HostsStress);
            }

            /// <summary>
            /// With the flag on, 20 computers and 5 unmanaged VMs report 25.
            /// </summary>
            public override int GetTotalComputes()
            {
                if (IncludeVMsInTotal)
                    return base.GetTotalComputes() + this.UnmanagedVmsCount;

                return base.GetTotalComputes();
            }
            /// <summary>
            /// A folder with no hosts reports 0 instead of dividing by zero.
            /// </summary>
            public double AvgHostCPU => HostCount == 0 ? 0 : SumHostCPU / HostCount;
            public double AvgHostMem => HostCount == 0 ? 0 : SumHostMem / HostCount;
        }

        public partial class StressDistribution
        {
            /// <summary>
            /// Starts with zero in every bucket.
            /// </summary>
            public StressDistribution()
            {
            }
            /// <summary>
            /// Adds another distribution bucket by bucket.
            /// </summary>
            public void Append(StressDistribution stress)
            {
                Low += stress.Low;
                Medium += stress.Medium;
                High += stress.High;
                Critical += stress.Critical;
            }
            /// <summary>
            /// Returns a new distribution and leaves this one unchanged; dividing by 0 yields an
            /// all-zero result instead of infinities, e.g. Low 8 divided by 4 gives 2.
            /// </summary>
            public StressDistribution Devide(double value)
            {
                if (value == 0) return new StressDistribution();
                return new StressDistribution { Low = Low / value, Medium = Medium / value, High = High / value, Critical = Critical / value };
            }
            /// <summary>
            /// Also returns a new object; multiplying by 0 short-circuits to a fresh empty
            /// distribution.
            /// </summary>
            public StressDistribution Multiply(double value)
            {
                if (value == 0) return new StressDistribution();
                return new StressDistribution { Low = Low * value, Medium = Medium * value, High = High * value, Critical = Critical * value };
            }
            /// <summary>
            /// Adds one to the bucket matching the severity; any other level is ignored.
            /// </summary>
            public void Increment(eRecordSeverityLevel severity)
            {
                switch (severity)
                {
                    case eRecordSeverityLevel.Low:
                        Low++;
                        break;
                    case eRecordSeverityLevel.Medium:
                        Medium++;
                        break;
                    case eRecordSeverityLevel.High:
                        High++;
                        break;
                    case eRecordSeverityLevel.Critical:
                        Critical++;
                        break;
                }
            }
        }


        public paFolderRecord(FolderRecordCreationParams param) : base(param)
        {
            // Collections are created before UpdateJummyProperties runs, so the child dictionary
            // exists from the moment the record is built.
            Machines = new paMachineRecordSet();
            Users = new paAccountRecordSet();
            ProcessGroups = new paProcessGroupRecordSet();
            Children = new Dictionary<string, paRepositoryRecord>(StringComparer.InvariantCultureIgnoreCase);

            oData = new paFolderRecordData(this);

            // Null when the parent in the creation params is not a folder record.
            ParentFolder = param.ParentFolder as paFolderRecord;

            UpdateJummyProperties();
        }

        /// <summary>
        /// Merges a hypervisor child only through its aux totals and any other child only through
        /// built-in counters, so one child never feeds both sets.
        /// </summary>
        private class AuxFolderStat : HFolderStat
        {
            public override void Append(FolderStat childStat)
            {
                if (childStat is HFolderStat)
                {
                    UpdateAuxStats(childStat);
                    return;
                }

                UpdateBuiltInStats(childStat);

            }
        }




        public bool IsPrivateRdp { get; set; }

        /// <summary>
        /// Skips the rights check and the update when the view already uses this preset; otherwise
        /// the change is recorded in the caller's batch and applied when the batch is.
        /// </summary>
        public void SetPreset(string viewName, string presetName, BatchFolderUpdate batchFolderUpdate)
        {
            if (GetViewPreset(viewName) == presetName)
            {
                return;
            }

            RequireRightsAccordingToRedirectionPolicy();

            batchFolderUpdate.UpdateItem(FolderTreeItem, item => item.SetViewPreset(viewName, presetName));
        }

        /// <summary>
        /// Same check as SetPreset, but the change goes to the shared update dispatcher instead of
        /// a caller-owned batch.
        /// </summary>
        public void SetPresetViaQueue(string viewName, string presetName)
        {
            if (GetViewPreset(viewName) == presetName)
            {
                return;
            }

            RequireRightsAccordingToRedirectionPolicy();

            TreeItemUpdateDispatcher.Instance.QueueUpdate(FolderTreeItem, item => item.SetViewPreset(viewName, presetName));
        }

        /// <summary>
        /// Unlike the preset setters, it queues the update even when the value is unchanged.
        /// </summary>
        public void SetOverridePreset(bool overridePresets, BatchFolderUpdate batchFolderUpdate)
        {
            RequireRightsAccordingToRedirectionPolicy();

            batchFolderUpdate.UpdateItem(FolderTreeItem, item => item.OverridePresets = overridePresets);
        }

        /// <summary>
        /// A permission is evaluated only when the policy returns a non-empty id; when it is
        /// required, the call checks it against SecurableRecord.
        /// </summary>
        private void RequireRightsAccordingToRedirectionPolicy()
        {
            var policyPermissionId = GetRedirectionPolicyPermissionId();
            if (!string.IsNullOrEmpty(policyPermissionId))
                SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(SecurableRecord, policyPermissionId, null, null);
        }

        /// <summary>
        /// Read straight from the tree item, so it can lag until a queued update has been applied.
        /// </summary>
        public bool OverridePresets => FolderTreeItem.OverridePresets;

        public string GetViewPreset(string viewName)
        {
            return FolderTreeItem.GetViewPreset(viewName);
        }

        private string GetRedirectionPolicyPermissionId()
        {
            return string.Empty;
        }

        /// <summary>
        /// Publishes the folder's identity values as named record properties inside one update
        /// context, which the using block disposes.
        /// </summary>
        private void UpdateJummyProperties()
        {
            var record = CreateUpdateResult();

            using (RecordPropertyUpdateContext updateContext = CreateUpdateContext())
            {
                UpdateProperty("Name", sName, updateContext, record);
                UpdateProperty("Path", Path, updateContext, record);
                UpdateProperty("Description", Description, updateContext, record);
                UpdateProperty("FolderType", GetFolderType(), updateContext, record);
                // Only hypervisor folders publish a container type.
                if (this is paHypervisorFolder)
                {
                    paHypervisorFolder folder = this as paHypervisorFolder;
                    UpdateProperty("ContainerType", folder.FolderType, updateContext, record);
                }

                if (TreeItemConfiguration is cuXDFolderTreeItem)
                {
                    cuXDFolderTreeItem folder = this.TreeItemConfiguration as cuXDFolderTreeItem;
                    // The folder type enum is published as its integer value.
                    UpdateProperty("xdFolderType", Convert.ToInt32(folder.FolderType), updateContext, record);
                    // The site name goes under a different property per site kind; other folder
                    // types publish no name here.
                    if (folder.FolderType == XDFolderTypes.Site)
                        UpdateProperty("xdSiteName", folder.sName, updateContext, record);
                    else if (folder.FolderType == XDFolderTypes.HzSite)
                        UpdateProperty("hzSite", folder.sName, updateContext, record);
                }

            }
        }

        /// <summary>
        /// Subclasses override this to classify themselves; a plain folder is unclassified.
        /// </summary>
        protected virtual eFolderType GetFolderType()
        {
            return eFolderType.UnClassified;
        }


        public async System.Threading.Tasks.Task Rename(string sNewName, TreeUpdateSource source)
        {
            await tree.Rename(this, sNewName, source);
        }


        /// <summary>
        /// Returns a copy, so callers can change the list without touching Children.
        /// </summary>
        public List<paRepositoryRecord> GetChildren()
        {
            List<paRepositoryRecord> collection = new List<paRepositoryRecord>();
            collection.AddRange(Children.Values);
            return collection;
        }

        /// <summary>
        /// Same copy as GetChildren, typed as the base record type for overriders.
        /// </summary>
        public virtual ICollection<paRecord> GetChildrens()
        {
            List<paRecord> collection = new List<paRecord>();
            foreach (paRepositoryRecord childItem in Children.Values)
            {
                collection.Add(childItem);
            }

            return collection;
        }


        /// <summary>
        /// Finds the child by reference, not by key, then re-inserts it under its current
        /// FolderKey, so an entry whose key changed is re-filed; a child not present leaves the
        /// dictionary untouched.
        /// </summary>
        internal void ReplaceChildInList(paRepositoryRecord child)
        {
            if (Children == null)
                return;

            string key = null;
            foreach (KeyValuePair<string, paRepositoryRecord> item in Children)
            {
                if (item.Value == child)
                {
                    key = item.Key;
                    break;
                }
            }

            if (key == null)
                return;

            Children.Remove(key);
            Children[child.FolderKey] = child;
        }

        /// <summary>
        /// Only an exact paFolderRecord accepts a drop; subclasses are always refused.
        /// </summary>
        public override bool CanContainChildren(IEnumerable<paRepositoryRecord> children)
        {
            if (GetType() != typeof(paFolderRecord))
            {
                return false;
            }

            // reject cross type drag&drop
            foreach (paRepositoryRecord child in children)
                if (child?.Parent == null || child.Parent == this || (child.GetType() != typeof(paFolderRecord) && !(child is paMachineRecord)))
                    return false;

            // After the per-child checks pass, the final result is left to
            // IsContainterIsASubChild.
            return !IsContainterIsASubChild(this, children);
        }


        /// <summary>
        /// Adding a child whose key already exists replaces the earlier entry in Children while the
        /// machine set may still hold both.
        /// </summary>
        internal void AppendChild(paRepositoryRecord child)
        {
            Children[child.FolderKey] = child;

            if (child is paMachineRecord)
                Machines.Add((paMachineRecord)child);

            OnChildAdded(child);
        }

        /// <summary>
        /// Bulk load: fills the dictionary and the machine set but does not call OnChildAdded.
        /// </summary>
        internal void LoadChildrens(IEnumerable<paRepositoryRecord> children)
        {
            foreach (paRepositoryRecord item in children)
                Children[item.FolderKey] = item;

            Machines.LoadRange(children.Where(m => m is paMachineRecord).Cast<paMachineRecord>());
        }

        /// <summary>
        /// Removal is by the child's current FolderKey, so a key changed without ReplaceChildInList
        /// may miss the entry.
        /// </summary>
        internal void RemoveChild(paRepositoryRecord child)
        {
            Children.Remove(child.FolderKey);

            if (child is paMachineRecord)
                Machines.Remove((paMachineRecord)child);

            OnChildRemoved(child);
        }

        protected virtual void OnChildRemoved(paRepositoryRecord child)
        {
        }

        protected virtual void OnChildAdded(paRepositoryRecord child)
        {
        }

        /// <summary>
        /// Returns a fixed permission id string for editing the description.
        /// </summary>
        protected override string GetDescriptionPermissionId()
        {
            return "3B80D37A-3E04-4C31-883F-DF5868E0B985";
        }

        public override bool IsConnected
        {
            get
            {
                // Connected means the ConnectedSources counter reads above zero.
                return base.GetCounterValue("ConnectedSources") > 0f;
            }
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.ContainerItem; }
        }

        public override string NameColumn
        {
            get { return this.Properties["Name"].Value.ToString(); }
        }

        /// <summary>
        /// Resolves a backslash path below this folder: it lowercases and trims both paths, returns
        /// this on an exact match and null when the path does not start with ours, then walks the
        /// remaining segments through Children.
        /// </summary>
        public paRepositoryRecord this[string sPath]
        {
            get
            {
                paRepositoryRecord retVal = null;
                if (string.IsNullOrEmpty(sPath) || string.IsNullOrEmpty(Path))
                    return retVal;
                // Lowercasing and trimming the trailing separator lets "Root\A\" match "root\a".
                sPath = sPath.ToLower().TrimEnd('\\');
                string sMyPath = Path.ToLower().TrimEnd('\\');
                if (0 == string.Compare(sMyPath, sPath, true))
                    return this;
                else if (!sPath.StartsWith(sMyPath))
                    return null;
                // For Path "Root\A" and "root\a\b\m1" this yields ["b", "m1"].
                string[] items = sPath.Substring(sMyPath.Length).TrimStart('\\').Split(new string[] { sPathSeperator }, StringSplitOptions.None);
                paFolderRecord curFolder = this;
                if (items != null && items.Length > 0)
                {
                    // Segments not found in the current folder are skipped rather than ending the
                    // walk.
                    foreach (string item in items)
                    {
                        // if is the folder key
                        if (curFolder.Children.ContainsKey(item))
                        {
                            paRepositoryRecord child = curFolder.Children[item];
                            if (child is paFolderRecord)
                            {
                                curFolder = child as paFolderRecord;
                                continue;
                            }
                            // A non-folder child ends the walk immediately, even if more segments
                            // follow.
                            return child;
                        }
                    }

                    // Returns the folder reached only when the last segment equals its FolderKey;
                    // otherwise the result stays null.
                    if (items[items.Length - 1] == curFolder.FolderKey)
                    {
                        retVal = curFolder;
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Queues this folder's own change only when it differs, but always pushes Inherit to every
        /// direct child, so nested items drop their own settings.
        /// </summary>
        public override void SetExcludeFromMonitorState(AutoConnectState value, BatchFolderUpdate batchFolderUpdate)
        {
            if (this.eExcludeFromMonitor != value)
            {
                batchFolderUpdate.UpdateItem(this.TreeItemConfiguration, Trick => Trick.ExcludeFromMonitor = (int)value);
            }

            foreach (paRepositoryRecord record in this.Children.Values)
            {
                record.SetExcludeFromMonitorState(AutoConnectState.Inherit, batchFolderUpdate);
            }
        }

        /// <summary>
        /// Null or empty names throw; the lookup is against child folder keys and the dictionary
        /// ignores case.
        /// </summary>
        public bool IsNameAvailable(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Error checking name availability. Name is empty.");

            return !Children.ContainsKey(name.ToLower());
        }

        /// <summary>
        /// Flattens the whole subtree into leaf records; folders themselves are never included.
        /// </summary>
        public List<paRepositoryRecord> ExtractRecordsWithNoFolders()
        {
            List<paRepositoryRecord> retList = new List<paRepositoryRecord>();
            ExtractRecordsWithNoFoldersInternal(retList);
            return retList;
        }

        /// <summary>
        /// Searches the whole subtree, and folders are included when their entity type is in the
        /// set.
        /// </summary>
        public List<paRepositoryRecord> ExtractRecords(EntityTypeSet entityTypes)
        {
            List<paRepositoryRecord> retList = new List<paRepositoryRecord>();
            ExtractRecordsInternal(retList, entityTypes, true);
            return retList;
        }

        /// <summary>
        /// Direct children only, with no recursion.
        /// </summary>
        public List<paRepositoryRecord> GetDirectChildren(eEntityType entityType)
        {
            return Children.Values.Where(item => item.EntityType == entityType).ToList();
        }

        public List<paRepositoryRecord> ExtractRecords(EntityTypeSet entityTypes, bool subTree)
        {
            List<paRepositoryRecord> retList = new List<paRepositoryRecord>();
            ExtractRecordsInternal(retList, entityTypes, subTree);
            return retList;
        }

        private void ExtractRecordsWithNoFoldersInternal(List<paRepositoryRecord> retValue)
        {
            foreach (paRepositoryRecord rec in Children.Values)
            {
                if (rec is paFolderRecord)
                    ((paFolderRecord)rec).ExtractRecordsWithNoFoldersInternal(retValue);
                else
                    retValue.Add(rec);
            }
        }

        /// <summary>
        /// Collects matching records but descends only into child folders without their own RDP
        /// properties; below such a folder ExtractRecordsInternal takes the full subtree without
        /// checking that flag again.
        /// </summary>
        public List<paRepositoryRecord> GetAllAffectedRDPPropertiesChildren(EntityTypeSet entityTypes)
        {
            var retValue = new List<paRepositoryRecord>();

            foreach (paRepositoryRecord record in Children.Values)
            {
                if (entityTypes.Contains(record.EntityType))
                {
                    retValue.Add(record);
                }

                if (record is paFolderRecord folder && folder.bHasRDPProperties == false)
                {
                    folder.ExtractRecordsInternal(retValue, entityTypes, true);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Depth-first: each record is tested before its own children are visited, and recursion
        /// happens only when subTree is true.
        /// </summary>
        private void ExtractRecordsInternal(List<paRepositoryRecord> retValue, EntityTypeSet entityTypes, bool subTree)
        {
            foreach (paRepositoryRecord rec in Children.Values)
            {
                if (entityTypes.Contains(rec.EntityType))
                {
                    retValue.Add(rec);
                }
                if (subTree && rec is paFolderRecord)
                    ((paFolderRecord)rec).ExtractRecordsInternal(retValue, entityTypes, subTree);
            }
        }

        public override string IncidentSubject
        {
            get
            {
                // Uses the full path so incidents name the folder's location.
                return "Folder " + this.Path;
            }
        }

        #region IMovable interface

        /// <summary>
        /// Explicit implementation that forwards to the inherited IsMovable member.
        /// </summary>
        bool IMovable.IsMovable
        {
            get => IsMovable;
            set => IsMovable = value;
        }

        #endregion //IMovable interface

        /// <summary>
        /// Never returns null; an unnamed folder prints as an empty string.
        /// </summary>
        public override string ToString()
        {
            if (sName != null)
            {
                return sName;
            }
            return string.Empty;
        }
    }
}
