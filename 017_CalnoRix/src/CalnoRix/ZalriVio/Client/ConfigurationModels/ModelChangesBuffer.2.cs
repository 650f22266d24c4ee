/*
 * Collects one model's updates and removals in ignore-case key collections and converts them to
 * and from the ModelChanges and ModelCacheFile wire forms. AppendRemove cancels a queued update
 * for its key, and Merge also lets an incoming update cancel a queued removal. Callers combine
 * buffers with Merge and drop single keys with DeleteKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Configuration.Contracts;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;

namespace CalnoRix.ZalriVio.Client.ConfigurationModels
{
  public class ModelChangesBuffer<TContract> where TContract : IConfigurationContract
  {
    public ModelChangesBuffer()
    {
      PendingUpdates = new Dictionary<string, TContract>(StringComparer.OrdinalIgnoreCase);
      PendingRemoval = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    }
    
    public Dictionary<string, TContract> PendingUpdates { get; set; }
    public HashSet<string> PendingRemoval { get; set; }

    public void DeleteFromPendingUpdates(ICollection<string> keys)
    {
      foreach (var key in keys)
      {
        PendingUpdates.Remove(key);
      }
    }

    public void DeleteFromPendingRemoval(ICollection<string> keys)
    {
      foreach (var key in keys)
      {
        PendingRemoval.Remove(key);
      }
    }

    public void AppendUpdate(string key, TContract item)
    {
      // A queued removal for the same key stays in place here, so the buffer can then emit both a
      // removal and an update for it.
      PendingUpdates[key] = item;
    }

    public void AppendRemove(string key)
    {
      PendingUpdates.Remove(key);
      PendingRemoval.Add(key);
    }

    public void WriteTo(ModelChanges changes)
    {
      changes.DeletedItemsKeys = PendingRemoval.ToArray();
      changes.ItemsChanges =
          ConfigurationModelData<TContract>.Serialize(PendingUpdates.Values.ToArray());
    }

    public void WriteTo(ModelCacheFile cache)
    {
      cache.PendingDeletion = PendingRemoval.ToArray();
      cache.PendingUpdates =
          ConfigurationModelData<TContract>.Serialize(PendingUpdates.Values.ToArray());
    }

    public void ReadFrom(ModelChanges changes)
    {
      // ReadFrom adds to the existing contents rather than replacing them, and a null
      // DeletedItemsKeys is skipped.
      if (changes.DeletedItemsKeys != null)
      {
        PendingRemoval.AddMany(changes.DeletedItemsKeys);
      }

      foreach (var change in ConfigurationModelData<TContract>.Deserialize(changes.ItemsChanges))
      {
        PendingUpdates[change.GetKey()] = change;
      }
    }

    /// <summary>
    /// The other buffer's removals are applied before its updates, so a key found in both ends up
    /// as an update: other holding remove X and update X leaves this buffer with only update X.
    /// </summary>
    public void Merge(ModelChangesBuffer<TContract> other)
    {
      foreach (var remove in other.PendingRemoval)
      {
        PendingUpdates.Remove(remove);
        PendingRemoval.Add(remove);
      }
      foreach (var update in other.PendingUpdates)
      {
        PendingRemoval.Remove(update.Key);
        PendingUpdates[update.Key] = update.Value;
      }
    }

    /// <summary>
    /// Forgets the key in both collections, so nothing about it is sent.
    /// </summary>
    internal void DeleteKey(string key)
    {
      PendingRemoval.Remove(key);
      PendingUpdates.Remove(key);
    }

    internal void Clear()
    {
      PendingRemoval.Clear();
      PendingUpdates.Clear();
    }

    public bool IsEmpty
    {
      get
      {
        return PendingRemoval.Count == 0 && PendingUpdates.Count == 0;
      }
    }
  }
}
