/*
 * Runs the periodic folder-tree synchronization. Each run reads the configuration again, keeps the
 * extensions that are enabled and due, and synchronizes them in parallel, one thread-pool task per
 * extension. Every task gets its own context, reporter and AJB synchronizer, built against the
 * "Main" database catalog and the engine, command runner and configuration services given to the
 * constructor. A failing extension is reported under its own name and then rethrown, so the whole
 * run is logged as faulted, and no exception leaves DoJob.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using ZalriVio.PowerShell.Configuration;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client
{
    internal partial class TJB : RepetitiveJob
    {
        private const int DefaultJobIntervalMinutes = 1;

        private static readonly ILog Log = LogManager.GetLogger(LJB.P);

        private TimeSpan _jobInterval;

        public TimeSpan JobInterval
        {
            get { return _jobInterval; }
            private set { _jobInterval = value; }
        }

        private readonly IClusterController _clusterController;

        private readonly paConsoleEngine _engine;

        private readonly NPB _commandRunner;

        private readonly IFolderTreeSyncConfigProvider _configProvider;
        
        private readonly MPB _publicConfigurationUpdateService;

        public TJB(IClusterController clusterController, paConsoleEngine paConsoleEngine, NPB commandRunner, IFolderTreeSyncConfigProvider configProvider, IConfigurationService configurationService, MPB publicConfigurationUpdateService)
        {
            // The job interval is fixed at one minute. Each extension's own JobInterval is checked
            // inside every run, so this value limits how often due-ness is evaluated.
            _jobInterval = TimeSpan.FromMinutes(1.0);
            _clusterController = clusterController ?? throw new ArgumentNullException("clusterController");
            _engine = paConsoleEngine ?? throw new ArgumentNullException("paConsoleEngine");
            _commandRunner = commandRunner ?? throw new ArgumentNullException("commandRunner");
            _configProvider = configProvider ?? throw new ArgumentNullException("configProvider");
            BW = configurationService ?? throw new ArgumentNullException(nameof(configurationService));
            _publicConfigurationUpdateService = publicConfigurationUpdateService ?? throw new ArgumentNullException(nameof(publicConfigurationUpdateService));
        }

        protected override TimeSpan GetJobInterval() => JobInterval;

        protected override void DoJob(CancellationToken token)
        {
            try
            {
                Log.Info("event_name=FolderSyncJobPreExecute");
                // Because configuration is read on every run, changed enabled flags, intervals or
                // last-sync times apply from the next tick. A read failure, such as the public
                // configuration not being loaded yet, ends up in the catch below.
                FolderTreeSyncConfig config = _configProvider.ReadConfiguration();
                List<FolderTreeExtensionConfig> extensionConfigs = GetExtensionsToSync(config.ExtensionConfigs);
                if (!extensionConfigs.Any())
                {
                    Log.Info("There're no extensions in Configuration that need to be synced. Skip the synchronization.");
                }
                else
                {
                    // Task.WhenAll enumerates this query, creating each action and starting its
                    // task in turn, and the job thread blocks until all tasks finish. If several
                    // fail, GetResult rethrows only the first exception.
                    Task.WhenAll(from q in extensionConfigs.Select((FolderTreeExtensionConfig q) => CreateSyncAction(q, config.OrganizationName))
                                 select Task.Run(q)).GetAwaiter().GetResult();
                    Log.Info("event_name=FolderSyncJobPostExecute");
                }
            }
            catch (Exception value)
            {
                Log.Error("event_name=FolderSyncJobExecuteFault", value);
            }
        }

        private Action CreateSyncAction(FolderTreeExtensionConfig extensionConfig, string organizationName)
        {
            // Each call builds a fresh context, reporter and synchronizer, so no per-extension
            // state carries over between runs. A throw here happens on the job thread during
            // enumeration, not inside a task.
            XPB extensionContext = new XPB(extensionConfig);
            RPB reporter = new RPB(Log, StatsController.GetController());
            AJB synchronizer = new AJB(
                _clusterController.Cluster.DBCatalog["Main"],
                _engine,
                BW,
                _publicConfigurationUpdateService,
                extensionContext,
                _commandRunner,
                extensionConfig,
                TriggeredByEnum.Monitor,
                _engine.GetProvider<ISiteMap>(),
                new LPB(),
                reporter);
            return delegate
            {
                try
                {
                    synchronizer.G(organizationName);
                }
                catch (Exception value)
                {
                    // The failure is recorded against this extension before rethrowing. The
                    // rethrow keeps the task faulted, so DoJob also logs
                    // FolderSyncJobExecuteFault.
                    reporter.T(extensionConfig.ExtensionName, value);
                    throw;
                }
            };
        }

        private List<FolderTreeExtensionConfig> GetExtensionsToSync(IReadOnlyCollection<FolderTreeExtensionConfig> extensionConfigs)
        {
            LogExtensionConfigs(extensionConfigs);
            // An extension is due when it is enabled and was either never synced or last synced
            // strictly longer ago than its own interval, measured from UtcNow. For example, with a
            // 30 min interval, a last sync 20 min ago is skipped, 31 min ago is included, and
            // exactly 30 min ago is skipped.
            return extensionConfigs.Where((q) => q.Enabled).Where((q) => !q.LastSyncDateTime.HasValue || DateTime.UtcNow - q.LastSyncDateTime.Value > q.JobInterval).ToList();
        }

        private void LogExtensionConfigs(IReadOnlyCollection<FolderTreeExtensionConfig> extensionConfigs)
        {
            Log.Debug("Extension config details:");
            // This logs every configured extension before filtering, including disabled and
            // not-yet-due ones, so the debug log shows why an entry was left out.
            extensionConfigs.Select((q) => $"Name: {q.ExtensionName}, Enabled: {q.Enabled}, LastSyncDateTime: {q.LastSyncDateTime}, Interval: {q.JobInterval.TotalMinutes} min").ForEach(Log.Debug);
        }
    }
}
