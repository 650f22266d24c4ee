namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Registered per table and column on the schema factory; builds the getter that a record's
    /// virtual property reads through.
    /// </summary>
    public interface IPropertyGetterBuilder
    {
        IPropertyGetter BuildGetter(CacheCreationContext context);
    }
}
