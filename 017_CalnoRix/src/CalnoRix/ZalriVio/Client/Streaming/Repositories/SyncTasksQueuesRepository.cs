/*
 * Runs each action at once on the caller's thread. The sync object and the returned bool are
 * ignored, so nothing is queued or removed.
 */
using log4net;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.Repositories
{
    public class SyncTasksQueuesRepository : IActionsRepository
    {
        private readonly static ILog s_log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.DataUpdaters.SinglethreadedTasksQueuesRepository");

        public void Add(object syncObj, Func<bool> action)
        {
            action.Invoke();
        }
    }
}
