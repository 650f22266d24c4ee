/*
 * Plain data carriers for a connection check: whether it succeeded, an error message and code, and
 * the pods and connection servers it found.
 */
using ZalriVio.Horizon.API.Remote;
using System.Collections.Generic;

namespace ZalriVio.Horizon.API.Models
{
    public class ConnectionInfo
    {
        public bool IsConnected { get; set; }
        public string ErrorMessage { get; set; }
        public int ErrorCode { get; set; }
        public List<PodData> PodList { get; set; }
        public List<ServerData> ConnectionServerList { get; set; }
    }

    public class ServerData
    {
        public string Id { get; set; }
        public string FQDN { get; set; }
    }
}
