/*
 * Looks up endpoints within a pod, either all of them or one by id, plus monitoring data for one
 * endpoint.
 */
using ZalriVio.Horizon.API.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IEndPointService
    {
        Task<IEnumerable<EndPointInfo>> GetEndpoints(string podId);

        Task<EndPointInfo> GetEndpoint(string podId, string endpointId);

        Task<PodEndPointInfo> GetMonitorEndpointData(string podDataId, string endpointId);
    }
}
