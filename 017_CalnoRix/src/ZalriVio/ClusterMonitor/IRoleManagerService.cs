/*
 * WCF contract for reporting role activation status, freeing a role and entering maintenance mode.
 * The last operation takes no request.
 */
using System.ServiceModel;

namespace ZalriVio.ClusterMonitor
{
    [ServiceContract]
    public interface IRoleManagerService
    {
        [OperationContract]
        void ReportRoleActivationStatus(ReportRoleActivationStatusRequest request);

        [OperationContract]
        FreeRoleResponse FreeRole(FreeRoleRequest request);

        [OperationContract]
        void EnterMaintananceMode();
    }
}
