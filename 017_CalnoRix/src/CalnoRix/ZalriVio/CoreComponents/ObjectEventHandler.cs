/*
 * Event arguments that carry keyed model objects for add, remove and update notifications. Each
 * add or remove argument holds one object; an update argument holds the old and new versions
 * together.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
  public class ObjectAddedEventArgs<TModel> : EventArgs
    where TModel : class, ICoreKeyedModel, IEquatable<TModel>
  {
    public ObjectAddedEventArgs(TModel obj)
    {
      // Rejecting null here means handlers can read Object without checking it.
      if (obj == null)
        throw new ArgumentNullException("obj");
      Object = obj;
    }

    public TModel Object { get; private set; }
  }

  public class ObjectRemovedEventArgs<TModel> : EventArgs
   where TModel : class, ICoreKeyedModel, IEquatable<TModel>
  {
    public ObjectRemovedEventArgs(TModel obj)
    {
      if (obj == null)
        throw new ArgumentNullException("obj");
      Object = obj;
    }

    public TModel Object { get; private set; }
  }
  public class ObjectUpdatedEventArgs<TModel> : EventArgs
    where TModel : class, ICoreKeyedModel, IEquatable<TModel>
  {
    /// <summary>
    /// Unlike the add and remove arguments, neither object is checked, so either may be null.
    /// </summary>
    public ObjectUpdatedEventArgs(TModel oldObject, TModel newObject)
    {
      OldObject = oldObject;
      NewObject = newObject;
    }

    public TModel OldObject { get; private set; }
    public TModel NewObject { get; private set; }
  }

 
}
