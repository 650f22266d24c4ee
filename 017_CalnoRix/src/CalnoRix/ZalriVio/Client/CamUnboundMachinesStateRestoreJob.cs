/*
 * Two settings classes hold filter configuration, with scalar properties carrying an audit name
 * for the configuration system and nested filters marked as config elements. Each class has a
 * SynchronizeChanges method that brings this instance up to date from another one; the rules
 * settings pass their three nested filters through MergeObviNexFilter instead of copying the
 * references.
 */
namespace CalnoRix.ZalriVio.Client
{
    public class ObviNexCollectionFilter
    {
        /// <summary>
        /// The constructor sets nothing, so FilterType starts at the enum's default value and
        /// Filter at null.
        /// </summary>
        public ObviNexCollectionFilter()
        {
        }

        [CalnoRix.Configuration.ConfigAttributeAttribute(
            AuditName = "Filter Type")]
        public ObviNexCollectionFilterType FilterType { get; set; }

        [CalnoRix.Configuration.ConfigAttributeAttribute(
            AuditName = "Filter")]
        public string Filter { get; set; }

        /// <summary>
        /// Both values are overwritten from copy, null included, so an incoming null Filter clears
        /// this one; a null copy throws.
        /// </summary>
        public void SynchronizeChanges(ObviNexCollectionFilter copy)
        {
            FilterType = copy.FilterType;
            Filter = copy.Filter;
        }
    }
}


namespace CalnoRix.ZalriVio.Client
{
    public class ObviNexCollectionRulesSettings
    {
        public ObviNexCollectionRulesSettings()
        {
        }

        [CalnoRix.Configuration.ConfigAttributeAttribute(
            AuditName = "Filter Subject")]
        public ObviNexCollectionFilterSubject FilterSubject { get; set; }

        /// <summary>
        /// The constructor leaves the nested filters null, and MergeObviNexFilter receives the
        /// current and incoming values as they stand.
        /// </summary>
        [CalnoRix.Configuration.ConfigElementAttribute]
        public ObviNexCollectionFilter InclusionFilter { get; set; }

        [CalnoRix.Configuration.ConfigElementAttribute]
        public ObviNexCollectionFilter ExclusionFilter { get; set; }

        [CalnoRix.Configuration.ConfigElementAttribute]
        public ObviNexCollectionFilter CloudConnectorsInclusionFilter { get; set; }

        [CalnoRix.Configuration.ConfigAttributeAttribute(
            AuditName = "Include Unassigned Machines")]
        public bool IncludeUnassignedMachines { get; set; }

        /// <summary>
        /// Scalar settings are replaced from copy. Each nested filter is replaced by the result of
        /// MergeObviNexFilter, called with the current and incoming values. copy must not be
        /// null.
        /// </summary>
        public void SynchronizeChanges(ObviNexCollectionRulesSettings copy)
        {
            FilterSubject = copy.FilterSubject;
            InclusionFilter = global::FolderTreeSync.ChangesetMerger.MergeObviNexFilter(InclusionFilter, copy.InclusionFilter);
            ExclusionFilter = global::FolderTreeSync.ChangesetMerger.MergeObviNexFilter(ExclusionFilter, copy.ExclusionFilter);
            CloudConnectorsInclusionFilter = global::FolderTreeSync.ChangesetMerger.MergeObviNexFilter(CloudConnectorsInclusionFilter,
                copy.CloudConnectorsInclusionFilter);
            IncludeUnassignedMachines = copy.IncludeUnassignedMachines;
        }
    }
}
