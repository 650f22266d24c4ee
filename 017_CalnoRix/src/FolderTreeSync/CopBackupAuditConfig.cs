/*
 * Sets which fields of the COP backup-and-zip configuration are audited when it changes. Default
 * audit properties are cleared first, so only the six thresholds and intervals listed here are
 * recorded, each under a readable label. The entity is named so that audit records identify this
 * configuration.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.CopBackupAndZipConfiguration;

namespace FolderTreeSync
{
    internal class CopBackupAuditConfig
    {
        public AuditDetailsBuilderConfig<CopBackupAndZipConfigurationModel> CreateAuditConfig()
        {
            var config = new AuditDetailsBuilderConfig<CopBackupAndZipConfigurationModel>()
            .ClearDefaultAuditProperties()
            .WithEntityName("COP Backup And Zip Configuration")
            .WithCustomAuditProperty(x => x.MinFilesBeforeClean, "Min Files Before Clean")
            .WithCustomAuditProperty(x => x.MinDaysBeforeClean, "Min Days Before Clean")
            .WithCustomAuditProperty(x => x.MinMinutesBeforeClean, "Min Minutes Before Clean")
            .WithCustomAuditProperty(x => x.MinDaysBeforeOldZipFilesDelete, "Min Days Before Old Zip Files Delete")
            .WithCustomAuditProperty(x => x.DiskSpacePercentLowThreshold, "Disk Space Percent Low Threshold")
            .WithCustomAuditProperty(x => x.BackupAndZipJobIntervalSeconds, "Backup And Zip Job Interval Seconds");

            return config;
        }
    }
}
