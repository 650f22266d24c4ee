using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Instructions;

namespace Auditing.Interfaces
{
    /// <summary>
    /// Writes the audit log, and runs actions on the agents under audit: the action's start,
    /// status and result become audit entries.
    /// </summary>
    public interface IActionAuditingManager : IAuditingManager
    {
        Task<bool> RunActionWithAudit(IAgentsManager agentsManager, paAction action, Action<paAction, DateTime> receiveActionStatus, Action<paAction> receiveActionMessage);
    }
}
