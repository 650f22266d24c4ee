using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// A "top consumers" view: for each metric, how many of the source table's records lead it,
    /// collected into the target table.
    /// </summary>
    public class TopDescriptor
    {
        public TopDescriptor(string sourceTable, string targetTable)
        {
            SourceTable = sourceTable;
            TargetTable = targetTable;
            Metrics = new Dictionary<string, int>();
        }

        public string SourceTable { get; private set; }

        public string TargetTable { get; private set; }

        /// <summary>
        /// Metric column name to the number of top records kept for it.
        /// </summary>
        public Dictionary<string, int> Metrics { get; private set; }
    }
}
