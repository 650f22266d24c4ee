/*
 * Supplies the stats-reporting settings from the organization's settings component, falling back
 * to defaults when a value is not set.
 */
using System;
using CalnoRix.ZalriVio.Client.ActivityMonitor;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    class OrganizationStatsSettingsProvider : IStatsReportingSettingsProvider
    {
        private readonly IOrganizationSettingsComponent _organizationSettingsComponent;

        public OrganizationStatsSettingsProvider(IOrganizationSettingsComponent organizationSettingsComponent)
        {
            _organizationSettingsComponent = organizationSettingsComponent ??
                                             throw new ArgumentNullException(nameof(organizationSettingsComponent));
        }

        /// <summary>
        /// An unset value means partial (changed-only) stats are allowed.
        /// </summary>
        public bool ReportOnlyFullStats => _organizationSettingsComponent.OrganizationSettings.ReportOnlyFullStats ??
                                           false;

        /// <summary>
        /// An unset interval falls back to 14 minutes.
        /// </summary>
        public int FullSnapshotIntervalMinutes => _organizationSettingsComponent.OrganizationSettings
                                                      .StatsFullSnapshotIntervalMinutes ?? 14;
    }
}
