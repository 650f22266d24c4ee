/*
 * Base for observers that receive a full snapshot of records keyed by id and turn it into add,
 * update and remove calls for derived classes. OnNext accepts at most one snapshot per interval
 * and lets only one update run at a time. It compares each snapshot with the previous one: keys
 * that are new are added, keys present in both are updated when StatusChanged reports a change,
 * and keys that have disappeared are removed.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZalriVio.Horizon.API.Services
{
    public abstract class ObserverBase<T> : IObserver<Dictionary<string, T>> where T : Record
    {
        private readonly TimeSpan minimalUpdateInterval;
        private Dictionary<string, T> previousRecords;
        protected readonly ILog log;

        /// <summary>
        /// MinValue lets the first snapshot pass the throttle check.
        /// </summary>
        private DateTime lastUpdated = DateTime.MinValue;
        private readonly SemaphoreSlim updateSemaphore = new SemaphoreSlim(1, 1);

        public ObserverBase(TimeSpan frequency)
        {
            minimalUpdateInterval = frequency;
            this.log = LogManager.GetLogger(GetType());
        }

        public void OnCompleted()
        {
            // no logic required
        }

        public void OnError(Exception error)
        {
            // no logic required
        }

        public void OnNext(Dictionary<string, T> value)
        {
            // Skips a snapshot that arrives within the interval after the last successful update;
            // with a 30 s interval, a snapshot arriving 20 s later is dropped.
            if (lastUpdated.Add(minimalUpdateInterval) > DateTime.UtcNow)
            {
                log.Debug($"Server update skipped. last updated {lastUpdated}");
                return;
            }

            // Waits at most one interval for an update that is already running; if the semaphore
            // is not free by then, the snapshot is dropped.
            if (!updateSemaphore.Wait(minimalUpdateInterval))
            {
                log.Warn($"Server update still in progress. last updated {lastUpdated}");
                return;
            }

            if (value == null || value.Count == 0)
            {
                log.Warn("Server update skipped. No servers in the list");
                updateSemaphore.Release();
                return;
            }

            log.Debug($"Server update started. last updated {lastUpdated}");

            try
            {
                // The first snapshot adds every record and skips Complete; the finally block still
                // releases the semaphore after this return.
                if (previousRecords == null)
                {
                    foreach (T connectionServer in value.Values)
                    {
                        this.AddRecord(connectionServer);
                    }

                    previousRecords = value;
                    lastUpdated = DateTime.UtcNow;
                    return;
                }

                foreach (KeyValuePair<string, T> connectionServerEntry in value)
                {
                    if (previousRecords.TryGetValue(connectionServerEntry.Key, out T previousValue))
                    {
                        if (this.StatusChanged(previousValue, connectionServerEntry.Value))
                        {
                            this.UpdateRecord(connectionServerEntry.Value);
                        }

                        // Removing each matched key leaves previousRecords holding only the keys
                        // missing from the new snapshot, and the next loop removes those.
                        previousRecords.Remove(connectionServerEntry.Key);
                    }
                    else
                    {
                        this.AddRecord(connectionServerEntry.Value);
                    }
                }

                foreach (KeyValuePair<string, T> removedConnectionServer in previousRecords)
                {
                    this.RemoveRecord(removedConnectionServer.Value);
                }

                this.Complete();

                lastUpdated = DateTime.UtcNow;
                previousRecords = value;
            }
            catch (Exception e)
            {
                log.Error($"Error occurs during connection pool servers update", e);
                // Clearing the baseline makes the next snapshot add every record again. Because
                // lastUpdated is not changed here, that next snapshot is not throttled.
                previousRecords = null;
            }
            finally
            {
                updateSemaphore.Release();
            }
        }

        protected abstract bool StatusChanged(T oldValue, T server);

        protected virtual void Complete() { }

        protected abstract void UpdateRecord(T connectionServer);

        protected abstract void RemoveRecord(T connectionServer);

        protected abstract void AddRecord(T connectionServer);
    }
}
