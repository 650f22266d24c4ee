namespace FolderTreeSync
{
    using System.Collections.Generic;

    using CalnoRix.ZalriVio.Client.Common;
    using CalnoRix.ZalriVio.Communication.Data;
    using CalnoRix.ZalriVio.Schema;
    using RecordEventType = PRINENOR.Package.RecordEventType;

    /// <summary>
    /// This class provides comparison services between records to determine in which order to update table in the db
    /// </summary>
    /// <seealso cref="System.Collections.Generic.IComparer{ZalriVioRecordData}" />
    internal abstract class TableOrderComparer : IComparer<ZalriVioRecordData>
    {
        private RecordEventType eventType;

        private Dictionary<string, int> tableToPriorityMap;

        /// <summary>
        /// This method is created to resolve a conflict between table names that exists in the DB and table names that
        /// are available under <see cref="CSVTablesDefinitions"/>. For auto-discovery scripts this method shall be
        /// override to provide proper implementation.
        /// </summary>
        /// <returns>A dictionary that maps table names to a priority</returns>
        protected abstract Dictionary<string, int> CreateTableOrder();

        public TableOrderComparer(RecordEventType type)
        {
            // Calls an abstract method from the base constructor, so the override runs before the
            // derived constructor body and cannot rely on derived fields.
            tableToPriorityMap = CreateTableOrder();
            eventType = type;
        }

        private static readonly Dictionary<RecordEventType, int> eventTypeToInt = new Dictionary<RecordEventType, int>()
        {
            [RecordEventType.Snapshot] = 0,
            [RecordEventType.Add] = 1,
            [RecordEventType.Update] = 2,
            [RecordEventType.Remove] = 3,
        };

        /// <summary>
        /// A snapshot sorts before additions, updates and removals; any unlisted type gets 4, after all of them.
        /// </summary>
        public static int GetEventTypeOrder(RecordEventType type)
        {
            if (!eventTypeToInt.TryGetValue(type, out int value))
            {
                // Every other event type comes after all the known event types
                value = eventTypeToInt.Count;
            }
            return value;
        }

        /// <summary>
        /// Orders only by table priority; records of the same table compare equal, so their
        /// relative order depends on the sort used.
        /// </summary>
        public int Compare(ZalriVioRecordData first, ZalriVioRecordData second)
        {
            // With a map of three tables, an unmapped table gets 3 and ties with every other
            // unmapped table.
            if (!tableToPriorityMap.TryGetValue(first.TableName, out int firstTableValue))
            {
                // Every other table comes after all the mapped tables
                firstTableValue = tableToPriorityMap.Count;
            }

            if (!tableToPriorityMap.TryGetValue(second.TableName, out int secondTableValue))
            {
                // Every other table comes after all the mapped tables
                secondTableValue = tableToPriorityMap.Count;
            }

            // For deletion operation need to reverse the order of the tables, i.e. from the lowest priority to the highest
            if (eventType == RecordEventType.Remove)
            {
                // Deletes run from the last table to the first so dependent rows go before the
                // rows they rely on, mirroring creation order.
                return secondTableValue.CompareTo(firstTableValue);
            }

            return firstTableValue.CompareTo(secondTableValue);
        }
    }
}
