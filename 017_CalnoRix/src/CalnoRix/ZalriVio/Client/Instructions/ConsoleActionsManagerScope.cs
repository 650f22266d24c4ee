/*
 * A ConsoleActionManager whose user is read from paUserInfo.Current each time it is asked, and
 * whose origin is always the literal "Console". Every constructor argument is handed unchanged to
 * the base class.
 */
using Auditing.Interfaces;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    public class ConsoleActionsManagerScope : ConsoleActionManager
    {
        public ConsoleActionsManagerScope(IAgentsManager agentsManager, IRecordsDB recordsDB, IRelatedEntitiesProvider relationProvider, IActionAuditingManager auditingManager,
            ISecurityPoliciesComponent securityPoliciesComponent)
            : base(agentsManager, recordsDB, relationProvider, auditingManager, securityPoliciesComponent)
        {
        }

        public override UserScope GetUser()
        {
            // Read on each call, so the answer follows whatever paUserInfo.Current holds at that
            // moment.
            return paUserInfo.Current;
        }

        public override string GetOrigin()
        {
            return "Console";
        }
    }
}
