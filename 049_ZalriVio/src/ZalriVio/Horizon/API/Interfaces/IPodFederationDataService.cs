/*
 * Pod data service that also returns the local pod and a Horizon Standard flag.
 */
using ZalriVio.Horizon.API.Rest;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IPodFederationDataService : IDataService<Pod>
    {
        Task<Pod> GetLocalPod();

        Task<bool> IsHorizonStandard();
    }
}
