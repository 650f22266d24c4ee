/*
 * Builds a new audit configuration for export schedule credential records, labelling the reports
 * directory path and the key chain id, with Key as the object identifier.
 */
namespace FolderTreeSync
{
    using ZalriVio.Auditing.Models;
    using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
    using CalnoRix.Core.Auditing;

    internal class MonitorExportScheduleCredentialsAuditConfig
    {
        public AuditDetailsBuilderConfig<ExportScheduleCredentialsModel> BuildExportScheduleCredentialsAudit()
        {
            return new AuditDetailsBuilderConfig<ExportScheduleCredentialsModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Monitor Export Schedule Credentials")
                .WithCustomAuditProperty<string>(x => x.Path, "Reports Directory", false, null)
                .WithCustomAuditProperty<ICredentialsTranslator, string>(x => x.KeyChainId, "Credentials", false, null)
                .WithObjectGuidProperty<string>(x => x.Key);
        }
    }
}
