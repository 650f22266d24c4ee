/*
 * Runs one asynchronous delegate at a time and replaces any earlier run. Each call cancels the
 * previous run's token and waits up to 20 seconds for that run to signal completion. It then
 * installs a fresh token and completion source and runs its own delegate outside the lock.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class ManagedTaskRun
    {
        private readonly ILog _logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ManagedTaskRun");
        /// <summary>
        /// Admits one caller at a time to the handover that swaps the shared token and completion
        /// source.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Token and signal of the most recent run, replaced by each call while holding the
        /// semaphore.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private TaskCompletionSource<bool> _completionTask;
        private const int DefaultTimeOut = 20000;

        public async Task<bool> RunSingleTaskSafe(Func<CancellationToken, Task<bool>> asyncDelegate)
        {
            CancellationTokenSource cancellationTokenSource = null;
            TaskCompletionSource<bool> completionTask = null;
            try
            {
                await _semaphore.WaitAsync();

                if (_cancellationTokenSource != null)
                {
                    _logger.Info($"Cancelling previous task. [{Task.CurrentId}]");
                    _cancellationTokenSource.Cancel();
                }

                if (_completionTask != null)
                {
                    // Whichever finishes first wins, either the previous run's signal or the 20000
                    // ms delay; both paths go on to start the new run.
                    var taskCompleted = await Task.WhenAny(_completionTask.Task, Task.Delay(DefaultTimeOut));
                    if (taskCompleted == _completionTask.Task)
                        _logger.Info(
                            $"completionTask for previous task was signalled, Task= {taskCompleted.Status}. Starting new task..  [{Task.CurrentId}]");
                    else
                        _logger.Info(
                            $"completionTask was not signalled. Timeout after {DefaultTimeOut}. Reset enterTask lock (anyway) and start new task..  [{Task.CurrentId}]");
                }

                _completionTask = completionTask = new TaskCompletionSource<bool>();
                _cancellationTokenSource = cancellationTokenSource = new CancellationTokenSource();
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
            finally
            {
                _semaphore.Release();
            }

            // Awaited after the semaphore is released, so a later call can cancel this run
            // mid-flight.
            return await RunTask(asyncDelegate, completionTask, cancellationTokenSource.Token);
        }

        private async Task<bool> RunTask(Func<CancellationToken, Task<bool>> asyncDelegate,
            TaskCompletionSource<bool> completionTask,
            CancellationToken cancellationToken)
        {
            var taskResult = false;
            try
            {
                _logger.Debug($"Running Task for {asyncDelegate.Method}..  [{Task.CurrentId}]");
                taskResult = await asyncDelegate(cancellationToken);
                // Finishing the source releases a waiting later call, which only logs the status.
                completionTask.TrySetCanceled();
                _logger.Debug($"Task completed or cancelled. TaskResult = {taskResult}.  [{Task.CurrentId}]");
            }
            catch (Exception e)
            {
                // Faulting the source also releases a waiting caller; the exception is not
                // rethrown, so false is returned.
                var completed = completionTask.TrySetException(e);
                _logger.Error($"Running method {asyncDelegate.Method} in task has failed.  [{Task.CurrentId}] \n Ex= {e}");
            }

            return taskResult;
        }
    }
}
