using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
    /// <summary>
    /// API operations for functionalties related to License management through Horizon API.
    /// </summary>
    public class License : ViewBase
    {
        /// <summary>
        /// Constructor - creates an object instance of License type.
        /// </summary>
        /// <param name="client">An Horizon API client object instance.</param>
        /// <param name="cookie">A prior generated Horizon API Session cookie.</param>
        public License(viewApiPortTypeClient client, string cookie) : base(client, cookie)
        {

        }

        /// <summary>
        /// Retrieves the license info.
        /// </summary>
        /// <returns>The license  info</returns>
        public LicenseInfo License_Get()
        {
            // Takes no id because license info is global to the broker, not per object.
            LicenseInfo result = null;
            // Null is returned if the session wrapper skips the call.
            RunInSession(new System.Action(() => { result = Client.License_Get(This); }));
            return result;
        }
    }
}
