/*
 * Sets a one-hour connection lease on the ServicePoint for a URL and proxy, so pooled connections
 * older than that are closed instead of reused.
 */
using System;
using System.Net;
using log4net;

namespace CalnoRix.Core.CalnoRix.Http
{
    static class HttpClientHelper
    {
        private static readonly ILog LOG = LogManager.GetLogger(typeof(HttpClientHelper).Name);

        private static int ConnectionLeaseTimeout
        {
            // One hour is 3,600,000 ms, which fits in an int.
            get { return (int)TimeSpan.FromHours(1).TotalMilliseconds; }
        }

        public static void SetConnectionLeaseTimeout(string url, IWebProxy proxy)
        {
            // Only fix servicepoint timeout once. it will reset DNS cache every hour.

            var servicePoint = ServicePointManager.FindServicePoint(url, proxy);
            // Skips the write and the debug log when the lease is already one hour.
            if (servicePoint.ConnectionLeaseTimeout != ConnectionLeaseTimeout)
            {
                LOG.Debug("Configured DNS update for URL '" + url + "'");
                servicePoint.ConnectionLeaseTimeout = ConnectionLeaseTimeout;
            }
        }
    }
}
