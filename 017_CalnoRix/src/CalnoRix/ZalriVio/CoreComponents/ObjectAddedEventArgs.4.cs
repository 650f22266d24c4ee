/*
 * Event payload holding one keyed model instance, fixed at construction and exposed read-only to
 * handlers.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectAddedEventArgs<TModel> : EventArgs
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectAddedEventArgs(TModel obj)
        {
            // A null argument throws ArgumentNullException, so Object is never null.
            this.Object = obj ?? throw new ArgumentNullException(nameof(obj));
        }

        public TModel Object { get; }
    }
}
