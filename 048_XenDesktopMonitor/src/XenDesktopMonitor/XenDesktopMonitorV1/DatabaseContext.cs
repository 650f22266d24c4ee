namespace XenDesktopMonitor.XenDesktopMonitorV1
{
    using System.Data.Services.Client;

    /// <summary>
    /// The entity sets of the first version of the monitor data service that its provider queries.
    /// </summary>
    public class DatabaseContext : DataServiceContext
    {
        public DatabaseContext(System.Uri serviceRoot) : base(serviceRoot)
        {
        }

        public DataServiceQuery<Machine> Machines => CreateQuery<Machine>("Machines");

        public DataServiceQuery<Session> Sessions => CreateQuery<Session>("Sessions");
    }
}
