/*
 * Controls a role's lifecycle by tying it to a repeating job on the task scheduler. ActivateRole
 * declines when the settings mark the role disabled. Otherwise it runs the base activation, builds
 * a new CitrixIncidentManagementJob from the injected cluster, records, computers and repository
 * dependencies, and registers it. DeActivateRole runs the base deactivation and removes that same
 * job instance, then clears the property. The job property is the only state shared between the
 * two calls, so deactivation acts on whatever the last activation stored.
 */
using System;
using System.Collections.Generic;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using FolderTreeSync;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class CitrixIncidentManagerActivationHandler : BaseRoleActivationHandler
    {
        private readonly ITaskScheduler _taskScheduler;
        private readonly MonitorCluster _monitorCluster;
        private readonly IRecordsDB _recordsDB;
        private readonly IRolesActivationSettings _activationSettings;
        private readonly IComputersComponent _computersComponent;
        private readonly IRepositoryTree _repositoryTree;

        private static readonly ILog Logger = LogManager.GetLogger("CitrixIncidentManagerActivationHandler");
        private CitrixIncidentManagementJob CitrixIncidentManagementJob { get; set; }

        /// <summary>
        /// Every dependency is required and a null one throws ArgumentNullException, so later calls
        /// can use the fields without null checks.
        /// </summary>
        public CitrixIncidentManagerActivationHandler(ITaskScheduler taskScheduler, MonitorCluster monitorCluster, IRecordsDB recordsDb, IRolesActivationSettings activationSettings, IComputersComponent computersComponent, IRepositoryTree repositoryTree) : base()
        {
            _taskScheduler = taskScheduler ?? throw new ArgumentNullException(nameof(taskScheduler));
            _monitorCluster = monitorCluster ?? throw new ArgumentNullException(nameof(monitorCluster));
            _recordsDB = recordsDb ?? throw new ArgumentNullException(nameof(recordsDb));
            _activationSettings = activationSettings ?? throw new ArgumentNullException(nameof(activationSettings));
            _computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));
            _repositoryTree = repositoryTree ?? throw new ArgumentNullException(nameof(repositoryTree));
        }

        public override eRoleStatus ActivateRole(Guid roleAssignmentId)
        {
            // The disabled check comes before the base activation, so a declined role never
            // reaches the base class or the scheduler.
            if (_activationSettings.CitrixIncidentManagerIsDisabled())
            {
                Logger.Info("event_name=CitrixIncidentManagerRoleIsDisabled");
                return eRoleStatus.Declined;
            }
            
            Logger.Debug($"event_name=ActivatingCitrixIncidentManagerRole role_assignment_id={roleAssignmentId}");
            
            var activateRoleResult = base.ActivateRole(roleAssignmentId);

            CitrixIncidentManagementJob = new CitrixIncidentManagementJob(_monitorCluster, _recordsDB, _computersComponent, _repositoryTree);
            // A fresh job is created on each activation and registered as repetitive, so the
            // scheduler keeps running it until it is removed.
            _taskScheduler.RegisterRepetetiveJob(CitrixIncidentManagementJob);

            return eRoleStatus.Accepted;
        }

        public override eRoleStatus DeActivateRole(Guid roleAssignmentId)
        {
            Logger.Debug($"event_name=DeactivatingCitrixIncidentManagerRole role_assignment_id={roleAssignmentId}");
            
            var deActivateRoleResult = base.DeActivateRole(roleAssignmentId);
            
            // The instance removed is the one stored at activation; clearing it afterwards means a
            // later activation starts from a new job.
            _taskScheduler.Remove(CitrixIncidentManagementJob);
            CitrixIncidentManagementJob = null;
            
            return eRoleStatus.Removed;
        }
    }
}
