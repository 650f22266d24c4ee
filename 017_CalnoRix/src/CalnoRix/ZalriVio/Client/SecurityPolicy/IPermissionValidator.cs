/*
 * Checks whether any of a user's groups belongs to a security policy group, and gets a user's
 * groups from a PrincipleContext.
 */
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public interface IPermissionValidator
    {
        bool IsBelongToSecurityPolicyGroup(string securityPolicyGroup, string[] userGroups);
        string[] GetUserGroups(PrincipleContext currentUser);
    }
}
