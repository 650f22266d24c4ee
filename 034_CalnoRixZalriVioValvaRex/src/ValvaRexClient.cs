/*
 * Provides a WCF client proxy for the catalog service: each of the five calls passes its
 * CatalogRequest unchanged to the channel that ClientBase builds and returns the service's
 * CatalogResponse.
 */
namespace CalnoRix.ZalriVio.ValvaRex
{
    public class ValvaRexClient : System.ServiceModel.ClientBase<CalnoRix.ZalriVio.ValvaRex.IValvaRexService>, CalnoRix.ZalriVio.ValvaRex.IValvaRexService
    {
        /// <summary>
        /// epConfig names the endpoint configuration that ClientBase reads for the address and
        /// binding.
        /// </summary>
        public ValvaRexClient(string epConfig) : base(epConfig)
        {
        }

        /// <summary>
        /// Like the other calls, it adds no handling, so channel failures surface as exceptions,
        /// not as a response with IsSuccess false.
        /// </summary>
        public CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse GetEc2Pricing(CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogRequest request)
        {
            return base.Channel.GetEc2Pricing(request);
        }

        public CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse GetRegions(CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogRequest request)
        {
            return base.Channel.GetRegions(request);
        }

        public CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse GetSnapshotPricing(CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogRequest request)
        {
            return base.Channel.GetSnapshotPricing(request);
        }

        public CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse GetStoragePricing(CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogRequest request)
        {
            return base.Channel.GetStoragePricing(request);
        }

        public CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse GetTypeMapping(CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogRequest request)
        {
            return base.Channel.GetTypeMapping(request);
        }
    }
}
