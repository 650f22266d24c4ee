/*
 * Declares a contract for answering allow-or-deny questions from a security policies component,
 * either about an action or about one entry of a record.
 */
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators
{
    public interface ISecurityPolicyEvaluate
    {
        bool Evaluate(ISecurityPoliciesComponent securityPoliciesComponent, paAction action);
        /// <summary>
        /// user defaults to null, so callers may leave it out; what a null user means is left to
        /// each implementation.
        /// </summary>
        bool Evaluate(ISecurityPoliciesComponent securityPoliciesComponent, ISecurableRecord oSecurableRecord, string entryId, PrincipleContext user = null);
    }
}
