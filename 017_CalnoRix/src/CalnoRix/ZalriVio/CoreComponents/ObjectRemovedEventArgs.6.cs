/*
 * Wraps one model instance as event data for handlers, under the same keyed, equatable
 * reference-type constraints.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectRemovedEventArgs<TModel> : EventArgs
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectRemovedEventArgs( TModel obj )
        {
            // Throws ArgumentNullException on null, so Object is never null once constructed.
            Object = obj ?? throw new ArgumentNullException( nameof( obj ) );
        }

        public TModel Object { get; }
    }
}
