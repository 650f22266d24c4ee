/*
 * Builds a record's sort value by looking up the property named in the sort parameters and having
 * that property's adapter create a PropertyUpdate from its metadata, name and value.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
	using ClusterGateway.Search;
	using CalnoRix.Collections;
	using CalnoRix.ZalriVio.Client.Records;
	using CalnoRix.ZalriVio.Schema.Adapters;
	using CalnoRix.ZalriVio.Schema.Properties;
	using CalnoRix.ZalriVio.Schema.Serialization;

    public static class NodeQueryProviderExtensions
    {
        public static PropertyUpdate GetSortKey(this paRecord record, QuerySortParams sortWith)
        {
            // Without sort parameters the result is null, which CachedRecordItem turns into a null
            // SortKey.
            if (sortWith == null) return null;

            var rp = record.Properties[sortWith.FieldName];

            return rp.MetaData.Adapter.CreateSpecificUpdate(rp.MetaData, PropertyUpdateFactory.Default, rp.PropertyName, rp.Value);
        }

    }
}
