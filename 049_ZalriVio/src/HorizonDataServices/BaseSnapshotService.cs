/*
 * Looks up the vGPU type and path of a base snapshot belonging to a pod VM. The constructor gets
 * the URL template for BaseSnapshotInfo and a data client chosen by that URL's Frequency.
 * QueryByThreeKeys fills the template with the pod and VM ids, fetches the snapshot records keyed
 * by Id, picks the requested snapshot and converts it through ToSnapshotDetail. It returns null
 * for an empty key, a failed query or a missing record.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Rest;
using log4net;
using System;
using System.Threading.Tasks;

namespace HorizonDataServices
{
    internal class BaseSnapshotService : IMultiKeyQuery
    {
        private readonly IUrlProvider _urlProvider;
        private readonly UrlInfo _urlInfo;
        private IHorizonClient<BaseSnapshotInfo> _snapshotUrlClient;

        public BaseSnapshotService(IClientProvider clientProvider, IUrlProvider urlProvider)
        {
            _urlProvider = urlProvider;
            _urlInfo = _urlProvider.GetUrlInfo(typeof(BaseSnapshotInfo));
            _snapshotUrlClient = clientProvider.GetDataClient<BaseSnapshotInfo>(_urlInfo.Frequency);
        }

        private static readonly ILog Logger = LogManager.GetLogger("ZalriVio.Horizon.API.Rest.BaseSnapshotService");

        public async Task<VgpuProfile> QueryByThreeKeys(string viewPodId, string viewpodVmId, string baseSnapshotId)
        {
            if (string.IsNullOrEmpty(baseSnapshotId) || string.IsNullOrEmpty(viewpodVmId) || string.IsNullOrEmpty(viewPodId))
                return null;
            // The pod id fills {0} and the VM id fills {1}; the snapshot id is not in the URL and
            // is used only to pick a record from the results.
            var url = string.Format(_urlInfo.Url, viewPodId, viewpodVmId);
            var query = await _snapshotUrlClient.QueryDataAsync(new DataRequest(url), new QueryOptions<BaseSnapshotInfo>()
            {
                KeySelector = q => q.Id,
                Comparer = new RestObjectComparer<BaseSnapshotInfo>(),
                Paging = _urlInfo.Paging
            }).ConfigureAwait(false);

            if (query.Failed)
                return null;
            // This lookup by id depends on the KeySelector q => q.Id set in the query options
            // above.
            var baseSnapShot = query.GetRecordById(baseSnapshotId);
            if (baseSnapShot == null)
            {
                Logger.Warn($"BaseSnapshot not found id {baseSnapshotId}");
                return null;
            }

            return ToSnapshotDetail(baseSnapShot);
        }

        public VgpuProfile ToSnapshotDetail(BaseSnapshotInfo basedSnapshotInfo)
        {
            if (basedSnapshotInfo == null)
            {
                Logger.Warn($"BaseSnapshotInfoV2 is null");
                return null;
            }

            // Only VgpuType and Path are carried over.
            var baseSnapshotInfo = new VgpuProfile
            {
                VgpuType = basedSnapshotInfo.VgpuType,
                Path = basedSnapshotInfo.Path
            };
            return baseSnapshotInfo;
        }
    }
}
