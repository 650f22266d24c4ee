using CalnoRix.ZalriVio.Engine;

namespace CalnoRix.ZalriVio.Client
{
    public static class ItemTypeExtensions
    {
        /// <summary>
        /// Returns true if the given item type is a type that ZalriVio places under the Extension node
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public static bool IsExtension(this eItemType itemType)
        {
            switch (itemType)
            {
                // Only these six types sit under the Extension node; any type not listed here,
                // including new enum values, returns false and stays out of it.
                case eItemType.Hypervisor:
                case eItemType.XDSite:
                case eItemType.AwsConnection:
                case eItemType.AzureConnection:
                case eItemType.NetScalerConnection:
                case eItemType.LinuxDataCollectorConnection:
                    return true;
                default:
                    return false;
            }
        }
    }
}
