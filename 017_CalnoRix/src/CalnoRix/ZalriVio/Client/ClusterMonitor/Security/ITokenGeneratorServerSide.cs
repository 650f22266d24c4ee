/*
 * Server-side token service: generates a token from a claim, checks a token string, exposes
 * authentication stats, and holds a settable local monitor id.
 */
using System.Security.Claims;
using System.Security.Policy;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    public interface ITokenGeneratorServerSide
    {
        string GenerateToken(MonitorAuthenticationClaim authenticationClaim);

        bool IsTokenValid(string token);

        MonitorAuthStats Stats { get; }

        string LocalMonitorId { get; set; }
    }
}
