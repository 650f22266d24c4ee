namespace FolderTreeSync
{
    /// <summary>
    /// Stores the license aggregation data that the license usage job saves and the submit job uploads; the engine registers it under this name.
    /// </summary>
    internal interface AggregationDataSource : IRecordDataStore
    {
    }
}
