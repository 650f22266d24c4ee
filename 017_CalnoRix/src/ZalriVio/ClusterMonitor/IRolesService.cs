/*
 * WCF contract with one request/response operation for updating a role's status.
 */
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using System.ServiceModel;

namespace ZalriVio.ClusterMonitor
{
    [ServiceContract]
    public interface IRolesService
    {
        [OperationContract]
        UpdateRoleStatusReponse UpdateRoleStatus(UpdateRoleStatusRequest request);
    }
}
