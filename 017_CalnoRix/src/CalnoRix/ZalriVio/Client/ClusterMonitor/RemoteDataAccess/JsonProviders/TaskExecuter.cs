/*
 * Runs a caller's delegate over every item of a sequence on a small set of dedicated threads and
 * blocks until they all finish. ForEach, Select and SelectMany share one pattern. The source is
 * copied into a concurrent queue, up to MaxThreadCount threads drain it, and failures are
 * collected without stopping the work. After the wait, any collected failures are thrown together
 * as an AggregateException. RunSingleTask instead runs one function on one new thread and waits
 * for it.
 */
using log4net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Threading;

    public class TaskExecuter
    {
        private static readonly ILog logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.TaskExecuter");

        /// <summary>
        /// The pool size is the smaller of this value and the item count, so with 5, three items
        /// get 3 threads and twelve items get 5. With 0 the pool is empty, the countdown starts
        /// already set, and the call returns without running any item.
        /// </summary>
        private int _MaxThreadCount = 5;
        /// <summary>
        /// Applied to every thread these methods start.
        /// </summary>
        private ThreadPriority _Priority = ThreadPriority.AboveNormal;

        public int MaxThreadCount
        {
            get => _MaxThreadCount;
            set => _MaxThreadCount = value;
        }

        public ThreadPriority Priority
        {
            get => _Priority;
            set => _Priority = value;
        }

        public void ForEach<T>(IEnumerable<T> source, Action<T> action)
        {
            // The source is enumerated once, on the caller's thread, so the item count is known
            // before the pool is sized.
            ConcurrentQueue<T> tasks = new ConcurrentQueue<T>();
            foreach (var item in source)
                tasks.Enqueue(item);

            if (tasks.Count == 0)
                return; // empty loop

            Thread[] pool = new Thread[Math.Min(MaxThreadCount, tasks.Count)];
            CountdownEvent countdown = new CountdownEvent(pool.Length);
            ConcurrentBag<Exception> exceptions = new ConcurrentBag<Exception>();

            for (int i = 0; i < pool.Length; i++)
            {
                pool[i] = new Thread(() =>
                {
                    // Each worker keeps taking items until the queue is empty, so faster threads
                    // end up handling more items.
                    while (tasks.TryDequeue(out T item))
                    {
                        try
                        {
                            action(item);
                        }
                        catch (Exception ex)
                        {
                            // A failing item is recorded and the worker moves on, so every item is
                            // still attempted.
                            exceptions.Add(ex);
                        }
                    }

                    // Each worker signals once, after its loop ends, so the Wait below returns
                    // only when all workers have finished.
                    countdown.Signal();
                });

                pool[i].Priority = Priority;
                pool[i].Start();
            }

            countdown.Wait();

            // All failures are thrown together, and only after every worker has stopped.
            if (exceptions.Count > 0)
                throw new AggregateException(exceptions);
        }

        public IEnumerable<TResult> Select<T, TResult>(IEnumerable<T> source, Func<T, TResult> action)
        {
            ConcurrentQueue<T> tasks = new ConcurrentQueue<T>();
            foreach (var item in source)
                tasks.Enqueue(item);

            if (tasks.Count == 0)
                return new TResult[0];

            Thread[] pool = new Thread[Math.Min(MaxThreadCount, tasks.Count)];
            CountdownEvent countdown = new CountdownEvent(pool.Length);
            ConcurrentBag<Exception> exceptions = new ConcurrentBag<Exception>();
            // Results go into a bag, so the returned sequence does not follow the order of the
            // source.
            ConcurrentBag<TResult> results = new ConcurrentBag<TResult>();

            for (int i = 0; i < pool.Length; i++)
            {
                pool[i] = new Thread(() =>
                {
                    while (tasks.TryDequeue(out T item))
                    {
                        try
                        {
                            results.Add(action(item));
                        }
                        catch (Exception ex)
                        {
                            exceptions.Add(ex);
                        }
                    }

                    countdown.Signal();
                });

                pool[i].Priority = Priority;
                pool[i].Start();
            }

            countdown.Wait();

            if (exceptions.Count > 0)
                throw new AggregateException(exceptions);

            return results;
        }
        public IEnumerable<TResult> SelectMany<T, TResult>(IEnumerable<T> source, Func<T, IEnumerable<TResult>> action)
        {
            ConcurrentQueue<T> tasks = new ConcurrentQueue<T>();
            foreach (var item in source)
                tasks.Enqueue(item);

            if (tasks.Count == 0)
                return new TResult[0];

            Thread[] pool = new Thread[Math.Min(MaxThreadCount, tasks.Count)];
            CountdownEvent countdown = new CountdownEvent(pool.Length);
            ConcurrentBag<Exception> exceptions = new ConcurrentBag<Exception>();
            ConcurrentBag<TResult> results = new ConcurrentBag<TResult>();

            for (int i = 0; i < pool.Length; i++)
            {
                pool[i] = new Thread(() =>
                {
                    while (tasks.TryDequeue(out T item))
                    {
                        try
                        {
                            // The inner sequence is enumerated on the worker thread, so lazily
                            // produced results are also computed in parallel and are flattened
                            // into one bag.
                            foreach (TResult result in action(item))
                                results.Add(result);
                        }
                        catch (Exception ex)
                        {
                            exceptions.Add(ex);
                        }
                    }

                    countdown.Signal();
                });

                pool[i].Priority = Priority;
                pool[i].Start();
            }

            countdown.Wait();

            if (exceptions.Count > 0)
                throw new AggregateException(exceptions);

            return results;
        }

        public TResult RunSingleTask<TResult>(Func<TResult> action)
        {
            // The worker thread writes result or ex, and Join below makes these writes visible
            // before the caller reads them.
            TResult result = default;
            Exception ex = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    result = action();
                }
                catch (Exception e)
                {
                    ex = e;
                }
            })
            { Priority = Priority };
            thread.Start();
            thread.Join();
            if (ex != null)
            {
                // The full exception text is logged here, then the exception is thrown again on
                // the caller's thread.
                logger.Error(ex.ToString() ?? "");
                throw ex;
            }

            return result;
        }
    }
}
