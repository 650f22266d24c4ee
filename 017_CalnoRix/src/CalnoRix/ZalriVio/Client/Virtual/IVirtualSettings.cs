/*
 * Lists three agent protocols and declares reading options and returning VirtualSettings.
 */
namespace CalnoRix.ZalriVio.Client.Virtual
{
    public enum VirtualAgentProtocol
    {
        Tcp,
        Http,
        GRPC
    }

    public interface IVirtualSettings
    {
        VirtualSettings GetVirtualSettings();
        void ReadOptions();
    }
}
