namespace ZalriVio.Horizon.API.Interfaces
{
    /// <summary>
    /// Health status of each RDS server, looked up by server id.
    /// </summary>
    public interface IRdsMonitorDataService : IDataService<RdsMonitorDataInfo>
    {
    }
}
