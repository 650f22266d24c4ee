/*
 * Fills Computer records with pod, site, pool, vGPU and virtual center details from services
 * obtained through the service director. GetRecordsInternal supplies the records, and
 * GetAdditionalInfoTasks returns three lookups per record that each write into that record.
 */
using ZalriVio.Horizon.DataObjects;
using ZalriVio.Horizon.DataObjects.DataObjects;
using ZalriVio.Horizon.DataObjects.DRO;
using ZalriVio.Horizon.API.Interfaces;
using HorizonDataServices;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.CollectorServices
{
	public class ComputerCollectorService : CollectorServiceBase<Computer>
	{
		private readonly IPoolDataService _poolsService;
		private readonly IGatewayDataService _virtualCentersService;
		private readonly IMultiKeyQuery _provisioningVMsDataService;

		public ComputerCollectorService(IServiceDirector serviceDirector) : base(serviceDirector)
		{
			_poolsService = serviceDirector.GetService<IPoolDataService>();
			_virtualCentersService = serviceDirector.GetService<IGatewayDataService>();
			_provisioningVMsDataService = serviceDirector.GetService<IMultiKeyQuery>();
		}

		protected override Task<IEnumerable<Computer>> GetRecordsInternal()
		{
			return _machinesService.GetAllRecords();
		}

		protected override List<Task> GetAdditionalInfoTasks(Computer record)
		{
			// The async methods start when called, so the three lookups can run concurrently on
			// one record; they write disjoint fields.
			return new List<Task>
			{
				GetPodInfo(record),
				GetPoolInfo(record),
				GetVirtualCenterInfo(record)
			};
		}


		private async Task GetPoolInfo(Computer record)
		{
			var pool = await _poolsService.GetRecordById(record.PoolId);

			// A missing pool or one with an empty Id only logs a warning, and the record's pool
			// fields and vGPUType stay as they were.
			if (pool != null && !string.IsNullOrEmpty(pool.Id))
			{
				record.PoolName = pool.Name;
				record.PoolDisplayName = pool.DisplayName;
				// PoolId was read at the start of this method and is overwritten here with the
				// pool's own Id.
				record.PoolId = pool.Id;
				record.FarmId = pool.FarmId;
				record.PoolNameForFolderPath = pool.Name;
				record.Source = pool.MachineSource;

				// This runs only after a pool is found, because the query needs that pool's
				// pending image snapshot id.
				var nvidiaVGPUManagerSettings = await GetNVIDIAVGPUManagerDetails(pool, record);
				if (nvidiaVGPUManagerSettings != null)
				{
					record.vGPUType = nvidiaVGPUManagerSettings.VgpuType;
				}
			}
			else
			{
				log.Warn($"Desktop pool {record.PoolId} not found for computer {record.Name}");
			}
		}
		private async Task GetPodInfo(Computer record)
		{
			var pod = await GetLocalPod();
			if (pod != null)
			{
				// The fallback to Name applies only when DisplayName is null, not when it is
				// empty.
				record.PodName = pod.DisplayName ?? pod.Name;

				var site = await GetSite(pod.SiteId);
				record.SiteName = site?.Name;
			}
		}

		private async Task GetVirtualCenterInfo(Computer record)
		{
			var vc = await _virtualCentersService.GetRecordById(record.VirtualCenterId);
			record.VirtualCenter = vc?.Name;
		}

		private async Task<VgpuProfile> GetNVIDIAVGPUManagerDetails(Pool pool, Computer record)
		{
			VgpuProfile result = null;
			var vmId = record.BaseVmId;
			var vCenterId = record.VirtualCenterId;

			// If BaseVmId or VirtualCenterId is null or empty, no query runs and null is returned.
			if (!string.IsNullOrEmpty(vmId) && !string.IsNullOrEmpty(vCenterId))
			{
				var snapshotIdForvGPU = pool.InstantClonePendingImageSnapshotId;
				result = await _provisioningVMsDataService.QueryByThreeKeys(vmId, vCenterId, snapshotIdForvGPU);
			}

			return result;
		}
	}
}
