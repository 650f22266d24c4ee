/*
 * Builds RPC-backed file system providers that all share one async call manager, and supports
 * setting up a dashboard's providers. A descriptor is tested by creating a provider, then creating
 * and deleting a randomly named folder through it. Machine names come from a registry value under
 * the current user. Each machine's users are found from the subkeys of its remote users hive and
 * named through WMI. Dispose releases the shared call manager that every provider from Create was
 * given.
 */
using Dashboards.Shared;

using Microsoft.Win32;

using CalnoRix.FileMasterShared;
using CalnoRix.RPCFileProvider;

using System;
using System.Linq;
using System.Management;

namespace CalnoRix.FileMasterEngine
{
    public class RpcFilesProviderFactory
       : IFilesDashboardProvider
    {
        /// <summary>
        /// One manager is passed to every provider Create returns, so their async calls share it
        /// until Dispose.
        /// </summary>
        private AsyncCallsManager<IFileSystemProvider> _asyncCallsManager = new ThreeStateAsyncCallsManager<IFileSystemProvider>();

        public RpcFilesProviderFactory()
        {

        }

        public IFileSystemProvider Create(ProviderDescriptor ProviderDescriptor)
        {
            return new CalnoRix.RPCFileProvider.RpcFileProvider(ProviderDescriptor, _asyncCallsManager);
        }

        public TestFileSystemResults TestProviderDescriptor(ProviderDescriptor ProviderDescriptor, ProviderType providerType)
        {
            var testResult = new TestFileSystemResults();
            try
            {
                var fileProvider = Create(ProviderDescriptor);
                // A GUID name makes a clash with an existing folder unlikely, and the folder is
                // deleted straight after, so success shows the provider can both create and
                // remove.
                var testFolder = Guid.NewGuid().ToString();
                var createFolderRsult = fileProvider.CreateFolder(testFolder);
                if (!createFolderRsult.IsSuccess)
                {
                    testResult.ErrorMessage = createFolderRsult.ErrorDescription;
                    testResult.IsValid = false;
                    return testResult;
                }

                var deleteFolderResults = fileProvider.DeleteFolder(testFolder);
                if (!deleteFolderResults.IsSuccess)
                {
                    testResult.ErrorMessage = deleteFolderResults.ErrorDescription;
                    testResult.IsValid = false;
                    return testResult;
                }

                testResult.IsValid = true;
                testResult.Instance = ProviderDescriptor;
            }
            catch (Exception ex)
            {
                // An exception from Create or either folder call becomes an invalid result
                // carrying its message, with Instance left unset.
                return new TestFileSystemResults { IsValid = false, ErrorMessage = ex.Message };
            }

            return testResult;
        }

        public string[] EnumNetworkMachines(ProviderType providerType)
        {
            string[] retStrings;
            using (var regKey = Registry.CurrentUser)
            {
                // CreateSubKey opens the key, creating it if absent; when NodesArray is missing,
                // GetValue gives null, so the method returns null.
                retStrings = (string[])regKey.CreateSubKey(@"Software\Calnorix\ZalriVio\FileDashboard\Nodes").GetValue("NodesArray");
            }

            return retStrings;
        }

        public ProviderDescriptor[] EnumMachineUsers(string machineName, ProviderType providerType)
        {
            string[] subKeys;
            using (var usersKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.Users, machineName))
            {
                // Skips the .DEFAULT profile and per-user class keys such as a SID ending in
                // _Classes, leaving one entry per loaded user SID.
                subKeys = usersKey.GetSubKeyNames().Where(
                        Subkey => !(Subkey.Contains(".DEFAULT") || Subkey.Contains("Classes"))).ToArray();
            }
            // Each SID costs one WMI query to the same machine to resolve its account name.
            return subKeys.Select(Subkey => new ProviderDescriptor() { Type = ProviderType.FSRPC, Name = machineName, UserSid = Subkey, UserName = this.GetUserName(machineName, Subkey) }).ToArray();
        }

        private string GetUserName(string machineName, String sidstring)
        {
            ManagementScope mScope = new ManagementScope(@"\\" + machineName + @"\root\cimv2");
            ManagementPath mPath = new ManagementPath("Win32_SID.SID='" + sidstring + "'");
            ManagementObject wmi = new ManagementObject(mScope, mPath, null);
            return wmi["AccountName"].ToString();
        }

        /// <summary>
        /// The impersonation members do nothing, and the getter returns null.
        /// </summary>
        public void OnRpcImpersonateRequired()
        {
        }

        public ImpersonationObject GetProviderFactoryImpersonationObject()
        {
            return null;
        }

        public void SetProviderFactoryImpersonationObject(ImpersonationObject impersonationObject)
        {
        }

        public void Dispose()
        {
            _asyncCallsManager.Dispose();
        }
    }
}
