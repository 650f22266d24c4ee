using CalnoRix.ZalriVio.Client;

namespace ZalriVio.ConfigurationModels.Models.TreeItems.ObviNex
{
    /// <summary>
    /// Represents a filter for machine accounts included or excluded from the monitoring
    /// </summary>
    public class ObviNexCollectionFilterModel
    {
        /// <summary>
        /// The filter type decides how the pattern below is read. Neither value is validated here.
        /// </summary>
        private readonly ObviNexCollectionFilterType _filterType;
        private readonly string _filter;

        /// <summary>
        /// The pattern is stored as raw text. An empty or null pattern is accepted without change.
        /// </summary>
        public ObviNexCollectionFilterModel(ObviNexCollectionFilterType filterType, string filter)
        {
            _filterType = filterType;
            _filter = filter;
        }

        /// <summary>
        /// Gets the type of filter
        /// </summary>
        public ObviNexCollectionFilterType FilterType => _filterType;
        
        /// <summary>
        /// Gets the filter pattern
        /// </summary>
        public string Filter => _filter;
    }
}
