/*
 * Evaluates a permission key on a securable record for a user, where user defaults to null, and
 * clears cached results for a single record.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public interface IPermissionsEvaluationProvider
    {
        void Evaluate(ISecurableRecord record, string permissionKey, PrincipleContext user = null);
        void ClearCache(ISecurableRecord record);
    }
}
