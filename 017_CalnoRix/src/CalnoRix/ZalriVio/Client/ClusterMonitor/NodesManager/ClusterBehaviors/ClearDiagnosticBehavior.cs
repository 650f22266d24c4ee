/*
 * Collects process and machine resource figures for a stats controller, and also clears the
 * cluster's diagnostics on a timer. The constructor builds and registers a "process" stat model
 * and keeps its state object in cs_stats, so later writes to that object are what gets reported.
 * When the controller raises Started, two timers begin. A one-minute timer clears and summarizes
 * diagnostics. A 30-second pulse samples resources into cs_stats and then asks the stats
 * controller for a full or delta report. OnStop halts both timers without disposing them.
 */
using System;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.API;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using System.Threading;
using log4net;
using System.Runtime;
using System.Runtime.InteropServices;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Client.ActivityMonitor;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterBehaviors
{
    public class ClearDiagnosticBehavior : ClusterBehavior
    {
        private Timer m_clearDiagnosticBehaviorTimer;
        private Timer m_CoordinatorPulseTimer;
        private string m_Hostname;
        private IStatsController m_StatsManager;
        private apiProcess cs_process = null;
        private ProcessResourceStats cs_stats;
        /// <summary>
        /// Processor count used to scale process CPU to a 0–100 share of the machine; it stays 0
        /// when InitializeStats fails, which makes FetchStats skip process sampling.
        /// </summary>
        private int cs_pcount;
        private ulong cs_ramPpi;
        private IStatsReportingSettingsProvider statsSettings;
        /// <summary>
        /// Counts failed machine memory queries; once it passes 10, FetchStats stops querying.
        /// </summary>
        private int m_RAMquery_errorCount;
        private int coordinatorPulseInterval = 30000;
        /// <summary>
        /// Starts at MinValue so the first pulse that is not in full-only mode always sends a full
        /// report.
        /// </summary>
        private DateTime lastFullReport = DateTime.MinValue;

        private static readonly ILog StatLogger = LogManager.GetLogger("Monitor.Stats");

        public ClearDiagnosticBehavior()
        {
            InitializeStats();
        }

        protected override eNodePosition GetSupportedBehaviorPositions()
        {
            return eNodePosition.Worker | eNodePosition.ActiveCoordinator;
        }

        protected override string GetBehaviorName()
        {
            return "Diagnostics";
        }

        protected override void OnInitializeComponents(IClusterController controller)
        {
            base.OnInitializeComponents(controller);
            // Timers and service lookups wait for the controller's Started event instead of
            // running here.
            controller.Started += new EventHandler(controller_Started);

        }

        void controller_Started(object sender, EventArgs e)
        {
            // Lookup and session wiring happen only while m_StatsManager is unset; if no
            // IStatsController service exists it stays null and every pulse returns early.
            if (m_StatsManager == null)
            {

                m_StatsManager = ServiceDirector.TryGetService<IStatsController>();
                IZalriVioSessionProvider provider = ServiceDirector.TryGetService<IZalriVioSessionProvider>();
                if (provider != null && m_StatsManager is ICloudServicesConsumer)
                {
                    provider.AddServicesConsumer((ICloudServicesConsumer)m_StatsManager);

                    ZalriVioSession currentSession = provider.CurrentSession;
                    // A session that already exists is handed over at once, because the consumer
                    // was registered after that session was created.
                    if (currentSession != null)
                    {
                        ((ICloudServicesConsumer)m_StatsManager).OnSessionCreated(currentSession);
                    }
                }
            }

            statsSettings = ServiceDirector.TryGetService<IStatsReportingSettingsProvider>();

            // Created disarmed; it gets its 60-second due time and period further down, after the
            // pulse timer exists.
            m_clearDiagnosticBehaviorTimer = new Timer(new TimerCallback(m_clearDiagnosticBehaviorTimer_run), null, -1, -1);

            DateTime stamp = DateTime.Now;
            // Offset into the current 30-second slot, so the first pulse lands on a :00 or :30
            // second boundary; e.g. at 47.250 s past the minute, 47250 % 30000 = 17250, so the
            // first tick comes 12750 ms later.
            int ms_withinMinute = (stamp.Millisecond + stamp.Second * 1000) % coordinatorPulseInterval;
            m_CoordinatorPulseTimer = new Timer(new TimerCallback(controltCoordinatorTimer_run), null, coordinatorPulseInterval - ms_withinMinute, coordinatorPulseInterval);

            var changed = m_clearDiagnosticBehaviorTimer.Change(1000 * 60, 1000 * 60);

            // Gets local computer name
            m_Hostname = Environment.MachineName;

            cluster.Diagnostics.InsertInstructions();
        }

        private void ClearDiagnosticBehaviorIteration()
        {
            cluster.Diagnostics.ClearDiagnosticAndSummarize();
        }

        private void controltCoordinatorTimer_run(object _)
        {
            if (m_StatsManager == null)
            {
                return;
            }

            FetchStats();

            // With ReportOnlyFullStats set, every pulse sends a full snapshot; otherwise a full
            // one goes out once FullSnapshotIntervalMinutes have passed since the last, with
            // deltas in between, e.g. with 10 minutes and 30-second pulses: one full, 19 deltas,
            // then full again.
            if (statsSettings.ReportOnlyFullStats)
            {
                m_StatsManager.ReportStats(StatsUpdateType.Full);
            }
            else
            {
                DateTime now = DateTime.UtcNow;
                TimeSpan fullStatPeriod = TimeSpan.FromMinutes((statsSettings.FullSnapshotIntervalMinutes));
                if (now - lastFullReport >= fullStatPeriod)
                {
                    // Stamped in UTC before reporting, so the next full period is measured from
                    // this pulse.
                    lastFullReport = now;
                    m_StatsManager.ReportStats(StatsUpdateType.Full);
                }
                else
                {
                    m_StatsManager.ReportStats(StatsUpdateType.Delta);
                }
            }
        }

        protected override void OnStop()
        {
            // Passing -1 disarms both timers; they are not disposed, so Change can arm them again.
            var changed = m_clearDiagnosticBehaviorTimer.Change(-1, -1);
            var changed2 = m_CoordinatorPulseTimer.Change(-1, -1);
        }

        protected override void OnExitCluster()
        {
        }

        protected override void OnEnterCluster()
        {
        }

        private void InitializeStats()
        {
            try
            {
                // Any failure here leaves cs_process null or cs_pcount 0, and FetchStats reads
                // that as "skip process sampling"; the stat model below is still built and
                // registered.
                Process prc = Process.GetCurrentProcess();
                int pid = prc.Id;
                cs_process = new apiProcess(pid, prc.ProcessName);
                cs_pcount = Environment.ProcessorCount;
                cs_ramPpi = apiProcess.GetTotalRamInGB();
            }
            catch (Exception) { }

            ModelBuilder<ProcessResourceStats> builder = new ModelBuilder<ProcessResourceStats>();

            // Each key maps to a selector over ProcessResourceStats; gcServerMode reads the
            // runtime GC setting instead of the state.
            builder.
               Module("process").
               AppendKeyValue<double>("cpu", m => m.CPU).
               AppendKeyValue<double>("mem", m => m.ProcessRAM).
               AppendKeyValue<uint>("machineRam", m => m.ComputerRAMPercent).
               AppendKeyValue<int>("workerThreads", m => m.TPWorkerThreads).
               AppendKeyValue<int>("ioThreads", m => m.TPIOThreads).
               AppendKeyValue<bool>("gcServerMode", m => GCSettings.IsServerGC);

            
            //Initiate a new statistics instance.
            StatModel<ProcessResourceStats> model = builder.BuildStatModel();
            //Register the model to the stats manager.
            StatsController.GetController()?.AddStat(model);
            // If no controller exists, the model is not registered but its state is still kept for
            // FetchStats to write to; TotalRAM is 0 when the RAM query above failed.
            model.State.TotalRAM = cs_ramPpi;
            cs_stats = model.State;
        }

        private void FetchStats()
        {
            // Process sampling and the RAM query sit in separate try blocks, so a failure in the
            // first still lets the second run.
            try
            {
                if ((cs_process == null) || (cs_pcount == 0))
                    return;

                cs_process.SampleData();
                // Process CPU is spread across cores and capped at 100; e.g. 350 on 4 processors
                // gives 87.5.
                cs_stats.CPU = Math.Min(((double)cs_process.Data.iCPUUsage) / cs_pcount, 100);
                cs_stats.ProcessRAM = ((double)cs_process.Data.iPrivateUsage) / MemorySize.GIGA;
                int wthreads, ioThreads;
                // Available thread-pool threads are reported, not busy ones.
                ThreadPool.GetAvailableThreads(out wthreads, out ioThreads);
                cs_stats.TPWorkerThreads = wthreads;
                cs_stats.TPIOThreads = ioThreads;
            }
            catch (Exception) { }

            try
            {
                // From the 11th failure onward the query is skipped for good, and the machine RAM
                // load is reported as 0.
                if (m_RAMquery_errorCount > 10)
                {
                    cs_stats.ComputerRAMPercent = 0;
                    return;
                }

                // The machine-wide memory load comes from the Win32 GlobalMemoryStatusEx call; a
                // false return and an exception both count as a failure.
                MEMORYSTATUSEX ms = new MEMORYSTATUSEX();
                if (!sxKernel32.GlobalMemoryStatusEx(ms))
                {
                    m_RAMquery_errorCount++;
                    return;
                }
                cs_stats.ComputerRAMPercent = ms.dwMemoryLoad;
            }
            catch
            {
                m_RAMquery_errorCount++;
            }
        }

        private void m_clearDiagnosticBehaviorTimer_run(object state)
        {
            ClearDiagnosticBehaviorIteration();
        }
    }
}
