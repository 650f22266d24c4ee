using System.Threading;
using System.Threading.Tasks;
using log4net;
using Polly;
using CalnoRix.ZalriVio.ScriptBasedActions.Domain;
using ZalriVio.WCFConnector.Engines;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Helper for SBA downloads that deals with already downloaded items and with time limits.
    /// </summary>
    public interface ISbaDownloadManagerHelper
    {
        /// <summary>
        /// Checks if additional downloading isn't required
        /// If it's an agent version already added before _or_ SBA is already downloaded (When User clicks download on each process)
        /// user will have to wait to sync with server until download is completed
        /// If SBA was already downloaded: user will have to wait for download of already downloaded SBA
        /// </summary>
        /// <param name="sbaId"></param>
        bool IsDownloadedAndUsed(string sbaId);
        /// <summary>
        /// Returns whether the task finished within Timeout.
        /// </summary>
        Task<bool> IsTaskCompletedOnTime(Task task1);
        /// <summary>
        /// Time limit used by IsTaskCompletedOnTime.
        /// </summary>
        int Timeout { get; }
    }
}
