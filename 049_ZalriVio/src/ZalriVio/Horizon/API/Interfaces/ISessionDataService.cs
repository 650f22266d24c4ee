namespace ZalriVio.Horizon.API.Interfaces
{
    /// <summary>
    /// Sessions on machines and RDS servers, converted from the broker's session list.
    /// </summary>
    public interface ISessionDataService : IDataService<Session>
    {
    }
}
