using System.Collections.Generic;

namespace ZalriVio.ServiceDiscovery.Common
{
    /// <summary>
    /// The services director's answer to a handshake: the address of each service, by its name
    /// (the user management, core login and Dex login addresses among them).
    /// </summary>
    public class RedirectServicesResponse
    {
        public Dictionary<string, string> Urls { get; set; }
    }
}
