namespace FolderTreeSync
{
    /// <summary>
    /// Names of the drilldown configuration; the table names key the drilldown rules by table.
    /// </summary>
    internal static class DrilldownConfig
    {
        /// <summary>
        /// Tables whose drilldown rules stand in for each other (Machines share the Computers UI).
        /// </summary>
        internal enum TableName
        {
            Computers,
            Machines
        }
    }
}
