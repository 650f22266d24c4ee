namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Passed to the field adapters and property getter builders while a record's properties are
    /// created. The base context carries nothing; record-bound contexts derive from it.
    /// </summary>
    public class CacheCreationContext
    {
    }
}
