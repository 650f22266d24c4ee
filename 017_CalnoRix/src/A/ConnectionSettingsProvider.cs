/*
 * Reads the delay before the first extension connection attempt from the organization settings.
 * When the setting has no value, it falls back to 30 seconds.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.CoreComponents;

namespace A
{
    internal class ConnectionSettingsProvider : IConnectionSettingsProvider
    {
        private readonly IOrganizationSettingsComponent organizationSettingsComponent;
        public ConnectionSettingsProvider(IOrganizationSettingsComponent organizationSettingsComponent)
        {
            // A null settings component fails here rather than on the first read of the delay.
            this.organizationSettingsComponent = organizationSettingsComponent ?? throw new ArgumentNullException("organizationSettingsComponent");
        }
        public TimeSpan DelayOnFirstExtensionConnectionAttempt
        {
            get
            {
                // The settings are read on every access rather than cached here.
                TimeSpan? timeSpan = organizationSettingsComponent.OrganizationSettings.DelayOnFirstExtensionConnectionAttempt;
                if (!timeSpan.HasValue)
                {
                    return TimeSpan.FromSeconds(30.0);
                }
                return timeSpan.GetValueOrDefault();
            }
        }
    }
}
