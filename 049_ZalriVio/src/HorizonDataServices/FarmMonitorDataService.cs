namespace HorizonDataServices
{
    using ZalriVio.Horizon.API;
    using ZalriVio.Horizon.API.Interfaces;
    using ZalriVio.Horizon.API.Rest;

    /// <summary>
    /// Fetches farm health records and maps them through FarmMonitorDataConverter.
    /// </summary>
    internal class FarmMonitorDataService : DataService<FarmMonitorDataInfo, FarmMonitorData>, IFarmMonitorDataService
    {
        public FarmMonitorDataService(IClientProvider clientProvider, IUrlProvider urlProvider)
            : base(clientProvider, urlProvider, new FarmMonitorDataConverter())
        {
        }
    }
}
