/*
 * Rolls raw machine, session and process records up into summary figures: a per-machine FolderStat
 * snapshot and per-account rows in the Accounts table. A FolderStat built from one machine copies
 * that machine's counters, severity counts and session-per-computer bounds. It also feeds
 * per-session counters into average builders, using limits read from the column-limits
 * configuration service. UpdateAccounts opens one update transaction, then queries each machine's
 * processes and sessions and groups them by account with GetAccountsAggregationData. It merges
 * those groups across machines, turns each merged account into a record through
 * CreateAccountUpdate, and commits the batch under syncRoot. AggregateProcessData groups live
 * processes by execution id, independent of the account path.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.General;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class AggregationMetricsManager : IAggregationMetricsManager, IRepetitiveJob, IDisposable
    {
        #region manage new FS_Logix counters 

        public partial class FolderStat
        {
            /// <summary>
            /// Backing store for IsExtension; only a derived type can change it, through the
            /// protected setter.
            /// </summary>
            private bool extensionFlag;
            private bool isDirty;

            /// <summary>
            /// Set to 1 by the per-machine constructor whether or not the machine is ready, while
            /// OnlineComputers is 1 only for a ready machine.
            /// </summary>
            public int Computers;
            public int AvdMachinesWithRDPShortpathManagedNetworks;
            public int AvdMachinesWithRDPShortpathPublicNetworks;
            public long FsLogixProfileLogSize;
            public long FsLogixOfficeLogSize;
            public int Sessions;
            public int Processes;
            public int MonitoredProcesses;
            public int UserSessions;
            public int ClientMetricsSessionsCount;
            public int OnlineComputers;
            /// <summary>
            /// Copied straight from the machine's CPUUsage; the per-account CPU below is averaged
            /// separately.
            /// </summary>
            public double CPU;
            public double PFPerSec;
            /// <summary>
            /// Each distribution counts records per severity level: Low, Medium, High and Critical.
            /// </summary>
            public StressDistribution MachineStress;
            public StressDistribution SessionsStress;
            public StressDistribution ClientSessionsStress;
            public StressDistribution ProcessesStress;
            /// <summary>
            /// -1 means no ready machine has been counted yet; the per-machine constructor replaces
            /// it with the first real session count it sees.
            /// </summary>
            public int MinSessionPerComp;
            public int MaxSessionPerComp;

            public CounterAvgBuilder LogonDurationAvg;

            /// <summary>
            /// Running sum of AppLoadTime samples; dividing it by AppLoadTimeSampleCount gives the
            /// average, and AppLoadTimeErrorCount records samples that reported an error instead of
            /// a value.
            /// </summary>
            public float TotalAppLoadTime;
            public int AppLoadTimeSampleCount;
            public int AppLoadTimeErrorCount;

            /// <summary>
            /// The FsLogix count and size fields hold raw totals copied from one machine's data
            /// rather than averages.
            /// </summary>
            public long FsLogixContainerCount;

            public long FsLogixTotalContainerSize;

            public long FsLogixTotalOverProvisionedSize;

            public CounterAvgBuilder FsLogixAverageMountTime;

            public CounterAvgBuilder FsLogixPercentSuccessfulDiskCompactionEvents;

            public long FsLogixTotalDiskCompactionEvents;

            public CounterAvgBuilder FsLogixPercentageHealthyProfileContainers;

            public long FsLogixProfileContainerCount;

            public CounterAvgBuilder FsLogixProfileContainersAverageMountTime;

            public long FsLogixTotalProfileContainerSize;

            public CounterAvgBuilder FsLogixPercentageHealthyOfficeContainers;

            public long FsLogixOfficeContainerCount;

            public CounterAvgBuilder FsLogixOfficeContainersAverageMountTime;

            public long FsLogixTotalOfficeContainerSize;

            public CounterAvgBuilder FsLogixPercentageEnforcedAppMaskingRules;

            public IFolderLogic logicObject;
            public CounterAvgBuilder GPUUsageAvg;
            public CounterAvgBuilder GPUFrameBufferUsageAvg;
            public int GPUComputers;
            public int ManagedComputerCount;
            public int ConnectedManagedComputers;

            /// <summary>
            /// Taken from the machine's NetTotalData and narrowed from its source type to float.
            /// </summary>
            public float ComputerNetTotal;
            public CounterAvgBuilder AverageComputerMemoryUtilization;
            public CounterAvgBuilder ComputerDiskTransfersSec;
            public CounterAvgBuilder ComputerDiskIOAvgLatency;

            public bool IsExtension
            {
                get { return extensionFlag; }
                protected set { extensionFlag = value; }
            }

            public CounterAvgBuilder SessionsAvgProtocolLatency;

            public CounterAvgBuilder SessionsAvgProtocolBandwidth;

            public CounterAvgBuilder UserInputDelayAvg;

            public FolderStat()
            {
                // Only these three distributions are created here, so ClientSessionsStress is left
                // null by every constructor in this file.
                MachineStress = new StressDistribution();
                SessionsStress = new StressDistribution();
                ProcessesStress = new StressDistribution();

                // Starts at -1 so that the min test in the per-machine constructor treats the
                // first session count as the new minimum, even when that count is 0.
                MinSessionPerComp = -1;

                LogonDurationAvg = new CounterAvgBuilder();
                UserInputDelayAvg = new CounterAvgBuilder();

                GPUUsageAvg = new CounterAvgBuilder();
                GPUFrameBufferUsageAvg = new CounterAvgBuilder();
                AverageComputerMemoryUtilization = new CounterAvgBuilder();
                ComputerDiskTransfersSec = new CounterAvgBuilder();
                ComputerDiskIOAvgLatency = new CounterAvgBuilder();

                SessionsAvgProtocolLatency = new CounterAvgBuilder();
                SessionsAvgProtocolBandwidth = new CounterAvgBuilder();

                FsLogixAverageMountTime = new CounterAvgBuilder();
                FsLogixPercentSuccessfulDiskCompactionEvents = new CounterAvgBuilder();
                FsLogixPercentageHealthyProfileContainers = new CounterAvgBuilder();
                FsLogixProfileContainersAverageMountTime = new CounterAvgBuilder();
                FsLogixPercentageHealthyOfficeContainers = new CounterAvgBuilder();
                FsLogixOfficeContainersAverageMountTime = new CounterAvgBuilder();

                FsLogixPercentageEnforcedAppMaskingRules = new CounterAvgBuilder();
            }

            /// <summary>
            /// The container only sets IsConnected. A null container leaves the object in the same
            /// state as the parameterless constructor.
            /// </summary>
            public FolderStat(paTreeContainerEntityRecord container) : this()
            {
                if (container != null)
                {
                    IsConnected = container.IsConnected;
                }
            }

            /// <summary>
            /// childMachine must not be null because it is dereferenced at once, and sessions must
            /// not be null because AppendSessionCounters enumerates it. The session counters are
            /// appended even when the machine is not ready, so an offline machine can still
            /// contribute logon duration, latency, bandwidth and input delay from its sessions.
            /// </summary>
            public FolderStat(paMachineRecord childMachine, List<paRecord> sessions) : this()
            {
                Computers = 1;
                // Only a ready machine contributes usage data, severity counts, session bounds and
                // app load time. Otherwise only Computers = 1 and the session counters are
                // recorded.
                if (childMachine.IsReady)
                {
                    OnlineComputers = 1;
                    paMachineRecordData data = childMachine.GetData();
                    // Booleans become 0 or 1 here so that summing FolderStat objects gives a
                    // machine count.
                    AvdMachinesWithRDPShortpathManagedNetworks = data.AvdRdpShortpathForManagedNetworks ? 1 : 0;
                    AvdMachinesWithRDPShortpathPublicNetworks = data.AvdRdpShortpathForPublicNetworks ? 1 : 0;
                    FsLogixOfficeLogSize = data.FsLogixOfficeLogSize;
                    FsLogixProfileLogSize = data.FsLogixProfileLogSize;
                    int sesCount = data.TotalSessions;
                    Processes = data.TotalProcesses;
                    MonitoredProcesses = data.TotalMonitoredProcesses;
                    Sessions = sesCount;
                    UserSessions = data.UserSessions;
                    ClientMetricsSessionsCount = data.ClientMetricsSessionsCount;
                    CPU = data.CPUUsage;
                    PFPerSec = data.PFPerSec;

                    // Machine-level averages are appended with a limit argument of 0. The session
                    // counters in AppendSessionCounters pass the configured limit instead.
                    GPUUsageAvg.Append(data.GPUUsage,0);
                    GPUFrameBufferUsageAvg.Append(data.GPUFrameBufferUsage,0);
                    GPUComputers = data.HasGPU ? 1 : 0;
                    ComputerNetTotal = (float)data.NetTotalData;
                    FsLogixAverageMountTime.Append(data.FsLogixAverageMountTime, 0);
                    FsLogixPercentSuccessfulDiskCompactionEvents.Append(data.FsLogixAverageMountTime, 0);
                    FsLogixPercentageHealthyProfileContainers.Append(data.FsLogixAverageMountTime, 0);
                    FsLogixProfileContainersAverageMountTime.Append(data.FsLogixAverageMountTime, 0);
                    FsLogixPercentageHealthyOfficeContainers.Append(data.FsLogixAverageMountTime, 0);
                    FsLogixOfficeContainersAverageMountTime.Append(data.FsLogixAverageMountTime, 0);
                    FsLogixPercentageEnforcedAppMaskingRules.Append(data.FsLogixAverageMountTime, 0);

                    FsLogixContainerCount = data.FsLogixContainerCount;
                    FsLogixTotalContainerSize = data.FsLogixTotalContainerSize;
                    FsLogixTotalOverProvisionedSize = data.FsLogixTotalOverProvisionedSize;
                    FsLogixTotalDiskCompactionEvents = data.FsLogixTotalDiskCompactionEvents;
                    FsLogixProfileContainerCount = data.FsLogixProfileContainerCount;
                    FsLogixTotalProfileContainerSize = data.FsLogixTotalProfileContainerSize;
                    FsLogixOfficeContainerCount = data.FsLogixOfficeContainerCount;
                    FsLogixTotalOfficeContainerSize = data.FsLogixTotalOfficeContainerSize;
                    AverageComputerMemoryUtilization.Append(data.MemoryInUse,0);
                    ComputerDiskTransfersSec.Append(data.DiskTransfersPerSec,0);
                    // Read and write latencies go into the same builder, so
                    // ComputerDiskIOAvgLatency combines two samples per machine.
                    ComputerDiskIOAvgLatency.Append(data.AvgDiskReadPerSec,0);
                    ComputerDiskIOAvgLatency.Append(data.AvgDiskWritePerSec,0);
                    // Only the four listed severity levels are counted; any other level leaves
                    // MachineStress unchanged.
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

                    // Session and process distributions are copied as whole counts per level
                    // rather than incremented, because they already summarise every session and
                    // process on this machine.
                    ResourceSeverityDistribution sessDis = childMachine.SessionsSeverityDistribution;
                    SessionsStress.Low = sessDis[eRecordSeverityLevel.Low].Count;
                    SessionsStress.Medium = sessDis[eRecordSeverityLevel.Medium].Count;
                    SessionsStress.High = sessDis[eRecordSeverityLevel.High].Count;
                    SessionsStress.Critical = sessDis[eRecordSeverityLevel.Critical].Count;

                    ResourceSeverityDistribution procDis = childMachine.ProcessesSeverityDistribution;
                    ProcessesStress.Low = procDis[eRecordSeverityLevel.Low].Count;
                    ProcessesStress.Medium = procDis[eRecordSeverityLevel.Medium].Count;
                    ProcessesStress.High = procDis[eRecordSeverityLevel.High].Count;
                    ProcessesStress.Critical = procDis[eRecordSeverityLevel.Critical].Count;

                    // With one machine, both tests pass against the starting values -1 and 0. For
                    // example, sesCount 5 gives MinSessionPerComp 5 and MaxSessionPerComp 5. A
                    // machine that is not ready leaves them at -1 and 0.
                    if (MinSessionPerComp < 0 || MinSessionPerComp > sesCount)
                    {
                        MinSessionPerComp = sesCount;
                    }

                    if (MaxSessionPerComp < sesCount)
                    {
                        MaxSessionPerComp = sesCount;
                    }

                    // The same flag combination is used for AppLoadTime in all three places this
                    // file reads it, so machine, process and account figures draw on the same
                    // counter scope.
                    CounterValue cVal =
                        childMachine.GetFullCounterValue("AppLoadTime",
                                                         unchecked(CounterProperties.Admin | CounterProperties.System | CounterProperties.Master));
                    // A Value sample adds to the sum and sample count, and an Error sample adds
                    // only to the error count. Any other value type is ignored, so it affects
                    // neither the average nor the error tag.
                    if (cVal.ValueType == CounterValueType.Value)
                    {
                        TotalAppLoadTime += (float)cVal.Value;
                        AppLoadTimeSampleCount++;
                    }
                    else if (cVal.ValueType == CounterValueType.Error)
                    {
                        AppLoadTimeErrorCount++;
                    }
                }

                AppendSessionCounters(sessions);
            }

            /// <summary>
            /// For every session, three of the four counters get a limit looked up by
            /// GetSessionLimit, and bandwidth always gets 0. That means three configuration lookups
            /// per session. A property that is missing or is not PerfData reaches Append as null
            /// through the as cast.
            /// </summary>
            private void AppendSessionCounters(List<paRecord> sessions)
            {
                foreach (paRecord session in sessions)
                {
                    // Handle LogonDuration
                    LogonDurationAvg.Append(session.GetPropertyData("LogonDuration") as PerfData, GetSessionLimit("Sessions", "LogonDuration"));

                    // Handle SessionLatency
                    SessionsAvgProtocolLatency.Append(session.GetPropertyData("SessionLatency") as PerfData, GetSessionLimit("Sessions", "SessionLatency"));

                    // Handle SessionBandwidthAvg
                    SessionsAvgProtocolBandwidth.Append(session.GetPropertyData("SessionBandwidthAvg") as PerfData, 0);

                    // Handle UserInputDelay
                    UserInputDelayAvg.Append(session.GetPropertyData("UserInputDelay") as PerfData, GetSessionLimit("Sessions", "UserInputDelay"));
                }
            }

            /// <summary>
            /// Builds the configuration key from the group and counter name and looks it up in the
            /// column-limits service on every call. A key that is not configured gives 0.
            /// </summary>
            private int GetSessionLimit(string groupName, string counterName)
            {
                string key = ColumnLimitConfigElement.GetColumnLimitKey(groupName, counterName);
                
                ServiceDirector.GetService<IColumnsLimitConfigurationComponent>().Objects.TryGetValue(key, out ColumnsLimitConfigurationItemModel columnLimit);
                
                return columnLimit?.Limit ?? 0;
            }
        }

        #endregion manage new FS_Logix counters 

        /// <summary>
        /// Groups processes that have not exited by ExecutionId. It sums CPU, page faults, private
        /// bytes, working set and IOPS, tracks the smallest and largest working set, and gathers
        /// AppLoadTime samples and errors. Every element must be a paProcessRecord, because the
        /// direct cast throws otherwise.
        /// </summary>
        private Dictionary<Guid, paMachineProcSum> AggregateProcessData(List<paRecord> processes)
        {
            Dictionary<Guid, paMachineProcSum> aggregationMetrics = new Dictionary<Guid, paMachineProcSum>();
            foreach (paRecord oProc in processes)
            {
                paProcessRecord procRecord = (paProcessRecord)oProc;
                if (!procRecord.oData.bExited)
                {
                    string machineKey = procRecord.sVirtualKey.ToLower();
                    paMachineProcSum metrics;
                    // The first live process for an ExecutionId creates its sum, and later
                    // processes with the same id add into it.
                    if (!aggregationMetrics.TryGetValue(procRecord.ExecutionId, out metrics))
                    {
                        metrics = new paMachineProcSum();
                        aggregationMetrics.Add(procRecord.ExecutionId,metrics);
                    }
                    metrics.NumOfProcesses++;
                    metrics.CPU += procRecord.oData.CPU_Usage;
                    metrics.PageFaultPerSec += procRecord.oData.PageFaultPerSec;
                    metrics.PrivateBytes += procRecord.oData.PrivateUsage;
                    float ws = procRecord.oData.WorkingSetSize;
                    metrics.WorkingSet += ws;
                    // Min and max are folded per process, so the result depends on the starting
                    // values paMachineProcSum gives these two fields.
                    metrics.MinWorkingSet = Math.Min(metrics.MinWorkingSet, ws);
                    metrics.MaxWorkingSet = Math.Max(metrics.MaxWorkingSet, ws);
                    metrics.IopsRead += procRecord.oData.IOReadOperationsPerSec;
                    metrics.IopsWrite += procRecord.oData.IOWriteOperationsPerSec;
                    CounterValue cVal =
                        procRecord.GetFullCounterValue("AppLoadTime",
                                                       unchecked(CounterProperties.Admin | CounterProperties.System | CounterProperties.Master));
                    if (cVal.ValueType == CounterValueType.Value)
                    {       
                        metrics.TotalAppLoadTime += cVal.Value.Value;
                        metrics.AppLoadTimeSampleCount++;
                    }
                    else if (cVal.ValueType == CounterValueType.Error)
                    {       
                        metrics.AppLoadTimeErrorCount++;
                    }  

                }
            }
            return aggregationMetrics;
        }

        /// <summary>
        /// Builds one Accounts record per account across all given machines and writes them in a
        /// single transaction. Any exception is logged and swallowed, so callers get no signal of
        /// failure. If either per-machine query returns null, the method returns at once and the
        /// commit steps at the end do not run for that call.
        /// </summary>
        public void UpdateAccounts(List<paRecord> machines, CancellationToken token)
        {
            // Accounts are merged across machines by account id. Each machine's per-account sums
            // are folded into the single entry that GetOrAdd returns.
            ConcurrentDictionary<Guid, paMachineProcSum> accounts = new ConcurrentDictionary<Guid, paMachineProcSum>();
            try
            {
                DBTransaction transaction = CreateUpdateTransaction();
                foreach (paRecord machine in machines)
                {
                    int nMachineId = machine.ObjectId;
                    // Processes and sessions are linked to a machine through their parentId
                    // property, which holds the machine's ObjectId.
                    List<paRecord> machineProcesses = recordsDB.QueryRecordsByPropertyValue("Processes", "parentId",
                                                                                        nMachineId);
                    if (machineProcesses == null)
                    {
                        return;
                    }
                    List<paRecord> machineSessions = recordsDB.QueryRecordsByPropertyValue("Sessions", "parentId",
                                                                                       nMachineId);
                    if (machineSessions == null)
                    {
                        return;
                    }
                    Dictionary<Guid, paMachineProcSum> procsPerMachine = GetAccountsAggregationData(machineProcesses, machineSessions);
                    foreach (Guid accountKey in procsPerMachine.Keys)
                    {
                        // Guid.Empty collects processes with no account, and these are left out of
                        // the Accounts table.
                        if (accountKey == Guid.Empty) //don't add system processes
                            continue;
                        paMachineProcSum accountMetrics = accounts.GetOrAdd(accountKey, c => new paMachineProcSum());
                        paMachineProcSum machineSum = procsPerMachine[accountKey];
                        // The machine's VDAID is stored once per account, so it can later be
                        // compared with XD user ComputersId lists in AddUniqueXdCounts.
                        string sComputersTotKey = Convert.ToString(machine.GetPropertyData("VDAID"));
                        if(!string.IsNullOrEmpty(sComputersTotKey))
                            if (!accountMetrics.XDComputersId.Contains(sComputersTotKey))
                                accountMetrics.XDComputersId.Add(sComputersTotKey);
                        // NumOfMachines grows by one for each machine that has at least one live
                        // process of this account. That makes it at least 1 for every entry in
                        // accounts, which protects the CPU division below.
                        accountMetrics.NumOfMachines++;
                        accountMetrics.NumOfProcesses += machineSum.NumOfProcesses;
                        accountMetrics.NumOfSessions += machineSum.NumOfSessions;
                        accountMetrics.CPU += machineSum.CPU;
                        accountMetrics.PageFaultPerSec += machineSum.PageFaultPerSec;
                        accountMetrics.PrivateBytes += machineSum.PrivateBytes;
                        // UserADOU and AccountSid are overwritten, so the last machine processed
                        // decides the stored values. Counts and sums, by contrast, are added.
                        accountMetrics.UserADOU = machineSum.UserADOU;
                        accountMetrics.TotalAppLoadTime += machineSum.TotalAppLoadTime;
                        accountMetrics.AppLoadTimeSampleCount += machineSum.AppLoadTimeSampleCount;
                        accountMetrics.AppLoadTimeErrorCount += machineSum.AppLoadTimeErrorCount;
                        accountMetrics.AccountSid = machineSum.AccountSid;
                        accountMetrics.XDSessionsKey.AddMany(machineSum.XDSessionsKey);
                    }
                }

                List<ZalriVioRecordData> accountRecordDataList = new List<ZalriVioRecordData>();
                foreach (KeyValuePair<Guid, paMachineProcSum> accountDataPair in accounts)
                {
                    Guid accountKey = accountDataPair.Key;
                    paMachineProcSum accountSummery = accountDataPair.Value;
                    // CPU becomes the mean of the per-machine totals. For example, an account
                    // using 30 on one machine and 10 on another ends with (30 + 10) / 2 = 20. This
                    // happens before CreateAccountUpdate, which may still raise NumOfMachines but
                    // does not redo the division.
                    accountSummery.CPU = accountSummery.CPU / accountSummery.NumOfMachines;
                    ZalriVioRecordData updateRecordData = CreateAccountUpdate(accountSummery, accountKey.ToString());
                    AppendUpdate(transaction, updateRecordData);
                    accountRecordDataList.Add(updateRecordData);
                }
                // Derived managers see the full batch and the open transaction before the commit.
                // The table list tells them only Accounts rows are included.
                OnBeforeCommit(accountRecordDataList, transaction, new[] { "Accounts" });
                CommitTransaction(token, transaction);
            }
            catch (Exception e)
            {
                Log.Error(sxDebug.GetRecursiveException(e));
            }
        }

        /// <summary>
        /// The commit runs under syncRoot, so it cannot interleave with other code holding that
        /// lock. If cancellation was requested, the transaction is left uncommitted and its updates
        /// are not written.
        /// </summary>
        protected void CommitTransaction(CancellationToken token, DBTransaction transaction)
        {
            lock (syncRoot)
            {
                if (!token.IsCancellationRequested)
                {
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// AddUniqueXdCounts must run first because it raises NumOfSessions and NumOfMachines on
        /// the summary before those values are written into the record.
        /// </summary>
        protected ZalriVioRecordData CreateAccountUpdate(paMachineProcSum oSummery, string recordId)
        {
            ZalriVioRecordData recordData = new ZalriVioRecordData("Accounts", recordId);
            AddUniqueXdCounts(oSummery, recordData);
            recordData.AddOrUpdateProperty("Machines", oSummery.NumOfMachines);
            recordData.AddOrUpdateProperty("Processes", oSummery.NumOfProcesses);
            recordData.AddOrUpdateProperty("CPU", oSummery.CPU);
            recordData.AddOrUpdateProperty("PageFaultPerSec", oSummery.PageFaultPerSec);
            recordData.AddOrUpdateProperty("PrivateBytes", oSummery.PrivateBytes);
            recordData.AddOrUpdateProperty("Sessions", oSummery.NumOfSessions);
            recordData.AddOrUpdateProperty("ADContainer", oSummery.UserADOU);
            recordData.AddOrUpdateProperty("AccountSid", oSummery.AccountSid);
            // With samples, the value is their mean and the tag is null. For example, 3 samples
            // totalling 4.5 give 1.5. With no samples, the value is 0, tagged ERR if any sample
            // errored and NA otherwise.
            recordData.AddOrUpdateProperty("AppLoadTime",
                                           new PerfData
                                           {
                                               LastValue =
                                                   new HistoryValue(oSummery.AppLoadTimeSampleCount > 0
                                                                        ? oSummery.TotalAppLoadTime / oSummery.AppLoadTimeSampleCount
                                                                        : 0),
                                               Tag = oSummery.AppLoadTimeSampleCount > 0
                                                         ? null
                                                         : oSummery.AppLoadTimeErrorCount > 0
                                                               ? PerfCounterUpdateRequest.ERR.Tag
                                                               : PerfCounterUpdateRequest.NA.Tag
                                           });

            return recordData;
        }

        /// <summary>
        /// Runs only for accounts that saw at least one XD session key. It queries XD_Users rows
        /// with the same AccountSid and adds the sessions and computers listed there that this
        /// account's summary does not already hold.
        /// </summary>
        private void AddUniqueXdCounts(paMachineProcSum oSummery, ZalriVioRecordData recordData)
        {
            if (oSummery.XDSessionsKey.Count > 0)
            {
                List<paRecord> usObjects = recordsDB.QueryRecordsByPropertyValue("XD_Users",
                    "AccountSid", oSummery.AccountSid);
                if (usObjects != null)
                    foreach (paRecord oUser in usObjects)
                    {
                        string sessionsKeys = Convert.ToString(oUser.GetPropertyData("SessionsKeys"));
                        if (!string.IsNullOrEmpty(sessionsKeys))
                        {
                            // The user's comma-separated keys are split, empties are dropped, and
                            // only keys missing from the summary are counted. For example, "a,b,c"
                            // against a summary holding {a} adds 2 sessions. Except also drops
                            // repeated keys, and the comparison uses the default case-sensitive
                            // string equality.
                            List<string> sSessionsKeys = sessionsKeys.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            List<string> sSessionsKeysArr = oSummery.XDSessionsKey.ToList();
                            IEnumerable<string> NewSecData = sSessionsKeys.Except(sSessionsKeysArr);
                            oSummery.NumOfSessions += NewSecData.Count();
                        }
                        // calculate machines num
                        string computersId = Convert.ToString(oUser.GetPropertyData("ComputersId"));
                        if (!string.IsNullOrEmpty(computersId))
                        {
                            // Computers follow the same rule, compared against the VDAIDs
                            // UpdateAccounts collected. Every XD_Users row returned is checked, so
                            // a key that appears in two user rows but not in the summary is
                            // counted once per row.
                            List<string> sCompsKeys = computersId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            List<string> sCompsKeysArr = oSummery.XDComputersId.ToList();
                            IEnumerable<string> NewSecData = sCompsKeys.Except(sCompsKeysArr);
                            oSummery.NumOfMachines += NewSecData.Count();
                        }
                    }
            }
        }

        /// <summary>
        /// Groups one machine's live processes by AccountId, then attaches that machine's sessions
        /// to the groups by account SID. Both lists must hold only the expected record types,
        /// because a failed as cast yields null and the next line dereferences it.
        /// </summary>
        protected Dictionary<Guid, paMachineProcSum> GetAccountsAggregationData(List<paRecord> processes, List<paRecord> sessions)
        {
            Dictionary<Guid, paMachineProcSum> aggregationMetrics = new Dictionary<Guid, paMachineProcSum>();
            Dictionary<string, paMachineProcSum> sidMetrics = new Dictionary<string, paMachineProcSum>();
            foreach (paRecord oProc in processes)
            {
                paProcessRecord procRecord = oProc as paProcessRecord;
                if (!procRecord.oData.bExited) // don't aggregated killed Procs
                {
                    Guid accoundId = procRecord.AccountId;
                    paMachineProcSum metrics;
                    if (!aggregationMetrics.TryGetValue(accoundId, out metrics))
                    {
                        metrics = new paMachineProcSum();
                        aggregationMetrics.Add(accoundId, metrics);
                        // A group is registered for SID lookup only when it is created, using the
                        // SID of its first process and lower-cased. If that first process has an
                        // empty SID, later processes of the same account do not register the
                        // group.
                        if (!string.IsNullOrEmpty(procRecord.oData.sAccountSid))
                        {
                            sidMetrics[procRecord.oData.sAccountSid.ToLower()] = metrics;
                        }
                    }
                    // The stored SID is overwritten by each process, so the last process in the
                    // list decides it, even if its SID is empty.
                    metrics.AccountSid = procRecord.oData.sAccountSid;
                    metrics.NumOfProcesses++;
                    metrics.CPU += procRecord.oData.CPU_Usage;
                    metrics.PageFaultPerSec += procRecord.oData.PageFaultPerSec;
                    metrics.PrivateBytes += procRecord.oData.PrivateUsage;
                    CounterValue cVal =
                        procRecord.GetFullCounterValue("AppLoadTime",
                                                       unchecked(CounterProperties.Admin | CounterProperties.System | CounterProperties.Master));
                    if (cVal.ValueType == CounterValueType.Value)
                    {       
                        metrics.TotalAppLoadTime += cVal.Value.Value;
                        metrics.AppLoadTimeSampleCount++;
                    }
                    else if (cVal.ValueType == CounterValueType.Error)
                    {       
                        metrics.AppLoadTimeErrorCount++;
                    }  
                }
            }

            foreach (paRecord oSession in sessions)
            {
                paSessionRecord oSesRecord = oSession as paSessionRecord;
                if (!string.IsNullOrEmpty(oSesRecord.oData.sAccountSid))
                {
                    // Sessions are matched in lower case to agree with the keys stored above. A
                    // session whose SID matches no live process group is not counted anywhere.
                    string sid = oSesRecord.oData.sAccountSid.ToLower();
                    paMachineProcSum metrics = null;
                    if (sidMetrics.TryGetValue(sid, out metrics))
                    {
                        metrics.NumOfSessions++;
                        if (!string.IsNullOrEmpty(oSesRecord.oData.XDSessionKey))
                        {
                            metrics.XDSessionsKey.Add(oSesRecord.oData.XDSessionKey);
                        }
                    }
                    // TryGetValue resets metrics to null on a miss, so the AD container is taken
                    // only from matched sessions. The last matched session with a non-null value
                    // wins.
                    if (metrics != null)
                    {
                        object AdContainer = oSession.GetPropertyData("ADContainer");
                        if (AdContainer != null)
                        {
                            metrics.UserADOU = Convert.ToString(AdContainer);
                        }
                    }
                }
            }
            return aggregationMetrics;
        }

        /// <summary>
        /// The base implementation only adds the record to the transaction. Derived managers can
        /// override it to change how each account update is written.
        /// </summary>
        protected virtual void AppendUpdate(DBTransaction transaction, ZalriVioRecordData data)
        {
            transaction.Update(data);
        }

        /// <summary>
        /// Derived managers can override this to use a different transaction.
        /// </summary>
        protected virtual DBTransaction CreateUpdateTransaction()
        {
            return recordsDB.CreateTransaction(DBTransactionType.SourceUpdates);
        }

        /// <summary>
        /// Called with the updates of a transaction just before it is committed. The base manager
        /// does nothing here; this is virtual so derived managers can act on the batch.
        /// </summary>
        protected virtual void OnBeforeCommit(List<ZalriVioRecordData> allUpdates, DBTransaction transaction, params string[] tables)
        {
        }

        /// <summary>
        /// Dispose only calls Stop, so disposing the manager stops it.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// The decision rests entirely on IsVsanDatastore.
        /// </summary>
        private bool ShouldProcessDatastore(paDatastoreRecord datastore)
        {
            return IsVsanDatastore(datastore);
        }
    }
}
