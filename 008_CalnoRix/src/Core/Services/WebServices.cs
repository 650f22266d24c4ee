using System;
using System.Collections.Generic;
using System.Net;

namespace CalnoRix.Core.Services
{
    /// <summary>
    /// The proxy that web service calls to each destination go through, as the controller last
    /// applied it.
    /// </summary>
    public class WebServices
    {
        public static WebServices Instance { get; } = new WebServices();

        private readonly Dictionary<string, IWebProxy> _proxies = new Dictionary<string, IWebProxy>(StringComparer.OrdinalIgnoreCase);

        public void SetProxy(string destination, IWebProxy proxy)
        {
            lock (_proxies)
            {
                _proxies[destination] = proxy;
            }
        }
    }
}
