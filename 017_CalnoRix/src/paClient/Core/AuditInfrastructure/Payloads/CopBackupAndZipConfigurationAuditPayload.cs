/*
 * Sets up auditing for the backup-and-zip configuration model. The default audited properties are
 * cleared, and only the six cleanup, disk-space and job-interval settings are tracked, each under
 * a readable label.
 */
using ZalriVio.Auditing.Interfaces;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.CopBackupAndZipConfiguration;
using CalnoRix.ZalriVio.CoreComponents.Auditing;

namespace paClient.Core.AuditInfrastructure.Payloads
{
    internal class CopBackupAndZipConfigurationAuditPayload
    {
        /// <summary>
        /// Builds a fresh configuration on every call. The fluent calls run in order, so clearing
        /// the defaults first leaves only the properties added after it.
        /// </summary>
        public AuditDetailsBuilderConfig<CopBackupAndZipConfigurationModel> Get()
        {
            var builder = new AuditDetailsBuilderConfig<CopBackupAndZipConfigurationModel>()
                    .ClearDefaultAuditProperties()
                    .WithEntityName("COP Backup And Zip Configuration")
                        .WithCustomAuditProperty(x => x.MinFilesBeforeClean, "Min Files Before Clean")
                        .WithCustomAuditProperty(x => x.MinDaysBeforeClean, "Min Days Before Clean")
                        .WithCustomAuditProperty(x => x.MinMinutesBeforeClean, "Min Minutes Before Clean")
                        .WithCustomAuditProperty(x => x.MinDaysBeforeOldZipFilesDelete, "Min Days Before Old Zip Files Delete")
                        .WithCustomAuditProperty(x => x.DiskSpacePercentLowThreshold, "Disk Space Percent Low Threshold")
                        .WithCustomAuditProperty(x => x.BackupAndZipJobIntervalSeconds, "Backup And Zip Job Interval Seconds")
                ;

            return builder;
        }

    }
}
