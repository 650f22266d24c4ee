/*
 * Runs on a repeating schedule to synchronize folder trees for each extension configuration that
 * is due. Each run reads the configuration from the provider and keeps the extensions that are
 * enabled and whose own interval has passed since their last sync. It builds one sync runner per
 * kept extension and runs them in parallel on the thread pool, blocking until all of them finish.
 * A failure in one extension is reported under that extension's name and rethrown, so the run ends
 * up logged as a job fault.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Configuration;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Stats;

#nullable enable

namespace FolderTreeSync
{
    internal class FolderSyncJob : RepetitiveJob
    {
        private const int DefaultJobIntervalMinutes = 1;

        private readonly IClusterController _clusterController;
        private readonly paConsoleEngine _paConsoleEngine;
        private readonly IResultResolver _commandRunner;
        private readonly IFolderTreeSyncConfigProvider _configProvider;
        private readonly IConfigurationService _configurationService;
        private readonly IFolderTreeExtensionApplier _publicConfigurationUpdateService;
        /// <summary>
        /// Static logger shared by the job and by every per-extension event logger created in
        /// SyncData.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(ExtensionInfo.Namespace);

        /// <summary>
        /// One minute by default is an interval between scheduled job invocations
        /// </summary>
        public TimeSpan JobInterval { get; private set; } = TimeSpan.FromMinutes(DefaultJobIntervalMinutes);

        public FolderSyncJob(
            IClusterController clusterController,
            paConsoleEngine paConsoleEngine,
            IResultResolver commandRunner,
            IFolderTreeSyncConfigProvider configProvider,
            IConfigurationService configurationService,
            IFolderTreeExtensionApplier publicConfigurationUpdateService)
        {
            // Each dependency is checked here, so a missing one fails construction instead of
            // failing later inside a scheduled run.
            _clusterController = clusterController ?? throw new ArgumentNullException(nameof(clusterController));
            _paConsoleEngine = paConsoleEngine ?? throw new ArgumentNullException(nameof(paConsoleEngine));
            _commandRunner = commandRunner ?? throw new ArgumentNullException(nameof(commandRunner));
            _configProvider = configProvider ?? throw new ArgumentNullException(nameof(configProvider));
            _configurationService = configurationService ?? throw new ArgumentNullException(nameof(configurationService));
            _publicConfigurationUpdateService = publicConfigurationUpdateService ?? throw new ArgumentNullException(nameof(publicConfigurationUpdateService));
        }

        protected override TimeSpan GetJobInterval()
        {
            return JobInterval;
        }

        protected override void DoJob(CancellationToken token)
        {
            // Every exception from a run is caught and logged here and not passed on to the base
            // scheduler.
            try
            {
                Log.Info("event_name=FolderSyncJobPreExecute");

                // Read the current config
                var folderTreeSyncConfig = _configProvider.ReadConfiguration();

                // Enabled and due configs are materialized into a list once, so the emptiness
                // check and the fan-out below use the same snapshot.
                var extensionConfigs = GetEnabledExtensionConfigs(folderTreeSyncConfig.ExtensionConfigs);

                if (!extensionConfigs.Any())
                {
                    Log.Info("There're no extensions in Configuration that need to be synced. Skip the synchronization.");
                    return;
                }

                // Start async operations
                Task.WhenAll(extensionConfigs
                    .Select(x => SyncData(x, folderTreeSyncConfig.OrganizationName))
                    .Select(Task.Run)
                    .ToArray())
                    .GetAwaiter()
                    .GetResult();


                // Reached only when every sync task completed without error. WhenAll waits for all
                // tasks, and if any of them faulted, GetResult rethrows an exception, so control
                // goes to the catch below.
                Log.Info("event_name=FolderSyncJobPostExecute");
            }
            catch (Exception e)
            {
                Log.Error("event_name=FolderSyncJobExecuteFault", e);
            }
        }

        /// <summary>
        /// Runs on the job thread when the array is built, so the runner and its tracker are
        /// constructed before Task.Run. Only the returned Action runs on the pool. Each extension
        /// gets its own tracker and error reporter, while the injected services are shared by all
        /// parallel runs.
        /// </summary>
        private Action SyncData(FolderTreeExtensionConfig extensionConfig, string organizationName)
        {
            var tracker = new FolderTreeTracker(extensionConfig);
            var errorReporter = new FolderSyncEventLogger(Log, StatsController.GetController());

            var dataSynchronizer = new FolderSyncRunner(
                _clusterController.Cluster.DBCatalog["Main"],
                _paConsoleEngine,
                _configurationService,
                _publicConfigurationUpdateService,
                tracker,
                _commandRunner,
                extensionConfig,
                ConnectionState2.Connected,
                _paConsoleEngine.GetProvider<ISiteMap>(),
                new AllowAllFolderSyncApprover(),
                errorReporter);

            return new Action(() =>
            {
                try
                {
                    dataSynchronizer.RunSync(organizationName);
                }
                catch (Exception e)
                {
                    // Records which extension failed, then rethrows so the task faults and the
                    // WhenAll wait in DoJob sees the failure.
                    errorReporter.ReportSyncFailed(extensionConfig.ExtensionName, e);
                    throw;
                }
            });
        }

        /// <summary>
        /// A config is due when it has no last sync time or when strictly more than its JobInterval
        /// has passed since then. For example, with a last sync at 10:00 and a 5-minute interval,
        /// it is skipped at 10:04 and also at exactly 10:05, and taken at 10:06.
        /// </summary>
        private List<FolderTreeExtensionConfig> GetEnabledExtensionConfigs(IReadOnlyCollection<FolderTreeExtensionConfig> configs)
        {
            // Logs every config, including disabled and not-yet-due ones, before the filter runs.
            LogConfigs(configs);
            return configs
                .Where(x => x.Enabled)
                .Where(config => !config.LastSyncDateTime.HasValue ||
                                  (DateTime.UtcNow - config.LastSyncDateTime.Value) > config.JobInterval)
                .ToList();
        }

        private void LogConfigs(IReadOnlyCollection<FolderTreeExtensionConfig> configs)
        {
            Log.Debug("Extension config details:");
            configs
                .Select(x =>
                    $"Name: {x.ExtensionName}, Enabled: {x.Enabled}, LastSyncDateTime: {x.LastSyncDateTime}, Interval: {x.JobInterval.TotalMinutes} min")
                .ForEach(Log.Debug);
        }
    }
}
