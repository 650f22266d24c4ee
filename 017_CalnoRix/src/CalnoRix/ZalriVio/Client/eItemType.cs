/*
 * Kinds of tree items with explicit values 0 to 19, so each member keeps its number whatever order
 * members are declared in. Most providers, such as AWS, Azure, NetScaler, Linux data collector and
 * GPU, have a folder and a connection kind.
 */
namespace CalnoRix.ZalriVio.Client
{
    public enum eItemType
    {
        Folder = 0,
        Computer = 1,
        RDP = 2,
        HFolder = 3,
        Hypervisor = 4,
        XDFolder = 5,
        XDSite = 6,
        AwsFolder = 7,
        AwsConnection = 8,
        AwsComputer = 9,
        AzureConnection = 10,
        NetScalerFolder = 11,
        NetScalerConnection = 12,
        LinuxDataCollectorFolder = 13,
        LinuxDataCollectorConnection = 14,
        AzureResourceGroup = 15,
        Site = 16,
        Cluster = 17,
        GpuFolder = 18,
        GpuConnection = 19
    }
}
