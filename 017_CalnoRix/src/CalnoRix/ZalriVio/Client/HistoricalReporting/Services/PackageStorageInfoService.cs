using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Services
{
    /// <summary>
    /// Serves <see cref="IPackageStorageInfo"/> by forwarding each call to the packet manager.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PackageStorageInfoService : IPackageStorageInfo
    {
        private readonly IPackageStorageInfo _storageInfo;

        public PackageStorageInfoService(IPackageStorageInfo storageInfo)
        {
            _storageInfo = storageInfo;
        }

        public PackageStorageInfo GetPackageStorageInfo()
        {
            return _storageInfo.GetPackageStorageInfo();
        }
    }
}
