/*
 * Holds two small helpers: an extension that trims one keyed configuration collection to the keys
 * of another, and a task that completes once a given percentage of other tasks have finished.
 */
using ZalriVio.Configuration.Common.Client;
using ZalriVio.ConfigurationModels;
using log4net;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.Store.Domain;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Caching;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Web.Services.Description;
using System.Xml.Linq;

namespace A
{
    internal static class WAP
    {
        /// <summary>
        /// Removes from target every key that source does not have. Nothing is added or updated.
        /// </summary>
        internal static void J<TItem>(this CalnoRix.Configuration.KeyedConfigurationCollection<TItem> target, CalnoRix.Configuration.KeyedConfigurationCollection<TItem> source) where TItem : CalnoRix.Configuration.IKeyedItem
        {
            // The keys are copied into a list first, so removing items does not change the
            // collection while it is being enumerated.
            foreach (var s in target.Keys.Where(k => !source.Keys.Contains(k)).ToList())
            {
                target.Remove(s);
            }
        }
    }

    internal static class DRP
    {
        public static Task J(IReadOnlyCollection<Task> tasks, int percentage)
        {
            // The required count rounds up. Five tasks at 50 percent gives ceil(2.5), which is 3.
            // A value of 100 percent waits for all tasks.
            int requiredCount = (int)Math.Ceiling(tasks.Count * percentage / 100d);
            if (requiredCount <= 0)
            {
                return Task.CompletedTask;
            }

            // Continuations of the returned task run asynchronously, so awaiting code does not run
            // inline inside the continuation of the last finished task.
            var completionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            int completedCount = 0;
            Action<Task> onCompleted = task =>
            {
                if (Interlocked.Increment(ref completedCount) == requiredCount)
                {
                    completionSource.TrySetResult(true);
                }
            };

            foreach (var task in tasks)
            {
                // Faulted and cancelled tasks count as finished too. The interlocked increment
                // counts each one exactly once, even when tasks finish at the same time.
                task.ContinueWith(onCompleted, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
            }

            return completionSource.Task;
        }
    }
}
