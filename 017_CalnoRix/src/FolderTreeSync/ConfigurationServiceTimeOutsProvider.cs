/*
 * Supplies request timeouts for the configuration service client, keyed by request mode. The
 * pending-updates timeout comes from organization settings, the commit timeout is fixed, and every
 * cancellation timeout is the request timeout plus ten minutes.
 */
using System;
using ZalriVio.Configuration.Contracts;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync {
    internal class ConfigurationServiceTimeOutsProvider : IConfigurationServiceClientTimeOutsProvider {

        private readonly IOrganizationSettingsComponent _organizationSettingsComponent;

        public ConfigurationServiceTimeOutsProvider(IOrganizationSettingsComponent organizationSettingsComponent) {
            _organizationSettingsComponent = organizationSettingsComponent ?? throw new ArgumentNullException(nameof(organizationSettingsComponent));
        }

        private TimeSpan PendingUpdatesTimeout {
            get {
                // The 55-second fallback applies both when OrganizationSettings is null and when
                // its timeout value is null.
                return _organizationSettingsComponent.OrganizationSettings?.GetPendingUpdatesTimeout ?? TimeSpan.FromSeconds(55);
            }
        }

        private TimeSpan CommitUpdatesTimeout {
            get { return TimeSpan.FromSeconds(600); }
        }

        public TimeSpan GetConfigurationServiceRequestCancellationTimeout(RequestMode mode) {
            // With the 55-second fallback, a pending-updates request gets a cancellation timeout
            // of 10m55s. A commit gets 600 s + 10 min, which is 20 minutes.
            return GetConfigurationServiceRequestTimeout(mode) + TimeSpan.FromMinutes(10);

        }

        public TimeSpan CheckHealthTimeout {
            get { return TimeSpan.FromMinutes(1); }
        }

        public TimeSpan GetConfigurationServiceRequestTimeout(RequestMode mode) {
            switch (mode) {
                case RequestMode.GetPendingUpdates:
                    return PendingUpdatesTimeout;
                case RequestMode.CommitUpdates:
                    return CommitUpdatesTimeout;
                // Any request mode other than CommitUpdates uses the pending-updates timeout.
                default:
                    return PendingUpdatesTimeout;
            }
        }
    }
}
