/*
 * Declares a lookup contract for prices by region and resource attributes, CPU and memory by type,
 * and a factory that builds a worker from external catalogs.
 */
using CalnoRix.ZalriVio.ValvaRex.Contracts;

namespace AwsCollector.Catalogs
{
	public interface ICatalog
	{
		double GetCatalogPrice(string region, string os, string instanceType, string tenancy);
		double GetSnapshotPrice(string region);
		double GetStoragePrice(string region, string storageType);
		void GetTypeMapping(string type, out int cpu, out double memory);
		ICatalog CreateCatalogWorker(CUExternalCatalogs catalogs);
	}
}
