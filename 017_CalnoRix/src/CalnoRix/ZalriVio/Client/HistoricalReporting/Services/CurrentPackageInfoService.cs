using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Services
{
    /// <summary>
    /// Serves <see cref="ICurrentPackageInfo"/> by forwarding each call to the packet manager.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class CurrentPackageInfoService : ICurrentPackageInfo
    {
        private readonly ICurrentPackageInfo _packageInfo;

        public CurrentPackageInfoService(ICurrentPackageInfo packageInfo)
        {
            _packageInfo = packageInfo;
        }

        public ZalriVioPackageDescriptor GetCurrentPackageInfo()
        {
            return _packageInfo.GetCurrentPackageInfo();
        }
    }
}
