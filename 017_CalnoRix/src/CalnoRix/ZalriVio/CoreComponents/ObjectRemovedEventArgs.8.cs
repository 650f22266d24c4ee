/*
 * Event payload for a removed model, built like the added-event payload; passing null throws
 * ArgumentNullException, so Object is never null.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;


namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectRemovedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectRemovedEventArgs(TModel obj)
        {
            Object = obj ?? throw new ArgumentNullException(nameof(obj));
        }
        
        public TModel Object { get; }
    }
}
