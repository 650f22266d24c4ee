/*
 * Maps each role to a single activation handler, registered by callers and looked up later.
 */
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using System.Collections.Generic;

namespace ZalriVio.ClusterMonitor
{
    public class RoleHandlerFactory : IRoleHandlerFactory
    {
        private Dictionary<eRole, IRoleActivationHandler> _roleHandlers;
        public RoleHandlerFactory()
        {
             _roleHandlers = new Dictionary<eRole, IRoleActivationHandler>();
        }

        public IRoleActivationHandler GetRoleHandler(eRole role)
        {
            // Throws KeyNotFoundException if no handler was registered for the role.
            return _roleHandlers[role];
        }

        public void RegisterRoleHandler(eRole role, IRoleActivationHandler instnace)
        {
            // Indexer assignment replaces any earlier handler for the same role instead of
            // throwing.
            _roleHandlers[role] = instnace;
        }

        public IEnumerable<eRole> GetRegisteredRoles()
        {
            return _roleHandlers.Keys;
        }
    }
}
