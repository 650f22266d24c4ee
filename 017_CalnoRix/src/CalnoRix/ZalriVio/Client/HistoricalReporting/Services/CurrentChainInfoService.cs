using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Services
{
    /// <summary>
    /// Serves <see cref="ICurrentChainInfo"/> by forwarding each call to the packet manager.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class CurrentChainInfoService : ICurrentChainInfo
    {
        private readonly ICurrentChainInfo _chainInfo;

        public CurrentChainInfoService(ICurrentChainInfo chainInfo)
        {
            _chainInfo = chainInfo;
        }

        public CurrentChainInfo GetCurrentChainInfo()
        {
            return _chainInfo.GetCurrentChainInfo();
        }
    }
}
