/*
 * Orders the detail of file upload logging from Minimal at 0, through Retry, to Full at 2.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public enum FileUploadLogLevel
    {
        Minimal = 0,
        Retry = 1,
        Full = 2
    }
}
