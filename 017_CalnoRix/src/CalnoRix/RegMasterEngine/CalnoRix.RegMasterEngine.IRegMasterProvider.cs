using log4net;
using CalnoRix.RegMasterShared;


namespace CalnoRix.RegMasterEngine
{
    /// <summary>
    /// This interfaces hides the sharing mechanism for the RegMaster engine
    /// </summary>
    public interface IRegMasterProvider
    {
        /// <summary>
        /// Builds a remote hive provider from a descriptor. TestProviderDescriptor checks a
        /// descriptor and returns the outcome as TestHiveResults.
        /// </summary>
        IRemoteHiveProvider Create(Dashboards.Shared.ProviderDescriptor ProviderDescriptor);

        /// <summary>
        /// Returns a list of machine names that permit remote registry
        /// </summary>
        string[] EnumNetworkMachines();

        /// <summary>
        /// Returns list of logged in users into a given machine
        /// </summary>
        Dashboards.Shared.ProviderDescriptor[] EnumMachineUsers(string machineName);

        TestHiveResults TestProviderDescriptor(Dashboards.Shared.ProviderDescriptor hive);
    }
}
