namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Computes the value of a virtual property each time it is read.
    /// </summary>
    public interface IPropertyGetter
    {
        object GetPropertyValue();
    }
}
