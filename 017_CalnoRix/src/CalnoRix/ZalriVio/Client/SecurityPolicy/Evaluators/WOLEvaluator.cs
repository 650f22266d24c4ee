/*
 * Remaps one permission entry id to another before the base record-based evaluation, and passes
 * any other id, null included, through unchanged. The base action-based Evaluate calls this
 * virtual overload, so the remapping also applies to checks started from an action.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators
{
    public class WOLEvaluator : SecurityPolicyDefaultEvaluator
    {
        public WOLEvaluator()
            : base()
        {
        }

        public override bool Evaluate(global::CalnoRix.ZalriVio.CoreComponents.ISecurityPoliciesComponent securityPoliciesComponent, ISecurableRecord oSecurableRecord, string entryId, global::CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.PrincipleContext user = null)
        {
            string mappedEntryId = this.GetMappedEntryIdForRunInteractiveScripts(entryId);
            return base.Evaluate(securityPoliciesComponent, oSecurableRecord, mappedEntryId, user);
        }

        private string GetMappedEntryIdForRunInteractiveScripts(string entryId)
        {
            // The comparison ignores case, so the id matches whatever its letter case.
            if (string.Compare(entryId, "94bdb464-eff4-413f-94e8-d9a45545beee", true) == 0)
            {
                return "6fd861e8-31db-4575-8240-1ba370f0899e";
            }
            else
            {
                return entryId;
            }
        }
    }
}
