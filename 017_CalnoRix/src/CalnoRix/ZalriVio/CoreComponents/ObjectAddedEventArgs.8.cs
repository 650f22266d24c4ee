/*
 * Event payload that carries one added model; a null model throws at construction, so handlers can
 * read Object without a null check.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;


namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectAddedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectAddedEventArgs(TModel obj)
        {
            Object = obj ?? throw new ArgumentNullException(nameof(obj));
        }
        
        public TModel Object { get; }
    }
}
