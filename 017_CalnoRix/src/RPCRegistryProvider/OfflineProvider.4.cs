/*
 * Loads the hive file at HiveDescription.BasePath under HKEY_USERS as a subkey named RegMaster_
 * plus a new GUID. Before that it asks for the restore and backup privileges on the process token,
 * and afterwards it opens the loaded key writable as _parentKey. Any exception during loading is
 * caught, so construction finishes even if _parentKey is never set. OnDispose closes that key
 * before unloading the hive, since Windows will not unload a hive that still has open handles.
 */
using ProtosMessages.MPData;

namespace RPCRegistryProvider
{
    public partial class OfflineProvider : RpcPovider
    {
		public OfflineProvider(Dashboards.Shared.ProviderDescriptor ProviderDescriptor): base (ProviderDescriptor)
		{
            LoadHive();
        }
		
        private void LoadHive()
        {
            try
            {
                // A fresh GUID keeps each instance's mount name distinct under HKEY_USERS.
                this.M = "RegMaster_" + System.Guid.NewGuid().ToString();
                int tokenHandle = 0;
                TOKEN_PRIVILEGES restorePrivileges = new TOKEN_PRIVILEGES();
                TOKEN_PRIVILEGES backupPrivileges = new TOKEN_PRIVILEGES();
                LUID restoreLuid = new LUID();
                LUID backupLuid = new LUID();
                OpenProcessToken(GetCurrentProcess(), 40, ref tokenHandle);
                LookupPrivilegeValue(null, SE_RESTORE_NAME, ref restoreLuid);
                LookupPrivilegeValue(null, SE_BACKUP_NAME, ref backupLuid);
                restorePrivileges.PrivilegeCount = 1;
                restorePrivileges.Attributes = 2;
                restorePrivileges.Luid = restoreLuid;
                backupPrivileges.PrivilegeCount = 1;
                backupPrivileges.Attributes = 2;
                backupPrivileges.Luid = backupLuid;
                AdjustTokenPrivileges(tokenHandle, 0, ref restorePrivileges, 1024, 0, 0);
                AdjustTokenPrivileges(tokenHandle, 0, ref backupPrivileges, 1024, 0, 0);
                RegLoadKey(HKEY_USERS, this.M, HiveDescription.BasePath);
                this._parentKey = Microsoft.Win32.Registry.Users.OpenSubKey(this.M, true);
            }
            catch
            {
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            this._parentKey?.Close();
            RegUnLoadKey(HKEY_USERS, this.M);
        }
    }
}
