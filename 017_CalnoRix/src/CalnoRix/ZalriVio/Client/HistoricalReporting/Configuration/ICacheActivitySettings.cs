/*
 * Settings for the activity cache and its upload, backup and cleanup jobs. Most members are
 * get/set properties whose names give their units: seconds, minutes, bytes, days or percent. A few
 * Get methods and the table lookup sit beside them.
 */
using CalnoRix.ZalriVio.Client.WcfMonitor.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;
using CalnoRix.ZalriVio.Client.Components;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration
{
    public interface ICacheActivitySettings
    {
        bool AllRecordsMode { get; set; }
        int BackupAndZipJobIntervalSeconds { get; set; }
        string BackupFolderForCleanedFiles { get; set; }
        /// <summary>
        /// Stored as a whole-number percent, e.g. 10 for ten percent.
        /// </summary>
        int DiskSpacePercentLowThreshold { get; set; }
        bool Enabled { get; set; }
        int FlushIntervalInSeconds { get; set; }
        string InitialResetChainTime { get; set; }
        bool InstallPerfmon { get; set; }
        int Interval { get; set; }
        int StreamingInterval { get; set; }
        long MaxPacketSizeInBytes { get; set; }
        /// <summary>
        /// A double, so fractional minutes are allowed; for example, 0.5 means thirty seconds.
        /// </summary>
        double MaxPacketTimeInMinutes { get; set; }
        long MaxSizeInBytes { get; set; }
        int MinDaysBeforeClean { get; set; }
        int MinDaysBeforeOldZipFilesDelete { get; set; }
        int MinFilesBeforeClean { get; set; }
        int MinMinutesBeforeClean { get; set; }
        int NewChainInterval { get; set; }
        /// <summary>
        /// Unlike most settings here this is read-only, so it cannot be assigned through the
        /// interface.
        /// </summary>
        int NumOfTicketsPerHour { get; }
        string RootDir { get; set; }
        int RoutineJonInterval { get; set; }
        int UploadTimeOutInMinutes { get; set; }

        /// <summary>
        /// Read-only settings object that holds user overrides.
        /// </summary>
        CacheActivitySettings UserOverridesSettings { get; }
        /// <summary>
        /// Per-table settings keyed by string.
        /// </summary>
        Dictionary<string, TableActivitySettings> Tables { get; set; }

        string DebugUploadingURL { get; set; }
        string SchemaServiceURL { get; set; }
        string MonitorReceiverURL { get; set; }

        int MaxPacketsBackupTimeInMinutes { get; set; }
        int MaxPacketFutureTimeInMinutes { get; set; }
        int MaxNumOfRowsPerFile { get; set; }
        int ShouldCheckAccessibilityTimeInMinutes { get; set; }
        int CheckAccessibilityTimeoutInSec { get; set; }
        bool GetAllRecordsMode();
        int GetIntervalInSeconds();
        int GetNewChainInterval();
        /// <summary>
        /// Returns a bool and passes the TimeSpan out. Check the bool before trusting the out
        /// value.
        /// </summary>
        bool GetInitialResetChainTime(out TimeSpan iOPOnpremInitialResetTime);
        /// <summary>
        /// Looks up one entity's table settings by the entity name.
        /// </summary>
        TableActivitySettings GetTableSettings(string entityName);
    }
}
