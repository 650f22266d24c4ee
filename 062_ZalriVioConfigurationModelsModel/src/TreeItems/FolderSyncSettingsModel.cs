/*
 * Holds folder synchronisation settings that cannot change after construction. The constructor
 * assigns each of its nine arguments to a get-only property, and nothing validates or normalises
 * them. Exclusions is a read-only collection of FolderSyncExclusionModel paths. The DNS, site and
 * folder mappings stay raw strings, so any parsing happens in the code that reads them.
 */
using System;
using System.Collections.Generic;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class FolderSyncSettingsModel
    {
        public FolderSyncSettingsModel(
            IReadOnlyCollection<FolderSyncExclusionModel> exclusions,
            string dnsMappings,
            string siteMappings,
            string folderMappings,
            bool enabled,
            TimeSpan jobInterval,
            bool includeExistingComputers,
            DateTime? lastSyncDateTime,
            TimeSpan deleteWhenNotAvailableMoreThan)
        {
            // The collection is stored as given, so a null argument leaves Exclusions null and
            // readers must check it before enumerating.
            Exclusions = exclusions;
            DnsMappings = dnsMappings;
            SiteMappings = siteMappings;
            FolderMappings = folderMappings;
            Enabled = enabled;
            JobInterval = jobInterval;
            IncludeExistingComputers = includeExistingComputers;
            LastSyncDateTime = lastSyncDateTime;
            DeleteWhenNotAvailableMoreThan = deleteWhenNotAvailableMoreThan;
        }

        public IReadOnlyCollection<FolderSyncExclusionModel> Exclusions { get; }

        public string DnsMappings { get; }

        public string SiteMappings { get; }

        public string FolderMappings { get; }

        public bool Enabled { get; }

        public TimeSpan JobInterval { get; }

        public bool IncludeExistingComputers { get; }

        public DateTime? LastSyncDateTime { get; }

        public TimeSpan DeleteWhenNotAvailableMoreThan { get; }
    }
}
