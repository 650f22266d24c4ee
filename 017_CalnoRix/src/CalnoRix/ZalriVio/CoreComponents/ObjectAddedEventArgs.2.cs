/*
 * Event data holding one added model instance; the constructor rejects null, so handlers can read
 * Object without checking it.
 */
using System;

using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents;

public class ObjectAddedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
{
    public ObjectAddedEventArgs(TModel obj)
    {
        if (obj is null)
        {
            throw new ArgumentNullException(nameof(obj));
        }

        Object = obj;
    }

    public TModel Object { get; }
}
