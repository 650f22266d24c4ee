/*
 * Defines the two group kinds, numbered from 1, so 0 names neither.
 */
namespace UserManagement
{
    public enum GroupType
    {
        PermissionGroup = 1,
        IntrestGroup = 2
    }
}
