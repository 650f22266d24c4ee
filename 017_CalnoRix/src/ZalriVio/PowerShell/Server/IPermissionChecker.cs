/*
 * Permission check for a single entry id, with no return value.
 */
namespace ZalriVio.PowerShell.Server
{
    public interface IPermissionChecker
    {
        void CheckPermission(string permissionEntryId);
    }
}
