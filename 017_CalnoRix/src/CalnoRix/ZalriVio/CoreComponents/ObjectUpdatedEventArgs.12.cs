/*
 * Pairs a model's old and new values as event data for an update, both read-only after
 * construction.
 */
namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectUpdatedEventArgs<TModel> : System.EventArgs where TModel : class, global::ZalriVio.ConfigurationModels.Abstractions.ICoreKeyedModel, System.IEquatable<TModel>
    {
        public ObjectUpdatedEventArgs(TModel oldObject, TModel newObject)
        {
            // Neither argument is checked for null, so either property may be null.
            OldObject = oldObject;
            NewObject = newObject;
        }

        public TModel OldObject { get; }

        public TModel NewObject { get; }
    }
}
