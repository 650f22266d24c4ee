using HorizonViewAccessor.ViewApiService;


namespace HorizonViewAccessor
{
    /// <summary>
    /// API operations for functionalities related to RDS Server that pertain to RDS Server management through Horizon API.
    /// </summary>
    public class RDSServer : ViewBase
    {
        /// <summary>
        /// Constructor - creates an object instance of RDSServer type.
        /// </summary>
        /// <param name="client">An Horizon API client object instance.</param>
        /// <param name="cookie">A prior generated Horizon API Session cookie.</param>
        public RDSServer(viewApiPortTypeClient client, string cookie) : base(client, cookie)
        {

        }

        /// <summary>
        /// Updates an existing RDS Server. Read-only properties in the associated RDSServerInfo
        /// structure will be ignored.
        /// </summary>
        /// <param name="id">identifies the RDS Server configuration info to update</param>
        /// <param name="updates">identifies the updates to perform</param>
        public void RDSServer_Update(RDSServerId id, MapEntry[] updates)
        {
            // Only the entries in updates are sent; read-only keys are ignored by the server
            // rather than rejected.
            RunInSession(new System.Action(() => { Client.RDSServer_Update(This, id, updates); }));
        }
    }
}
