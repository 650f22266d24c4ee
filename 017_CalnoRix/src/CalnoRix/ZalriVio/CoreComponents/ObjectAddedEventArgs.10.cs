/*
 * Event data that carries one non-null model instance, limited to keyed, equatable reference
 * types.
 */
using System;
using global::ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents
{

    public class ObjectAddedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {

        /// <summary>
        /// Passing null throws ArgumentNullException, so Object is never null.
        /// </summary>
        public ObjectAddedEventArgs(TModel obj) => Object = obj != null ? obj : throw new ArgumentNullException("obj");

        public TModel Object { get; }
    }
}
