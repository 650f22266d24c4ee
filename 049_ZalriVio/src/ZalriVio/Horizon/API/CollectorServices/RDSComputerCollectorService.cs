/*
 * Fills in RDS server records: GetRecordsInternal supplies the records and GetAdditionalInfoTasks
 * returns, for each record, tasks that enrich it with monitor health, farm and pool details, and
 * pod and site names. Each task writes its own fields on the shared record object, so the tasks
 * can run concurrently without overwriting one another. All four data services are resolved from
 * the service director when the collector is constructed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Interfaces;
using Task = System.Threading.Tasks.Task;

namespace ZalriVio.Horizon.API.CollectorServices
{
    public class RDSComputerCollectorService : CollectorServiceBase<RDSComputer>
    {
        private IRdsServerDataService _computerService;
        private IFarmDataService _farmDataService;
        private IPoolDataService _poolDataService;
        private IRdsMonitorDataService _monitorDataService;

        /// <summary>
        /// GetService throws ArgumentException for any unregistered type, so these data services
        /// must already be registered when this collector is built.
        /// </summary>
        public RDSComputerCollectorService(IServiceDirector serviceDirector) : base(serviceDirector)
        {
            _computerService = serviceDirector.GetService<IRdsServerDataService>();
            _farmDataService = serviceDirector.GetService<IFarmDataService>();
            _poolDataService = serviceDirector.GetService<IPoolDataService>();
            _monitorDataService = serviceDirector.GetService<IRdsMonitorDataService>();
        }

        protected override Task<IEnumerable<RDSComputer>> GetRecordsInternal()
        {
            return _computerService.GetAllRecords();
        }

        protected override List<Task> GetAdditionalInfoTasks(RDSComputer record)
        {
            // These run together; the pool is looked up by AddFarmInfo once the farm gave its PoolId.
            return new List<Task> { UpdateMonitorInfo(record), AddFarmInfo(record), AddPodInfo(record) };
        }

        private async Task UpdateMonitorInfo(RDSComputer computer)
        {
            var mData = await _monitorDataService.GetRecordById(computer.Id);
            // With no monitor record for this Id, RdsServerHealth keeps whatever value it already
            // had.
            if (mData != null)
            {
                computer.RdsServerHealth = mData.Status;
            }
        }

        private async Task AddFarmInfo(RDSComputer computer)
        {
            var farm = await _farmDataService.GetRecordById(computer.FarmId);
            // A missing farm sets FarmName and PoolId to null rather than leaving earlier values.
            computer.FarmName = farm?.Name;
            computer.PoolId = farm?.PoolId;
            await AddPoolInfo(computer);
        }

        private async Task AddPoolInfo(RDSComputer computer)
        {
            var pool = await _poolDataService.GetRecordById(computer.PoolId);
            
            // A connection server already set on the record wins; the pool's value only fills a
            // null or empty one.
            if (string.IsNullOrEmpty(computer.PrimaryConnectionServer))
            {
                computer.PrimaryConnectionServer = pool?.PrimaryConnectionServer;
            }

            // Without a pool, all three pool names become null; the folder-path name is the pool's
            // Name, not its DisplayName.
            computer.PoolName = pool?.Name;
            computer.PoolDisplayName = pool?.DisplayName;
            computer.PoolNameForFolderPath = pool?.Name;
        }

        private async Task AddPodInfo(RDSComputer computer)
        {
            var pod = await GetLocalPod();
            // With no local pod, PodName and SiteName stay untouched and no site lookup is made.
            if (pod == null)
            {
                return;
            }

            // Falls back to Name only when DisplayName is null; an empty DisplayName is kept.
            computer.PodName = pod.DisplayName ?? pod.Name;
            var site = await GetSite(pod.SiteId);
            computer.SiteName = site?.Name;
        }
    }
}
