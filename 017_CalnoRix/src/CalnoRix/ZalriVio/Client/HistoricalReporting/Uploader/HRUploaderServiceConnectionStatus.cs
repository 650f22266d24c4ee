/*
 * Disconnected is 0, so a default status is Disconnected.
 */
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public enum HRUploaderServiceConnectionStatus
    {
        Disconnected,
        Connected,
    }
}
