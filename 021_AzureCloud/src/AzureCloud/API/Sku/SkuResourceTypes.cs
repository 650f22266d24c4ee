/*
 * SKU resource type strings; hosts is a nested type, written with a slash.
 */
namespace AzureCloud.API.Sku
{
    public static class SkuResourceTypes
    {
        public const string availabilitySets  = "availabilitySets";
        public const string disks = "disks";
        public const string hosts = "hostGroups/hosts";
        public const string snapshots = "snapshots";
        public const string virtualMachines = "virtualMachines";
    }
}
