/*
 * Copies the filter type and filter value of an ObviNex collection filter into a new filter data
 * object.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Hypervisors.ObviNex;

namespace FolderTreeSync
{
    internal static class ObviNexFilterExtensions
    {
        public static ObviNexCollectionFilterData ToObviNexCollectionFilterData(this ObviNexCollectionFilter filter)
        {
            var filterData = new ObviNexCollectionFilterData();
            filterData.FilterType = filter.FilterType;
            filterData.Filter = filter.Filter;

            return filterData;
        }
    }
}
