/*
 * RDP connection states; Disconnected is the zero default.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public enum RDPState
    {
        Disconnected,
        Connecting,
        Connected
    }
}
