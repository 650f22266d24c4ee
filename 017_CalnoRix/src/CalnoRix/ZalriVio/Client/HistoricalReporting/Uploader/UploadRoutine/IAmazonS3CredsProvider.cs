/*
 * Obtains, applies and resets uploader credentials held as an UploaderCredentials object.
 */
using CalnoRix.ZalriVio.Uploader;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine
{
    public interface IAmazonS3CredsProvider
    {
        UploaderCredentials ObtainCreds();
        void ApplyCreds(UploaderCredentials creds);
        void ResetCreds();
    }
}
