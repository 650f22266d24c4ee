/*
 * Opens a registry hive file offline by loading it under HKEY_USERS and exposing it as the
 * provider's parent key. The constructor mounts at once. Mount enables the restore and backup
 * privileges, loads the file at HiveDescription.BasePath under a fresh subkey name, and opens that
 * subkey writable. OnDispose closes the key and unloads the hive using the name kept in MasterKey.
 */
using Dashboards.Shared;
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace RPCRegistryProvider
{
    public class OfflineProvider : RpcPovider
    {
        /// <summary>
        /// Name of the temporary subkey under HKEY_USERS that holds the loaded hive; it is set in
        /// Mount and needed again to unload it.
        /// </summary>
        private string MasterKey;
        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        public static extern int OpenProcessToken(int ProcessHandle, int DesiredAccess, ref int tokenhandle);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetCurrentProcess();

        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        public static extern int LookupPrivilegeValue(string lpsystemname, string lpname, [MarshalAs(UnmanagedType.Struct)] ref LUID lpLuid);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        public static extern int AdjustTokenPrivileges(int tokenhandle, int disableprivs, [MarshalAs(UnmanagedType.Struct)]ref TOKEN_PRIVILEGES Newstate, int bufferlength, int PreivousState, int Returnlength);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int RegLoadKey(uint hKey, String lpSubKey, String lpFile);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int RegUnLoadKey(uint hKey, String lpSubKey);


        public const int TOKEN_ADJUST_PRIVILEGES = 0X00000020;
        public const int TOKEN_QUERY = 0X00000008;
        public const int SE_PRIVILEGE_ENABLED = 0x00000002;
        public const string SE_RESTORE_NAME = "SeRestorePrivilege";
        public const string SE_BACKUP_NAME = "SeBackupPrivilege";
        public const uint HKEY_USERS = 0x80000003;

        public OfflineProvider(ProviderDescriptor ProviderDescriptor) : base(ProviderDescriptor)
        {
            this.Mount();
        }

        private void Mount()
        {
            // Any exception during mounting is caught and discarded, so the constructor completes
            // even if the hive was not loaded.
            try
            {
                // A new GUID for each instance keeps each mounted hive's subkey distinct from
                // other hives loaded under HKEY_USERS.
                MasterKey = $"RegMaster_{Guid.NewGuid()}";
                var hToken = 0;
                TOKEN_PRIVILEGES tkp = new TOKEN_PRIVILEGES(),
                    Oldtkp = new TOKEN_PRIVILEGES();
                LUID RestoreLUID = new LUID(),
                    BackupLUID = new LUID();

                OpenProcessToken(GetCurrentProcess(), (TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY), ref hToken);
                LookupPrivilegeValue(null, SE_RESTORE_NAME, ref RestoreLUID);

                LookupPrivilegeValue(null, SE_BACKUP_NAME, ref BackupLUID);

                // Each privilege is enabled through its own single-entry structure and its own
                // AdjustTokenPrivileges call; Oldtkp carries the backup privilege.
                tkp.PrivilegeCount = 1;
                tkp.Attributes = SE_PRIVILEGE_ENABLED;
                tkp.Luid = RestoreLUID;

                Oldtkp.PrivilegeCount = 1;
                Oldtkp.Attributes = SE_PRIVILEGE_ENABLED;
                Oldtkp.Luid = BackupLUID;

                AdjustTokenPrivileges(hToken, 0, ref tkp, 1024, 0, 0);
                var n = AdjustTokenPrivileges(hToken, 0, ref Oldtkp, 1024, 0, 0);

                // This call runs only after both privileges are enabled, because loading a hive
                // file needs them.
                RegLoadKey(HKEY_USERS, MasterKey, HiveDescription.BasePath);
                this._parentKey = Registry.Users.OpenSubKey(MasterKey, true);
            }
            catch
            {

            }

        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // The key handle is closed before unloading, because a hive cannot be unloaded while
            // handles into it are open.
            this._parentKey.Close();
            var n = RegUnLoadKey(HKEY_USERS, MasterKey);
        }

        /// <summary>
        /// Locally unique identifier that LookupPrivilegeValue fills in for a named privilege.
        /// </summary>
        public struct LUID
        {
            public int LowPart;
            public int HighPart;
        }

        public struct TOKEN_PRIVILEGES
        {
            public LUID Luid;
            public int Attributes;
            public int PrivilegeCount;
        }

    }
}
