namespace ZalriVio.ConfigurationModels.Abstractions
{
    /// <summary>
    /// One updated model of a changeset: the new value and the value it replaces.
    /// </summary>
    public class UpdatedItem<TModel> where TModel : class, ICoreKeyedModel
    {
        public UpdatedItem(TModel modified, TModel original)
        {
            Modified = modified;
            Original = original;
        }

        public TModel Modified { get; }

        public TModel Original { get; }
    }
}
