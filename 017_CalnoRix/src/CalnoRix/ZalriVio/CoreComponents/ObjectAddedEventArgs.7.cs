/*
 * Event data carrying one added model, fixed at construction and exposed read-only.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectAddedEventArgs<TModel> : EventArgs
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectAddedEventArgs(TModel obj)
        {
            // A null model throws here, so handlers can read Object without checking for null.
            Object = obj ?? throw new ArgumentNullException(nameof(obj));
        }

        public TModel Object { get; }
    }
}
