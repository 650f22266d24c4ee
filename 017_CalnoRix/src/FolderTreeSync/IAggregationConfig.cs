namespace FolderTreeSync
{
    /// <summary>
    /// Uploads the folder aggregation data to the independent sites; the engine registers it under this name.
    /// </summary>
    internal interface IAggregationConfig : IRecordUploader
    {
    }
}
