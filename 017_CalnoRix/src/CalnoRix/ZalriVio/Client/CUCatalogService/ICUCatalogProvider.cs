using System.Threading.Tasks;
using CalnoRix.ZalriVio.ValvaRex.Contracts;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client.CUCatalogService
{
    /// <summary>
    /// Handle catalog service 
    /// </summary>
    public interface ICUCatalogProvider : ICloudServicesConsumer
    {
        /// <summary>
        /// Gets catalogs
        /// </summary>
        CUExternalCatalogs Catalog { get; }

        /// <summary>
        /// Gets changes from provided version if version is not null, otherwise gets default catalog
        /// </summary>
        Task<CUExternalCatalogs> GetChanges(long? ctalogVersion);


        /// <summary>
        /// Get catalog from Service
        /// </summary>
        void StartProvider();

        /// <summary>
        /// Sync catalogs where first catalog is data from provider
        /// </summary>
        Task<CUExternalCatalogs> SyncCatalogs(CUExternalCatalogs first, CUExternalCatalogs second);
    }
}
