namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// A field of a virtual table: its value is read from the source object on each access.
    /// </summary>
    public interface IVirtualField : IPropertyGetter
    {
    }
}
