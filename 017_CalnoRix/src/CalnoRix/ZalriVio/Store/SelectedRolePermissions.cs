/*
 * Pairs one security role with whether it is checked.
 */
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
namespace CalnoRix.ZalriVio.Store
{
    public class SelectedRolePermissions
    {
        public RoleModel Role { get; set; }
        public bool IsChecked { get; set; }
    }
}
