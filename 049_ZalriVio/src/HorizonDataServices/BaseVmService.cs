/*
 * Looks up one base VM for a given vCenter id and base VM id through a REST data client, then
 * converts the matching record into a MachineInfo. The URL info is resolved in the constructor and
 * reused on every query. Null is returned when either id is empty, the query fails or no record
 * matches; the last two cases also log a warning.
 */
using System.Threading.Tasks;
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Rest;
using log4net;

namespace HorizonDataServices
{
	internal class BaseVmService : IPairQuery
	{
		private readonly UrlInfo baseVmUrlInfo;
		IHorizonClient<BaseVMInfo> baseVMClient;
		IConverter<MachineInfo, BaseVMInfo> baseVmConverter = new BaseVmConverter();

		public BaseVmService(IClientProvider clientProvider, IUrlProvider urlProvider)
		{
			baseVmUrlInfo = urlProvider.GetUrlInfo(typeof(BaseVMInfo));
			// The client is created with the frequency from the resolved URL info, so the URL
			// lookup has to happen first.
			baseVMClient = clientProvider.GetDataClient<BaseVMInfo>(baseVmUrlInfo.Frequency);
		}

		private static readonly ILog log = LogManager.GetLogger("ZalriVio.Horizon.API.Rest.BaseVmService");

		public async Task<MachineInfo> QueryPair(string baseVmId, string vcenterId)
		{
			if (string.IsNullOrEmpty(baseVmId) || string.IsNullOrEmpty(vcenterId))
				return null;

			// Only the vCenter id is put into the URL template, so the request is scoped by
			// vCenter alone and the base VM is picked out of the response by id afterwards.
			var url = string.Format(baseVmUrlInfo.Url, vcenterId);

			var response = await baseVMClient.QueryDataAsync(
				new DataRequest(url), 
				new QueryOptions<BaseVMInfo>
				{
					KeySelector = a=>a.Id,
					Comparer = new RestObjectComparer<BaseVMInfo>(),
					Paging = baseVmUrlInfo.Paging
				});
			if (response.Failed)
			{
				log.Warn("No VmInfo found vcenterId " + vcenterId);
				return null;
			}

			var vmInfo = response.GetRecordById(baseVmId);
			if (vmInfo == null)
			{
				log.Warn("VmInfo not found baseVmId " + baseVmId);
				return null;
			}

			return baseVmConverter.Convert(vmInfo);
		}

	}
}
