/*
 * Loads a registry hive file from HiveDescription.BasePath under HKEY_USERS at a fresh unique key
 * name and opens that key for writing as _parentKey; disposal closes the key and unloads the hive.
 */
using System;
using Dashboards.Shared;

namespace RPCRegistryProvider
{
    /// <summary>
    /// Provides access to a Registry hive file by loading it under HKEY_USERS.
    /// </summary>
    public class OfflineProvider : RpcPovider
    {
        public OfflineProvider(ProviderDescriptor ProviderDescriptor)
            : base(ProviderDescriptor)
        {
            LoadRegistrySnapshot();
        }

        private void LoadRegistrySnapshot()
        {
            try
            {
                // A new GUID per instance keeps concurrent snapshots from colliding under
                // HKEY_USERS, and OnDispose unloads by this same name.
                this.J = $"RegMaster_{Guid.NewGuid()}";

                int airtok = 0;
                TOKEN_PRIVILEGES tp = new TOKEN_PRIVILEGES();
                TOKEN_PRIVILEGES tpPrevious = new TOKEN_PRIVILEGES();
                LUID luid = new LUID();
                LUID luidBackup = new LUID();
                OpenProcessToken(GetCurrentProcess(), 0x0020 | 0x0008, ref airtok);
                LookupPrivilegeValue(null, SE_RESTORE_NAME, ref luid);
                LookupPrivilegeValue(null, SE_BACKUP_NAME, ref luidBackup);

                // The restore and backup privileges are enabled on the process token, one per
                // AdjustTokenPrivileges call, before RegLoadKey runs.
                tp.PrivilegeCount = 1;
                tp.Attributes = SE_PRIVILEGE_ENABLED;
                tp.Luid = luid;

                tpPrevious.PrivilegeCount = 1;
                tpPrevious.Attributes = SE_PRIVILEGE_ENABLED;
                tpPrevious.Luid = luidBackup;

                AdjustTokenPrivileges(airtok, 0, ref tp, 1024, 0, 0);
                AdjustTokenPrivileges(airtok, 0, ref tpPrevious, 1024, 0, 0);

                RegLoadKey(HKEY_USERS, this.J, HiveDescription.BasePath);
                _parentKey = Microsoft.Win32.Registry.Users.OpenSubKey(this.J, true);
            }
            catch
            {
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // The key is closed before RegUnLoadKey, since a hive with open handles cannot be
            // unloaded.
            _parentKey?.Close();
            RegUnLoadKey(HKEY_USERS, this.J);
        }
    }
}
