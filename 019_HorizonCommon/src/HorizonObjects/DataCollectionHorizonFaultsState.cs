/*
 * Holds counters and timings that describe errors met during Horizon data collection, plus a
 * dictionary of current collection errors keyed by string. Update copies counters and timestamps
 * from another state into this one, and GetHashCode folds the error counts and durations into a
 * single int.
 */
using System;
using System.Collections.Generic;

namespace HorizonCommon.HorizonObjects
{
    public class DataCollectionHorizonFaultsState
    {
        /// <summary>
        /// Shared instance created once when the type is first used; being a public static field
        /// without readonly, any caller can mutate or replace it.
        /// </summary>
        public static DataCollectionHorizonFaultsState Default = new DataCollectionHorizonFaultsState();
        public DataCollectionHorizonFaultsState()
        {
            // Stamped once at construction in UTC; Update does not copy it, so an updated state
            // keeps its own creation time.
            CreationTime = DateTime.UtcNow;
        }
        Dictionary<string, int> _currentCollectionErrors = new Dictionary<string, int>();
        /// <summary>
        /// Returns the UTC time at which this state was created.
        /// </summary>
        public DateTime CreationTime { get; set; }
        public int TotalErrors;
        public long LongestModelQuerySec;
        public int ConnectionErrors;
        public int ConnectivityDataCollection;
        public int InfrastructureDataCollection;
        public int MachineDataCollectionErrors;
        public int PoolDataCollectionErrors;
        public int SessionDataCollectionErrors;
        public long LastFetchDataDurationSec;
        public long MaxFetchDataDurationSec;
        public int SessionNotAuthenticatedErrors;
        public int RequestedEntityDoesntExist;
        public int TimeoutErrors;
        public long LastSuccessfullCycleTimestamp;
        public long LastConnectHorizonTimestamp;
        public int ErrorsRatePerMin;
        public Dictionary<string, int> CurrentCollectionErrors
        {
            get
            {
                return _currentCollectionErrors;
            }
        }

        /// <summary>
        /// Overwrites fifteen fields from the given state; ErrorsRatePerMin, CreationTime and the
        /// CurrentCollectionErrors dictionary are not copied and keep this instance's values. A
        /// null state throws NullReferenceException on the first read.
        /// </summary>
        public void Update(DataCollectionHorizonFaultsState state)
        {
            this.TotalErrors = state.TotalErrors;
            this.LongestModelQuerySec = state.LongestModelQuerySec;
            this.LastFetchDataDurationSec = state.LastFetchDataDurationSec;
            this.ConnectionErrors = state.ConnectionErrors;
            this.ConnectivityDataCollection = state.ConnectivityDataCollection;
            this.SessionDataCollectionErrors = state.SessionDataCollectionErrors;
            this.PoolDataCollectionErrors = state.PoolDataCollectionErrors;
            this.MachineDataCollectionErrors = state.MachineDataCollectionErrors;
            this.InfrastructureDataCollection = state.InfrastructureDataCollection;
            this.TimeoutErrors = state.TimeoutErrors;
            this.SessionNotAuthenticatedErrors = state.SessionNotAuthenticatedErrors;
            this.MaxFetchDataDurationSec = state.MaxFetchDataDurationSec;
            this.LastConnectHorizonTimestamp = state.LastConnectHorizonTimestamp;
            this.LastSuccessfullCycleTimestamp = state.LastSuccessfullCycleTimestamp;
            this.RequestedEntityDoesntExist = state.RequestedEntityDoesntExist;
        }
        public override int GetHashCode()
        {
            // Multiply-then-xor over thirteen fields in a fixed order, wrapping on overflow
            // because of unchecked; the order matters, so swapping the values of two counters
            // usually changes the result. The two timestamps, ErrorsRatePerMin, CreationTime and
            // the dictionary are left out, so states that differ only in those hash alike.
            unchecked
            {
                int hash = 1430287;
                hash = hash * 7302013 ^ TotalErrors.GetHashCode();
                hash = hash * 7302013 ^ LongestModelQuerySec.GetHashCode();
                hash = hash * 7302013 ^ ConnectionErrors.GetHashCode();
                hash = hash * 7302013 ^ SessionNotAuthenticatedErrors.GetHashCode();
                hash = hash * 7302013 ^ ConnectivityDataCollection.GetHashCode();
                hash = hash * 7302013 ^ InfrastructureDataCollection.GetHashCode();
                hash = hash * 7302013 ^ MachineDataCollectionErrors.GetHashCode();
                hash = hash * 7302013 ^ PoolDataCollectionErrors.GetHashCode();
                hash = hash * 7302013 ^ SessionDataCollectionErrors.GetHashCode();
                hash = hash * 7302013 ^ TimeoutErrors.GetHashCode();
                // For the long durations GetHashCode xors the upper and lower 32 bits, so a value
                // below 2^32, such as 45 seconds, contributes 45.
                hash = hash * 7302013 ^ MaxFetchDataDurationSec.GetHashCode();
                hash = hash * 7302013 ^ LastFetchDataDurationSec.GetHashCode();
                hash = hash * 7302013 ^ RequestedEntityDoesntExist.GetHashCode();
                return hash;
            }
        }
    }
}
