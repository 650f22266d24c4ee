/*
 * Ties a server version to a completion signal that waiters can await through OnCompletedTask
 * until Completed is called.
 */
using System.Threading.Tasks;

namespace ZalriVio.Core.Services
{
    class BackupTaskState
    {
        private readonly long _serverVersion;
        private readonly TaskCompletionSource<bool> _onCompletedTask;

        public BackupTaskState(long serverVersion)
        {
            _serverVersion = serverVersion;
            _onCompletedTask = new TaskCompletionSource<bool>();
        }

        public long ServerVersion => _serverVersion;
        
        public Task OnCompletedTask => _onCompletedTask.Task;

        /// <summary>
        /// SetResult throws if the task is already completed, so Completed may run only once per
        /// state.
        /// </summary>
        public void Completed()
        {
            _onCompletedTask.SetResult(true);
        }
    }
}
