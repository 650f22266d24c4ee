/*
 * Pairs a previous and a current model instance as event data, so handlers can compare the two
 * states.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectUpdatedEventArgs<TModel> : EventArgs
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectUpdatedEventArgs( TModel oldObject, TModel newObject )
        {
            // Both values are stored as given with no null check, so either property may be null.
            OldObject = oldObject;
            NewObject = newObject;
        }

        public TModel OldObject { get; }

        public TModel NewObject { get; }
    }
}
