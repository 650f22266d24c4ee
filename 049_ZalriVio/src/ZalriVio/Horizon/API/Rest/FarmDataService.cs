namespace ZalriVio.Horizon.API.Rest
{
    using ZalriVio.Horizon.API.Interfaces;

    /// <summary>
    /// Fetches farms and maps them through FarmConverter.
    /// </summary>
    public class FarmDataService : DataService<Farm, FarmInfo>, IFarmDataService
    {
        public FarmDataService(IClientProvider clientProvider, IUrlProvider urlProvider) : base(clientProvider, urlProvider, new FarmConverter())
        {
        }
    }
}
