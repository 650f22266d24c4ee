/*
 * Event payload that pairs the previous and current state of an updated model.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;


namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectUpdatedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectUpdatedEventArgs(TModel oldObject, TModel newObject)
        {
            // Neither argument is null-checked here, so handlers should allow OldObject or
            // NewObject to be null.
            OldObject = oldObject;
            NewObject = newObject;
        }
        
        public TModel OldObject { get; }

        public TModel NewObject { get; }
    }
}
