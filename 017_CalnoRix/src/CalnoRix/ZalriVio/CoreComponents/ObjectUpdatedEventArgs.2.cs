/*
 * Event data pairing the previous and the replacement instance of an updated model; both are
 * stored exactly as passed, with no null check.
 */
using System;

using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents;

public class ObjectUpdatedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
{
    public ObjectUpdatedEventArgs(TModel oldObject, TModel newObject)
    {
        {
            OldObject = oldObject;
            NewObject = newObject;
        }
    }

    public TModel OldObject { get; }
    public TModel NewObject { get; }
}
