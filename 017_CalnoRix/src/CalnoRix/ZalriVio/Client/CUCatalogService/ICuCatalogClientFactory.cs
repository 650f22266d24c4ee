/*
 * Contract with one factory method returning an ICuCatalogClient, which is IDisposable, so the
 * caller can dispose it.
 */
using System.ServiceModel.Channels;

namespace CalnoRix.ZalriVio.Client.CUCatalogService
{
    public interface ICuCatalogClientFactory
    {
        ICuCatalogClient CreateService();
    }
}
