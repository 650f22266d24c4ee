/*
 * Holds a simple error counter type and the tunable settings for a backup-and-zip job. Each
 * setting is exposed as a property marked with ConfigAttribute, and the constructor sets its
 * default.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{

    public class ServiceErrorStats
    {
        /// <summary>
        /// Public mutable counter that starts at zero.
        /// </summary>
        public int Errors = 0;
    }

    public class COPBackupAndZipConfiguration
    {
        private int _minFilesBeforeClean;
        private int _minDaysBeforeClean;
        private int _minMinutesBeforeClean;
        private int _minDaysBeforeOldZipFilesDelete;
        private int _diskSpacePercentLowThreshold;
        private int _backupAndZipJobIntervalSeconds;

        public COPBackupAndZipConfiguration()
        {
            // Defaults are 288 minimum files, 1 day and 120 minutes before cleaning, 14 days
            // before old zip deletion, a 10 percent low-disk threshold and a 86400-second job
            // interval, which is one day.
            MinFilesBeforeClean = 288;
            MinDaysBeforeClean = 1;
            MinMinutesBeforeClean = 120;
            MinDaysBeforeOldZipFilesDelete = 14;
            DiskSpacePercentLowThreshold = 10;
            BackupAndZipJobIntervalSeconds = 86400;
        }

        /// <summary>
        /// Each read builds a fresh instance, so a caller can change the returned object without
        /// affecting later reads of Default.
        /// </summary>
        public static COPBackupAndZipConfiguration Default
        {
            get
            {
                return new COPBackupAndZipConfiguration();
            }
        }

        [ConfigAttribute]
        public int MinFilesBeforeClean
        {
            get { return _minFilesBeforeClean; }
            set { _minFilesBeforeClean = value; }
        }

        [ConfigAttribute]
        public int MinDaysBeforeClean
        {
            get { return _minDaysBeforeClean; }
            set { _minDaysBeforeClean = value; }
        }

        [ConfigAttribute]
        public int MinMinutesBeforeClean
        {
            get { return _minMinutesBeforeClean; }
            set { _minMinutesBeforeClean = value; }
        }

        [ConfigAttribute]
        public int MinDaysBeforeOldZipFilesDelete
        {
            get { return _minDaysBeforeOldZipFilesDelete; }
            set { _minDaysBeforeOldZipFilesDelete = value; }
        }

        [ConfigAttribute]
        public int DiskSpacePercentLowThreshold
        {
            get { return _diskSpacePercentLowThreshold; }
            set { _diskSpacePercentLowThreshold = value; }
        }

        [ConfigAttribute]
        public int BackupAndZipJobIntervalSeconds
        {
            get { return _backupAndZipJobIntervalSeconds; }
            set { _backupAndZipJobIntervalSeconds = value; }
        }

    }

}
