using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
    /// <summary>
    /// API operations related to security server management through Horizon API.
    /// </summary>
    public class SecurityServer : ViewBase
    {
        /// <summary>
        /// Constructor - creates an object instance of SecurityServer type.
        /// </summary>
        /// <param name="client">An Horizon API client object instance.</param>
        /// <param name="cookie">A prior generated Horizon API Session cookie.</param>
        public SecurityServer(viewApiPortTypeClient client, string cookie) : base(client, cookie)
        {

        }

        /// <summary>
        /// Retrieves a list of all known View Securtity Servers.
        /// </summary>
        /// <returns>List of Security Server Info</returns>
        public SecurityServerInfo[] SecurityServer_List()
        {
            // Null if the session call did not run; an empty array means no security servers are
            // known.
            SecurityServerInfo[] result = null;
            // Runs inside the authenticated session like every other accessor call.
            RunInSession(new System.Action(() => { result = Client.SecurityServer_List(This); }));
            return result;
        }
    }
}
