using HorizonViewAccessor.ViewApiService;


namespace HorizonViewAccessor
{
    /// <summary>
    /// API operations related to Application management through Horizon API.
    /// </summary>
    public class Application : ViewBase
    {
        /// <summary>
        /// Constructor - creates an object instance of Application type.
        /// </summary>
        /// <param name="client">An Horizon API client object instance.</param>
        /// <param name="cookie">A prior generated Horizon API Session cookie.</param>
        public Application(viewApiPortTypeClient client, string cookie) : base(client, cookie)
        {

        }

        /// <summary>
        /// Updates an existing Application using submitted Map Entry.
        /// Read-only properties in the associated Application info structure will be ignored.
        /// </summary>
        /// <param name="id">Identifies the application configuration info to update</param>
        /// <param name="updates">Identifies the updates to perform</param>
        public void Application_Update(ApplicationId id, MapEntry[] updates)
        {
            // The updates array is passed as given, so key names must match Application info
            // property paths.
            RunInSession(new System.Action(() => { Client.Application_Update(This, id, updates); }));
        }
    }
}
