/*
 * Changes two evaluation paths. Action-based checks always pass. Record-based checks go to the
 * inherited evaluation unless the policy factory reports evaluation as disabled, and then only a
 * record with local admin turned on passes.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators
{
    public class MonitorComputerEvaluator : SecurityPolicyDefaultEvaluator
    {
        public MonitorComputerEvaluator()
        {
        }

        /// <summary>
        /// The action's properties and record are never read, so every action-level request
        /// succeeds here.
        /// </summary>
        public override bool Evaluate(ISecurityPoliciesComponent securityPoliciesComponent, paAction action)
        {
            return true;
        }
        public override bool Evaluate(ISecurityPoliciesComponent securityPoliciesComponent, ISecurableRecord oSecurableRecord, string entryId, PrincipleContext user = null)
        {
            // With evaluation disabled, the local-admin cache decides alone: true when it reports
            // local admin on for the record, otherwise an EvaluationFailedException with empty
            // strings and an Indeterminate state.
            if (SecurityPolicyFactory.Instance.IsEvaluateDisable)
            {
                if(LocalAdminCache.IsLocalAdminOn(oSecurableRecord))
                {
                    return true;
                }

                throw EvaluationFailedException.CreateInstance(string.Empty, string.Empty, PermissionRoleState.Indeterminate);
            }

            // The user is forwarded by name, so the base check sees the same principal.
            return base.Evaluate(securityPoliciesComponent, oSecurableRecord, entryId, user: user);
        }
    }
}
