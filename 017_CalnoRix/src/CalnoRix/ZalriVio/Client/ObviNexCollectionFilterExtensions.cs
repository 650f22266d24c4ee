/*
 * Copies the filter type and filter text of an ObviNexCollectionFilter into a new
 * ObviNexCollectionFilterData.
 */
using CalnoRix.ZalriVio.Hypervisors.ObviNex;

namespace CalnoRix.ZalriVio.Client
{
	internal static class ObviNexCollectionFilterExtensions
	{
		public static ObviNexCollectionFilterData Convert(this ObviNexCollectionFilter filter)
		{
			var res = new ObviNexCollectionFilterData();
			res.FilterType = filter.FilterType;
			res.Filter = filter.Filter;
			return res;
		}
	}
}
