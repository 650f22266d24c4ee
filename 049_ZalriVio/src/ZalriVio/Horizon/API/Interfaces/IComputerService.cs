namespace ZalriVio.Horizon.API.Interfaces
{
    /// <summary>
    /// Desktop machines, converted from the broker's machine list.
    /// </summary>
    public interface IComputerService : IDataService<Computer>
    {
    }
}
