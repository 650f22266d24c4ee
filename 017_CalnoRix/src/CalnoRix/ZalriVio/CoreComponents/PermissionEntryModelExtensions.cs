/*
 * Looks up a role's permission state on a permission entry using the usual try-pattern.
 */
namespace CalnoRix.ZalriVio.CoreComponents
{
    using global::ZalriVio.Common.Enums;
    using global::ZalriVio.ConfigurationModels.Models.SecurityPolicies;

    public static class PermissionEntryModelExtensions
    {
        public static bool TryGetStateForRole(
            this PermissionEntryModel model,
            string roleId,
            out PermissionRoleState roleState) 
        {
            // On a miss, roleState is set to the default value and false is returned, so callers
            // must check the result before using it.
            if (model.PermissionRoleStates.TryGetValue(roleId, out var result))
            {
                roleState = result;
                return true;
            }

            roleState = default(PermissionRoleState);
            return false;
        }
    }
}
