
/*
 * Starts a version download from the login flow and reports through the given dialog.
 */
namespace ZalriVio.WCFConnector.Engines
{
    public interface IDownloadOperation
    {
        void DownloadNewVersionFromLogin(OperationRequest opRequest, IDownloadDialog formToShow);
    }
}
