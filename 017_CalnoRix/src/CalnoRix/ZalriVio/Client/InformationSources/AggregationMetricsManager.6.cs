/*
 * Rolls per-folder metrics up a folder tree and reads them back as plain numbers or PerfData
 * snapshots. A parent FolderStat absorbs each child through Append. Append first sums or merges
 * the built-in counters in UpdateBuiltInStats, then passes the child to the virtual UpdateAuxStats
 * hook, where ConnectionStats merges its own totals, averages and extremes. MaxCounterResult and
 * MinCounterResult each keep one extreme value plus its tag, with float.MinValue or float.MaxValue
 * meaning no sample yet. CompositeFolderStat keeps one stat object per stat type for a folder and
 * hands them out by type.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Performance;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using CalnoRix.ZalriVio.Interfaces;

#region Namespace InformationSources
namespace CalnoRix.ZalriVio.Client.InformationSources
{
    #region Class AggregationMetricsManager
    /// <summary>
    /// Calculates aggregations of metrics. For folders.
    /// </summary>
    public partial class AggregationMetricsManager : IAggregationMetricsManager, IRepetitiveJob, IDisposable
    {
        public partial class FolderStat
        {
            /// <summary>
            /// IsConnected reads and writes the isDirty field. ConnectionStats.UpdateAuxStats
            /// merges a child's extra totals only while this is true.
            /// </summary>
            public bool IsConnected
            {
                get { return isDirty; }
                set { isDirty = value; }
            }

            // Returns the avg. server logon duration.
            public PerfData GetAvgLogonDuration() { return GetAvgCounter(LogonDurationAvg); }
            // Returns the avg. user input delay.
            public PerfData GetAvgUserInputDelay() { return GetAvgCounter(UserInputDelayAvg); }
            // Returns the avg. GPU load.
            public PerfData GetAvgGPUUsage() { return GetAvgCounter(GPUUsageAvg); }
            // Returns the avg. GPU frame buffer usage.
            public PerfData GetAvgGPUFrameBufferUsage() { return GetAvgCounter(GPUFrameBufferUsageAvg); }
            // Return the Avg. Computer Memory Utilization data object
            public PerfData GetAverageComputerMemoryUtilization() { return GetAvgCounter(AverageComputerMemoryUtilization); }
            // Returns the Computer Disk Transfers/Sec data object
            public PerfData GetComputerDiskTransfersSec() { return GetAvgCounter(ComputerDiskTransfersSec); }
            // Returns the Computer Disk IO Average Latency data object
            public PerfData GetComputerDiskIOAvgLatency() { return GetAvgCounter(ComputerDiskIOAvgLatency); }
            // Return the Sessions Avg. Protocol Latency data object
            public PerfData GetSessionsAvgProtocolLatency() { return GetAvgCounter(SessionsAvgProtocolLatency); }
            // Returns the Sessions Avg. Protocol Bandwidth data object
            public PerfData GetSessionsAvgProtocolBandwidth() { return GetAvgCounter(SessionsAvgProtocolBandwidth); }
            /// <summary>
            /// Asks the builder for an update request and wraps the request's value and tag in a
            /// PerfData stamped with the local time of this call. Two calls on the same builder can
            /// therefore return equal values with different timestamps. Every average wrapper above
            /// and in ConnectionStats goes through here.
            /// </summary>
            public PerfData GetAvgCounter(CounterAvgBuilder counterAvg)
            {
                var request = counterAvg.CreateUpdateRequest();
                return new PerfData()
                {
                    LastValue = new HistoryValue()
                    {
                        Value = request.Value,
                        TimeStamp = DateTime.Now
                    },
                    Tag = request.Tag
                };
            }

            /// <summary>
            /// Plain readers of the summed fields. Once Append has run over all children, they hold
            /// totals for the whole subtree rather than for one folder alone.
            /// </summary>
            internal virtual int GetUserSessions()
            {
                return this.UserSessions;
            }

            internal virtual int GetClientMetricsSessionsCount()
            {
                return this.ClientMetricsSessionsCount;
            }

            public virtual int GetOnlineComputers()
            {
                return this.OnlineComputers;
            }

            internal virtual int GetSessions()
            {
                return this.Sessions;
            }

            /// <summary>
            /// Returns the summed Computers field. ConnectionStats overrides this method to add its
            /// entitlement-based machine count.
            /// </summary>
            public virtual int GetTotalComputes()
            {
                return this.Computers;
            }

            /// <summary>
            /// Reads the same Computers field as GetTotalComputes. ConnectionStats overrides only
            /// GetTotalComputes, so for that class the two can differ by
            /// EntitlementBasedMachineCountGreen.
            /// </summary>
            public virtual int GetManagedComputes()
            {
                return this.Computers;
            }

            public virtual int GetAvdMachinesWithRDPShortpathManagedNetworks()
            {
                return this.AvdMachinesWithRDPShortpathManagedNetworks;
            }

            public virtual int GetAvdMachinesWithRDPShortpathPublicNetworks()
            {
                return this.AvdMachinesWithRDPShortpathPublicNetworks;
            }

            /// <summary>
            /// The log sizes are long sums, added as-is from each child in UpdateBuiltInStats.
            /// </summary>
            public virtual long GetFsLogixOfficeLogSize()
            {
                return this.FsLogixOfficeLogSize;
            }

            public virtual long GetFsLogixProfileLogSize()
            {
                return this.FsLogixProfileLogSize;
            }

            /// <summary>
            /// Derived rather than stored: for example, 12 computers with 9 online gives 3. It
            /// reads the fields directly, so the ConnectionStats entitlement count plays no part
            /// here.
            /// </summary>
            public virtual int GetDisconnectedComputers()
            {
                return Computers - OnlineComputers;
            }

            /// <summary>
            /// The negated test returns 0 for a zero or negative max, and also for a NaN max, since
            /// NaN &gt; 0 is false. Both operands are cast to float before dividing, so value 25
            /// and max 200 give 12.5. A value above max gives more than 100.
            /// </summary>
            public float GetPercent(double value, double max)
            {
                if (!(max > 0))
                    return 0;

                return (float)value * 100.0f / (float)max;
            }

            /// <summary>
            /// Order matters for subclasses: the built-in sums are already in place when
            /// UpdateAuxStats runs. False is passed as isRootUpdate.
            /// </summary>
            public virtual void Append(FolderStat childStat)
            {
                UpdateBuiltInStats(childStat);
                UpdateAuxStats(childStat, false);
            }

            /// <summary>
            /// Adds the counters and stress buckets, and merges each average builder with the
            /// child's through CounterAvgBuilder.Append. It reads the child's fields directly, not
            /// its virtual getters, so overrides such as ConnectionStats.GetTotalComputes do not
            /// affect these sums.
            /// </summary>
            protected void UpdateBuiltInStats(FolderStat childStat)
            {
                this.AvdMachinesWithRDPShortpathManagedNetworks += childStat.AvdMachinesWithRDPShortpathManagedNetworks;
                this.AvdMachinesWithRDPShortpathPublicNetworks += childStat.AvdMachinesWithRDPShortpathPublicNetworks;
                this.FsLogixOfficeLogSize += childStat.FsLogixOfficeLogSize;
                this.FsLogixProfileLogSize += childStat.FsLogixProfileLogSize;
                this.Computers += childStat.Computers;
                this.OnlineComputers += childStat.OnlineComputers;
                this.Sessions += childStat.Sessions;
                this.Processes += childStat.Processes;
                this.UserSessions += childStat.UserSessions;
                this.CPU += childStat.CPU;
                this.PFPerSec += childStat.PFPerSec;
                this.LogonDurationAvg.Append(childStat.LogonDurationAvg);
                this.GPUUsageAvg.Append(childStat.GPUUsageAvg);
                this.GPUFrameBufferUsageAvg.Append(childStat.GPUFrameBufferUsageAvg);
                this.UserInputDelayAvg.Append(childStat.UserInputDelayAvg);
                this.GPUComputers += childStat.GPUComputers;
                this.ComputerNetTotal += childStat.ComputerNetTotal;
                this.FsLogixAverageMountTime.Append(childStat.FsLogixAverageMountTime);
                this.FsLogixPercentSuccessfulDiskCompactionEvents.Append(childStat.FsLogixPercentSuccessfulDiskCompactionEvents);
                this.FsLogixPercentageHealthyProfileContainers.Append(childStat.FsLogixPercentageHealthyProfileContainers);
                this.FsLogixProfileContainersAverageMountTime.Append(childStat.FsLogixProfileContainersAverageMountTime);
                this.FsLogixPercentageHealthyOfficeContainers.Append(childStat.FsLogixPercentageHealthyOfficeContainers);
                this.FsLogixOfficeContainersAverageMountTime.Append(childStat.FsLogixOfficeContainersAverageMountTime);
                this.FsLogixPercentageEnforcedAppMaskingRules.Append(childStat.FsLogixPercentageEnforcedAppMaskingRules);
                this.FsLogixContainerCount += childStat.FsLogixContainerCount;
                this.FsLogixTotalContainerSize += childStat.FsLogixTotalContainerSize;
                this.FsLogixTotalOverProvisionedSize += childStat.FsLogixTotalOverProvisionedSize;
                this.FsLogixTotalDiskCompactionEvents += childStat.FsLogixTotalDiskCompactionEvents;
                this.FsLogixProfileContainerCount += childStat.FsLogixProfileContainerCount;
                this.FsLogixTotalProfileContainerSize += childStat.FsLogixTotalProfileContainerSize;
                this.FsLogixOfficeContainerCount += childStat.FsLogixOfficeContainerCount;
                this.FsLogixTotalOfficeContainerSize += childStat.FsLogixTotalOfficeContainerSize;
                this.AverageComputerMemoryUtilization.Append(childStat.AverageComputerMemoryUtilization);
                this.ComputerDiskTransfersSec.Append(childStat.ComputerDiskTransfersSec);
                this.ComputerDiskIOAvgLatency.Append(childStat.ComputerDiskIOAvgLatency);
                this.SessionsAvgProtocolLatency.Append(childStat.SessionsAvgProtocolLatency);
                this.SessionsAvgProtocolBandwidth.Append(childStat.SessionsAvgProtocolBandwidth);
                // Each stress bucket is added separately. A parent's Low count is the sum of its
                // children's Low counts, and likewise for Medium, High and Critical.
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
                
                // A value below zero marks the minimum as not yet set, so the first child fills it
                // in. After that, only a smaller child value replaces it: parent 4 and child 2
                // give 2.
                if (this.MinSessionPerComp < 0 || this.MinSessionPerComp > childStat.MinSessionPerComp)
                    this.MinSessionPerComp = childStat.MinSessionPerComp;

                // The maximum keeps the larger of the two: parent 5 and child 8 give 8.
                if (this.MaxSessionPerComp < childStat.MaxSessionPerComp)
                    this.MaxSessionPerComp = childStat.MaxSessionPerComp;

                // Load time is summed together with its sample and error counts, rather than being
                // averaged at this step.
                this.TotalAppLoadTime += childStat.TotalAppLoadTime;
                this.AppLoadTimeSampleCount += childStat.AppLoadTimeSampleCount;
                this.AppLoadTimeErrorCount += childStat.AppLoadTimeErrorCount;
            }

            /// <summary>
            /// Empty hook for subclasses to merge their own fields. The base stat has none, so for
            /// it Append does only the built-in merge.
            /// </summary>
            public virtual void UpdateAuxStats(FolderStat childStat, bool isRootUpdate)
            {

            }

            /// <summary>
            /// Average CPU is the summed CPU divided by the number of online computers: 150 over 3
            /// gives 50. With no online computers it returns PerfData.NA, which also keeps the
            /// division away from zero. The object return type lets both results share one
            /// signature.
            /// </summary>
            internal object GetAvgCpu()
            {
                if (OnlineComputers <= 0)
                    return PerfData.NA;

                return new PerfData()
                {
                    LastValue = new HistoryValue()
                    {
                        Value = (float)(this.CPU / (float)OnlineComputers),
                        TimeStamp = DateTime.Now
                    },
                    Tag = string.Empty
                };
            }

            /// <summary>
            /// Unlike CPU, page faults are not divided by any count. The summed PFPerSec is
            /// returned as-is, and zero or below gives PerfData.NA.
            /// </summary>
            internal object GetPageFaultsPerSec()
            {
                if (PFPerSec <= 0)
                    return PerfData.NA;

                return new PerfData()
                {
                    LastValue = new HistoryValue()
                    {
                        Value = (float)this.PFPerSec,
                        TimeStamp = DateTime.Now
                    },
                    Tag = string.Empty
                };
            }

            /// <summary>
            /// Updates stats for the logic object.
            /// </summary>
            public void UpdateMetricsFromLogic(IEnumerable<paRecord> instances, IRecordsDB recordDB)
            {
                // Passes this stat to the logic object, so the logic writes its metrics straight
                // into it from the given records and database.
                this.logicObject.UpdateMetrics(this, instances, recordDB);
            }
        }

        /// <summary>
        /// Holds the largest value seen so far together with the tag of the sample it came from.
        /// float.MinValue means no sample.
        /// </summary>
        internal class MaxCounterResult
        {
            private string tag;
            public float Value = float.MinValue;

            public string Tag
            {
                get { return tag; }
                set { tag = value; }
            }

            public void Append(MaxCounterResult other)
            {
                if (other == null)
                    return;

                // Others still at the sentinel are skipped. An equal value keeps the current tag,
                // so the first of several ties wins. Example: 5 with tag A, merged with 7 with tag
                // B, becomes 7 with tag B.
                if (other.Value != float.MinValue && this.Value < other.Value)
                {
                    this.Value = other.Value;
                    this.Tag = other.Tag;
                }
            }
        }

        /// <summary>
        /// Mirror of MaxCounterResult for the smallest value, with float.MaxValue meaning no
        /// sample.
        /// </summary>
        internal class MinCounterResult
        {
            private string tag;
            public float Value = float.MaxValue;

            public string Tag
            {
                get { return tag; }
                set { tag = value; }
            }

            public void Append(MinCounterResult other)
            {
                if (other == null)
                    return;

                // Only a strictly smaller real value replaces this one and its tag. Example: 40
                // merged with 25 becomes 25, while merging an untouched result changes nothing.
                if (other.Value != float.MaxValue && this.Value > other.Value)
                {
                    this.Value = other.Value;
                    this.Tag = other.Tag;
                }
            }
        }

        /// <summary>
        /// FolderStat extension with connection and session totals, averages and extremes. These
        /// extra fields are merged from ConnectionStats children only.
        /// </summary>
        internal class ConnectionStats : FolderStat
        {
            public int EntitlementBasedMachineCountGreen;
            public int ActiveSessionCount;
            /// <summary>
            /// LaunchTimeTotal and LogonDurationTotal are running sums. The average properties
            /// below divide them by ActiveSessionCount.
            /// </summary>
            public double LaunchTimeTotal;
            public double LogonDurationTotal;
            public StressDistribution ClientMetricsStressCountDistribution;
            public StressDistribution SessionStressCountDistribution;
            public int UserSessionsCountPerMachine;
            public int DisconnectedSessionCount;
            public int AllProcesses;
            public float SessionMaxLaunchTime;
            public CounterAvgBuilder InputDelayAvgBuilder;
            public CounterAvgBuilder LogonDurationAvgBuilder;
            public CounterAvgBuilder GPUUsageAvgBuilder;
            public int UserProcesses;
            public double VDIMemory;
            public double VDIStorage;
            public double TSMemory;
            public double TSStorage;
            public MinCounterResult UserInputDelayMin;
            public MinCounterResult LogonDurationMin;
            public MaxCounterResult UserInputDelayMax;
            public MaxCounterResult LogonDurationMax;
            public MinCounterResult GPUUsageMin;
            public MinCounterResult AppLoadTimeMin;
            public MinCounterResult AppLoadTimeSampleMin;

            public string OSVersion;
            public MaxCounterResult GPUUsageMax;
            public CounterAvgBuilder ComputerMemoryAverageUtilization;
            public CounterAvgBuilder SessionsAvgLocalLatency;
            public CounterAvgBuilder SessionsAvgRemoteLatency;
            public CounterAvgBuilder SessionsAvgBrsTimeWaitingForDisk;
            public double PhysicalMemory;
            public double PhysicalStorage;
            public double CloudMemory;
            public double CloudStorage;
            public double TotalMemory;
            public double TotalStorage;
            public CounterAvgBuilder UplinkAvgBandwidth;
            public CounterAvgBuilder DownlinkAvgBandwidth;
            public CounterAvgBuilder UplinkAvgPacketLoss;
            public CounterAvgBuilder DownlinkAvgPacketLoss;

            /// <summary>
            /// Starts true, which makes GetTotalComputes include EntitlementBasedMachineCountGreen.
            /// Setting it to false drops that count from the result.
            /// </summary>
            public bool RecursionLock = true;

            public ConnectionStats(paFolderRecord instance) : base(instance)
            {
                // Every builder and min/max holder is created here. When the child was also built
                // by this constructor, the Append calls in UpdateAuxStats find them non-null on
                // both sides.
                IsExtension = true;
                ClientMetricsStressCountDistribution = new StressDistribution();
                SessionStressCountDistribution = new StressDistribution();

                InputDelayAvgBuilder = new CounterAvgBuilder();
                LogonDurationAvgBuilder = new CounterAvgBuilder();
                GPUUsageAvgBuilder = new CounterAvgBuilder();
                ComputerMemoryAverageUtilization = new CounterAvgBuilder();
                SessionsAvgLocalLatency = new CounterAvgBuilder();
                SessionsAvgRemoteLatency = new CounterAvgBuilder();
                SessionsAvgBrsTimeWaitingForDisk = new CounterAvgBuilder();
                UplinkAvgBandwidth = new CounterAvgBuilder();
                DownlinkAvgBandwidth = new CounterAvgBuilder();
                UplinkAvgPacketLoss = new CounterAvgBuilder();
                DownlinkAvgPacketLoss = new CounterAvgBuilder();

                GPUUsageMax = new MaxCounterResult();
                UserInputDelayMin = new MinCounterResult();
                LogonDurationMin = new MinCounterResult();
                UserInputDelayMax = new MaxCounterResult();
                LogonDurationMax = new MaxCounterResult();
                GPUUsageMin = new MinCounterResult();
                AppLoadTimeMin = new MinCounterResult();
                AppLoadTimeSampleMin = new MinCounterResult();
            }

            public override void UpdateAuxStats(FolderStat childStat, bool isRootUpdate)
            {
                // Children of any other FolderStat type add nothing here. Their built-in counters
                // were already merged by UpdateBuiltInStats.
                ConnectionStats child = childStat as ConnectionStats;
                if (child == null)
                    return;

                // IsConnected is checked on this parent, not on the child. A parent with it false
                // ignores the extra fields of every child.
                if (IsConnected)
                {
                    EntitlementBasedMachineCountGreen += child.EntitlementBasedMachineCountGreen;
                    ActiveSessionCount += child.ActiveSessionCount;
                    LogonDurationTotal += child.LogonDurationTotal;
                    LaunchTimeTotal += child.LaunchTimeTotal;
                    UserSessionsCountPerMachine += child.UserSessionsCountPerMachine;
                    DisconnectedSessionCount += child.DisconnectedSessionCount;
                    AllProcesses += child.AllProcesses;
                    SessionMaxLaunchTime += child.SessionMaxLaunchTime;

                    ClientMetricsStressCountDistribution.Append(child.ClientMetricsStressCountDistribution);
                    SessionStressCountDistribution.Append(child.SessionStressCountDistribution);

                    InputDelayAvgBuilder.Append(child.InputDelayAvgBuilder);
                    LogonDurationAvgBuilder.Append(child.LogonDurationAvgBuilder);
                    GPUUsageAvgBuilder.Append(child.GPUUsageAvgBuilder);
                    UserProcesses += child.UserProcesses;
                    VDIMemory += child.VDIMemory;
                    VDIStorage += child.VDIStorage;
                    TSMemory += child.TSMemory;
                    TSStorage += child.TSStorage;

                    // With several children, the last non-empty OSVersion appended wins. An empty
                    // or null one keeps the value already there.
                    this.OSVersion = UpdateString(this.OSVersion, child.OSVersion);

                    // The min and max holders carry their tags along, so the parent still reports
                    // which sample set each extreme.
                    this.LogonDurationMin.Append(child.LogonDurationMin);
                    this.UserInputDelayMin.Append(child.UserInputDelayMin);
                    this.GPUUsageMin.Append(child.GPUUsageMin);
                    this.GPUUsageMax.Append(child.GPUUsageMax);
                    this.UserInputDelayMax.Append(child.UserInputDelayMax);
                    this.AppLoadTimeMin.Append(child.AppLoadTimeMin);
                    this.LogonDurationMax.Append(child.LogonDurationMax);
                    this.AppLoadTimeSampleMin.Append(child.AppLoadTimeSampleMin);

                    ComputerMemoryAverageUtilization.Append(child.ComputerMemoryAverageUtilization);
                    SessionsAvgLocalLatency.Append(child.SessionsAvgLocalLatency);
                    SessionsAvgRemoteLatency.Append(child.SessionsAvgRemoteLatency);
                    SessionsAvgBrsTimeWaitingForDisk.Append(child.SessionsAvgBrsTimeWaitingForDisk);
                    PhysicalMemory += child.PhysicalMemory;
                    PhysicalStorage += child.PhysicalStorage;
                    CloudMemory += child.CloudMemory;
                    CloudStorage += child.CloudStorage;
                    TotalMemory += child.TotalMemory;
                    TotalStorage += child.TotalStorage;
                    UplinkAvgBandwidth.Append(child.UplinkAvgBandwidth);
                    DownlinkAvgBandwidth.Append(child.DownlinkAvgBandwidth);
                    UplinkAvgPacketLoss.Append(child.UplinkAvgPacketLoss);
                    DownlinkAvgPacketLoss.Append(child.DownlinkAvgPacketLoss);
                }
            }

            /// <summary>
            /// A non-empty child string replaces the parent's. A null or empty child leaves the
            /// parent value unchanged, which may itself still be null.
            /// </summary>
            private string UpdateString(string parent, string child)
            {
                // take the child string when it is set
                if (!string.IsNullOrEmpty(child))
                    parent = child;

                return parent;
            }

            /// <summary>
            /// With RecursionLock true, 10 computers and 3 entitlement-based machines give 13; with
            /// it false, the result is only 10. The Computers sum in UpdateBuiltInStats reads the
            /// field, not this method, so the extra count is never folded into a parent's
            /// Computers.
            /// </summary>
            public override int GetTotalComputes()
            {
                if (RecursionLock)
                    return base.GetTotalComputes() + EntitlementBasedMachineCountGreen;

                return base.GetTotalComputes();
            }

            public double GetAverageLaunchTime
            {
                get
                {
                    // Zero sessions return 0 instead of dividing. Otherwise, for example, 9000
                    // total over 3 sessions gives 3000.
                    if (ActiveSessionCount == 0)
                        return 0;

                    return this.LaunchTimeTotal / (double)ActiveSessionCount;
                }
            }

            public double GetAveragelogonDuration
            {
                get
                {
                    // Same guard and division as the launch time, applied to the logon duration
                    // total.
                    if (ActiveSessionCount == 0)
                        return 0;

                    return this.LogonDurationTotal / (double)ActiveSessionCount;
                }
            }

            // Returns the sessions Average Logon Duration [ms] as a PerfData object
            public PerfData GetSessionsAverageLogonDuration()
            {
                // These wrappers read this class's own session builders. They are separate objects
                // from the FolderStat builders, such as LogonDurationAvg, that UpdateBuiltInStats
                // merges.
                return GetAvgCounter(LogonDurationAvgBuilder);
            }

            // Returns the sessions Average Input Delay [ms] as a PerfData object
            public PerfData GetSessionsAverageInputDelay()
            {
                return GetAvgCounter(InputDelayAvgBuilder);
            }

            // Returns the sessions Avg. GPU Usage as a PerfData object
            public PerfData GetSessionsAverageGPULoad()
            {
                return GetAvgCounter(GPUUsageAvgBuilder);
            }

            // Returns the Computer Avg. Memory Utilization data object
            public PerfData GetComputerMemoryAverageUtilization()
            {
                return GetAvgCounter(ComputerMemoryAverageUtilization);
            }

            // Returns the Sessions Avg. BRS Time Waiting For Disk 
            public PerfData GetSessionsAvgBrsTimeWaitingForDisk()
            {
                return GetAvgCounter(SessionsAvgBrsTimeWaitingForDisk);
            }

            // Returns the Sessions Average Local Latency
            public PerfData GetSessionsAvgLocalLatency()
            {
                return GetAvgCounter(SessionsAvgLocalLatency);
            }

            // Returns the Sessions Average Remote Latency
            public PerfData GetSessionsAvgRemoteLatency()
            {
                return GetAvgCounter(SessionsAvgRemoteLatency);
            }

            // Returns the Uplink Average Bandwidth data object
            public PerfData GetUplinkAvgBandwidth()
            {
                return GetAvgCounter(UplinkAvgBandwidth);
            }

            // Returns the Downlink Average Bandwidth data object
            public PerfData GetDownlinkAvgBandwidth()
            {
                return GetAvgCounter(DownlinkAvgBandwidth);
            }

            // Returns the Uplink Average Packet Loss data object
            public PerfData GetUplinkAvgPacketLoss()
            {
                return GetAvgCounter(UplinkAvgPacketLoss);
            }

            // Returns the Downlink Average Packet Loss data object
            public PerfData GetDownlinkAvgPacketLoss()
            {
                return GetAvgCounter(DownlinkAvgPacketLoss);
            }
        }

        internal partial class CompositeFolderStat : FolderStat
        {
            /// <summary>
            /// Keyed by the exact type of each stat object, so a lookup by a base type misses the
            /// key.
            /// </summary>
            private Dictionary<Type, FolderStat> FoldersValuesAggregationMap;

            /// <summary>
            /// Builds all four stats at once, each given the same folder record. The AWS container
            /// stat also receives the folder logic.
            /// </summary>
            public CompositeFolderStat(AggregationMetricsManager.AWSFolderLogic paFolderLogic, paFolderRecord paFolderRecord)
            {
                // Add a folder stat for every calculated aggregation value type
                FoldersValuesAggregationMap = new Dictionary<Type, FolderStat>()
                {
                    {typeof(ConnectionStats), new ConnectionStats(paFolderRecord) },
                    {typeof(XenDesktopFolderStat), new XenDesktopFolderStat(paFolderRecord) },
                    {typeof(AwsContainerStat), new AwsContainerStat(paFolderLogic, paFolderRecord) },
                    {typeof(EmptyFolderStat), new EmptyFolderStat() }
                };
            }

            /// <summary>
            /// Returns the held stat of the wanted type, or the first held stat that is one, or
            /// null when there is none.
            /// </summary>
            public T GetCacheItem<T>() where T : FolderStat
            {
                FolderStat stat;
                // An exact key match wins. Otherwise OfType scans the values for the first one
                // assignable to T, so asking for FolderStat itself returns whichever value the
                // dictionary enumerates first.
                if (FoldersValuesAggregationMap.TryGetValue(typeof(T), out stat))
                {
                    return stat as T;
                }
                return FoldersValuesAggregationMap.Values.OfType<T>().FirstOrDefault();
            }
        }
    }
    #endregion
}
#endregion Namespace InformationSources
