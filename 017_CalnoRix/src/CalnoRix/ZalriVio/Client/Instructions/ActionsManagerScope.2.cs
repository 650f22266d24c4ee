/*
 * An action manager tied to one user and one origin. Both are fixed at construction and returned
 * by the GetUser and GetOrigin overrides. All other dependencies go straight to
 * ConsoleActionManager, so actions run through this scope report that user and origin.
 */
using System.Collections.Concurrent;
using Auditing.Interfaces;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CommonTypes;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    using CalnoRix.ZalriVio.Instructions;

    public class ActionsManagerScope : ConsoleActionManager
    {
        private UserScope User { get; set; }
        private string Origin { get; set; }
        /// <summary>
        /// Only user and origin are kept here; the remaining arguments go to the base unchanged.
        /// </summary>
        public ActionsManagerScope(
            IAgentsManager agentsManager,
            IRecordsDB recordsDB, 
            IRelatedEntitiesProvider relationProvider, 
            UserScope user,
            string origin,
            IActionAuditingManager auditingManager,
            CalnoRix.ZalriVio.CoreComponents.ISecurityPoliciesComponent securityPoliciesComponent) : base(agentsManager, recordsDB, relationProvider, auditingManager, securityPoliciesComponent)
        {
            User = user;
            Origin = origin;
        }

        /// <summary>
        /// Returns the same UserScope object given to the constructor, which may be null.
        /// </summary>
        public override UserScope GetUser()
        {
            return User;
        }

        public override string GetOrigin()
        {
            return Origin;
        }
    }
}
