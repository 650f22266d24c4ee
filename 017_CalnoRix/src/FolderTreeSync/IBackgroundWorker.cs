/*
 * Async start, stop and pause operations for a background worker, each cancellable through a
 * token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace FolderTreeSync
{
    internal interface IBackgroundWorker
    {
        Task StartAsync(CancellationToken cancellationToken);

        Task StopAsync(CancellationToken cancellationToken);

        Task PauseAsync(CancellationToken cancellationToken);
    }
}
