namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Writes the value of a virtual property back to what it is computed from.
    /// </summary>
    public interface IPropertySetter
    {
        void SetPropertyValue(object value);
    }
}
