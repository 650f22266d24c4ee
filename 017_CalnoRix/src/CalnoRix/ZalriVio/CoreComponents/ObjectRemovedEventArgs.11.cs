/*
 * Event data holding one keyed, equatable model that was removed.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectRemovedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public TModel Object { get; }

        public ObjectRemovedEventArgs(TModel obj)
        {
            // Throws on null, so Object is never null for handlers.
            this.Object = obj ?? throw new ArgumentNullException(nameof(obj));
        }
    }
}
