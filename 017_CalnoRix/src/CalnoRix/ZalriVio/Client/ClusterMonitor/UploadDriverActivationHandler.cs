/*
 * Serves the UploaderDriver cluster role on this node. When the role is activated, it resolves
 * services through ServiceDirector and builds an UploadDriverDataCollector from them. It then
 * registers that collector as a repeating job on the console engine's task scheduler. On
 * deactivation, it stops the collector and removes it from the scheduler. ActivateRole must
 * therefore run before DeActivateRole, which relies on the collector field being set.
 */
using System;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using log4net;
using Tuple = System.Tuple;
using AppLoadTimeTracing;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class UploadDriverActivationHandler : BaseRoleActivationHandler
    {
        private MonitorCluster _cluster;
        private UploadDriverDataCollector _uploadDriverDataCollector;
        private bool IsCheckingUploaderState { get; set; }
        private DateTime LastTimeWasConnected { get; set; }
        public int DueDateToRemoveUploaderRole { get; set; }

        private static readonly ILog log = LogManager.GetLogger("ClusterMonitor");

        /// <summary>
        /// The role this handler answers for in the cluster.
        /// </summary>
        public const global::ZalriVio.ClusterMonitor.Shared.Interfaces.eRole role = global::ZalriVio.ClusterMonitor.Shared.Interfaces.eRole.UploaderDriver;

        private const int dataCollectionInterval = 5;


        public UploadDriverActivationHandler(MonitorCluster cluster)
        {
            _cluster = cluster;
            // The connection time is stored in UTC. The remove delay starts at a default of 30.
            LastTimeWasConnected = DateTime.Now.ToUniversalTime();
            IsCheckingUploaderState = false;
            DueDateToRemoveUploaderRole = 30;
        }

        /// <summary>
        /// Builds name/value pairs for the role, the node and the leader. The leader is null when
        /// no stats controller exists. A null OnNode throws on ToString.
        /// </summary>
        private Tuple<string, object>[] GetLogArgs(global::ZalriVio.ClusterMonitor.Shared.Interfaces.eRole role, string OnNode)
        {
            return new[] {
                new Tuple<string, object>("role", role.ToString()),
                new Tuple<string, object>("OnNode",  OnNode.ToString()),
                new Tuple<string, object>("leader", StatsController.GetController()?.HostName)
                };
        }


        /// <summary>
        /// Calls the base handler and then starts the collector. It replies Accepted whatever
        /// status the base returned.
        /// </summary>
        public override global::ZalriVio.ClusterMonitor.eRoleStatus ActivateRole(Guid roleAssignmentId)
        {
            var status = base.ActivateRole(roleAssignmentId);
            log.Info("Activating upload driver role");


            ActivateUploadDriver();

            return global::ZalriVio.ClusterMonitor.eRoleStatus.Accepted;
        }

        private void ActivateUploadDriver()
        {
            // If the ISystem service is not a paConsoleEngine, this is null and the registration
            // below throws.
            var systemServices = CalnoRix.Services.ServiceDirector.GetService<ISystem>() as paConsoleEngine;
            var historicalReportingFactory = CalnoRix.Services.ServiceDirector.GetService<IHistoricalReportingFactory>();
            var sessionProvider = ServiceDirector.GetService<IZalriVioSessionProvider>();
            var cloudDirector = ServiceDirector.GetService<IZalriVioCloudServicesDirector>();
            var publicConfiguration = ServiceDirector.GetService<IPublicConfiguration>();
            var clusterController = ServiceDirector.GetService<IClusterController>();
            var monitorClientsComponent = ServiceDirector.GetService<IMonitorClientsComponent>();

            // Each activation builds a new collector and replaces the field.
            _uploadDriverDataCollector = new UploadDriverDataCollector(clusterController, sessionProvider, cloudDirector, historicalReportingFactory, publicConfiguration, monitorClientsComponent);

            // The scheduler now holds the collector and runs it repeatedly until DeActivateRole
            // removes it.
            systemServices.TaskScheduler.RegisterRepetetiveJob(_uploadDriverDataCollector);
        }

        /// <summary>
        /// The collector is stopped before it is removed from the scheduler. If ActivateRole never
        /// ran, the null field throws here. The reply is Removed whatever Remove returns.
        /// </summary>
        public override global::ZalriVio.ClusterMonitor.eRoleStatus DeActivateRole(Guid roleAssignmentId)
        {
            var status = base.DeActivateRole(roleAssignmentId);

            _uploadDriverDataCollector.Stop();
            var IsRemoved = (ServiceDirector.GetService<ISystem>() as paConsoleEngine).TaskScheduler.Remove(_uploadDriverDataCollector);

            return global::ZalriVio.ClusterMonitor.eRoleStatus.Removed;
        }
    }
}
