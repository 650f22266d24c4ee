/*
 * Immutable value holding three related names for a table, a counter and a filter, set only
 * through the internal constructor.
 */
namespace FolderTreeSync
{
    internal struct ReportTableNames
    {
        internal ReportTableNames(string tableName, string counterName, string filterName)
        {
            TableName = tableName;
            CounterName = counterName;
            FilterName = filterName;
        }

        public string TableName { get; }
        public string CounterName { get; }
        public string FilterName { get; }
    }
}
