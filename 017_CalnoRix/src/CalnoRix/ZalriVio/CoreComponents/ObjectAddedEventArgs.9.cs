/*
 * Carries one added keyed model to event handlers, set once at construction and read through
 * Object.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectAddedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectAddedEventArgs(TModel obj)
        {
            // Null is refused here, so handlers can read Object without their own null check.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            Object = obj;
        }

        public TModel Object { get; }
    }
}
