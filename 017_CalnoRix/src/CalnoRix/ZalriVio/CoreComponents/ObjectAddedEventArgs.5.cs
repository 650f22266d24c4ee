/*
 * Event data carrying one added model, set once at construction and exposed read-only.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectAddedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        private readonly TModel obj;

        public ObjectAddedEventArgs(TModel obj)
        {
            // Null is rejected here, so handlers can read Object without checking it.
            if (obj == null) { throw new ArgumentNullException(nameof(obj)); }
            this.obj = obj;
        }

        public TModel Object { get => obj; }
    }
}
