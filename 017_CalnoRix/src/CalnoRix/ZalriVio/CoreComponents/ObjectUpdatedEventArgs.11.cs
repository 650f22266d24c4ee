/*
 * Event data pairing the old and new versions of an updated keyed model.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectUpdatedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public TModel OldObject { get; }
        public TModel NewObject { get; }

        public ObjectUpdatedEventArgs(TModel oldObject, TModel newObject)
        {
            // Neither argument is null-checked, so either property may be null.
            this.OldObject = oldObject;
            this.NewObject = newObject;
        }
    }
}
