/*
 * Copies the six backup-and-zip settings between the legacy COPBackupAndZipConfiguration object
 * and the core model. ToCopCoreModel builds a new model, and FillFromCoreModel overwrites an
 * existing legacy object.
 */
using ZalriVio.ConfigurationModels.Models.CopBackupAndZipConfiguration;
using CalnoRix.ZalriVio.Client;

namespace FolderTreeSync
{
    internal static class CopBackupAndZipConfigurationMapper
    {
        #region COPBackupAndZipConfiguration
        public static CopBackupAndZipConfigurationModel ToCopCoreModel(this COPBackupAndZipConfiguration legacyModel)
        {
            // The argument order must match the model constructor. The default model in
            // CopBackupAndZipConfigurationModelHelper follows the same order, so 288 is
            // MinFilesBeforeClean and 86400 is BackupAndZipJobIntervalSeconds.
            return new CopBackupAndZipConfigurationModel
            (
                legacyModel.MinFilesBeforeClean,
                legacyModel.MinDaysBeforeClean,
                legacyModel.MinMinutesBeforeClean,
                legacyModel.MinDaysBeforeOldZipFilesDelete,
                legacyModel.DiskSpacePercentLowThreshold,
                legacyModel.BackupAndZipJobIntervalSeconds
            );
        }

        /// <summary>
        /// The parameter named source is the object that gets written, while value is only read.
        /// All six fields are overwritten.
        /// </summary>
        public static void FillFromCoreModel(this COPBackupAndZipConfiguration source, CopBackupAndZipConfigurationModel value)
        {
            source.MinFilesBeforeClean = value.MinFilesBeforeClean;
            source.MinDaysBeforeClean = value.MinDaysBeforeClean;
            source.MinMinutesBeforeClean = value.MinMinutesBeforeClean;
            source.MinDaysBeforeOldZipFilesDelete = value.MinDaysBeforeOldZipFilesDelete;
            source.DiskSpacePercentLowThreshold = value.DiskSpacePercentLowThreshold;
            source.BackupAndZipJobIntervalSeconds = value.BackupAndZipJobIntervalSeconds;
        }
        #endregion COPBackupAndZipConfiguration
    }
}
