/*
 * Holds one extension's folder-tree sync settings as read-only values that the constructor sets
 * once. Most values are only stored here and not checked. The order of FolderMappings matters,
 * because the mapping step tries them in sequence and applies only the first match.
 */
using CalnoRix.ZalriVio.ConfigurationModels.Models.Config;
using System;
using System.Collections.Generic;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config
{
    public class FolderTreeExtensionConfig
    {
        public FolderTreeExtensionConfig(
            string extensionObjectId,
            string extensionName,
            bool enabled,
            TimeSpan jobInterval,
            bool includeExistingComputers,
            DateTime? lastSyncDateTime,
            IReadOnlyCollection<string> exclusions,
            string dnsMappings,
            string siteMappings,
            IEnumerable<FolderMappingItem> folderMappings,
            eItemType connectionType,
            global::ZalriVio.Common.Enums.ExtensionTypes connectionFolderType,
            string siteId,
            TimeSpan deleteWhenNotAvailableMoreThan,
            string originalFolderPath,
            string syncFolderPath)
        {
            // Each parameter is copied as given with no null or range checks, so a missing value
            // surfaces only where it is later used.
            ExtensionObjectId = extensionObjectId;
            ExtensionName = extensionName;
            Enabled = enabled;
            JobInterval = jobInterval;
            IncludeExistingComputers = includeExistingComputers;
            LastSyncDateTime = lastSyncDateTime;
            Exclusions = exclusions;
            DnsMappings = dnsMappings;
            SiteMappings = siteMappings;
            // The sequence is stored as passed and, when read, is enumerated once for logging and
            // again for each machine record.
            FolderMappings = folderMappings;
            ConnectionType = connectionType;
            ConnectionFolderType = connectionFolderType;
            SiteId = siteId;
            DeleteWhenNotAvailableMoreThan = deleteWhenNotAvailableMoreThan;
            OriginalFolderPath = originalFolderPath;
            SyncFolderPath = syncFolderPath;
        }

        public string ExtensionObjectId { get; }
        /// <summary>
        /// Used as the extension-name property on log entries from the mapping step.
        /// </summary>
        public string ExtensionName { get; }
        public bool Enabled { get; }
        public TimeSpan JobInterval { get; }
        public bool IncludeExistingComputers { get; }
        public DateTime? LastSyncDateTime { get; }
        public IReadOnlyCollection<string> Exclusions { get; }
        public string DnsMappings { get; }
        public string SiteMappings { get; }
        public IEnumerable<FolderMappingItem> FolderMappings { get; }

        public eItemType ConnectionType { get; }

        public global::ZalriVio.Common.Enums.ExtensionTypes ConnectionFolderType { get; }
        /// <summary>
        /// The property is nullable, but this constructor only takes a non-null TimeSpan, so an
        /// instance built through it always has a value here.
        /// </summary>
        public TimeSpan? DeleteWhenNotAvailableMoreThan { get; }

        public string SiteId { get; }
        public string OriginalFolderPath { get; }
        public string SyncFolderPath { get; }
    }
}
