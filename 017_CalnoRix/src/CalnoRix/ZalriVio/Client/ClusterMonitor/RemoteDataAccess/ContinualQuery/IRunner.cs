/*
 * Gives each continual query and runner a lifecycle: a State, plus Start and Stop tied to a
 * request id and a cancellation token. Runners are disposable.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public interface IRunner : IContinualQueryInfo, IDisposable
    {
        /// <summary>
        /// Gets the state of the runner
        /// </summary>
        StateEnum State { get; }

        Task Start(string requestId, CancellationToken cancellationToken);

        Task Stop(string requestId, CancellationToken cancellationToken, bool isSelfExpired = false);
    }
}
