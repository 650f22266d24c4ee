namespace ZalriVio.Horizon.API.Interfaces
{
    /// <summary>
    /// RDS servers, converted from the broker's server list.
    /// </summary>
    public interface IRdsServerDataService : IDataService<RDSComputer>
    {
    }
}
