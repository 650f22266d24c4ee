/*
 * Receives security policy change notifications as SecurityPolicyChangedEventArgs through a single
 * method, NotifyOnSecurityPolicyChanged, which returns nothing.
 */
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies.ValueModels;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.CoreComponents;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public interface ISecurityPolicyUIManager
    {
        void NotifyOnSecurityPolicyChanged(SecurityPolicyChangedEventArgs e);
    }
}
