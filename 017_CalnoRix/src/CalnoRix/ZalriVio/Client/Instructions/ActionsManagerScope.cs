/*
 * A ConsoleActionManager that reports a user and an origin fixed when it is constructed, instead
 * of looking them up per call. The agents manager, records database, related entities provider,
 * auditing manager and security policies component all go straight to the base class, which does
 * the rest of the work.
 */
using Auditing.Interfaces;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    public class ActionsManagerScope : ConsoleActionManager
    {
        /// <summary>
        /// Returned as-is by GetUser; it is never replaced after construction.
        /// </summary>
        private UserScope _user;
        private string _origin;
        public ActionsManagerScope(IAgentsManager agentsManager, IRecordsDB recordsDB, IRelatedEntitiesProvider relationProvider, UserScope user,
            string origin, IActionAuditingManager auditingManager, ISecurityPoliciesComponent securityPoliciesComponent)
            : base(agentsManager, recordsDB, relationProvider, auditingManager, securityPoliciesComponent)
        {
            _user = user;
            _origin = origin;
        }

        public override UserScope GetUser()
        {
            return _user;
        }

        public override string GetOrigin()
        {
            return _origin;
        }
    }
}
