/*
 * Opens a registry hive file as a provider. The constructor enables the backup and restore
 * privileges on the process token, which RegLoadKey requires. It then loads the hive from
 * HiveDescription.BasePath under HKEY_USERS with a GUID-based name and opens that key writable as
 * _parentKey. Errors in this sequence are swallowed, so construction succeeds even if the hive did
 * not load. OnDispose closes the key and unloads the hive under the same name.
 */
using System;
using System.Runtime.InteropServices;
using Dashboards.Shared;

namespace RPCRegistryProvider
{
    public class OfflineProvider : RpcPovider
    {
        public OfflineProvider(ProviderDescriptor ProviderDescriptor) : base(ProviderDescriptor)
        {
            AuthoriseRegistryBackup();
        }

        void AuthoriseRegistryBackup()
        {
            try
            {
                // A new GUID for each instance keeps the mount name under HKEY_USERS distinct, so
                // two providers do not collide.
                _hiveShortName = "RegMaster_" + Guid.NewGuid().ToString();

                int hToken = 0;
                TOKEN_PRIVILEGES tkRestorePriv = new TOKEN_PRIVILEGES();
                TOKEN_PRIVILEGES tkBackupPriv = new TOKEN_PRIVILEGES();
                LUID RestorePrivilegeLUI = new LUID();
                LUID BackupPrivilegeLUI = new LUID();

                OpenProcessToken(GetCurrentProcess(), TOKEN_QUERY | TOKEN_ADJUST_PRIVILEGES, ref hToken);

                LookupPrivilegeValue(null, SE_RESTORE_NAME, ref RestorePrivilegeLUI);
                LookupPrivilegeValue(null, SE_BACKUP_NAME, ref BackupPrivilegeLUI);

                tkRestorePriv.PrivilegeCount = 1;
                tkRestorePriv.Attributes = SE_PRIVILEGE_ENABLED;
                tkRestorePriv.Luid = RestorePrivilegeLUI;

                tkBackupPriv.PrivilegeCount = 1;
                tkBackupPriv.Attributes = SE_PRIVILEGE_ENABLED;
                tkBackupPriv.Luid = BackupPrivilegeLUI;

                AdjustTokenPrivileges(hToken, 0, ref tkRestorePriv, 1024, 0, 0);
                AdjustTokenPrivileges(hToken, 0, ref tkBackupPriv, 1024, 0, 0);
                RegLoadKey(HKEY_USERS, _hiveShortName, HiveDescription.BasePath);
                _parentKey = Microsoft.Win32.Registry.Users.OpenSubKey(_hiveShortName, true);
            }
            catch { }
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // _parentKey can be null when the hive did not open; it is closed before the hive is
            // unloaded.
            _parentKey?.Close();
            RegUnLoadKey(HKEY_USERS, _hiveShortName);
        }
    }
}
