/*
 * Loads the cache-activity settings from the HKLM registry key under RegistryKeyPath. It starts
 * from the CreateDefault values, then clamps, defaults or disables whatever is missing, out of
 * range, or points at a folder that cannot be found or created. ReadSettings is the entry point:
 * it overlays registry values, runs the Validate* helpers, makes sure the root folder exists,
 * applies the debug overrides last and snapshots the result into UserOverridesSettings. Several
 * instance getters return the configured value only when IsUserOverridesSettingsUsed allows it,
 * and a fixed fallback otherwise. That check depends on the CloudDirector.Director type and on a
 * static, lazily filled DualUploaderState read from the same key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration
{
    public class CacheActivitySettings : ICacheActivitySettings
    {
        /// <summary>
        /// Cached result of reading the dual-uploader values. IsDual and DefaultPacketTimeInMinutes
        /// are filled only when the target path is found, so they otherwise keep false and 0.
        /// </summary>
        private class DualUploaderState
        {
            public bool IsDual { get; set; }
            public string TargetPath { get; set; }
            public int DefaultPacketTimeInMinutes { get; set; }
        }

        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration.CacheActivitySettings");

        /// <summary>
        /// Used both as the default and as the fallback when a configured root folder does not
        /// exist.
        /// </summary>
        private static readonly string DefaultRootDir = CalnoRix.ZalriVio.Utils.PersistentFolder + "\\CacheActivity";
        /// <summary>
        /// Sizes are built from MemorySize units. The packet default is also the fallback whenever
        /// a configured packet size fails ValidateHistoricalReportingSizeInBytes.
        /// </summary>
        private static readonly long DefaultPacketSizeInBytes = (long)MemorySize.MEGA * 100;
        private static readonly long DefaultMaxFileSizeInBytes = (long)MemorySize.MEGA;
        private static readonly long MaxPacketSizeInBytesMaximum = (long)MemorySize.GIGA;
        /// <summary>
        /// Serves as the default for MaxSizeInBytes and as its floor in ValidateMaxFileSizeInBytes.
        /// </summary>
        private static readonly long MinDiskSpaceInBytes = (long)MemorySize.GIGA;
        public const int MinDaysBeforeCleanDefault = 1;
        public const int MinDaysBeforeCleanMinimum = 0;
        public const int MinMinutesBeforeCleanMinimum = 120;
        public const int MinFilesBeforeCleanMinimum = 10;
        public const int MinDaysBeforeDeleteZipFilesMinimum = 0;

        public const int MinDiskSpaceThresholdPercentMinimum = 1;
        public const int MaxDiskSpaceThresholdPercentMaximum = 90;

        public const int MinMinutesBackupAndZipJobIntervalMinimum = 10;

        public const string RegistryKeyPath = @"SOFTWARE\CalnoRix\ZalriVio\Console\ActivityFile";

        public const string IsDualRegistryValue = "IsDual";
        public const string DualTargetPathRegistryValue = "TargetPath";
        public const string MaxPacketTimeInMinutesConst = "MaxPacketTimeInMinutes";

        public const string DefaultBackupZipFolder = @"C:\ZalriVio\Backups";

        internal const int FiveMinuteSlotsPerDay = 288;
        internal const int MinimumIntervalMinutes = 1;
        internal const int DefaultMinMinutesBeforeClean = 120;
        internal const int ZipRetentionDays = 14;
        internal const int MinFilesBeforeCleanDefault = 10;
        internal const int SecondsPerDay = 86400;

        /// <summary>
        /// Fallback for MaxPacketTimeInMinutes when it falls outside the 1 to 1440 range, and for
        /// the dual-uploader packet time.
        /// </summary>
        public static readonly int DefaultPacketTimeInMinutes = 30;
        private static readonly int MaxPacketTimeInMinutesMinimum = 1;
        private static readonly int MaxPacketTimeInMinutesMaximum = 1440; // 1 day

        private static readonly int DefaultUploadTimeOutInMinutes = 5;
        private static readonly int DefaultRoutineJonInterval = 30;
        private static readonly int DefaultCollectUploadDataTime = 10;
        private static readonly int DefaultNumOfTicketsPerHour = 2;

        private const int DefaultIntervalInMinutes = 5;
        private const int DefaultFlushIntervalInSeconds = 5 * 60;
        private const int DefaultNumOfRowsPerFile = 30000;
        private const int DefaultShouldCheckAccessibilityTimeoutInMinutes = 1440;
        private const int DefaultCheckAccessibilityTimeoutInSec = 10;
        
        public string RootDir { get; set; }
        public int Interval { get; set; }
        public int StreamingInterval { get; set; }
        public int RoutineJonInterval { get; set; }
        public int MinFilesBeforeClean { get; set; }
        public int MinDaysBeforeClean { get; set; }
        public int MinMinutesBeforeClean { get; set; }
        public int BackupAndZipJobIntervalSeconds { get; set; }
        public string BackupFolderForCleanedFiles { get; set; }
        public int MinDaysBeforeOldZipFilesDelete { get; set; }
        public int DiskSpacePercentLowThreshold { get; set; }

        public long MaxSizeInBytes { get; set; }
        public bool Enabled { get; set; }
        public bool InstallPerfmon { get; set; }

        public long MaxPacketSizeInBytes { get; set; }
        public double MaxPacketTimeInMinutes { get; set; }

        public int UploadTimeOutInMinutes { get; set; }
        public bool AllRecordsMode { get; set; }
        public int FlushIntervalInSeconds { get; set; }
        public int NewChainInterval { get; set; }
        /// <summary>
        /// Fixed values: these expose the constants and are not read from the registry.
        /// </summary>
        public static int CollectUploadDataTime => DefaultCollectUploadDataTime;

        public int NumOfTicketsPerHour => DefaultNumOfTicketsPerHour;

        /// <summary>
        /// Shallow copy of this object taken by MemberwiseClone, so reference members such as
        /// Tables are shared with it rather than duplicated.
        /// </summary>
        public CacheActivitySettings UserOverridesSettings { get; private set; }

        public string InitialResetChainTime { get; set; }
        public string DebugUploadingURL { get; set; }
        public string SchemaServiceURL { get; set; }
        public string MonitorReceiverURL { get; set; }
        public int MaxPacketsBackupTimeInMinutes { get; set; }
        public int MaxPacketFutureTimeInMinutes { get; set; }
        public int MaxNumOfRowsPerFile { get; set; }
        public int ShouldCheckAccessibilityTimeInMinutes { get; set; }

        public int CheckAccessibilityTimeoutInSec { get; set; }

        /// <summary>
        /// Created empty by CreateDefault. ReadSettings does not fill it, so GetTableSettings finds
        /// only entries added elsewhere.
        /// </summary>
        public Dictionary<string, TableActivitySettings> Tables { get; set; }

        /// <summary>
        /// Builds a settings object from the constants alone, without touching the registry.
        /// ReadSettings starts from it and also uses a second instance as the source of fallback
        /// values.
        /// </summary>
        public static CacheActivitySettings CreateDefault()
        {
            var retVal = new CacheActivitySettings
            {
                RootDir = DefaultRootDir,
                Interval = DefaultIntervalInMinutes,
                StreamingInterval = DefaultIntervalInMinutes,
                FlushIntervalInSeconds = DefaultFlushIntervalInSeconds,
                MaxSizeInBytes = MinDiskSpaceInBytes,
                Enabled = true,
                InstallPerfmon = true,
                MaxPacketSizeInBytes = DefaultPacketSizeInBytes,
                MaxPacketTimeInMinutes = DefaultPacketTimeInMinutes,
                UploadTimeOutInMinutes = DefaultUploadTimeOutInMinutes,
                RoutineJonInterval = DefaultRoutineJonInterval,
                AllRecordsMode = true,
                NewChainInterval = SecondsPerDay,
                InitialResetChainTime = null,
                Tables = new Dictionary<string, TableActivitySettings>()
            };

            // The snapshot is taken before the assignments below it. Its
            // BackupFolderForCleanedFiles and the five fields set afterwards therefore keep their
            // type defaults (null or 0).
            retVal.UserOverridesSettings = (CacheActivitySettings)retVal.MemberwiseClone();
            retVal.BackupFolderForCleanedFiles = DefaultBackupZipFolder;

            // 24 hours gives 1440 minutes, and the next line gives 15.
            retVal.MaxPacketsBackupTimeInMinutes = (int)TimeSpan.FromHours(24).TotalMinutes;
            retVal.MaxPacketFutureTimeInMinutes = (int)TimeSpan.FromMinutes(15).TotalMinutes;
            retVal.MaxNumOfRowsPerFile = DefaultNumOfRowsPerFile;
            retVal.ShouldCheckAccessibilityTimeInMinutes = DefaultShouldCheckAccessibilityTimeoutInMinutes;
            retVal.CheckAccessibilityTimeoutInSec = DefaultCheckAccessibilityTimeoutInSec;
            return retVal;
        }

        /// <summary>
        /// Reads one value from the settings key and converts it to T. A missing key or a failure
        /// returns default(T); only the failure is logged as a warning.
        /// </summary>
        public static T ReadCurrentValue<T>(string name)
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(RegistryKeyPath))
                {
                    if (key == null)
                    {
                        return default(T);
                    }

                    // default(T) is passed as the fallback, so a missing value goes through
                    // Convert.ChangeType as default(T). For int, an absent value yields 0.
                    return (T) Convert.ChangeType(key.GetValue(name, default(T)), typeof(T));
                }
                
            }
            catch (Exception ex)
            {
                _log.Warn(string.Format("ReadCurrentValue failed to read {0} value and convert it to {1} type",
                    name,
                    typeof(T)), ex);
            }

            return default(T);
        }

        /// <summary>
        /// Reads the settings
        /// </summary>
        public static CacheActivitySettings ReadSettings()
        {
            var retVal = CreateDefault();

            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(RegistryKeyPath))
                {
                    if (key == null)
                    {
                        return retVal;
                    }

                    retVal.RootDir = Convert.ToString(key.GetValue("RootFolder", retVal.RootDir));
                    retVal.Interval = Convert.ToInt32(key.GetValue("Interval", retVal.Interval));
                    retVal.StreamingInterval = Convert.ToInt32(key.GetValue("StreamingInterval", retVal.StreamingInterval));
                    
                    // Stored exactly as read, with no MB scaling. ValidateMaxFileSizeInBytes later
                    // raises anything below MinDiskSpaceInBytes to that floor.
                    retVal.MaxSizeInBytes = Convert.ToInt64(key.GetValue("MaxSizeInMB", retVal.MaxSizeInBytes));
                    // The bool default is converted by Convert.ToInt32, true becoming 1, so an
                    // absent value keeps Enabled true. Any nonzero DWORD counts as true.
                    retVal.Enabled = Convert.ToInt32(key.GetValue("Enabled", retVal.Enabled)) != 0;
                    retVal.InstallPerfmon = Convert.ToInt32(key.GetValue("InstallPerfmon", retVal.InstallPerfmon)) != 0;

                    // The fallback is passed in MB and the result is scaled back to bytes. With
                    // the 100 MB default, an absent value reads as 100 and becomes 100 *
                    // MemorySize.MEGA again.
                    retVal.MaxPacketSizeInBytes = Convert.ToInt64(key.GetValue("MaxPacketSizeInMB", retVal.MaxPacketSizeInBytes / (long)MemorySize.MEGA)) * (long)MemorySize.MEGA;
                    retVal.MaxPacketTimeInMinutes = Convert.ToInt32(key.GetValue(MaxPacketTimeInMinutesConst, retVal.MaxPacketTimeInMinutes));
                    retVal.UploadTimeOutInMinutes = Convert.ToInt32(key.GetValue("UploadTimeOutInMinutes", retVal.UploadTimeOutInMinutes));
                    retVal.RoutineJonInterval = Convert.ToInt32(key.GetValue("RoutineJonIntervalSeconds", retVal.RoutineJonInterval));
                    retVal.FlushIntervalInSeconds = Convert.ToInt32(key.GetValue("FlushIntervalInSeconds", retVal.FlushIntervalInSeconds));
                    retVal.AllRecordsMode = Convert.ToInt32(key.GetValue("FlushAllRecords", retVal.AllRecordsMode)) != 0;
                    retVal.NewChainInterval = Convert.ToInt32(key.GetValue("NewChainInterval", retVal.NewChainInterval));
                    // Falls back to an empty string rather than null.
                    // ValidateInitialResetChainTime turns empty or unparsable text into null
                    // further down.
                    retVal.InitialResetChainTime = Convert.ToString(key.GetValue("InitialResetChainTime", ""));
                    retVal.DebugUploadingURL = Convert.ToString(key.GetValue("DebugUploadingURL", ""));
                    retVal.SchemaServiceURL = Convert.ToString(key.GetValue("SchemaServiceURL", ""));
                    retVal.MonitorReceiverURL = Convert.ToString(key.GetValue("MonitorReceiverURL", ""));
                    retVal.MaxPacketsBackupTimeInMinutes = Convert.ToInt32(key.GetValue("MaxPacketsBackupTimeInMinutes", retVal.MaxPacketsBackupTimeInMinutes));
                    retVal.MaxPacketFutureTimeInMinutes = Convert.ToInt32(key.GetValue("MaxPacketFutureTimeInMinutes", retVal.MaxPacketFutureTimeInMinutes));
                    retVal.MaxNumOfRowsPerFile = Convert.ToInt32(key.GetValue("MaxNumOfRowsPerFile", retVal.MaxNumOfRowsPerFile));
                    retVal.ShouldCheckAccessibilityTimeInMinutes = Convert.ToInt32(key.GetValue("ShouldCheckAccessibilityTimeInMinutes", retVal.ShouldCheckAccessibilityTimeInMinutes));
                    retVal.CheckAccessibilityTimeoutInSec = Convert.ToInt32(key.GetValue("CheckAccessibilityTimeoutInSec", retVal.CheckAccessibilityTimeoutInSec));
                    retVal.BackupFolderForCleanedFiles = Convert.ToString(key.GetValue("BackupFolderForCleanedFiles", retVal.BackupFolderForCleanedFiles));
                    
                    // An explicitly empty or blank registry value would otherwise replace the
                    // default folder.
                    if (String.IsNullOrWhiteSpace(retVal.BackupFolderForCleanedFiles))
                    {
                        retVal.BackupFolderForCleanedFiles = DefaultBackupZipFolder;
                    }

                    // A configured root that does not exist is replaced before validation.
                    // Creation is attempted later only if the default root is also missing.
                    if (!CheckRootDirExists(retVal.RootDir))
                    {
                        retVal.RootDir = DefaultRootDir; 
                    }
                    
                    // Order matters here: MaxSizeInBytes is floored before the packet size is
                    // compared against it in ValidateHistoricalReportingSizeInBytes.
                    ValidateMaxPacketTimeInMinutes(retVal);
                    ValidateMaxFileSizeInBytes(retVal);
                    ValidateHistoricalReportingSizeInBytes(retVal);
                    ValidateIOPBackupZipValues(retVal);
                    if (!ValidateInitialResetChainTime(retVal.InitialResetChainTime))
                    {
                        retVal.InitialResetChainTime = null; 
                    }

                    // Creation failures are caught inside CreateRootDirIfNeeded, so the existence
                    // check is repeated afterwards to decide whether to disable.
                    if (!CheckRootDirExists(retVal.RootDir))
                    {
                        CreateRootDirIfNeeded(retVal);
                        // disable the job as we can't even create the directory...
                        // this happens when the ZalriVio program data is deleted (folder is removed)
                    }

                    // Disables collection when the root still does not exist or Interval is zero
                    // or negative. A negative StreamingInterval or row count is instead reset to a
                    // default below.
                    if (!CheckRootDirExists(retVal.RootDir) || retVal.Interval <= 0)
                    {
                        retVal.Enabled = false;
                        _log.Error("CacheActivitySettings.Enabled=false due to interval less than 0 or directory" + retVal.RootDir +
                                   " doesn't exists ");
                    }

                    // A fresh default instance supplies the fallback values, because retVal's own
                    // fields have already been overwritten from the registry.
                    var defaultRetVal = CreateDefault(); //taking saved default values as fall back values for negative cases. 
                    if (retVal.StreamingInterval <= 0)
                    {
                        _log.Error($"CacheActivitySettings.StreamingInterval={retVal.StreamingInterval}, changing to default value={defaultRetVal.StreamingInterval}.");
                        retVal.StreamingInterval = defaultRetVal.StreamingInterval;
                    }
                    // sanity check for user defined parameters
                    if (retVal.MaxPacketsBackupTimeInMinutes <= 0)
                    {
                        _log.Error($"CacheActivitySettings.MaxPacketsBackupTimeInMinutes={retVal.MaxPacketsBackupTimeInMinutes}, changing to default value={defaultRetVal.MaxPacketsBackupTimeInMinutes}.");
                        retVal.MaxPacketsBackupTimeInMinutes = defaultRetVal.MaxPacketsBackupTimeInMinutes;
                    }

                    if (retVal.MaxPacketFutureTimeInMinutes <= 0)
                    {
                        _log.Error($"CacheActivitySettings.MaxPacketFutureTimeInMinutes={retVal.MaxPacketFutureTimeInMinutes}, changing to default value={defaultRetVal.MaxPacketFutureTimeInMinutes}.");
                        retVal.MaxPacketFutureTimeInMinutes = defaultRetVal.MaxPacketFutureTimeInMinutes;
                    }

                    if (retVal.MaxNumOfRowsPerFile <= 0)
                    {
                        _log.Error($"CacheActivitySettings.MaxNumOfRowsPerFile={retVal.MaxNumOfRowsPerFile}, changing to default value={defaultRetVal.MaxNumOfRowsPerFile}.");
                        retVal.MaxNumOfRowsPerFile = defaultRetVal.MaxNumOfRowsPerFile;
                    }

                    // Debug overrides are applied after all validation, so these values bypass the
                    // range checks. The value is unboxed straight to long, with no Convert call.
                    retVal.MaxPacketSizeInBytes = (long)key.GetValue("MaxPacketSizeInBytesDebug", retVal.MaxPacketSizeInBytes);

                    object value = key.GetValue("MaxPacketTimeInSecondsDebug");
                    if (value != null)
                    {
                        // Seconds are turned into fractional minutes. For example, 90 gives 1.5,
                        // which is why MaxPacketTimeInMinutes is a double.
                        retVal.MaxPacketTimeInMinutes = TimeSpan.FromSeconds(Convert.ToInt32(value)).TotalMinutes;
                    }

                    // Retaken here so the snapshot reflects the validated registry values and the
                    // debug overrides.
                    retVal.UserOverridesSettings = (CacheActivitySettings)retVal.MemberwiseClone();
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Returns true only for a non-empty string that TimeSpan.TryParse accepts, such as
        /// "02:30". The caller nulls the setting on false.
        /// </summary>
        private static bool ValidateInitialResetChainTime(string initialResetChainTime)
        {
            if (String.IsNullOrEmpty(initialResetChainTime))
            {
                return false;
            }

            if (TimeSpan.TryParse(initialResetChainTime, out TimeSpan _))
            {
                _log.Debug($"{nameof(CacheActivitySettings)}.{nameof(ValidateInitialResetChainTime)}() Valid  {nameof(InitialResetChainTime)} value  = '{ initialResetChainTime }' detected. Chain resets will occur at this time! ");
                return true;
            }

            _log.Error($"{nameof(CacheActivitySettings)}.{nameof(ValidateInitialResetChainTime)}()  the {nameof(InitialResetChainTime)} value '{initialResetChainTime}' is invalid and will be ignored! ");
            return false;
        }

        /// <summary>
        /// Uses the non-short-circuit | so CanCreateBackupFolder always runs, even when the folder
        /// already exists. The default folder substituted on failure is not itself checked.
        /// </summary>
        private static void ValidateIOPBackupZipValues(CacheActivitySettings settings)
        {
            bool backupFolderExists = CheckRootDirExists(settings.BackupFolderForCleanedFiles);
            if (!(CanCreateBackupFolder(settings.BackupFolderForCleanedFiles) | backupFolderExists))
            {
                _log.Error($"{nameof(CacheActivitySettings)}.{nameof(ValidateIOPBackupZipValues)}(): The {nameof(settings.BackupFolderForCleanedFiles)} value '{settings.BackupFolderForCleanedFiles}' is invalid ! ");
                settings.BackupFolderForCleanedFiles = DefaultBackupZipFolder;
                _log.Error($"{nameof(CacheActivitySettings)}.{nameof(ValidateIOPBackupZipValues)}(): Replacing {nameof(settings.BackupFolderForCleanedFiles)} value to default: '{settings.BackupFolderForCleanedFiles}'");
            }
        }

        /// <summary>
        /// Returns the configured AllRecordsMode only when IsUserOverridesSettingsUsed is true,
        /// otherwise always false.
        /// </summary>
        public bool GetAllRecordsMode()
        {
            if (IsUserOverridesSettingsUsed())
            {
                return AllRecordsMode;
            }
            return false;
        }

        // Create the root when needed.
        private static void CreateRootDirIfNeeded(CacheActivitySettings settings)
        {
            try
            {
                var dirInfo = libSecureStream.SecureStream.CreateDirectory(settings.RootDir);

            }
            catch (Exception ex)
            {
                settings.Enabled = false;
                _log.Error("CacheActivitySettings.Enabled=false due to directory" + settings.RootDir + " doesn't exists ", ex);
            }
        }

        /// <summary>
        /// Accepts 1 to 1440 inclusive. For example, 0 or 2000 both become 30, while a debug
        /// seconds value applied later is not checked.
        /// </summary>
        private static void ValidateMaxPacketTimeInMinutes(CacheActivitySettings settings)
        {
            if ((settings.MaxPacketTimeInMinutes < MaxPacketTimeInMinutesMinimum) || (settings.MaxPacketTimeInMinutes > MaxPacketTimeInMinutesMaximum))
            {
                settings.MaxPacketTimeInMinutes = DefaultPacketTimeInMinutes;
            }
        }

        /// <summary>
        /// Only a lower bound is enforced; there is no maximum.
        /// </summary>
        private static void ValidateMaxFileSizeInBytes(CacheActivitySettings settings)
        {
            if (settings.MaxSizeInBytes < MinDiskSpaceInBytes)
            {
                settings.MaxSizeInBytes = MinDiskSpaceInBytes;
            }
        }

        /// <summary>
        /// A packet size outside MemorySize.MEGA to MaxPacketSizeInBytesMaximum, or larger than the
        /// whole MaxSizeInBytes budget, is replaced by the default. The early return skips the
        /// second check once the default is applied.
        /// </summary>
        private static void ValidateHistoricalReportingSizeInBytes(CacheActivitySettings settings)
        {
            if ((settings.MaxPacketSizeInBytes < (long)MemorySize.MEGA) || (settings.MaxPacketSizeInBytes > MaxPacketSizeInBytesMaximum))
            {
                settings.MaxPacketSizeInBytes = DefaultPacketSizeInBytes;
                return;
            }

            if (settings.MaxPacketSizeInBytes > settings.MaxSizeInBytes)
            {
                settings.MaxPacketSizeInBytes = DefaultPacketSizeInBytes;
            }
        }

        /// <summary>
        /// Used for both the root and the backup folder. Directory.Exists returns false for null or
        /// invalid paths, and any other exception is logged and also treated as missing.
        /// </summary>
        private static bool CheckRootDirExists(string rootDir)
        {
            try
            {
                return Directory.Exists(rootDir);
            }
            catch (Exception ex)
            {
                _log.Error("Unexpected error occurred during validate upload data root dir.", ex);
                return false;
            }
        }

        /// <summary>
        /// Creates the backup folder (an existing one is kept); false, logged, when it cannot be made.
        /// </summary>
        private static bool CanCreateBackupFolder(string backupFolder)
        {
            try
            {
                Directory.CreateDirectory(backupFolder);
                return true;
            }
            catch (Exception ex)
            {
                _log.Error($"Cannot create the backup folder '{backupFolder}'.", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the machine record's tree item name, or null when the record is not a
        /// paMachineRecord or has no TreeItemConfiguration.
        /// </summary>
        private static object GetMachineTreeItemConfigurationName(CalnoRix.ZalriVio.Client.Records.paRecord record)
        {
            paMachineRecord oMachineRecord = record as paMachineRecord;
            if (oMachineRecord == null)
            {
                return null;
            }
            cuTreeItem treeItem = oMachineRecord.TreeItemConfiguration;
            if (treeItem == null)
            {
                return null;
            }
            return treeItem.sName;
        }

        /// <summary>
        /// Returns the GUID text of the machine linked to a paMachineResourceRecord, or null for
        /// any other record type.
        /// </summary>
        private static object GetMachineResourceRecordGI(CalnoRix.ZalriVio.Client.Records.paRecord record)
        {
            paMachineResourceRecord machineResourceRecord = record as paMachineResourceRecord;
            if (machineResourceRecord == null)
            {
                return null;
            }
            return machineResourceRecord.oMachine.oGuid.ToString();
        }

        /// <summary>
        /// Returns the identifier text of the process record's session, or null when the record is
        /// not a paProcessRecord or has no session.
        /// </summary>
        private static object GetProcessRecordSessionRecordUniqueID(CalnoRix.ZalriVio.Client.Records.paRecord record)
        {
            paProcessRecord oProcessRecord = record as paProcessRecord;
            if (oProcessRecord == null)
            {
                return null;
            }
            paSessionRecord sessionRec = oProcessRecord.SessionRecord;
            if (sessionRec == null)
            {
                return null;
            }

            return sessionRec.GetRecordIdentifier().ToString();
        }

        /// <summary>
        /// Returns null when the table name is not in Tables. Dictionary lookup throws for a null
        /// name.
        /// </summary>
        public TableActivitySettings GetTableSettings(string tableName)
        {
            TableActivitySettings retVal;
            Tables.TryGetValue(tableName, out retVal);
            return retVal;
        }

        /// <summary>
        /// With user overrides in effect, a FlushIntervalInSeconds different from Interval * 60
        /// wins. Otherwise the result is Interval * 60. For example, with Interval 5 and flush 120
        /// the result is 120 under overrides and 300 otherwise. The TimeSpan round trip returns the
        /// same integer.
        /// </summary>
        public int GetIntervalInSeconds()
        {
            if (IsUserOverridesSettingsUsed())
            {
                if (FlushIntervalInSeconds != (Interval * 60))
                {
                    return (int)TimeSpan.FromSeconds(FlushIntervalInSeconds).TotalSeconds;
                }
            }
            return (int)TimeSpan.FromSeconds(Interval * 60).TotalSeconds;
        }

        /// <summary>
        /// Returns NewChainInterval in seconds under user overrides, otherwise 0.
        /// </summary>
        public int GetNewChainInterval()
        {
            if (IsUserOverridesSettingsUsed())
            {
                return (int)TimeSpan.FromSeconds(NewChainInterval).TotalSeconds;
            }
            return 0;
        }

        /// <summary>
        /// Returns true with the parsed time only under user overrides and a parsable
        /// InitialResetChainTime. A null string fails TryParse and yields false with time left at
        /// zero.
        /// </summary>
        public bool GetInitialResetChainTime(out TimeSpan time)
        {
            time = default(TimeSpan);
            if (IsUserOverridesSettingsUsed())
            {
                if (TimeSpan.TryParse(this.InitialResetChainTime, out time))
                {
                    return true;
                }
            }
            return false;
        }

        internal bool IsMonitorPrivateCloud()
        {
            return CloudDirector.Director != null && CloudDirector.Director is BelmeZo.MonitorPrivateCloudDirector;
        }

        /// <summary>
        /// The private-cloud director always enables overrides. Otherwise the dual-uploader state
        /// decides, and it is loaded on the first call when not yet cached.
        /// </summary>
        private bool IsUserOverridesSettingsUsed()
        {
            if (CloudDirector.Director != null && CloudDirector.Director is BelmeZo.MonitorPrivateCloudDirector)
            {
                return true;
            }

            // Once the state is cached with IsDual false, this returns false without re-reading
            // the registry.
            if (_dualUploaderSettings == null || _dualUploaderSettings.IsDual == false)
            {
                if(_dualUploaderSettings == null)
                {
                    return IsDualUploader(withValidation: true);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Volatile static cache shared by every instance, filled once by GetDualUploaderSettings.
        /// No shown code clears it.
        /// </summary>
        private static volatile DualUploaderState _dualUploaderSettings = null;

        /// <summary>
        /// With validation, the cached state is used, which requires a reachable target path.
        /// Without it, the IsDual registry value is read directly on each call, with no path check
        /// and no caching. Exceptions are logged and give false.
        /// </summary>
        public static bool IsDualUploader(bool withValidation = true)
        {
            try
            {
                if(withValidation)
                {
                    GetDualUploaderSettings();
                    return _dualUploaderSettings.IsDual;
                }
                else
                {
                    return GetIsDualUploaderValue();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
        }

        private static bool GetIsDualUploaderValue()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(RegistryKeyPath))
            {
                if (key == null)
                {
                    return false;
                }
                // The fallback 0 converts to false. A nonzero DWORD converts to true.
                return Convert.ToBoolean(key.GetValue(IsDualRegistryValue, 0));
            }
        }

        /// <summary>
        /// The state object is assigned before its fields are filled. After the first call nothing
        /// is reloaded, even if loading returned early or threw partway through.
        /// </summary>
        private static void GetDualUploaderSettings()
        {
            if (_dualUploaderSettings == null)
            {
                _dualUploaderSettings = new DualUploaderState();

                // With a director present that is not the public-cloud one, loading stops here and
                // the cached state stays at IsDual false. With no director, the registry is still
                // read.
                if (CloudDirector.Director != null)
                {
                    if (!(CloudDirector.Director is BelmeZo.MonitorPublicCloudDirector))
                    {
                        return;
                    }
                }
                using (var key = Registry.LocalMachine.OpenSubKey(RegistryKeyPath))
                {
                    if (key == null)
                    {
                        _dualUploaderSettings.IsDual = false;
                        return;
                    }
                    _dualUploaderSettings.TargetPath = Convert.ToString(key.GetValue(DualTargetPathRegistryValue));
                    // IsDual and the packet time are read only when the target path is reachable.
                    // Otherwise IsDual stays false and the packet time stays 0.
                    if (ValidateTargetPath())
                    {
                        _dualUploaderSettings.IsDual = Convert.ToBoolean(key.GetValue(IsDualRegistryValue, 0));
                        _dualUploaderSettings.DefaultPacketTimeInMinutes = Convert.ToInt32(key.GetValue(MaxPacketTimeInMinutesConst, DefaultPacketTimeInMinutes));
                        // The same 1 to 1440 range and 30-minute fallback as
                        // ValidateMaxPacketTimeInMinutes.
                        if ((_dualUploaderSettings.DefaultPacketTimeInMinutes < MaxPacketTimeInMinutesMinimum) || (_dualUploaderSettings.DefaultPacketTimeInMinutes > MaxPacketTimeInMinutesMaximum))
                        {
                            _dualUploaderSettings.DefaultPacketTimeInMinutes = DefaultPacketTimeInMinutes;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Checks the dual target path while impersonating with the primary AD connection's
        /// credentials. Impersonation is undone in finally, and any exception or a missing path
        /// yields false.
        /// </summary>
        private static bool ValidateTargetPath()
        {
            ImpersonationContext impersonation = null;
            try
            {
                impersonation = new ImpersonationContext(GetCredentials());
                impersonation.Impersonate();
                if (Directory.Exists(_dualUploaderSettings.TargetPath))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            finally
            {
                impersonation?.UndoImpersonation();
            }
            return false;
        }

        /// <summary>
        /// Returns null when there is no primary AD connection.
        /// </summary>
        private static CalnoRix.Security.IsxCredential GetCredentials()
        {
            var ds = CalnoRix.DS.Cache.dsCache.Domains.GetPrimaryADConnection();
            return ds?.GetCredntials();
        }

       
        /// <summary>
        /// Returns the cached target path, which is null when the registry key or the public-cloud
        /// condition stopped loading before it was read. An exception returns an empty string.
        /// </summary>
        public static string GetDualTargetPath()
        {
            try
            {
                GetDualUploaderSettings();
                return _dualUploaderSettings.TargetPath;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the cached packet time, which is 0 when the target path check failed or loading
        /// stopped early. The 30-minute default is returned only when an exception is thrown.
        /// </summary>
        public static int GetDualDefaultPacketTimeInMinutes()
        {
            try
            {
                GetDualUploaderSettings();
                return _dualUploaderSettings.DefaultPacketTimeInMinutes;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return DefaultPacketTimeInMinutes;
            }
        }
    }
}
