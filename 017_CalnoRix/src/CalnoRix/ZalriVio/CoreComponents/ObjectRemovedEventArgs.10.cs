/*
 * Event data that holds one model instance, which must be non-null, of a keyed, equatable
 * reference type.
 */
using System;
using global::ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents
{

    public class ObjectRemovedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {

        /// <summary>
        /// Passing null throws ArgumentNullException, so Object is always set.
        /// </summary>
        public ObjectRemovedEventArgs(TModel obj) => Object = obj != null ? obj : throw new ArgumentNullException("obj");

        public TModel Object { get; }
    }
}
