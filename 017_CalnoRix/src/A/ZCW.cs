/*
 * Supplies stats reporting settings from the organization settings component, reading them again
 * on each access.
 */
using System;
using CalnoRix.ZalriVio.Client.ActivityMonitor;
using CalnoRix.ZalriVio.CoreComponents;

namespace A
{
    class ZCW : IStatsReportingSettingsProvider
    {
        public ZCW(IOrganizationSettingsComponent organizationSettingsComponent)
        {
            // A null component is rejected at construction.
            _organizationSettingsComponent = organizationSettingsComponent ?? throw new ArgumentNullException(nameof(organizationSettingsComponent));
        }

        private readonly IOrganizationSettingsComponent _organizationSettingsComponent;

        /// <summary>
        /// An unset value falls back to false.
        /// </summary>
        public bool ReportOnlyFullStats =>
            _organizationSettingsComponent.OrganizationSettings.ReportOnlyFullStats ?? false;

        /// <summary>
        /// An unset interval falls back to 14 minutes.
        /// </summary>
        public int FullSnapshotIntervalMinutes =>
            _organizationSettingsComponent.OrganizationSettings.StatsFullSnapshotIntervalMinutes ?? 14;
    }
}
