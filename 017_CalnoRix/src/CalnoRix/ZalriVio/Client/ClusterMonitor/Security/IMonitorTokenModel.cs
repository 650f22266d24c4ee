/*
 * Token model: algorithm name, expiry in minutes and the claims it carries.
 */
using System.Security.Claims;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    public interface IMonitorTokenModel
    {
        string SecurityAlgorithm { get; set; }
        int ExpireMinutes { get; set; }
        Claim[] Claims { get; set; }
    }
}
