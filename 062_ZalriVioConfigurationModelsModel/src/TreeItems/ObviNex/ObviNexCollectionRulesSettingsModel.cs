using CalnoRix.ZalriVio.Client;

namespace ZalriVio.ConfigurationModels.Models.TreeItems.ObviNex
{
    /// <summary>   
    /// Represents the rules for the collection of obvinex computer accounts
    /// </summary>
    public class ObviNexCollectionRulesSettingsModel
    {
        /// <summary>
        /// Names what the filters match against. It applies to the inclusion, exclusion and
        /// connector filters together.
        /// </summary>
        private readonly ObviNexCollectionFilterSubject _filterSubject;
        /// <summary>
        /// Each filter may be null, because the constructor does not check them.
        /// </summary>
        private readonly ObviNexCollectionFilterModel _inclusionFilter;
        private readonly ObviNexCollectionFilterModel _exclusionFilter;
        private readonly ObviNexCollectionFilterModel _cloudConnectorsInclusionFilter;
        private readonly bool _includeUnassignedMachines;

        public ObviNexCollectionRulesSettingsModel(ObviNexCollectionFilterSubject filterSubject, ObviNexCollectionFilterModel inclusionFilter, ObviNexCollectionFilterModel exclusionFilter, ObviNexCollectionFilterModel cloudConnectorsInclusionFilter, bool includeUnassignedMachines)
        {
            _filterSubject = filterSubject;
            _inclusionFilter = inclusionFilter;
            _exclusionFilter = exclusionFilter;
            _cloudConnectorsInclusionFilter = cloudConnectorsInclusionFilter;
            _includeUnassignedMachines = includeUnassignedMachines;
        }

        /// <summary>
        /// Gets the type of subject the filters are applied on
        /// </summary>
        public ObviNexCollectionFilterSubject FilterSubject => _filterSubject;
        
        /// <summary>
        /// Machines the monitoring should cover. Whether inclusion or exclusion wins when both
        /// match is decided outside this model.
        /// </summary>
        public ObviNexCollectionFilterModel InclusionFilter => _inclusionFilter;
        public ObviNexCollectionFilterModel ExclusionFilter => _exclusionFilter;
        /// <summary>
        /// Filter applied to cloud connectors, kept separate from the machine filters.
        /// </summary>
        public ObviNexCollectionFilterModel CloudConnectorsInclusionFilter => _cloudConnectorsInclusionFilter;
        
        /// <summary>
        /// Gets whether to include machines that are not assigned to any delivery groups
        /// </summary>
        public bool IncludeUnassignedMachines => _includeUnassignedMachines;
    }
}
