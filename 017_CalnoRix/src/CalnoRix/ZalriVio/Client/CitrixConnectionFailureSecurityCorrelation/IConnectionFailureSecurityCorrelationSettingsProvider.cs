using System;

namespace CalnoRix.ZalriVio.Client.CitrixConnectionFailureSecurityCorrelation
{
    /// <summary>
    /// Timing settings for correlating connection failures with security events.
    /// </summary>
    public interface IConnectionFailureSecurityCorrelationSettingsProvider
    {
        /// <summary>
        /// How long the correlation data is kept.
        /// </summary>
        TimeSpan DataRetentionPeriod { get; }

        /// <summary>
        /// How often will the correlation  Handler run
        /// </summary>
        TimeSpan Interval { get; }
        
        /// <summary>
        /// Rows fetched per cluster query page.
        /// </summary>
        int ClusterQueryPageSize { get; }
        
        /// <summary>
        /// If iteration2 started across the iteration1 boundary (within <paramref name="IterationOverlapWindow"/>), 
        /// then iteration2 will build the data set starting with events that arrived during the <paramref name="Interval"/> boundaries
        /// plus the events from <paramref name="IterationOverlapWindow"/> before the iteration1 end date and time.
        /// </summary>
        TimeSpan IterationOverlapWindow { get; }
        
        /// <summary>
        /// Controls the correlation window. That is, the max amount of time after the connection failure event that the correlator look-up entries in the exchangeong, TS gateways, ADFS,... 
        /// </summary>
        
        TimeSpan CorrelationWindow { get; }
    }
}
