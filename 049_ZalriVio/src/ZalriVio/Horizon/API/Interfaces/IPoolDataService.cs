namespace ZalriVio.Horizon.API.Interfaces
{
    /// <summary>
    /// Desktop pools, converted from the broker's pool list.
    /// </summary>
    public interface IPoolDataService : IDataService<Pool>
    {
    }
}
