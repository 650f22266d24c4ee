/*
 * Returns an RDP server address as a string.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public interface IRDPConnection
    {
        string GetRDPServerAddress();
    }
}
