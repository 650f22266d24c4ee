/*
 * Declares an asynchronous, cancellable upload of agent data described by a message, reporting the
 * outcome as a boolean.
 */
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
    public interface IAgentDataZipUploadService
    {
        Task<bool> UploadAgentDataAsync(UploadAgentDataMessage message, CancellationToken cancellationToken);
    }
}
