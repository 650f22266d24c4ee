/*
 * Event payload holding a pair of model instances, old and new, both set once at construction and
 * read-only afterwards.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectUpdatedEventArgs<TModel> : EventArgs
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectUpdatedEventArgs(TModel oldObject, TModel newObject)
        {
            // Neither argument is null-checked, so handlers must allow for a null OldObject or
            // NewObject.
            this.OldObject = oldObject;
            this.NewObject = newObject;
        }

        public TModel OldObject { get; }

        public TModel NewObject { get; }
    }
}
