/*
 * Downloads a given SBA version and returns the remediation response asynchronously.
 */
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using ZalriVio.WCFConnector.Engines;

namespace CalnoRix.ZalriVio.Client
{
    public interface ISbaDownloadManager
    {
        Task<SbaRemediateResponse> DownloadSba(SBAVersion sba);
    }
}
