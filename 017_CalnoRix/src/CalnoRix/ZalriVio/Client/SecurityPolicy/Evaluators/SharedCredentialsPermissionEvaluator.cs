/*
 * Turns an EvaluationFailedException from either inherited check, by role or by record, into a
 * false result, so callers get a plain denial instead of an exception. Any other exception type
 * still propagates.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators
{
    public class SharedCredentialsPermissionEvaluator : SecurityPolicyDefaultEvaluator
    {
        public SharedCredentialsPermissionEvaluator()
        {
        }

        public override bool EvaluateForTheRole(ISecurityPoliciesComponent securityPoliciesComponent, ISecurableRecord oSecurableRecord, string entryId, string roleID = "044AD123-5256-4316-9FC8-A231C0734639")
        {
            // The role id defaults to the same value as the base signature when callers omit it.
            try
            {
                bool flag = base.EvaluateForTheRole(securityPoliciesComponent, oSecurableRecord, entryId, roleID);
                return flag;
            }
            catch (EvaluationFailedException)
            {
                return false;
            }
        }

        public override bool Evaluate(ISecurityPoliciesComponent securityPoliciesComponent, ISecurableRecord oSecurableRecord, string entryId, PrincipleContext user = null)
        {
            // The user is passed through unchanged, and a null user reaches the base check as
            // null.
            try
            {
                bool flag = base.Evaluate(securityPoliciesComponent, oSecurableRecord, entryId, user);
                return flag;
            }
            catch (EvaluationFailedException)
            {
                return false;
            }
        }

    }
}
