using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Rest;

namespace HorizonDataServices
{
    /// <summary>
    /// Reads the endpoints of a federation pod and the monitor data the broker keeps for each
    /// endpoint; a failed query or an unknown id gives null.
    /// </summary>
    internal class EndPointService : IEndPointService
    {
        private static readonly ILog Log = LogManager.GetLogger("ZalriVio.Horizon.API.Rest.EndPointService");
        private readonly UrlInfo _endpointUrlInfo;
        private readonly UrlInfo _monitorUrlInfo;
        private readonly IHorizonClient<Endpoint> _endpointClient;
        private readonly IHorizonClient<PodMonitorInfo> _monitorClient;

        public EndPointService(IClientProvider clientProvider, IUrlProvider urlProvider)
        {
            _endpointUrlInfo = urlProvider.GetUrlInfo(typeof(Endpoint));
            _monitorUrlInfo = urlProvider.GetUrlInfo(typeof(PodMonitorInfo));
            _endpointClient = clientProvider.GetDataClient<Endpoint>(_endpointUrlInfo.Frequency);
            _monitorClient = clientProvider.GetDataClient<PodMonitorInfo>(_monitorUrlInfo.Frequency);
        }

        private Task<QueryResponse<Endpoint>> QueryEndpoints(string podId)
        {
            // The URL takes the pod id in its {0} placeholder.
            return _endpointClient.QueryDataAsync(new DataRequest(string.Format(_endpointUrlInfo.Url, podId)),
                new QueryOptions<Endpoint> { KeySelector = x => x.Id, Comparer = new RestObjectComparer<Endpoint>(), Paging = _endpointUrlInfo.Paging });
        }

        public async Task<IEnumerable<EndPointInfo>> GetEndpoints(string podId)
        {
            var response = await QueryEndpoints(podId).ConfigureAwait(false);
            if (response.Failed)
            {
                Log.Warn($"Endpoints of pod {podId} not found");
                return null;
            }
            return response.Data.Select(ToEndPointInfo).ToArray();
        }

        public async Task<EndPointInfo> GetEndpoint(string podId, string endpointId)
        {
            var response = await QueryEndpoints(podId).ConfigureAwait(false);
            if (response.Failed)
            {
                Log.Warn($"Endpoints of pod {podId} not found");
                return null;
            }
            var endpoint = response.GetRecordById(endpointId);
            return endpoint == null ? null : ToEndPointInfo(endpoint);
        }

        public async Task<PodEndPointInfo> GetMonitorEndpointData(string podDataId, string endpointId)
        {
            var response = await _monitorClient.QueryDataAsync(new DataRequest(_monitorUrlInfo.Url),
                new QueryOptions<PodMonitorInfo> { KeySelector = x => x.Id, Paging = _monitorUrlInfo.Paging }).ConfigureAwait(false);
            if (response.Failed)
            {
                Log.Warn($"Monitor data of pod {podDataId} not found");
                return null;
            }
            var endpoint = response.GetRecordById(podDataId)?.Endpoints?.FirstOrDefault(e => e.Id == endpointId);
            if (endpoint == null)
            {
                return null;
            }
            return new PodEndPointInfo
            {
                IsOnline = endpoint.Status == EndpointStatus.ONLINE,
                Status = endpoint.Status.ToString(),
                RoundtripTime = endpoint.RoundtripTime
            };
        }

        private static EndPointInfo ToEndPointInfo(Endpoint endpoint)
        {
            return new EndPointInfo { Id = endpoint.Id, ServerAddress = endpoint.ServerAddress };
        }
    }
}
