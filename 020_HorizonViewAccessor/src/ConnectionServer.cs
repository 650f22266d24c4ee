using HorizonViewAccessor.ViewApiService;


namespace HorizonViewAccessor
{
    /// <summary>
    /// API operations related to Connection Server management through Horizon API.
    /// </summary>
    public class ConnectionServer : ViewBase
    {
        /// <summary>
        /// Constructor - creates an object instance of ConnectionServer type.
        /// </summary>
        /// <param name="client">An Horizon API client object instance.</param>
        /// <param name="cookie">A prior generated Horizon API Session cookie.</param>
        public ConnectionServer(viewApiPortTypeClient client, string cookie) : base(client, cookie)
        {

        }

        /// <summary>
        /// Retrieves a list of all known View Connection Servers.
        /// </summary>
        /// <returns>List of Connection Server info</returns>
        public ConnectionServerInfo[] ConnectionServer_List()
        {
            // Null when the call did not run; an empty array means the server knows no servers.
            ConnectionServerInfo[] result = null;
            // Lists every connection server known to the broker, not only the one this client is
            // bound to.
            RunInSession(new System.Action(() => { result = Client.ConnectionServer_List(This); }));
            return result;
        }

        /// <summary>
        /// Updates an existing Connection Server.
        /// </summary>
        /// <param name="id">identifies the Connection Server configuration info to update</param>
        /// <param name="updates">identifies the updates to perform</param>
        public void ConnectionServer_Update(ConnectionServerId id, MapEntry[] updates)
        {
            // The id should come from a ConnectionServer_List entry in the same session.
            RunInSession(new System.Action(() => { Client.ConnectionServer_Update(This, id, updates); }));
        }
    }
}
