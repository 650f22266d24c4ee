/*
 * Role states where None aliases NotSet as 0, so Allow is 1.
 */
namespace ZalriVio.Common.Enums
{
    public enum PermissionRoleState
    {
        NotSet,
        None = NotSet,
        Allow,
        Deny,
        Indeterminate
    }
}
