using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Interfaces;
using HorizonRestProvider.HorizonObjectsData;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Counts come from the full application list fetched by GetAll on every call, so each count
    /// costs one full query.
    /// </summary>
    public class ApplicationPoolDataService : DataService<Application, ApplicationPool>, IApplicationPoolDataService
    {
        public ApplicationPoolDataService(IClientProvider clientProvider, IUrlProvider urlProvider) : base(clientProvider, urlProvider, new ApplicationConverter())
        {
        }

        /// <summary>
        /// Counts the application pools for a given farm id
        /// </summary>
        /// <param name="farmId">the given farm id</param>
        /// <returns>the number of application pools that correspond to a given farm id</returns>
        public async Task<int> GetApplicationPoolsForGivenFarm(string farmId)
        {
            // A null or empty farm id yields 0 without querying, as does a failed fetch, so
            // callers cannot tell "none" from "unknown".
            if (string.IsNullOrEmpty(farmId))
                return await Task.FromResult(0).ConfigureAwait(false);
            var response = await GetAll().ConfigureAwait(false);
            if(response.Failed)
                return await Task.FromResult(0).ConfigureAwait(false);
            // The null check keeps applications with no farm out of the count; the equality alone
            // would already do this for a non-empty id.
            return response.Data.Count(x => x.FarmId != null && x.FarmId == farmId);
        }

        /// <summary>
        /// Counts the application pools for a given pool id
        /// </summary>
        /// <param name="poolId">the given pool id</param>
        /// <returns>the number of application pools that correspond to a given pool id</returns>
        public async Task<int> GetApplicationPoolsForGivenPool(string poolId)
        {
            if (string.IsNullOrEmpty(poolId))
                return await Task.FromResult(0).ConfigureAwait(false);
            var response = await GetAll().ConfigureAwait(false);
            if(response.Failed)
                return await Task.FromResult(0).ConfigureAwait(false);
            // Same rule as the farm count, matched on DesktopPoolId instead of FarmId.
            return response.Data.Count(x => x.DesktopPoolId != null && x.DesktopPoolId == poolId);
        }

    }
}
