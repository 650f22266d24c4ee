/*
 * Checks a user's permissions, given as a PrincipleContext: manage-solve, monitor-manage, a named
 * organization permission, and use-solve. Each check returns its own response type.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
    public interface IJsonManageSettingsProvider
    {
        GetJsonManageSettingsPermissionsResponse HasManageSolvePermission(PrincipleContext user);

        GetJsonManageSettingsPermissionsResponse HasMonitorManagePermission(PrincipleContext user);

        CheckOrganizationPermissionResponse CheckOrganizationPermission(PrincipleContext user, string permissionId);

        UseSolveInfo HasUseSolvePermissions(PrincipleContext user);
    }
}
