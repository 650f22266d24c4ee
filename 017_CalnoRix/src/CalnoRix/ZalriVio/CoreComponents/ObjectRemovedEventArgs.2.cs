/*
 * Event data holding one removed model instance; null is rejected at construction, so Object is
 * never null for handlers.
 */
using System;

using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents;

public class ObjectRemovedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
{
    public ObjectRemovedEventArgs(TModel obj)
    {
        if (obj is null)
        {
            throw new ArgumentNullException(nameof(obj));
        }

        Object = obj;
    }

    public TModel Object { get; }
}
