namespace CalnoRix.ZalriVio.HistoricalCache.Interfaces
{
    /// <summary>
    /// A file inside the records cache package. Callers only hold it and hand it back to the
    /// cache provider, which reads and writes its text.
    /// </summary>
    public interface ICacheFile
    {
    }
}
