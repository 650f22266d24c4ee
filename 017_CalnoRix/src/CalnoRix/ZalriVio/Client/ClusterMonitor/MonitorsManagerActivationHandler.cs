/*
 * Activates the MonitorsManager role by starting two repetitive jobs on the console engine's task
 * scheduler: a monitor-status metrics collector, and a credentials synchronizer manager built from
 * services looked up in ServiceDirector. ActivateRole starts the collector first, then builds,
 * initializes and schedules the synchronizer, and only after that calls the base activation.
 * DeActivateRole undoes only the collector part, so it relies on ActivateRole having run first.
 */
using System;
using System.Diagnostics;
using ZalriVio.ClusterMonitor;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorStatus;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.CredentialsSync;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions.Actions;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using static CalnoRix.ZalriVio.Client.AgentsManagement.Stats.RecordExtensions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class MonitorsManagerActivationHandler : BaseRoleActivationHandler
    {
        /// <summary>
        /// StartRepetitiveWorkers creates this and DeActivateRole reads it; it stays null until
        /// ActivateRole has run.
        /// </summary>
        private MonitorStatusMetricsCollector _monitorStatusMetricCollector;
        private CredentialsSynchronizerManager _credentialsSynchronizerManager;

        private ILog _logger = LogManager.GetLogger("ClusterMonitor");

        public MonitorsManagerActivationHandler()
        {
        }

        public override eRoleStatus ActivateRole(Guid roleAssignmentId)
        {
            _logger.Info("Activating MonitorsManager role");
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            StartRepetitiveWorkers();
            RegisterServices();
            // The logged time covers the worker start and the service registration, but not
            // base.ActivateRole, which runs afterwards.
            _logger.Info(string.Format("Role was activated after {0} ms", stopwatch.ElapsedMilliseconds));
            var ret = base.ActivateRole(roleAssignmentId);
            // The status returned is Accepted whatever base.ActivateRole reports.
            return eRoleStatus.Accepted;
        }

        public override eRoleStatus DeActivateRole(Guid roleAssignmentId)
        {
            base.DeActivateRole(roleAssignmentId);
            // The same instance that StartRepetitiveWorkers registered is stopped and then removed
            // from the scheduler.
            _monitorStatusMetricCollector.Stop();
            // As in the other methods, the ISystem service must be a paConsoleEngine, or the cast
            // throws InvalidCastException.
            var consoleEngine = (paConsoleEngine)ServiceDirector.GetService<ISystem>();
            consoleEngine.TaskScheduler.Remove(_monitorStatusMetricCollector);
            return eRoleStatus.Removed;
        }

        private void StartRepetitiveWorkers()
        {
            var consoleEngine = (paConsoleEngine)ServiceDirector.GetService<ISystem>();
            var clusterController = ServiceDirector.GetService<IClusterController>();
            _monitorStatusMetricCollector = new MonitorStatusMetricsCollector(clusterController, consoleEngine);
            consoleEngine.TaskScheduler.RegisterRepetetiveJob(_monitorStatusMetricCollector);
        }

        private void RegisterServices()
        {
            var consoleEngine = (paConsoleEngine)ServiceDirector.GetService<ISystem>();
            var clusterController = ServiceDirector.GetService<IClusterController>();
            var statsController = ServiceDirector.GetService<IStatsController>();
            var monitorClientsComponent = ServiceDirector.GetService<IMonitorClientsComponent>();
            // The synchronizer manager gets three objects built here, plus the shared cluster
            // controller, stats controller and monitor clients component from ServiceDirector.
            var credentialsSynchronizerNetworkActions = new MonitorCredSynchronizerService(statsController);
            var mostUpdatedCredentialsManager = new MostUpdatedCredentialsManager();
            var monitorsCredentialsSynchronizerHelper = new MonitorsCredentialsSynchronizerHelper(clusterController);
            _credentialsSynchronizerManager = 
                new CredentialsSynchronizerManager(
                    clusterController, 
                    credentialsSynchronizerNetworkActions,
                    mostUpdatedCredentialsManager,
                    monitorsCredentialsSynchronizerHelper, 
                    statsController,
                    monitorClientsComponent);

            // Init runs before the manager is handed to the task scheduler as a repetitive job.
            _credentialsSynchronizerManager.Init();

            consoleEngine.TaskScheduler.RegisterRepetetiveJob(_credentialsSynchronizerManager);
        }
    }
}
