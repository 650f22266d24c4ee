/*
 * Generic string serialization: Serialize turns a T into text, and Deserialize turns text back
 * into a T.
 */
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public interface IDataConverter
    {
        T Deserialize<T>(string defaultSchema);
        string Serialize<T>(T value);
    }
}
