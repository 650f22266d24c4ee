/*
 * Image states with Folder fixed at 0 and the rest following at 1 to 4.
 */
namespace paConsole.UI.TreeViews
{
    public enum RDPFlatViewSourceImageState
    {
        Folder = 0,
        MachineConnected,
        MachineDisconnected,
        Connected,
        Disconnected
    }
}
