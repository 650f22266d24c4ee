/*
 * Produces the audit configuration for system info models, setting only the entity name and
 * keeping the builder's default audit properties.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.SystemInfo;

namespace FolderTreeSync
{
    internal class SystemInfoAuditProfile
    {
        public AuditDetailsBuilderConfig<SystemInfoModel> BuildAuditConfig()
        {
            return new AuditDetailsBuilderConfig<SystemInfoModel>().WithEntityName("System Info");
        }
    }
}
