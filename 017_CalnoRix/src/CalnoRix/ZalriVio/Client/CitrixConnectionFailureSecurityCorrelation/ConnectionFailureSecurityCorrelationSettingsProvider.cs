using ZalriVio.ConfigurationModels.Models.OrganizationSettings;
using CalnoRix.ZalriVio.CoreComponents;
using System;

namespace CalnoRix.ZalriVio.Client.CitrixConnectionFailureSecurityCorrelation
{
    /// <summary>
    /// Provides configuration settings for the Citrix ConnectionFailure to Security correlation process.
    /// </summary>
    /// <remarks>
    /// This provider retrieves organization-level settings that control how security events
    /// are matched to Citrix DessLogonFailure records across the environment.
    /// </remarks>
    public class ConnectionFailureSecurityCorrelationSettingsProvider : IConnectionFailureSecurityCorrelationSettingsProvider
    {
        private readonly IOrganizationSettingsComponent _organizationSettingsComponent;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionFailureSecurityCorrelationSettingsProvider"/> class.
        /// </summary>
        /// <param name="organizationSettingsComponent">Organization settings provider.</param>
        public ConnectionFailureSecurityCorrelationSettingsProvider(IOrganizationSettingsComponent organizationSettingsComponent)
        {
            // A null component is not rejected here; it surfaces as an exception on the first
            // settings read.
            _organizationSettingsComponent = organizationSettingsComponent;
        }

        /// <summary>
        /// With these defaults, cached failures live 15 minutes, which covers the 5 minute
        /// correlation window plus the 1 minute interval and 1 minute overlap.
        /// </summary>
        private static readonly TimeSpan DefaultDataRetention = TimeSpan.FromMinutes(15);
        private static readonly TimeSpan DefaultInterval = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan DefaultIterationOverlapWindow = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan DefaultCorrelationWindow = TimeSpan.FromMinutes(5);
        private const int DefaultClusterQueryPageSize = 1000;

        /// <summary>
        /// Read on every property access, so changes to organization settings apply without
        /// restarting; a missing settings section yields the defaults.
        /// </summary>
        private ConnectionFailureCorrelationSettingsModel Settings => _organizationSettingsComponent.OrganizationSettings?.ConnectionFailureSecurityCorrelationSettings;

        /// <summary>
        /// Gets the retention period for correlation data.
        /// </summary>
        public TimeSpan DataRetentionPeriod =>
            GetValueOrDefault(Settings?.DataRetentionPeriod, DefaultDataRetention);

        /// <summary>
        /// Gets the interval between consecutive processing iterations.
        /// </summary>
        public TimeSpan Interval =>
            GetValueOrDefault(Settings?.Interval, DefaultInterval);

        /// <summary>
        /// Gets the number of records retrieved per page from each cluster.
        /// </summary>
        public int ClusterQueryPageSize =>
            GetValueOrDefault(Settings?.ClusterQueryPageSize, DefaultClusterQueryPageSize);

        /// <summary>
        /// Gets the overlap between consecutive iterations to ensure no records are missed.
        /// </summary>
        public TimeSpan IterationOverlapWindow =>
            GetValueOrDefault(Settings?.IterationOverlapWindow, DefaultIterationOverlapWindow);

        /// <summary>
        /// Gets the tolerance window for matching the security logon event and Citrix ConnectionFailure event.
        /// </summary>
        public TimeSpan CorrelationWindow =>
            GetValueOrDefault(Settings?.CorrelationWindow, DefaultCorrelationWindow);

        /// <summary>
        /// Zero counts as unset because a zero retention, interval or window would expire data at
        /// once or run continuously. Negative values are passed through unchanged.
        /// </summary>
        private static TimeSpan GetValueOrDefault(TimeSpan? value, TimeSpan defaultValue)
        {
            if (!value.HasValue || value.Value == TimeSpan.Zero)
                return defaultValue;

            return value.Value;
        }

        /// <summary>
        /// A page size of zero falls back to 1000; negative sizes are returned as configured.
        /// </summary>
        private static int GetValueOrDefault(int? value, int defaultValue)
        {
            if (!value.HasValue || value.Value == 0)
                return defaultValue;

            return value.Value;
        }
    }
}
