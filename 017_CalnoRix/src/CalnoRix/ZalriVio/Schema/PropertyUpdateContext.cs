namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// What a field adapter knows about the update in progress. Record-bound updates derive
    /// from it and give the record as the context for values created on the way.
    /// </summary>
    public class PropertyUpdateContext
    {
        public virtual CacheCreationContext GetCacheCreationContext()
        {
            return new CacheCreationContext();
        }
    }
}
