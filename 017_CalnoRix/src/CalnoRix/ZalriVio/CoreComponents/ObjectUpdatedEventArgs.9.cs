/*
 * Carries the previous and current states of an updated keyed model to event handlers, both fixed
 * at construction.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectUpdatedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectUpdatedEventArgs(TModel oldObject, TModel newObject)
        {
            // Unlike the added and removed payloads, neither argument is checked, so either
            // property may be null.
            OldObject = oldObject;
            NewObject = newObject;
        }

        public TModel OldObject { get; }

        public TModel NewObject { get; }
    }
}
