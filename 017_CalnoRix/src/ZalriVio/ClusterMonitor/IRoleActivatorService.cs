using System.ServiceModel;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// WCF contract through which the coordinator switches roles on and off on a node.
    /// </summary>
    [ServiceContract]
    public interface IRoleActivatorService
    {
        [OperationContract]
        ActivateRoleResponse ActivateRole(ActivateRoleRequest request);

        [OperationContract]
        DeActivateRoleResponse DeActivateRole(DeActivateRoleRequest request);
    }
}
