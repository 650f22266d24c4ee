/*
 * Looks up one global session by pod name and session id and returns an IdentityRecord that
 * carries only the session's Id. The constructor resolves the URL info for GlobalSessionData once
 * and gets a client at that info's frequency. QueryByKeys formats the pod name into the URL and
 * queries with paging and an Id key selector. It then picks the record matching the session id and
 * hands it to ToBaseVmInfo. A failed query or a missing id is logged as a warning and yields null
 * rather than throwing.
 */
namespace HorizonDataServices {
    using ZalriVio.Horizon.API.Models;
    using System.Threading.Tasks;
    using log4net;
    using ZalriVio.Horizon.API.Rest;
    using ZalriVio.Horizon.API.Interfaces;
    using HorizonRestProvider.HorizonObjectsData;
    internal class GlobalSessionService : IKeyedQuery {
        private readonly IUrlProvider urlProvider;
        private readonly UrlInfo urlInfo;
        private IHorizonClient<GlobalSessionData> client;
        public GlobalSessionService(IClientProvider clientProvider, IUrlProvider urlProvider) {
            this.urlProvider = urlProvider;
            this.urlInfo = this.urlProvider.GetUrlInfo(typeof(GlobalSessionData));
            this.client = clientProvider.GetDataClient<GlobalSessionData>(this.urlInfo.Frequency);
        }
        private static readonly ILog Log = LogManager.GetLogger("ZalriVio.Horizon.API.Rest.GlobalSessionsService");
        public async Task<IdentityRecord> QueryByKeys(string podName, string sessionId) {
            // The stored URL is a format template, and the pod name fills its {0} placeholder.
            var url = string.Format(this.urlInfo.Url, podName);
            var client = this.client;
            var dataRequest = new DataRequest(url);
            var queryOptions = new QueryOptions<GlobalSessionData>() {
                KeySelector = (session) => session.Id,
                Comparer = new RestObjectComparer<GlobalSessionData>(),
                Paging = this.urlInfo.Paging
            };
            var task = client.QueryDataAsync(dataRequest, queryOptions);
            QueryResponse<GlobalSessionData> response = await task.ConfigureAwait(false);
            // Both a failed query and an unknown session id return null, so callers cannot tell
            // the two cases apart from the result alone.
            if (response.Failed) {
                Log.Warn("GlobalSession not found for pod " + podName);
                return null;
            }
            GlobalSessionData record = response.GetRecordById(sessionId);
            if (record == null) {
                Log.Warn("GlobalSession not found id " + sessionId);
                return null;
            }
            return this.ToBaseVmInfo(record);
        }
        public IdentityRecord ToBaseVmInfo(GlobalSessionData sessionData) {
            if (sessionData == null) {
                Log.Warn("BaseVMInfoV2 is null, cannot convert to BaseVmInfo object.");
                return null;
            }
            return new IdentityRecord() {
                Id = sessionData.Id
            };
        }
    }
}
