using System;
using System.Collections.Generic;

namespace ZalriVio.Horizon.API
{
    /// <summary>
    /// Counters of collection faults and cycle timings gathered while querying the Horizon API.
    /// </summary>
    public class FaultsState
    {
        private Dictionary<string, int> currentCollectionErrors = new Dictionary<string, int>();

        #region Public Constructors

        public FaultsState()
        {
            // Stamped in UTC so the creation time compares alike across machines in different time
            // zones.
            CreationTime = DateTime.UtcNow;
        }

        #endregion Public Constructors


        #region Public Properties

        public DateTime CreationTime { get; set; }
        /// <summary>
        /// One shared instance built when the type is first used; its fields are public and
        /// writable, so a change through it is seen by every user of Default.
        /// </summary>
        public static FaultsState Default = new FaultsState();

        /// <summary>
        /// The amount of times we had errors which didnt let us get all the data from Horizon API either because it was missing or had an exception
        /// when we tried to query it.
        /// </summary>
        public int TotalErrors;

        /// <summary>
        /// Number of errors per minute based on the rate of the errors
        /// </summary>
        public int ErrorsRatePerMin;

        /// <summary>
        /// The longest time we had to wait for one of our Queries to run on Horizon View API
        /// </summary>
        public long LongestModelQuerySec;

        /// <summary>
        /// Exceptions which were thrown when querying Horizon View API
        /// </summary>
        public int ConnectionErrors;

        /// <summary>
        /// Amount of times we had no connectivity data due to errors in the collection process
        /// </summary>
        public int ConnectivityDataCollection;

        /// <summary>
        /// Amount of times we had no infrastructure data due to errors in the collection process
        /// </summary>
        public int InfrastructureDataCollection;

        /// <summary>
        /// Amount of times we had no machines data due to errors in the collection process
        /// </summary>
        public int MachineDataCollectionErrors;

        /// <summary>
        /// Amount of times we had no pools data due to errors in the collection process
        /// </summary>
        public int PoolDataCollectionErrors;

        /// <summary>
        /// Amount of times we had no sessions data due to errors in the collection process
        /// </summary>
        public int SessionDataCollectionErrors;
        /// <summary>
        /// Last fetch cycle duration in seconds
        /// </summary>
        public long LastFetchDataDurationSec;
        /// <summary>
        /// Max fetch cycle duration in seconds
        /// </summary>
        public long MaxFetchDataDurationSec;
        /// <summary>
        /// Number of times that requests to the Horizon API were replied as not authenticated.
        /// </summary>
        public int SessionNotAuthenticatedErrors;

        /// <summary>
        /// A requested machine do not exist in Horizon
        /// </summary>
        public int RequestedEntityDoesntExist;

        /// <summary>
        /// Number of timeout errors received from Horizon.
        /// </summary>
        public int TimeoutErrors;

        /// <summary>
        /// The unix timestamp of the last cycle we had which didn't end up with errors.
        /// </summary>
        public long LastSuccessfullCycleTimestamp;

        /// <summary>
        /// The unix timestamp of the last time we had a successful HTTP connection to Horizon.
        /// </summary>
        public long LastConnectHorizonTimestamp;

        /// <summary>
        /// Amount of current errors by error type.
        /// </summary>
        public Dictionary<string, int> CurrentCollectionErrors
        {
            // Returns the live dictionary, not a copy, so callers add and change counts directly
            // in this state.
            get { return currentCollectionErrors; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Copies the counters and timings from another state, but not CurrentCollectionErrors,
        /// ErrorsRatePerMin or CreationTime, which stay those of this instance. A null state throws
        /// NullReferenceException.
        /// </summary>
        public void Update(FaultsState state)
        {
            TotalErrors = state.TotalErrors;
            LongestModelQuerySec = state.LongestModelQuerySec;
            LastFetchDataDurationSec = state.LastFetchDataDurationSec;
            ConnectionErrors = state.ConnectionErrors;
            ConnectivityDataCollection = state.ConnectivityDataCollection;
            SessionDataCollectionErrors = state.SessionDataCollectionErrors;
            PoolDataCollectionErrors = state.PoolDataCollectionErrors;
            MachineDataCollectionErrors = state.MachineDataCollectionErrors;
            InfrastructureDataCollection = state.InfrastructureDataCollection;
            TimeoutErrors = state.TimeoutErrors;
            SessionNotAuthenticatedErrors = state.SessionNotAuthenticatedErrors;
            MaxFetchDataDurationSec = state.MaxFetchDataDurationSec;
            LastConnectHorizonTimestamp = state.LastConnectHorizonTimestamp;
            LastSuccessfullCycleTimestamp = state.LastSuccessfullCycleTimestamp;
            RequestedEntityDoesntExist = state.RequestedEntityDoesntExist;
        }

        /// <summary>
        /// Combines the counters into one value so a change in any of them gives a different hash
        /// in practice. The timestamps, ErrorsRatePerMin, CreationTime and the per-type dictionary
        /// are left out, so states differing only in those hash alike. Equals is not overridden, so
        /// equality stays by reference.
        /// </summary>
        public override int GetHashCode()
        {
            // Multiplying by 7302013 overflows int quickly; unchecked lets it wrap instead of
            // throwing when the project checks arithmetic.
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
                hash = hash * 7302013 ^ MaxFetchDataDurationSec.GetHashCode();
                hash = hash * 7302013 ^ LastFetchDataDurationSec.GetHashCode();
                hash = hash * 7302013 ^ RequestedEntityDoesntExist.GetHashCode();
                return hash;
            }
        }
        #endregion Public Methods
    }
}
