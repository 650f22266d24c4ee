/*
 * Periodically totals Chromium extension usage over every computer record in the cluster's "Main"
 * records database and passes the result to the stats controller. The constructor builds the stat
 * model once, picks the database and sets a five-minute interval. Each DoJob run checks the agent
 * setting, rebuilds the totals from zero through ReportChromiumExtensionUsageStats, and reports
 * that same stat model object. ChromiumExtensionUsageStats is the state that model carries.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Jobs;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.ChromiumExtension;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Stats;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class ChromiumExtensionJob : RepetitiveJob
    {
        protected IRecordsDB recordsDB;
        private static readonly ILog _logger =
            LogManager.GetLogger("CalnoRix.ZalriVio.Client.ChromiumExtensionJobLogger");
        private const int DefaultExtensionJobInterval = 5;
        private const int ChromiumExtensionUsageStatsGroup = 3;
        private const string ChromiumExtensionUsageStatModule = "ChromiumExtensionUsage";
        private readonly IAgentSettingsComponent _appSettings;
        /// <summary>
        /// Built once by InitStats and reused on every run. It is null when building failed, and
        /// then the collection step returns at once.
        /// </summary>
        public StatModel<ChromiumExtensionUsageStats> stats;
        public IStatsController statsController;
        private TimeSpan _interval;

        public ChromiumExtensionJob(IClusterController cluster, IAgentSettingsComponent agentSettingsComponent)
        {
            _appSettings = agentSettingsComponent;
            statsController = StatsController.GetController();
            InitStats();
            recordsDB = cluster.Cluster.DBCatalog["Main"];
            Interval = TimeSpan.FromMinutes(DefaultExtensionJobInterval);
        }
    
        public TimeSpan Interval
        {
            get { return _interval;}
            set { _interval = value; }
        }

        /// <summary>
        /// Returns whatever Interval holds when it is called, so assigning Interval after
        /// construction replaces the five-minute default.
        /// </summary>
        protected override TimeSpan GetJobInterval()
        {
            return Interval;
        }

        protected override void DoJob(CancellationToken token)
        {
            try
            {
                // The setting is read again on every run, so turning it off stops both collection
                // and reporting without recreating the job.
                if (_appSettings.AgentSettings.ChromiumDataCollectionAgentConfiguration.EnableBrowserTabsCollection)
                {
                    ReportChromiumExtensionUsageStats();
                    statsController.ReportStats(new List<IStatModel> {stats});
                }
            }
            catch (Exception ex)
            {
                // Failures in reading records, parsing error JSON or reporting are logged here,
                // and no exception leaves DoJob.
                _logger.Error("An error occurred while collecting Chromium Extension Usage Stats.", ex);
            }
        }

        public void InitStats()
        {
            try
            {
                var builder = new ModelBuilder<ChromiumExtensionUsageStats>();
                // The single key "stats" maps to the whole state object rather than to one of its
                // fields.
                builder.Module(ChromiumExtensionUsageStatModule)
                    .Group(ChromiumExtensionUsageStatsGroup)
                    .AppendKeyValue("stats", m => m);
                var statModel = builder.BuildStatModel();

                statModel.Level = LogLevel.Info;
                stats = statModel;
            }
            catch (Exception)
            {
                stats = null;
            }
        }

        private void ReportChromiumExtensionUsageStats()
        {
            if (stats == null)
            {
                return;
            }

            // Resetting first keeps counts from the previous run from being added onto. It also
            // creates the error container that the AddRange calls below append to.
            stats.State.Reset();
            foreach (var computer in recordsDB.QueryTable<paMachineRecord>("Computers"))
            {
                // Per-machine counters are summed. For example, computers reporting 3 and 2
                // sessions without the extension give a total of 5 for this run.
                var sessionCountExtensionIsNotInstalled = computer.GetPropertyData<int>("SessionCountExtensionIsNotInstalled");
                var sessionCountExtensionIsInstalledAndInUse = computer.GetPropertyData<int>("SessionCountExtensionIsInstalledAndInUse");
                var errors = computer.GetPropertyData<string>("ChromiumExtensionError");

                stats.State.SessionCountExtensionIsNotInstalled += sessionCountExtensionIsNotInstalled;
                stats.State.SessionCountExtensionIsInstalledAndInUse += sessionCountExtensionIsInstalledAndInUse;
                // Computers with no stored error string add nothing. Otherwise the JSON is parsed,
                // and both of its error lists are appended to one combined object for all
                // computers.
                if (errors != null)
                {
                    var chromiumErrors = JsonConvert.DeserializeObject<ChromiumExtensionErrors>(errors);
                    stats.State.ChromiumErrors.CollectionErrors.AddRange(chromiumErrors.CollectionErrors);
                    stats.State.ChromiumErrors.ExposeServiceErrors.AddRange(chromiumErrors.ExposeServiceErrors);
                }
            }
        }
    }
    public class ChromiumExtensionUsageStats
    {
        private int _sessionCountExtensionIsNotInstalled;
        private int _sessionCountExtensionIsInstalledAndInUse;
        private ChromiumExtensionErrors _chromiumErrors;

        public int SessionCountExtensionIsNotInstalled
        {
            get => _sessionCountExtensionIsNotInstalled;
            set => _sessionCountExtensionIsNotInstalled = value;
        }

        public int SessionCountExtensionIsInstalledAndInUse
        {
            get => _sessionCountExtensionIsInstalledAndInUse;
            set => _sessionCountExtensionIsInstalledAndInUse = value;
        }

        public ChromiumExtensionErrors ChromiumErrors
        {
            get => _chromiumErrors;
            set => _chromiumErrors = value;
        }

        /// <summary>
        /// Replacing ChromiumErrors with a new instance discards the error lists gathered by the
        /// previous pass.
        /// </summary>
        public void Reset()
        {
            SessionCountExtensionIsNotInstalled = 0;
            SessionCountExtensionIsInstalledAndInUse = 0;
            ChromiumErrors = new ChromiumExtensionErrors();
        }
    }
}
