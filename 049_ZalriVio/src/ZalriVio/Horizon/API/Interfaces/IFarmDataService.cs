namespace ZalriVio.Horizon.API.Interfaces
{
    /// <summary>
    /// RDS farms, converted from the broker's farm list.
    /// </summary>
    public interface IFarmDataService : IDataService<Farm>
    {
    }
}
