using HorizonViewAccessor.ViewApiService;


namespace HorizonViewAccessor
{
    /// <summary>
    /// API operations related to Farm management through Horizon API.
    /// </summary>
    public class Farm : ViewBase
    {
        /// <summary>
        /// Constructor - creates an object instance of Farm type.
        /// </summary>
        /// <param name="client">An Horizon API client object instance.</param>
        /// <param name="cookie">A prior generated Horizon API Session cookie.</param>
        public Farm(viewApiPortTypeClient client, string cookie) : base(client, cookie)
        {

        }

        /// <summary>
        /// Retrieves the associated Farm info from the View Alias.
        /// </summary>
        /// <param name="id">Identifies the farm to retrieve</param>
        /// <returns>The Farm info</returns>
        public FarmInfo Farm_Get(FarmId id)
        {
            // Left null when the call does not complete inside the session.
            FarmInfo result = null;
            // Every call passes This, the session-bound reference held by ViewBase, alongside the
            // id.
            RunInSession(new System.Action(() => { result = Client.Farm_Get(This, id); }));
            return result;
        }

        /// <summary>
        /// Updates an existing Farm using submitted Map Entry.
        /// Read-only properties in the associated Farm info structure will be ignored.
        /// </summary>
        /// <param name="id">identifies the farm configuration info to update</param>
        /// <param name="updates">identifies the updates to perform</param>
        public void Farm_Update(FarmId id, MapEntry[] updates)
        {
            // Each MapEntry names one property to change; the farm id must exist or the server
            // call fails.
            RunInSession(new System.Action(() => { Client.Farm_Update(This, id, updates); }));
        }
    }
}
