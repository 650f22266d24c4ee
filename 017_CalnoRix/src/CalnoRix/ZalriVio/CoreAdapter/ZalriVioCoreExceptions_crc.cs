using System;

namespace CalnoRix.ZalriVio.CoreAdapter {
    /// <summary>
    /// Wraps the failure that stopped cached configuration from loading, keeping the original
    /// exception as the inner exception.
    /// </summary>
    public class CachedConfigurationLoadFailedException : Exception {

        public CachedConfigurationLoadFailedException(string message, Exception innerException) : base(message, innerException) {

        }
    }

    /// <summary>
    /// An exception to be raised in case the fetching of a configuration, or pending updates, got stuck over the entire timeout supplied.
    /// </summary>
    public class GetPendingUpdatesRequestCanceledException : Exception {

        public GetPendingUpdatesRequestCanceledException() {

        }
    }
    
}
