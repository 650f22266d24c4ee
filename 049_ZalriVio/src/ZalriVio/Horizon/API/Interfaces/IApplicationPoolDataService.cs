/*
 * Adds two asynchronous application pool counts to the Application data service, one per farm and
 * one per pool.
 */
using ZalriVio.Horizon.API.Rest;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IApplicationPoolDataService : IDataService<Application>
    {
        Task<int> GetApplicationPoolsForGivenFarm(string id);

        Task<int> GetApplicationPoolsForGivenPool(string poolId);
    }
}
