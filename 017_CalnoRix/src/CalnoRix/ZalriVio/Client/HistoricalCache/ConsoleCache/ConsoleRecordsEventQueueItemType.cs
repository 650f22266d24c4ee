namespace CalnoRix.ZalriVio.Client.HistoricalCache.ConsoleCache
{
    /// <summary>
    /// Kind of work queued for the console records cache file: a snapshot to add, a computer to
    /// remove, or record events to update.
    /// </summary>
    public enum ConsoleRecordsEventQueueItemType
    {
        AddSnapshot,
        RemoveComputer,
        UpdateEvent
    }
}
