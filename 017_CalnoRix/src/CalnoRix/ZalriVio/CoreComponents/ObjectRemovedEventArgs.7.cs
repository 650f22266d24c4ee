/*
 * Event data carrying one removed model, fixed at construction and exposed read-only.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectRemovedEventArgs<TModel> : EventArgs
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectRemovedEventArgs(TModel obj)
        {
            // A null model throws here, so Object is never null for handlers.
            Object = obj ?? throw new ArgumentNullException(nameof(obj));
        }

        public TModel Object { get; }
    }
}
