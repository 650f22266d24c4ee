/*
 * Hands out an IIndependentSitesClient through one parameterless getter.
 */
using ZalriVio.IndependentSites.Client;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    public interface IIndependentSitesClientManager
    {
        IIndependentSitesClient GetIndependentSitesServiceClient();
    }
}
