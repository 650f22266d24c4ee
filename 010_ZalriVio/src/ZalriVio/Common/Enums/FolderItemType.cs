/*
 * Folder item kinds valued by order from None 0 to Computer 18; inserting a member shifts every
 * later value.
 */
namespace ZalriVio.Common.Enums
{
    public enum FolderItemType
    {
        None,
        AwsConnection,
        AwsFolder,
        AzureConnection,
        Folder,
        HypervisorConnection,
        HypervisorFolder,
        LinuxDCConnection,
        LinuxDCFolder,
        NetScalerConnection,
        NetScalerFolder,
        RdpConnection,
        XDBroker,
        XDDeliveryGroup,
        XDEnvironment,
        XDFarm,
        XDFolder,
        XDSiteConnection,
        Computer
    }
}
