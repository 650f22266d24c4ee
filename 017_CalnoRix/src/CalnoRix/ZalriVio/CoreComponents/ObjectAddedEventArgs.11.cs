/*
 * Event data holding one keyed, equatable model that was added.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectAddedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public TModel Object { get; }

        public ObjectAddedEventArgs(TModel obj)
        {
            // Rejects null, so handlers never see a null Object.
            this.Object = obj ?? throw new ArgumentNullException(nameof(obj));
        }
    }
}
