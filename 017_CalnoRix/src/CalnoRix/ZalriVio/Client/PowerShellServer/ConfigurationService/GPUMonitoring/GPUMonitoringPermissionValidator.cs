/*
 * Grants GPU monitoring access by asking the security policy singleton whether the user holds the
 * allow permission identified by a fixed GUID.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.GPUMonitoring
{
    public static class GPUMonitoringPermissionValidator
    {
        public static bool HasPermission(PrincipleContext user)
        {
            var isAllow = SecurityPolicyFactory.Instance.IsAllowPermission("21D4604B-C040-4866-BAB2-744F42CF9ACA", user);
            return isAllow;
        }
    }
}
