using System;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// Hands each permission check to the given action, which throws when the permission is missing.
    /// </summary>
    public class ActionPermissionChecker : IPermissionChecker
    {
        private readonly Action<string> _check;

        public ActionPermissionChecker(Action<string> check)
        {
            _check = check;
        }

        public void CheckPermission(string permissionEntryId)
        {
            _check(permissionEntryId);
        }
    }
}
