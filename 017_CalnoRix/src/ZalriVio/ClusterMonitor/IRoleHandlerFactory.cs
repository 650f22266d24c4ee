using System.Collections.Generic;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// The activation handler registered for each role.
    /// </summary>
    public interface IRoleHandlerFactory
    {
        IRoleActivationHandler GetRoleHandler(eRole role);

        void RegisterRoleHandler(eRole role, IRoleActivationHandler instnace);

        IEnumerable<eRole> GetRegisteredRoles();
    }
}
