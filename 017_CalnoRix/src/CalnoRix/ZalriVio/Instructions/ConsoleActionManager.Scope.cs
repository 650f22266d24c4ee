using Auditing.Interfaces;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The services the manager works with, and the user and origin each action is run for; the
    /// scopes derived from it replace the user and origin.
    /// </summary>
    public partial class ConsoleActionManager
    {
        private readonly IAgentsManager _agentsManager;
        private readonly IRecordsDB _recordsDB;
        private readonly IRelatedEntitiesProvider _relationProvider;
        private readonly IActionAuditingManager _auditingManager;
        private readonly ISecurityPoliciesComponent _securityPoliciesComponent;

        /// <summary>
        /// The auditing manager the actions are audited with, as given to the constructor.
        /// </summary>
        public IActionAuditingManager AuditingManager => _auditingManager;

        public ConsoleActionManager(IAgentsManager agentsManager, IRecordsDB recordsDB, IRelatedEntitiesProvider relationProvider,
            IActionAuditingManager auditingManager, ISecurityPoliciesComponent securityPoliciesComponent)
        {
            _agentsManager = agentsManager;
            _recordsDB = recordsDB;
            _relationProvider = relationProvider;
            _auditingManager = auditingManager;
            _securityPoliciesComponent = securityPoliciesComponent;
        }

        /// <summary>
        /// The signed-in console user, as the other action creators of the console take it.
        /// </summary>
        public virtual UserScope GetUser()
        {
            return paUserInfo.Current;
        }

        public virtual string GetOrigin()
        {
            return "Console";
        }
    }
}
