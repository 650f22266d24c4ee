namespace XenDesktopMonitor.XenDesktopMonitorV3
{
    using System.Data.Services.Client;

    /// <summary>
    /// The entity sets of the site's monitor data service that the providers query.
    /// </summary>
    public class DatabaseContext : DataServiceContext
    {
        public DatabaseContext(System.Uri serviceRoot) : base(serviceRoot)
        {
        }

        public DataServiceQuery<Machine> Machines => CreateQuery<Machine>("Machines");

        public DataServiceQuery<Session> Sessions => CreateQuery<Session>("Sessions");

        public DataServiceQuery<Application> Applications => CreateQuery<Application>("Applications");

        public DataServiceQuery<ApplicationInstance> ApplicationInstances => CreateQuery<ApplicationInstance>("ApplicationInstances");

        public DataServiceQuery<ConnectionFailureLog> ConnectionFailureLogs => CreateQuery<ConnectionFailureLog>("ConnectionFailureLogs");
    }
}
