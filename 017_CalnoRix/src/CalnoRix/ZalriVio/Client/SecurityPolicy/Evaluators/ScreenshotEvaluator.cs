using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators
{
    /// <summary>
    /// Evaluates the three screenshot entries. A screenshot mode that the organization's
    /// screenshot restriction disabled (AddDisabledEntry) is refused to every role.
    /// </summary>
    public class ScreenshotEvaluator : SecurityPolicyDefaultEvaluator
    {
        public override bool Evaluate(ISecurityPoliciesComponent securityPoliciesComponent, ISecurableRecord oSecurableRecord, string entryId, PrincipleContext user = null)
        {
            if (SecurityPolicyFactory.Instance.IsEntryDisabled(entryId))
            {
                throw EvaluationFailedException.CreateInstance(string.Empty, SecurityPolicyFactory.Instance.GetEntryName(entryId), PermissionRoleState.Deny);
            }

            return base.Evaluate(securityPoliciesComponent, oSecurableRecord, entryId, user);
        }
    }
}
