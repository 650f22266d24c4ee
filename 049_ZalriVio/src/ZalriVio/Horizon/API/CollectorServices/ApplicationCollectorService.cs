/*
 * Builds Application records from the application pool data service and enriches each one with
 * session and machine statistics. InitContext first groups every session by the application ids it
 * has in use into per-application totals, then initializes machines and servers.
 * GetAdditionalInfoTasks, called per record, reads those totals, so InitContext must have run
 * before it. It then adds desktop-pool and RDS-farm machine counts and derives an availability
 * percentage.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Interfaces;

namespace ZalriVio.Horizon.API.CollectorServices
{
    public class ApplicationCollectorService : CollectorServiceBase<Application>
    {
        private readonly IApplicationPoolDataService _appCollector;
        private readonly ISessionDataService _sessionCollector;
        /// <summary>
        /// Keyed by application id as listed in each session's ApplicationsInUseIds; assigned in
        /// InitContext and read only by SetAggregatedData.
        /// </summary>
        private Dictionary<string, ApplicationAggregatedData> _appAggregatedData;

        public ApplicationCollectorService(IServiceDirector serviceDirector) : base(serviceDirector)
        {
            _appCollector = serviceDirector.GetService<IApplicationPoolDataService>();
            _sessionCollector = serviceDirector.GetService<ISessionDataService>();
        }


        protected override Task<IEnumerable<Application>> GetRecordsInternal()
        {
            return _appCollector.GetAllRecords();
        }

        protected override async Task InitContext()
        {
            _appAggregatedData = await CollectData();
            await InitMachines();
            await InitServers();
        }

        private async Task<Dictionary<string, ApplicationAggregatedData>> CollectData()
        {
            var sessions = await _sessionCollector.GetAllRecords();
            var res = new Dictionary<string, ApplicationAggregatedData>();

            // With no sessions the map stays empty, so every application later falls through to
            // the debug log in SetAggregatedData.
            if (sessions == null)
                return res;
            foreach (var session in sessions)
            {
                if (session.ApplicationsInUseIds == null) continue;

                foreach (var appId in session.ApplicationsInUseIds)
                {
                    // A session counts once for each application it uses. A state other than
                    // Connected or Disconnected still adds to UsersTotal but to neither session
                    // count. For example, one Connected and one Disconnected session using the
                    // same app give 1 active, 1 disconnected and 2 users.
                    var sessionActive = string.Equals(session.State, "Connected", System.StringComparison.InvariantCultureIgnoreCase) ? 1 : 0;
                    var sessionDisconnected = string.Equals(session.State, "Disconnected", System.StringComparison.InvariantCultureIgnoreCase) ? 1 : 0;

                    if (res.TryGetValue(appId, out var aggregatedData))
                    {
                        aggregatedData.SessionActive += sessionActive;
                        aggregatedData.SessionDisconnected += sessionDisconnected;
                        aggregatedData.UsersTotal++;
                        aggregatedData.CountOnRunningMachines(session.RdsServerId);
                        aggregatedData.SessionKeys.Add(session.Id);
                    }
                    else
                    {
                        aggregatedData = new ApplicationAggregatedData(sessionActive, sessionDisconnected, 1);
                        aggregatedData.CountOnRunningMachines(session.RdsServerId);
                        res.Add(appId, aggregatedData);
                        aggregatedData.SessionKeys.Add(session.Id);
                    }
                }
            }

            return res;
        }

        protected override List<Task> GetAdditionalInfoTasks(Application record)
        {
            SetAggregatedData(record);
            CountDesktopMachines(record);
            CountRDSMachines(record);
            // The zero check avoids dividing by zero for apps with no machines. For example, 3
            // available out of 4 published gives 75.
            if (record.PublishedOnCount != 0)
                record.Availability = (float)(record.AvailableOnCount * 100.0 / record.PublishedOnCount);

            // All enrichment above is synchronous, so a single already-completed task is returned.
            return new List<Task> { Task.CompletedTask };
        }

        private void CountRDSMachines(Application appData)
        {
            var rdss = GetServersByFarmId(appData.FarmId);
            // Uses += rather than =, so the RDS counts add onto the desktop counts that
            // CountDesktopMachines stored first.
            appData.PublishedOnCount += rdss.Length;
            // A server is available when its state is AVAILABLE and the app id does not occur in
            // MissingApplicationIds. This is a substring test on the string, not a match on split
            // ids.
            appData.AvailableOnCount += rdss.Count(rds =>
                (rds.State.Equals("AVAILABLE", System.StringComparison.OrdinalIgnoreCase))
                && (string.IsNullOrEmpty(rds.MissingApplicationIds)
                    || !rds.MissingApplicationIds.Contains(appData.Id)));
        }

        private void CountDesktopMachines(Application appData)
        {
            var machines = GetMachinesByPoolId(appData.PoolId);
            appData.PublishedOnCount += machines.Length;
            appData.AvailableOnCount += machines.Count(machine =>
                (machine.BasicState.Equals("AVAILABLE", System.StringComparison.OrdinalIgnoreCase))
                && (string.IsNullOrEmpty(machine.MissingApplicationIds)
                    || !machine.MissingApplicationIds.Contains(appData.Id)));
        }

        private void SetAggregatedData(Application appData)
        {
            // The map is queried with the record's Name. If nothing is found, the session fields
            // are left unchanged and only a debug line is written.
            if (_appAggregatedData.TryGetValue(appData.Name, out var aggregatedData))
            {
                appData.SessionActive = aggregatedData.SessionActive;
                appData.SessionDisconnected = aggregatedData.SessionDisconnected;
                appData.SessionTotal = aggregatedData.SessionTotal;
                appData.UsersTotal = aggregatedData.UsersTotal;
                appData.AmountOfMachinesApplicationRunningOn = aggregatedData.AmountOfMachinesApplicationRunningOn;
                // Machine ids and session keys are stored as comma-separated strings.
                appData.MachineIdsApplicationRunningOn = string.Join(",", aggregatedData.RunningOnMachinesIds.ToArray());
                appData.SessionKeys = string.Join(",", aggregatedData.SessionKeys.ToArray());
                return;
            }
            log.Debug("In SetAggregatedData app " + appData.Name + " is null");

        }
    }
}
