namespace FolderTreeSync
{
    /// <summary>
    /// Uploads the license aggregation data to the independent sites; the engine registers it under this name.
    /// </summary>
    internal interface AgentStatsProvider : IRecordUploader
    {
    }
}
