/*
 * Sorts items into new, deleted and existing lists, and can merge another result of a different
 * item type into this one by converting each item.
 */
using System;
using System.Collections.Generic;

namespace XenDesktopAccessor
{
  public class SyncResult<T>
  {
    private List<T> newItems;
    private List<T> deletedItems;
    private List<T> existingItems;

    public SyncResult()
    {
      this.newItems = new List<T>();
      this.deletedItems = new List<T>();
      this.existingItems = new List<T>();
    }

    public List<T> NewItems
    {
      get
      {
        return this.newItems;
      }
      set
      {
        this.newItems = value;
      }
    }

    public List<T> DeletedItems
    {
      get
      {
        return this.deletedItems;
      }
      set
      {
        this.deletedItems = value;
      }
    }

    public List<T> ExistingItems
    {
      get
      {
        return this.existingItems;
      }
      set
      {
        this.existingItems = value;
      }
    }

    /// <summary>
    /// Appends and never replaces: each converted item goes to the list of the same category. For
    /// example, 2 new items and 1 deleted item in other add 2 to NewItems and 1 to DeletedItems.
    /// Duplicates are kept, and other is not changed.
    /// </summary>
    public void AddSyncResult<S>(SyncResult<S> other, SyncResult<T>.Converter<S, T> convert)
    {
      foreach (S arg in other.NewItems)
        this.NewItems.Add(convert(arg));
      foreach (S arg in other.DeletedItems)
        this.DeletedItems.Add(convert(arg));
      foreach (S arg in other.ExistingItems)
        this.ExistingItems.Add(convert(arg));
    }

    public delegate TRet Converter<TArg, TRet>(TArg arg);
  }
}
