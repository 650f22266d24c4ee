using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.CUCatalogService
{
    /// <summary>
    /// Runs asynchronous work one piece at a time: a caller waits until the work before it has
    /// finished.
    /// </summary>
    public class SemaphoreLocker
    {
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public async Task LockAsync(Func<Task> worker)
        {
            await _semaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                await worker().ConfigureAwait(false);
            }
            finally
            {
                _semaphore.Release();
            }
        }
    }
}
