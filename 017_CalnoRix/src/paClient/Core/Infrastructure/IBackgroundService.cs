/*
 * Contract for a cancellable background service with separate asynchronous start, execute and stop
 * steps.
 */
using System.Threading;
using System.Threading.Tasks;

namespace paClient.Core.Infrastructure
{
	internal interface IBackgroundService
	{
		Task StartAsync(CancellationToken cancellationToken);
		Task ExecuteAsync(CancellationToken cancellationToken);
		Task StopAsync(CancellationToken cancellationToken);
	}
}
