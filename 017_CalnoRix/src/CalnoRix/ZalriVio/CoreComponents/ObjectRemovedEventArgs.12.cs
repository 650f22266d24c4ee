/*
 * Wraps one removed model as event data, throwing ArgumentNullException at construction on null so
 * Object is never null for handlers.
 */
namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectRemovedEventArgs<TModel> : System.EventArgs where TModel : class, global::ZalriVio.ConfigurationModels.Abstractions.ICoreKeyedModel, System.IEquatable<TModel>
    {
        public ObjectRemovedEventArgs(TModel obj)
        {
            TModel model = obj;
            if (model == null)
            {
                throw new System.ArgumentNullException(nameof(obj));
            }
            // Object is set once here and is read-only afterward.
            Object = model;
        }

        public TModel Object { get; }
    }
}
