/*
 * Dialog for a new-version download: show it, report progress as a double, signal unzipping, and
 * close it.
 */
using System.Windows.Forms;

namespace ZalriVio.WCFConnector.Engines
{
    public interface IDownloadDialog
    {
        void CloseDownloadDialog();
        void ProgressChanged(double percentage);
        DialogResult ShowDownloadDialog();
        bool IsDisposing { get; }
        void StartUnzipFile();
    }
}
