/*
 * Tracks error counts and timings for collection cycles against connection servers and turns them
 * into a diagnostics record. StartCycle resets the per-cycle counters and the per-server fault map
 * but carries the timings forward. Errors reported during the cycle are added to the aggregate
 * FaultsState and, for connection errors, to a per-server entry keyed by host name without port.
 * EndCycle records the cycle's duration, and CreateDiagnosticData treats any per-server fault as a
 * sign that stale data was used. Counters change through Interlocked and the dictionaries under
 * locks, so several threads can report at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API
{
    public class StateManager:IStateManager
    {
        private FaultsState _state = new FaultsState();

        /// <summary>
        /// Keys are host names with the port removed, compared ignoring case, so "CS1" and "cs1"
        /// share one entry.
        /// </summary>
        private Dictionary<string, FaultsState> _faultsRecordList =
            new Dictionary<string, FaultsState>(StringComparer.OrdinalIgnoreCase);

        private Stopwatch _timespanStopwatch = new Stopwatch();
        private readonly object _updateStatusTextLock = new object();
        /// <summary>
        /// Starts at construction time and moves forward only when CreateDiagnosticData sees a
        /// cycle with no per-server faults.
        /// </summary>
        private DateTime _lastNonStaleDataCollection = DateTime.UtcNow;
        private string _allConnectionServers = string.Empty;


        /// <summary>
        /// Counters and per-server faults reset at each cycle start, so they describe the current
        /// cycle only. The timings and the connect time carry over, as the cycle reports them.
        /// </summary>
        public void StartCycle()
        {
            _timespanStopwatch = Stopwatch.StartNew();
            var previous = _state;
            // A new instance zeroes every counter, and only these four timing fields survive into
            // the next cycle.
            _state = new FaultsState
            {
                LastFetchDataDurationSec = previous.LastFetchDataDurationSec,
                MaxFetchDataDurationSec = previous.MaxFetchDataDurationSec,
                LastSuccessfullCycleTimestamp = previous.LastSuccessfullCycleTimestamp,
                LastConnectHorizonTimestamp = previous.LastConnectHorizonTimestamp
            };
            _faultsRecordList.Clear();
        }

        public void EndCycle()
        {
            _timespanStopwatch.Stop();
            SetLastSuccessfullCycle(_timespanStopwatch);
        }

        public void ConnectionError(Type type, string server, Response error)
        {
            // A 409 response is dropped entirely: no per-server, aggregate or total count changes.
            if (error.ErrorCode == (int)HttpStatusCodes.Conflict)
                return;

            // For example, "cs1:443" becomes "cs1"; a null server stays null.
            var serverName = ExtractServerNameWithoutPort(server);
            lock (_faultsRecordList)
            {
                AddConnectionError(serverName, error);
            }
            AddToErrors(error.Error);
        }
        public void CollectionError(Type type, string error)
        {
            if (type == typeof(Computer))
            {
                // A type not listed here still raises TotalErrors and the per-message count
                // through AddToErrors.
                Interlocked.Increment(ref _state.MachineDataCollectionErrors);
            }
            else if (type == typeof(Pool))
            {
                Interlocked.Increment(ref _state.PoolDataCollectionErrors);
            }
            else if (type == typeof(Session))
            {
                Interlocked.Increment(ref _state.SessionDataCollectionErrors);
            }
            else if (type == typeof(ConnectionServer))
            {
                Interlocked.Increment(ref _state.ConnectivityDataCollection);
            }
            else if (type == typeof(Farm))
            {
                Interlocked.Increment(ref _state.InfrastructureDataCollection);
            }

            AddToErrors(error);
        }

        public Diagnostics CreateDiagnosticData()
        {
            // CollectionCycleTime is the last duration in whole seconds. Joining the dictionary
            // uses each KeyValuePair's text, giving e.g. "[timeout, 2],[denied, 1]".
            var diagnostics = new Diagnostics
            {
                CollectionCycleTime = (int)_state.LastFetchDataDurationSec,
                ConnectionServerCollector = _allConnectionServers,
                MachineCollector = Environment.MachineName,
                LastCollectionErrors = string.Join(",", _state.CurrentCollectionErrors),
            };

            // No per-server faults this cycle means fresh data, so now becomes the last non-stale
            // time. Otherwise the age is reported in whole minutes: last clean at 10:00 and a
            // report at 10:25 gives 25.
            if (_faultsRecordList.Count == 0)
            {
                diagnostics.LastNonStaleCollection = _lastNonStaleDataCollection = DateTime.UtcNow;
                diagnostics.TimeSinceLastNonStale = 0;
                diagnostics.HasLastCollectionUsedStale = false;
            }
            else
            {
                diagnostics.HasLastCollectionUsedStale = true;
                diagnostics.LastNonStaleCollection = _lastNonStaleDataCollection;
                diagnostics.TimeSinceLastNonStale =
                    (int)(DateTime.UtcNow - _lastNonStaleDataCollection).TotalMinutes;
            }
            return diagnostics;
        }
        /// <summary>
        /// Null returns the live aggregate object. An unknown server gets a new empty FaultsState
        /// that is not stored.
        /// </summary>
        public FaultsState GetFaultState(string server = null)
        {
            if (server == null)
            {
                return _state;
            }
            var serverName = ExtractServerNameWithoutPort(server);
            return _faultsRecordList.TryGetValue(serverName, out var faultsState) ? faultsState : new FaultsState();
        }
        private string ExtractServerNameWithoutPort(string server)
        {
            return server?.Split(':')[0];
        }

        public void UpdateConnectionServerList(string[] servers)
        {
            // The joined list is reported as ConnectionServerCollector in the diagnostics.
            _allConnectionServers = string.Join(",", servers);
        }

        private void AddToErrors(string error)
        {
            Interlocked.Increment(ref _state.TotalErrors);

            var collectionType = error;
            lock (_updateStatusTextLock)
            {
                // The message text is the key, so identical messages count up: the first gives 1,
                // the second 2.
                if (!_state.CurrentCollectionErrors.TryGetValue(collectionType, out var currentErrorCount))
                {
                    _state.CurrentCollectionErrors.Add(collectionType, 1);
                }
                else
                {
                    _state.CurrentCollectionErrors[collectionType] = currentErrorCount + 1;
                }
            }
        }

        /// <summary>
        /// Runs under the lock on the per-server dictionary: the requests of several collectors
        /// fail at the same time.
        /// </summary>
        private void AddConnectionError(string serverName, Response error)
        {
            // A new entry starts with TotalErrors at 1 rather than being incremented. It is stored
            // at the end, which is what adds new entries to the map.
            if (!_faultsRecordList.TryGetValue(serverName, out var faultsState))
            {
                faultsState = new FaultsState()
                {
                    TotalErrors = 1
                };
            }
            else
            {
                Interlocked.Increment(ref faultsState.TotalErrors);
            }

            AddConnectionError(faultsState, error.ErrorCode);
            _faultsRecordList[serverName] = faultsState;
        }

        private void AddConnectionError(FaultsState faultsState, int errorCode)
        {
            // Each code raises exactly one category in both the server entry and the aggregate.
            // 408 is a timeout, 401 unauthenticated, 404 a missing entity, and anything else a
            // connection error.
            if (errorCode == (int)HttpStatusCodes.RequestTimeout)
            {
                Interlocked.Increment(ref faultsState.TimeoutErrors);
                Interlocked.Increment(ref _state.TimeoutErrors);
                return;
            }

            if (errorCode == (int)HttpStatusCodes.Unauthorized)
            {
                Interlocked.Increment(ref faultsState.SessionNotAuthenticatedErrors);
                Interlocked.Increment(ref _state.SessionNotAuthenticatedErrors);
                return;
            }
            if (errorCode == (int)HttpStatusCodes.NotFound)
            {
                Interlocked.Increment(ref faultsState.RequestedEntityDoesntExist);
                Interlocked.Increment(ref _state.RequestedEntityDoesntExist);
                return;
            }

            Interlocked.Increment(ref faultsState.ConnectionErrors);
            Interlocked.Increment(ref _state.ConnectionErrors);
        }

        public void Connected()
        {
            // Stored as UTC ticks; StartCycle copies it, so it persists across cycles.
            Interlocked.Exchange(ref _state.LastConnectHorizonTimestamp, DateTime.UtcNow.Ticks);
        }

        private void SetLastSuccessfullCycle(Stopwatch summaryStopwatch)
        {
            // Integer division floors to whole seconds, so 2999 ms gives 2. The maximum spans all
            // cycles because StartCycle carries it over.
            var milliseconds = summaryStopwatch.ElapsedMilliseconds;
            Interlocked.Exchange(ref _state.LastSuccessfullCycleTimestamp, DateTime.UtcNow.Ticks);
            Interlocked.Exchange(ref _state.MaxFetchDataDurationSec, Math.Max(_state.MaxFetchDataDurationSec, milliseconds / 1000));
            Interlocked.Exchange(ref _state.LastFetchDataDurationSec, milliseconds / 1000);
        }

        /// <summary>
        /// Values are cast to int and compared against Response.ErrorCode.
        /// </summary>
        private enum HttpStatusCodes
        {
            Conflict = 409,
            RequestTimeout = 408,
            Unauthorized = 401,
            NotFound = 404,
        }
    }
}
