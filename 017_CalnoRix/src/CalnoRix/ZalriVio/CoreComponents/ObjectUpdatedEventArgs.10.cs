/*
 * Event data that pairs a model's previous and current instances, limited to keyed, equatable
 * reference types.
 */
using System;
using global::ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents
{

    public class ObjectUpdatedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {

        /// <summary>
        /// Both values are stored as given, and either one may be null.
        /// </summary>
        public ObjectUpdatedEventArgs(TModel oldObject, TModel newObject)
        {
            OldObject = oldObject;
            NewObject = newObject;
        }

        public TModel OldObject { get; }

        public TModel NewObject { get; }
    }
}
