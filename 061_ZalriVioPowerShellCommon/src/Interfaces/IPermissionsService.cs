/*
 * WCF contract for permissions: setting up a policy, listing operations and roles, and reading one
 * role by name.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Contract.Permissions;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface IPermissionsService : IPowershellService
    {
        /// <summary>
        /// This is the only operation here that is marked SensitiveMethod and the only one that
        /// returns a Task.
        /// </summary>
        [OperationContract]
        [SensitiveMethod]
        Task<PermissionsResponse> SetupPolicy(SetupPolicyRequest request);

        /// <summary>
        /// The filterLike argument is itself a PermissionEntryInfo, so the filter has the same
        /// shape as the entries returned.
        /// </summary>
        [OperationContract]
        List<PermissionEntryInfo> ListOperations(PermissionEntryInfo filterLike);

        [OperationContract]
        List<PolicyRoleDescriptor> ListRoles();

        [OperationContract]
        PolicyRoleDescriptor GetRole(string roleName, bool explicitOnly);
    }
}
