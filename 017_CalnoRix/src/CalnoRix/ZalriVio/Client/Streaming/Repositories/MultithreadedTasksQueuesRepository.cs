/*
 * Runs actions one after another per sync object, while actions for different sync objects may run
 * concurrently. Each key gets a SyncObjectQueue that chains its actions as task continuations.
 * When an action returns true, the key's queue is removed, and the next Add for that key starts a
 * fresh chain. Exceptions are logged as warnings inside the wrapper, so a failing action does not
 * stop later ones from running.
 */
using log4net;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Streaming.Repositories
{
    public class MultithreadedTasksQueuesRepository : IActionsRepository
    {
        private readonly static ILog s_log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.DataUpdaters.MultithreadedTasksQueuesRepository");

        private readonly ConcurrentDictionary<object, SyncObjectQueue> r_syncObjToActions = new ConcurrentDictionary<object, SyncObjectQueue>();

        public void Add(object syncObj, Func<bool> action)
        {
            if (!r_syncObjToActions.TryGetValue(syncObj, out SyncObjectQueue updateHelper))
            {
                updateHelper = new SyncObjectQueue(syncObj);
                r_syncObjToActions[syncObj] = updateHelper;
            }

            Task task = updateHelper.EnqueueAction(() =>
            {
                try
                {
                    // A true result means the work for this key is finished. The dictionary entry
                    // is dropped so the queue can be collected.
                    if (action())
                    {
                        _ = r_syncObjToActions.TryRemove(syncObj, out SyncObjectQueue _);
                    }
                }
                catch (Exception ex)
                {
                    s_log.Warn(ex);
                }
            });
            s_log.Debug($"Enqueue::action {syncObj} has been added to updates queue");
        }

        private class SyncObjectQueue
        {
            private readonly object r_actionObject;
            /// <summary>
            /// Starts as an already completed task, so the first enqueued action is scheduled
            /// without waiting on anything.
            /// </summary>
            private Task r_updateTask = Task.FromResult(false);

            public SyncObjectQueue(object obj)
            {
                r_actionObject = obj;
            }

            public Task EnqueueAction(Action action)
            {
                // The continuation ignores the antecedent task, so each action runs after the
                // previous one whatever that one's outcome was.
                var newTask = r_updateTask.ContinueWith((_) => action());
                r_updateTask = newTask;
                return r_updateTask;
            }
        }
    }
}
