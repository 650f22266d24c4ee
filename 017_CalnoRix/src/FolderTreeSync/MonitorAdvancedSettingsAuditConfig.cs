/*
 * Builds an audit configuration for the monitor's advanced settings by clearing the defaults,
 * setting an entity name and pairing eleven model properties with labels. It adds no custom
 * appender, so only these properties are listed.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;

namespace FolderTreeSync
{
    internal class MonitorAdvancedSettingsAuditConfig
    {
        public AuditDetailsBuilderConfig<AdvancedSettingsModel> BuildAuditConfig()
        {
            // Each string is the label paired with its property. The labels are descriptive
            // phrases rather than property names: two end with a seconds unit, and the agent-based
            // interval label keeps a trailing colon as written.
            return new AuditDetailsBuilderConfig<AdvancedSettingsModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Monitor Advanced Settings")
                .WithCustomAuditProperty(x => x.UpdatesLinuxIntervalInSec, "Initiate Agentless Data Collection Cycle via SSH Every, sec")
                .WithCustomAuditProperty(x => x.SuggestPODLimit, "Maximum monitored processes view")
                .WithCustomAuditProperty(x => x.SuggestPOD, "Suggest to disable processes view")
                .WithCustomAuditProperty(x => x.ProcessDisabled, "Disable views that depend on process-level information")
                .WithCustomAuditProperty(x => x.UpdatesConcurrency, "Maximum Concurrent Transactions")
                .WithCustomAuditProperty(x => x.UpdatesIntervalInSec, "Initiate Agent Based Data Collection Cycle Every, sec:")
                .WithCustomAuditProperty(x => x.IsMsaMode, "Is Msa Mode")
                .WithCustomAuditProperty(x => x.IsMspMode, "Is Msp Mode")
                .WithCustomAuditProperty(x => x.IsIndependentSiteMode, "Is Independent Site Mode")
                .WithCustomAuditProperty(x => x.IsActiveMode, "Regulate Information Updates")
                .WithCustomAuditProperty(x => x.IsMonitorMgmtAllowed, "Is Monitor Management Allowed Mode");
        }

    }
}
