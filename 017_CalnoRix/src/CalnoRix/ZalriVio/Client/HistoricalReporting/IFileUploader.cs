/*
 * Uploads one file per request and reports success as a bool. The abort flag is set separately.
 */
namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public interface IFileUploader
    {
        bool UploadFile(UploadFileRequest request);
        void SetAbort(bool abort);
    }
}
