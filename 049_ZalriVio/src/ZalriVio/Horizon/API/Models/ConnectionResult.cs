/*
 * Gathers per-server results of a connection attempt and reports whether any server connected.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.Horizon.API.Models
{
    public class ConnectionResult
    {

        public ConnectionResult()
        {
            Results = new List<ServerResult>();
        }

        public ConnectionResult(Response response, string server)
            : this()
        {
            Results.Add(new ServerResult(response, server));
        }

        public void AddResult(ServerResult result)
        {
            Results.Add(result);
        }

        /// <summary>
        /// An empty Results list gives false, so at least one connected server is needed.
        /// </summary>
        public bool IsConnected()
        {
            return Results.Any(c => c.IsConnected);
        }

        public List<ServerResult> Results { get; set; }
    }
}
