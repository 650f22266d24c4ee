/*
 * WCF contract that returns package storage info. IPackageStorage declares the same method.
 */
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Services
{
    [ServiceContract]
    public interface IPackageStorageInfo
    {
        [OperationContract]
        PackageStorageInfo GetPackageStorageInfo();
    }
}
