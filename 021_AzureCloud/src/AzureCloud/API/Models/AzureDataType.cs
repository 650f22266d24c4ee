/*
 * Azure data kinds as distinct single-bit values, which can be combined with bitwise OR.
 */
namespace AzureCloud.API.Models
{
    public enum AzureDataType
    {
        Subscriptions = 1, //Do not change the order of items, the order matters!
        VirtualMachine = 2,
        Disk = 4,
        GeoRegion = 8,
        Usages = 16,
        Metrics = 32,
        ResourceGroups = 64,
        HostPools = 128,
        ApplicationGroups = 256,
        Health = 512,
        Workspaces = 1024,
        SessionHosts = 2048,
        UserSessions = 4096,
        AzureBaseApplications = 8192,
        AzureBaseDesktops = 16384,
        Costs = 32768,
        Application =65536,
        VirtualMachineScaleSets = 131072,
        VirtualMachineScaleSetsVMs = 262144,
        Tenant = 524288,
        /// <summary>
        /// 2 | 4 gives 6. Because the enum has no Flags attribute, ToString prints a name only for
        /// defined values such as this one, and digits for any other combination.
        /// </summary>
        VirtualMachineAndDisk = VirtualMachine | Disk,
        SkuDetails = 1048576,
        ForecastCosts = 4194304,
        LastBillingMonthCosts = 8388608,
        RegionCosts = 16777216,
        Budgets = 33554432,
        RunCostDetailsReportGeneration = 67108864,
        AnnualCosts = 134217728,
        NetworkInterfaces = 268435456,
        /// <summary>
        /// This value is 2^29. With int as the underlying type, 2^30 is the only positive single
        /// bit still free.
        /// </summary>
        Location = 536870912
    }
}
