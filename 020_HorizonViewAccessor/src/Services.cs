using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
    /// <summary>
    /// The API wrappers of one signed-in session, all on the same client and session cookie.
    /// </summary>
    public class Services
    {
        public Services(viewApiPortTypeClient client, string cookie)
        {
            Client = client;
            ADUserOrGroup = new ADUserOrGroup(client, cookie);
            ConnectionServer = new ConnectionServer(client, cookie);
            ConnectionServerHealth = new ConnectionServerHealth(client, cookie);
            Desktop = new Desktop(client, cookie);
            Farm = new Farm(client, cookie);
            License = new License(client, cookie);
            Machine = new Machine(client, cookie);
            Pod = new Pod(client, cookie);
            PodEndpoint = new PodEndpoint(client, cookie);
            PodHealth = new PodHealth(client, cookie);
            QueryService = new QueryService(client, cookie);
            RDSServer = new RDSServer(client, cookie);
            SecurityServer = new SecurityServer(client, cookie);
            Session = new Session(client, cookie);
        }

        public viewApiPortTypeClient Client { get; }
        public ADUserOrGroup ADUserOrGroup { get; }
        public ConnectionServer ConnectionServer { get; }
        public ConnectionServerHealth ConnectionServerHealth { get; }
        public Desktop Desktop { get; }
        public Farm Farm { get; }
        public License License { get; }
        public Machine Machine { get; }
        public Pod Pod { get; }
        public PodEndpoint PodEndpoint { get; }
        public PodHealth PodHealth { get; }
        public QueryService QueryService { get; }
        public RDSServer RDSServer { get; }
        public SecurityServer SecurityServer { get; }
        public Session Session { get; }
    }
}
