/*
 * Describes a folder by id and name, with its parent guid, its kind string and a settable stub
 * flag, and lists the known kind strings. Kind strings mix casing: some are camelCase like
 * "deliveryGroup", others PascalCase like "DesktopPool".
 */
namespace CalnoRix.ZalriVio.Client.Records.Folders
{
    public interface IVolatileFolder
    {
        string ID { get; }
        string sName { get; }

        string GetParentGuid();
        string GetFolderKind();
        bool IsStubRecord { get; set; }
    }

    /// <summary>
    /// Compare kinds against these constants rather than typed text; for example,
    /// GeneralHypervisorFolder's value is "hfolder", not its name.
    /// </summary>
    public static class VolatileFolderKinds
    {
        // deliveryGroup
        public const string DeliveryGroup = "deliveryGroup";

        // deliveryGroupFolder
        public const string DeliveryGroupFolder = "deliveryGroupFolder";

        // hyperVHost
        public const string HyperVHost = "hyperVHost";

        
        // datacenter
        public const string DataCenter = "datacenter";
        
        // cluster
        public const string Cluster = "cluster";

        // vmwarefolder
        public const string GeneralHypervisorFolder = "hfolder";

        //Horizon DesktopPool
        public const string DesktopPool = "DesktopPool";

        // vsan
        public const string VSAN = "vsan";
       
        public const string RdsDesktopPool = "RdsDesktopPool";
        
        public const string Farm = "Farm";

        //azure res group folder.
        public const string AzureResourceGroup = "azureResourceGroup";
        /// <summary>
        /// Gpu follows the PascalCase pattern like Farm.
        /// </summary>
        public const string Gpu = "Gpu";
    }
}
