/*
 * Event data pairing a model's old and new state for an update, both fixed at construction.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectUpdatedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        private readonly TModel oldObject;
        private readonly TModel newObject;

        public ObjectUpdatedEventArgs(TModel oldObject, TModel newObject)
        {
            // Unlike the added and removed event data, neither argument is null-checked, so either
            // property may be null.
            this.oldObject = oldObject;
            this.newObject = newObject;
        }

        public TModel OldObject { get => oldObject; }
        public TModel NewObject { get => newObject; }
    }
}
