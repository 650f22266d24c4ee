/*
 * Permission entry kinds; None is 0, then Permission, Right and Delegation.
 */
namespace ZalriVio.Common.Enums
{
    public enum PermissionEntryType
    {
        None,
        Permission,
        Right,
        Delegation
    }
}
