using System.ServiceModel;
using CalnoRix.ZalriVio.ValvaRex.Contracts;

namespace CalnoRix.ZalriVio.ValvaRex
{
    /// <summary>
    /// The catalog service: instance type mappings, regions, and the EC2, snapshot and storage
    /// price lists, each read from a request's timestamp on.
    /// </summary>
    [ServiceContract]
    public interface IValvaRexService
    {
        [OperationContract]
        CatalogResponse GetEc2Pricing(CatalogRequest request);

        [OperationContract]
        CatalogResponse GetRegions(CatalogRequest request);

        [OperationContract]
        CatalogResponse GetSnapshotPricing(CatalogRequest request);

        [OperationContract]
        CatalogResponse GetStoragePricing(CatalogRequest request);

        [OperationContract]
        CatalogResponse GetTypeMapping(CatalogRequest request);
    }
}
