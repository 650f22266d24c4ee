namespace ZalriVio.Horizon.API.Interfaces
{
    /// <summary>
    /// Sites of the pod federation, looked up by site id.
    /// </summary>
    public interface ISiteInfoDataService : IDataService<SiteInfo>
    {
    }
}
