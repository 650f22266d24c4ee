/*
 * Cloud, OnPrem or Streaming, numbered 0 to 2. Cloud is the default.
 */
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.IOProvider
{
    public enum IOProviderType
    {
        Cloud, OnPrem, Streaming
    }
}
