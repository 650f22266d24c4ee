namespace ZalriVio.Horizon.API.Interfaces
{
    /// <summary>
    /// Health status of each farm, looked up by farm id.
    /// </summary>
    public interface IFarmMonitorDataService : IDataService<FarmMonitorDataInfo>
    {
    }
}
