/*
 * Keeps stress settings for each table's counters, keyed by table name in a synchronized
 * dictionary, and can deep-copy them, look up one counter's descriptor, or export every filter's
 * settings as CSV. Lookups resolve the table first through GetTableCache, then hand the filter and
 * counter search to that TableStressCache. Export writes a header line, then one row per filter,
 * taken from each counter's ColumnConfiguration.
 */
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Client
{
    public class FolderStressCache
    {
        public FolderStressCache()
        {
            Tables = new SynchronizedDictionary<string, TableStressCache>();
        }

        public SynchronizedDictionary<string, TableStressCache> Tables
        {
            get;
            set;
        }

        public bool IsShared{ get; set; } = false;

        /// <summary>
        /// Builds a fresh cache with a new TableStressCache per table and a Clone of each counter,
        /// so the copy's dictionaries are separate from this one's. IsShared is not copied and
        /// stays at its default false.
        /// </summary>
        public FolderStressCache Clone()
        {
            FolderStressCache ret = new FolderStressCache();

            foreach(TableStressCache tableCache in Tables.Values)
            {
                TableStressCache newTable = new TableStressCache(tableCache.TableName);

                foreach(CachedCounterStressSettingsEx counterCache in tableCache.CountersCollection.Values)
                {
                    newTable.CountersCollection[counterCache.CounterName] = counterCache.Clone();
                }

                // Keyed by the table's own TableName rather than the source dictionary key.
                ret.Tables[tableCache.TableName] = newTable;
            }

            return ret;
        }
        /// <summary>
        /// Returns null instead of throwing when the table is not cached, which callers such as
        /// GetCachedCounterStressDescriptor test for.
        /// </summary>
        public TableStressCache GetTableCache( string table )
        {
            TableStressCache cache;

            if( !Tables.TryGetValue( table , out cache ) )
            {
                return null;
            }

            return cache;
        }

        /// <summary>
        /// A missing table yields null. Otherwise the table cache decides how filter and
        /// searchInAllFilter select the counter's settings.
        /// </summary>
        public CachedCounterStressSettings GetCachedCounterStressDescriptor( string tableName , string filter , string counterName , bool searchInAllFilter )
        {
            TableStressCache tableCache = GetTableCache( tableName );

            if( tableCache == null ) return null;

            return tableCache.GetCachedCounterStressDescriptor( filter , counterName , searchInAllFilter );
        }

        /// <summary>
        /// Appends rows only, without a header; SaveToCSVFile adds the header first. Null Tables,
        /// null counter collections and counters without a descriptor or settings add no rows.
        /// </summary>
        public void FormatCacheToCSV( System.Text.StringBuilder sb )
        {
            if( Tables == null ) return;

            foreach( TableStressCache tableCache in Tables.Values )
            {
                if( tableCache.CountersCollection != null )
                {
                    foreach( CachedCounterStressSettingsEx countersCache in tableCache.CountersCollection.Values )
                    {
                        CounterStressDescriptorEx counterDescriptor = countersCache.ColumnConfiguration;
                        // May be null, in which case Append writes nothing and the counter column
                        // is left empty.
                        string counterName = counterDescriptor?.CounterName;


                        if( counterDescriptor != null && counterDescriptor.CountersStressSettings != null )
                        {
                            foreach( CounterStressDescriptor filter in countersCache.ColumnConfiguration.CountersStressSettings.Values )
                            {
                                // With the six fields below and both value groups, a row has 3 + 6
                                // + 4 + 4 = 17 fields, matching the header.
                                sb.Append( ",,," ); // Empty Organization, path and folder name
                                sb.Append( tableCache.TableName ).Append( ',' );
                                sb.Append( counterName ).Append( ',' );
                                sb.Append( filter.ErrStressLevel.ToString() ).Append( ',' );
                                sb.Append( filter.FilterName ).Append( ',' );
                                sb.Append( filter.NAStressLevel.ToString() ).Append( ',' );
                                sb.Append( filter.SeverityBy.ToString() ).Append( ',' );

                                // When HighValue is null its four fields are skipped rather than
                                // left empty, so any MidValue fields follow directly after
                                // Severity By.
                                if( filter.HighValue != null )
                                {
                                    sb.Append( filter.HighValue.DurationInSeconds.ToString() ).Append( ',' );
                                    sb.Append( filter.HighValue.Enabled.ToString() ).Append( ',' );
                                    sb.Append( filter.HighValue.LoadValue.ToString() ).Append( ',' );
                                    sb.Append( filter.HighValue.Threshold.ToString() ).Append( ',' );
                                }

                                if( filter.MidValue != null )
                                {
                                    sb.Append( filter.MidValue.DurationInSeconds.ToString() ).Append( ',' );
                                    sb.Append( filter.MidValue.Enabled.ToString() ).Append( ',' );
                                    sb.Append( filter.MidValue.LoadValue.ToString() ).Append( ',' );
                                    sb.Append( filter.MidValue.Threshold.ToString() ).Append( ',' );
                                }

                                // Every field, the last included, is followed by a comma, so each
                                // row ends with a trailing comma.
                                sb.AppendLine();
                            }
                        }
                    }
                }
            }

        }

        public void SaveToCSVFile( string path )
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // The header's 17 column names follow the order in which FormatCacheToCSV appends the
            // fields.
            sb.AppendLine( "Organization,Path,Folder Name,Table,Counter,Error Stress,Filter Name,NA Stress,Severity By,High Value Duration,High Value Enabled,High Value load,High Value Threshold,Mid Value Duration,Mid Value Enabled,Mid Value Load,Mid Value Threshold" );

            FormatCacheToCSV( sb );

            libSecureStream.SecureStream.WriteAllText( path , sb.ToString() );
        }
    }
}
