/*
 * Collects farm records and fills each one with its pod name, access group name, application
 * count, pending image paths, RDS server counts, primary connection server and health status.
 * InitContext first awaits machine and server setup and then loads two shared fields: the primary
 * connection server and a per-farm count of disconnected farm sessions. The per-record enrichment
 * tasks read these fields. Errors in RDS counting, image lookup and session loading are logged,
 * not rethrown.
 */
using ZalriVio.Horizon.API.Interfaces;
using HorizonDataServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.CollectorServices
{
    public class FarmCollectorService : CollectorServiceBase<Farm>
    {
        private readonly IFarmDataService _farmDataService;
        private readonly IApplicationPoolDataService _applicationPoolDataService;
        private readonly IAccessGroupDataService _accessGroupDataService;
        private readonly IPairQuery _vmDataService;
        private readonly IMultiKeyQuery _snapshotDataService;
        private readonly IConnectionServerDataService _connectionServerDataService;
        private readonly ISessionDataService _sessionDataService;
        private readonly IFarmMonitorDataService _farmMonitorDataService;
        /// <summary>
        /// Maps a farm id to its number of disconnected farm sessions. It stays null if
        /// InitSessionData throws or the session service returns null, and lookups then give 0.
        /// </summary>
        private Dictionary<string, int> _disconnectedSessions;
        /// <summary>
        /// Set once by InitLocalConnectionServer and used by AddPrimaryCS as the fallback for farms
        /// that name no primary connection server.
        /// </summary>
        private ConnectionServer _localConnectionServer = null;

        public FarmCollectorService(IServiceDirector serviceDirector) : base(serviceDirector)
        {
            _farmDataService = serviceDirector.GetService<IFarmDataService>();
            _applicationPoolDataService = serviceDirector.GetService<IApplicationPoolDataService>();
            _vmDataService = serviceDirector.GetService<IPairQuery>();
            _accessGroupDataService = serviceDirector.GetService<IAccessGroupDataService>();
            _snapshotDataService = serviceDirector.GetService<IMultiKeyQuery>();
            _connectionServerDataService = serviceDirector.GetService<IConnectionServerDataService>();
            _sessionDataService = serviceDirector.GetService<ISessionDataService>();
            _farmMonitorDataService = serviceDirector.GetService<IFarmMonitorDataService>();
        }

        /// <summary>
        /// Each step is awaited in turn. AddPrimaryCS reads the connection server field and
        /// AddRdsCount reads the session map that the last two steps fill.
        /// </summary>
        protected override async Task InitContext()
        {
            await InitMachines();
            await InitServers();
            await InitLocalConnectionServer();
            await InitSessionData();
        }


        protected override Task<IEnumerable<Farm>> GetRecordsInternal()
        {
            return _farmDataService.GetAllRecords();
        }

        /// <summary>
        /// A session counts for a farm only if it has a FarmId and no PoolId. For example, FarmId
        /// "f1" with a null PoolId gives true, FarmId "f1" with PoolId "p1" gives false, and an
        /// empty FarmId gives false.
        /// </summary>
        private static bool IsFarmSession(Session session)
        {
            if (!string.IsNullOrEmpty(session.FarmId))
            {
                return string.IsNullOrEmpty(session.PoolId);
            }

            return false;
        }

        /// <summary>
        /// All seven tasks are created at once and each sets different properties of the same
        /// record. AddRdsCount and AddPrimaryCS complete synchronously.
        /// </summary>
        protected override List<Task> GetAdditionalInfoTasks(Farm record)
        {
            return new List<Task>()
            {
                AddPodName(record),
                AddAccessGroupName(record),
                AddAppsCount(record),
                AddImages(record),
                AddRdsCount(record),
                AddPrimaryCS(record),
                AddHealthStatusInfo(record)
            };
        }

        private async Task AddPodName(Farm farm)
        {
            var pod = await GetLocalPod();
            farm.PodName = pod?.DisplayName;
        }

        private async Task AddAccessGroupName(Farm record)
        {
            var accessGroup = await _accessGroupDataService.GetRecordById(record.AccessGroupId);
            record.AccessGroupName = accessGroup?.Name;
        }

        /// <summary>
        /// A farm that already names a primary connection server keeps it, and the local server's
        /// FQDN fills only an empty value.
        /// </summary>
        private Task AddPrimaryCS(Farm record)
        {
            if (string.IsNullOrEmpty(record.PrimaryConnectionServer))
            {
                record.PrimaryConnectionServer = _localConnectionServer?.FQDN;
            }

            return Task.CompletedTask;
        }

        private Task AddRdsCount(Farm farm)
        {
            try
            {
                var servers = GetServersByFarmId(farm.FarmId);
                // Servers with an empty PoolId are subtracted from the AVAILABLE count. With 3
                // servers, 2 of them AVAILABLE and 1 with no PoolId, AvailableMachines grows by 2
                // - 1 = 1.
                var machinesInUse = servers.Count(x => string.IsNullOrEmpty(x.PoolId));
                var available = servers.Count(x => x.State.Equals("AVAILABLE", StringComparison.OrdinalIgnoreCase));

                // The counters are added to with += rather than assigned, so any value the farm
                // already held is kept as a base.
                farm.AvailableMachines += available - machinesInUse;
                // A server counts here if it is in use or AVAILABLE, so an AVAILABLE server is
                // counted both here and in the available count above.
                farm.AvailableMachinesInUse += servers.Count(x => Computer.IsMachinesInUse(x.State) ||
                    x.State.Equals("AVAILABLE", StringComparison.OrdinalIgnoreCase));

                farm.ProblematicMachines += servers.Count(x => Computer.IsMachineProblematic(x.State));
                farm.HZPreparingMachines += servers.Count(x => Computer.IsMachinePreparing(x.State));
                farm.RDSServerCount = servers.Length;
                farm.DisconnectedSessions += GetDisconnectedSessionsCountForFarmId(farm.FarmId);
                // The total is summed from the four counters after they are updated. For example,
                // 1 + 3 + 0 + 0 gives 4.
                farm.TotalMachines = farm.AvailableMachines + farm.AvailableMachinesInUse + farm.ProblematicMachines + farm.HZPreparingMachines;
            }
            catch (Exception ex)
            {
                // If an exception occurs partway, for example a server with a null State, the
                // counters assigned before it keep their new values.
                log.Error($"Error in FillRdsCount farm {farm.Id}", ex);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns 0 when the session map was never built or has no entry for this farm.
        /// </summary>
        private int GetDisconnectedSessionsCountForFarmId(string farmId)
        {
            if (_disconnectedSessions != null && _disconnectedSessions.TryGetValue(farmId, out int res))
            {
                return res;
            }

            return 0;
        }

        private async Task AddImages(Farm farm)
        {
            try
            {
                // The image paths are looked up only when there is a pending parent VM id and a
                // non-empty vCenter id. The vCenter id is passed as a string key.
                if (farm?.PendingImageParentVmId != null && farm.VCenterId != Guid.Empty)
                {
                    var pendingImageParentVm = await _vmDataService.QueryPair(farm.PendingImageParentVmId, farm.VCenterId.ToString());
                    farm.PendingImageParentVmPath = pendingImageParentVm?.Path;

                    if (farm.InstantClonePendingImageSnapshotId != null)
                    {
                        // The snapshot is found by three keys: the parent VM id, the vCenter id
                        // and the snapshot id.
                        var instantClonePendingImageSnapshot = farm.PendingImageParentVmId != null ? await _snapshotDataService.QueryByThreeKeys(farm.PendingImageParentVmId, farm.VCenterId.ToString(), farm.InstantClonePendingImageSnapshotId) : null;
                        farm.PendingImageSnapshotPath = instantClonePendingImageSnapshot?.Path;
                    }
                }
            }
            catch (Exception e)
            {
                log.Error($"Error in AddImages farm {farm.Id}", e);
            }
        }

        /// <summary>
        /// The count is stored on the farm and also returned, but GetAdditionalInfoTasks only
        /// awaits the task.
        /// </summary>
        private async Task<int> AddAppsCount(Farm value)
        {
            value.AppsCount = await _applicationPoolDataService.GetApplicationPoolsForGivenFarm(value.FarmId);
            return value.AppsCount;
        }

        private async Task AddHealthStatusInfo(Farm farm)
        {
            // The monitor record is looked up by FarmId. When none exists, HealthStatus is left as
            // it was and only a warning is logged.
            var monitor = await _farmMonitorDataService.GetRecordById(farm.FarmId);
            if (monitor != null)
            {
                farm.HealthStatus = monitor.Status;
            }
            else
            {
                log.Warn($"Unable to find monitor data for farm {farm.FarmId}");
            }
        }

        #region init

        private async Task InitLocalConnectionServer()
        {
            // If no connection server service was resolved, the field stays null and AddPrimaryCS
            // then leaves empty values as null.
            if (_connectionServerDataService != null)
            {
                _localConnectionServer = await _connectionServerDataService.GetPrimaryConnectionServer();
            }
        }

 
        private async Task InitSessionData()
        {
            try
            {
                var sessions = await _sessionDataService.GetAllRecords();

                // Keeps farm sessions whose State is DISCONNECTED, ignoring case, then groups them
                // by FarmId and counts each group. For example, f1 "DISCONNECTED", f1
                // "disconnected" and f2 "CONNECTED" give {f1: 2}.
                _disconnectedSessions = sessions?.Where(x => IsFarmSession(x) &&
                                                                            // State is DISCONNECTED
                                                                            !string.IsNullOrEmpty(x.State) && x.State.Equals("DISCONNECTED", StringComparison.OrdinalIgnoreCase))

                                                            // Group data per farm id

                                                            ?.GroupBy(x => x.FarmId)
                                                            // Map to FARM ID -> Count 
                                                            ?.ToDictionary(x => x.Key, v => v.Count());
            }
            catch (Exception ex)
            {
                // After a failure the assignment above does not happen, so the field keeps its
                // earlier value, which is null on the first run.
                log.Error("FarmCollectorService: Unable to init session data", ex);
            }
        }

        #endregion
    }
}
