/*
 * Holds the thresholds and the interval for backup-and-zip cleanup as an immutable value whose
 * equality is based on content. The six integers are set only by the constructor through private
 * setters. Equals compares them field by field, and GetHashCode mixes the same six values so that
 * equal instances hash equally. Clone copies all six values into a new instance, and With applies
 * a setter to that copy, leaving the original untouched.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.CopBackupAndZipConfiguration
{
    /// <summary>
    /// Data transfer object for CopBackupAndZipConfigurationModel.
    /// </summary>
    public class CopBackupAndZipConfigurationModel : IEquatable<CopBackupAndZipConfigurationModel>, ICoreKeyedModel
    {
        /// <summary>
        /// No argument is validated; zero and negative values are stored as given.
        /// </summary>
        public CopBackupAndZipConfigurationModel(int minFilesBeforeClean, int minDaysBeforeClean, int minMinutesBeforeClean, int minDaysBeforeOldZipFilesDelete,
            int diskSpacePercentLowThreshold, int backupAndZipJobIntervalSeconds)
        {
            MinFilesBeforeClean = minFilesBeforeClean;
            MinDaysBeforeClean = minDaysBeforeClean;
            MinMinutesBeforeClean = minMinutesBeforeClean;
            MinDaysBeforeOldZipFilesDelete = minDaysBeforeOldZipFilesDelete;
            DiskSpacePercentLowThreshold = diskSpacePercentLowThreshold;
            BackupAndZipJobIntervalSeconds = backupAndZipJobIntervalSeconds;
        }

        public static int ConfigurationVersion
        {
            get { return 0; }
        }

        public int MinFilesBeforeClean { get; private set; }
        public int MinDaysBeforeClean { get; private set; }
        public int MinMinutesBeforeClean { get; private set; }
        public int MinDaysBeforeOldZipFilesDelete { get; private set; }
        public int DiskSpacePercentLowThreshold { get; private set; }
        public int BackupAndZipJobIntervalSeconds { get; private set; }



        /// <summary>
        /// Any object that is not a CopBackupAndZipConfigurationModel, including null, compares
        /// unequal; otherwise the typed overload decides.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherModel = obj as CopBackupAndZipConfigurationModel;
            if (otherModel == null)
            {
                return false;
            }

            return Equals(otherModel);
        }

        public bool Equals(CopBackupAndZipConfigurationModel other)
        {
            if (other is null)
                return false;

            // The same reference short-circuits before the six comparisons.
            if (ReferenceEquals(this, other))
                return true;

            if (MinFilesBeforeClean == other.MinFilesBeforeClean &&
                MinDaysBeforeClean == other.MinDaysBeforeClean &&
                MinMinutesBeforeClean == other.MinMinutesBeforeClean &&
                MinDaysBeforeOldZipFilesDelete == other.MinDaysBeforeOldZipFilesDelete &&
                DiskSpacePercentLowThreshold == other.DiskSpacePercentLowThreshold &&
                BackupAndZipJobIntervalSeconds == other.BackupAndZipJobIntervalSeconds)
                return true;

            return false;
        }

        /// <summary>
        /// Each step multiplies the running hash by a fixed odd constant and adds one property's
        /// hash, where int.GetHashCode is the value itself; in an unchecked context the products
        /// wrap instead of throwing. Order matters, so 5 files and 7 days versus 7 files and 5 days
        /// usually hash differently.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 1121905913;
            hash = hash * -1521134295 + MinFilesBeforeClean.GetHashCode();
            hash = hash * -1521134295 + MinDaysBeforeClean.GetHashCode();
            hash = hash * -1521134295 + MinMinutesBeforeClean.GetHashCode();
            hash = hash * -1521134295 + MinDaysBeforeOldZipFilesDelete.GetHashCode();
            hash = hash * -1521134295 + DiskSpacePercentLowThreshold.GetHashCode();
            hash = hash * -1521134295 + BackupAndZipJobIntervalSeconds.GetHashCode();
            return hash;
        }

        /// <summary>
        /// The key does not depend on any property, so every instance reports the same key.
        /// </summary>
        public string GetKey()
        {
            return string.Empty;
        }

        /// <summary>
        /// Works on a fresh copy, so the private setters can be used without mutating this
        /// instance.
        /// </summary>
        private CopBackupAndZipConfigurationModel With(Action<CopBackupAndZipConfigurationModel> propertySetter)
        {
            var result = Clone();
            propertySetter(result);
            return result;
        }

        private CopBackupAndZipConfigurationModel Clone()
        {
            return new CopBackupAndZipConfigurationModel(MinFilesBeforeClean, MinDaysBeforeClean, MinMinutesBeforeClean, MinDaysBeforeOldZipFilesDelete,
                DiskSpacePercentLowThreshold, BackupAndZipJobIntervalSeconds);
        }
    }
}
