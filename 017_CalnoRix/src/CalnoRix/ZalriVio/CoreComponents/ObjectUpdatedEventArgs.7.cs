/*
 * Event data pairing a model's previous and current instances, both fixed at construction and
 * exposed read-only.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectUpdatedEventArgs<TModel> : EventArgs
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectUpdatedEventArgs(TModel oldObject, TModel newObject)
        {
            // Neither argument is null-checked, unlike the added and removed event data, so
            // handlers may receive null in either property.
            OldObject = oldObject;
            NewObject = newObject;
        }

        public TModel OldObject { get; }

        public TModel NewObject { get; }
    }
}
