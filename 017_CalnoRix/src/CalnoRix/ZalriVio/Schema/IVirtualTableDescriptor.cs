using System.Collections;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// A table whose rows are discovered from in-memory objects rather than fed by updates.
    /// </summary>
    public interface IVirtualTableDescriptor
    {
        string Name { get; }

        IEnumerable Discover();

        ZalriVioTableSchema Describe();

        IVirtualField CreateField(ZalriVioFieldDescriptor fieldDescriptor, CacheCreationContext context);
    }
}
