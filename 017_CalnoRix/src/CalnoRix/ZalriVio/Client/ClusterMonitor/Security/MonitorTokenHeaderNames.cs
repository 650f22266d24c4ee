/*
 * Constants for the monitor token header. WCF finds a message header only when both its name and
 * its namespace match.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    public static class MonitorTokenHeaderNames
    {
        public const string MonitorTokenHeaderName = "MonitorToken";
        public const string TokenStringName = "Token";

        public const string MonitorTokenHeaderNamespace = "http://schemas.calnorix.example/sessions";
    }
}
