/*
 * Uploader service kinds. WS is 0, so it is the default.
 */
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public enum HRUploaderServiceType
    {
        WS,
        Offline,
        Dual
    }
}
