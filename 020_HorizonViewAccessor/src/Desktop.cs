using HorizonViewAccessor.ViewApiService;


namespace HorizonViewAccessor
{
    /// <summary>
    /// API operations related to Desktop management and functionalities through Horizon API.
    /// </summary>
    public class Desktop : ViewBase
    {
        /// <summary>
        /// Constructor - creates an object instance of Desktop type.
        /// </summary>
        /// <param name="client">An Horizon API client object instance.</param>
        /// <param name="cookie">A prior generated Horizon API Session cookie.</param>
        public Desktop(viewApiPortTypeClient client, string cookie) : base(client, cookie)
        {

        }

        /// <summary>
        /// Retrieves the associated Desktop detail view from the View Alias.
        /// </summary>
        /// <param name="id">Identifies the desktop object to retrieve</param>
        /// <returns>The desktop detail view info</returns>
        public DesktopDetailView Desktop_GetDetailView(DesktopId id)
        {
            // The detail view is a separate call from Desktop_Get and may return a different shape
            // of data.
            DesktopDetailView result = null;
            // Assigned inside the delegate; the caller sees null if it did not run.
            RunInSession(new System.Action(() => { result = Client.Desktop_GetDetailView(This, id); }));
            return result;
        }

        /// <summary>
        /// Retrieves the associated Desktop info from the View Alias.
        /// </summary>
        /// <param name="id">Identifies the Desktop to retrieve</param>
        /// <returns>The desktop info</returns>
        public DesktopInfo Desktop_Get(DesktopId id)
        {
            DesktopInfo result = null;
            // Same session pattern as the detail view: the captured local carries the result out.
            RunInSession(new System.Action(() => { result = Client.Desktop_Get(This, id); }));
            return result;
        }

        /// <summary>
        /// Updates an existing Desktop using submitted Map Entry.
        /// Read-only properties in the associated DesktopInfo structure will be ignored.
        /// </summary>
        /// <param name="id">Identifies the desktop configuration info to update</param>
        /// <param name="updates">Identifies the updates to perform</param>
        public void Desktop_Update(DesktopId id, MapEntry[] updates)
        {
            // Read-only keys in updates are ignored server side, so a partial update is possible.
            RunInSession(new System.Action(() => { Client.Desktop_Update(This, id, updates); }));
        }
    }
}
