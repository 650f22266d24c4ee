/*
 * Base helper contract exposing a folder tree and a monitor id string.
 */
using CalnoRix.ZalriVio.Client.Records;

namespace paConsole.UI.ElvaVelMonitor
{
    public interface ICUClusterBaseUIBLLHelper
    {
        paFolderTree FolderTree { get; }
        string MonitorId { get; }
    }
}
