/*
 * Bounded error log that keeps the ten most recent entries in insertion order, oldest first.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;

namespace FolderTreeSync
{
    internal class AgentErrorHistory
    {
        private const int MaximumItemsSize = 10;

        private readonly LinkedList<AgentErrorData> _agentErrors =
            new LinkedList<AgentErrorData>();

        public bool HasErrors => _agentErrors.Any();

        public void Add(AgentErrorData agentError)
        {
            _agentErrors.AddLast(agentError);
            // The eleventh Add drops the first entry, so Count stays at ten.
            if (_agentErrors.Count > MaximumItemsSize)
            {
                _agentErrors.RemoveFirst();
            }
        }

        public IReadOnlyCollection<AgentErrorData> ToList()
        {
            // A snapshot copy, so callers can iterate it while the history keeps changing.
            return new List<AgentErrorData>(_agentErrors);
        }

        public void RemoveErrors(IReadOnlyCollection<AgentErrorData> agentErrors)
        {
            foreach (var agentError in agentErrors)
            {
                // Matches by reference, since the record type does not override Equals; items that
                // are not present are skipped.
                _agentErrors.Remove(agentError);
            }
        }
    }
}
