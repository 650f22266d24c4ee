/*
 * Lists the remote applications of one pool. The constructor looks up the URL template, query
 * frequency and paging for RemoteApplication, then gets a client for that frequency. ListItems
 * fills the pool id into the template, runs one query and maps each returned item to a
 * RemoteApplication2 that keeps only the id and name. A failed query returns null rather than an
 * empty sequence, so callers must check for null.
 */
namespace HorizonDataServices
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using log4net;

    using ZalriVio.Horizon.API.Interfaces;
    using ZalriVio.Horizon.API.Models;
    using ZalriVio.Horizon.API.Rest;
    using HorizonRestProvider.HorizonObjectsData;

    internal class RemoteApplicationDataService : IListProvider
    {
        private static readonly ILog log = LogManager.GetLogger("ZalriVio.Horizon.API.Rest.RemoteApplicationsService");

        private readonly IUrlProvider _urlProvider;
        private readonly UrlInfo _urlInfo;
        private IHorizonClient<RemoteApplication> _client;

        public RemoteApplicationDataService(IClientProvider clientProvider, IUrlProvider urlProvider)
        {
            _urlProvider = urlProvider;
            _urlInfo = _urlProvider.GetUrlInfo(typeof(RemoteApplication));
            _client = clientProvider.GetDataClient<RemoteApplication>(_urlInfo.Frequency);
        }

        public async Task<IEnumerable<RemoteApplication2>> ListItems(string poolId)
        {
            // The pool id replaces the template's first placeholder; string.Format ignores the
            // argument if the template has no placeholder.
            string url = string.Format(_urlInfo.Url, poolId);
            QueryResponse<RemoteApplication> response = await _client.QueryDataAsync(new DataRequest(url), new QueryOptions<RemoteApplication>
            {
                Paging = _urlInfo.Paging
            });

            if (response.Failed)
            {
                return null;
            }
            // Select is lazy, so conversion runs only when the caller enumerates the result; a
            // null item becomes a null entry after a logged warning.
            return response.Data.Select(the => ConvertToZalriVioObject(the));
        }

        private RemoteApplication2 ConvertToZalriVioObject(RemoteApplication remoteApplication)
        {
            if (remoteApplication == null)
            {
                log.Warn("RemoteApplication is null, cannot convert to RemoteApplicationInfo object.");
                return null;
            }

            return new RemoteApplication2
            {
                RemoteApplicationId = remoteApplication.RemoteApplicationId,
                Name = remoteApplication.Name
            };
        }
    }
}
