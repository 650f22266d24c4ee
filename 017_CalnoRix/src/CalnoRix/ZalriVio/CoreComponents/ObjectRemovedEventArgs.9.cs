/*
 * Carries one removed keyed model to event handlers; the instance is set once in the constructor
 * and exposed read-only.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectRemovedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectRemovedEventArgs(TModel obj)
        {
            // Throwing on null guarantees every handler receives an actual removed object.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            Object = obj;
        }

        public TModel Object { get; }
    }
}
