/*
 * Maps the six cleanup, zip and disk-threshold settings between the client
 * COPBackupAndZipConfiguration object and CopBackupAndZipConfigurationModel, in both directions.
 */
using ZalriVio.ConfigurationModels.Models.CopBackupAndZipConfiguration;
using CalnoRix.ZalriVio.Client;

namespace ZalriVio.Core.Services
{
    static class CopBackupAndZipConfigurationModelExtensions
    {
        /// <summary>
        /// The values are passed by position, so their order must match the model constructor's
        /// parameters; swapping two of the same type would still compile.
        /// </summary>
        public static CopBackupAndZipConfigurationModel ToModel(this COPBackupAndZipConfiguration self)
        {
            return new CopBackupAndZipConfigurationModel(
                self.MinFilesBeforeClean,
                self.MinDaysBeforeClean,
                self.MinMinutesBeforeClean,
                self.MinDaysBeforeOldZipFilesDelete,
                self.DiskSpacePercentLowThreshold,
                self.BackupAndZipJobIntervalSeconds);
        }

        /// <summary>
        /// Overwrites all six settings on self in place; a new setting has to be added here and in
        /// ToModel to survive a round trip.
        /// </summary>
        public static void CopyFrom(this COPBackupAndZipConfiguration self, CopBackupAndZipConfigurationModel config)
        {
            self.MinFilesBeforeClean = config.MinFilesBeforeClean;
            self.MinDaysBeforeClean = config.MinDaysBeforeClean;
            self.MinMinutesBeforeClean = config.MinMinutesBeforeClean;
            self.MinDaysBeforeOldZipFilesDelete = config.MinDaysBeforeOldZipFilesDelete;
            self.DiskSpacePercentLowThreshold = config.DiskSpacePercentLowThreshold;
            self.BackupAndZipJobIntervalSeconds = config.BackupAndZipJobIntervalSeconds;
        }
    }
}
