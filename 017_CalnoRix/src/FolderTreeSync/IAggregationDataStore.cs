namespace FolderTreeSync
{
    /// <summary>
    /// Stores the folder aggregation data that the folders collector saves and the submit job uploads; the engine registers it under this name.
    /// </summary>
    internal interface IAggregationDataStore : IRecordDataStore
    {
    }
}
