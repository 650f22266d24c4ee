/*
 * Defines the folder sync configuration block and the exclusion entries it keys by folder path. A
 * new FolderSyncSettings starts disabled, with no exclusions, empty mapping strings, a one-hour
 * job interval, a one-day value for DeleteWhenNotAvailableMoreThan and no last sync time.
 * SynchronizeChanges merges the exclusions through ChangesetMerger and overwrites every other
 * property from the copy, including the two properties marked as not audited.
 */
using System;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Interfaces;

namespace CalnoRix.ZalriVio.Client
{
    public class FolderSyncSettings
    {
        public FolderSyncSettings()
        {
            // Default values
            Exclusions = new KeyedConfigurationCollection<FolderSyncExclusion>();
            DnsMappings = string.Empty;
            SiteMappings = string.Empty;
            FolderMappings = string.Empty;
            // Sync starts switched off; the interval and the other defaults below apply once it is
            // enabled.
            Enabled = false;
            // Default interval is one hour.
            JobInterval = TimeSpan.FromHours(1);
            IncludeExistingComputers = false;
            // Null is the starting value, since no sync time has been recorded for a new instance.
            LastSyncDateTime = null;
            DeleteWhenNotAvailableMoreThan = TimeSpan.FromDays(1);
        }

        private KeyedConfigurationCollection<FolderSyncExclusion> _exclusions;
        [ConfigElement(IsCollection = true, AuditName = "Folder Sync Exclusions")]
        public KeyedConfigurationCollection<FolderSyncExclusion> Exclusions
        {
            get { return _exclusions; }
            set { _exclusions = value; }
        }

        private string _dnsMappings;
        [ConfigAttribute(AuditName ="DNS Mappings")]
        public string DnsMappings
        {
            get { return _dnsMappings; }
            set { _dnsMappings = value; }
        }

        private string _siteMappings;
        [ConfigAttribute(AuditName = "Site Mappings")]
        public string SiteMappings
        {
            get { return _siteMappings;}
            set { _siteMappings = value;}
        }

        private string _folderMappings;
        [ConfigAttribute(AuditName = "Folder Mappings")]
        public string FolderMappings
        {
            get { return _folderMappings; }
            set { _folderMappings = value; }
        }

        [ConfigAttribute(AuditName ="Enabled")]
        public bool Enabled { get; set; }

        [ConfigAttribute(AuditName = "Job Interval")]
        public TimeSpan JobInterval { get; set; }

        [ConfigAttribute(AuditName = "Include Existing Computers")]
        public bool IncludeExistingComputers { get; set; }

        /// <summary>
        /// Excluded from auditing, so changes to this timestamp are not reported.
        /// </summary>
        [ConfigAttribute(IsShouldAudit = false)]
        public DateTime? LastSyncDateTime { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public TimeSpan DeleteWhenNotAvailableMoreThan { get; set; }

        /// <summary>
        /// The copy must not be null. Only Exclusions is merged; every other value is taken from
        /// the copy as is, so a LastSyncDateTime of null in the copy clears the local one.
        /// </summary>
        public void SynchronizeChanges(FolderSyncSettings copy)
        {
            Exclusions = global::FolderTreeSync.ChangesetMerger.MergeFolderSyncExclusions(Exclusions, copy.Exclusions);
            DnsMappings = copy.DnsMappings;
            SiteMappings = copy.SiteMappings;
            FolderMappings = copy.FolderMappings;
            Enabled = copy.Enabled;
            JobInterval = copy.JobInterval;
            IncludeExistingComputers = copy.IncludeExistingComputers;
            LastSyncDateTime = copy.LastSyncDateTime;
            DeleteWhenNotAvailableMoreThan = copy.DeleteWhenNotAvailableMoreThan;
        }
    }

    /// <summary>
    /// An exclusion entry whose identity in a keyed collection is its folder path.
    /// </summary>
    public class FolderSyncExclusion : IKeyedItem
    {
        public FolderSyncExclusion()
        {
        }

        private string _folderPath;
        [ConfigAttribute(AuditName = "Folder")]
        public string FolderPath
        {
            get { return _folderPath; }
            set { _folderPath = value; }
        }

        /// <summary>
        /// The key is the raw FolderPath, so two exclusions with the same path share a key, and an
        /// exclusion with no path set has a null key.
        /// </summary>
        public string GetKey()
        {
            return FolderPath;
        }

        /// <summary>
        /// Overwriting the path also changes the value GetKey returns for this entry.
        /// </summary>
        public void SynchronizeChanges(FolderSyncExclusion copy)
        {
            FolderPath = copy.FolderPath;
        }
    }
}
