/*
 * Buffers unsent changes to a configuration model as updated contracts by key plus a set of
 * removed keys, both compared case-insensitively. WriteTo copies the buffer into a ModelChanges
 * message or a ModelCacheFile, ReadFrom loads a message back, and Merge folds another buffer into
 * this one.
 */
using CalnoRix.Configuration.Communicaton.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ConfigurationModels
{
	public class ModelChangesBuffer<TContract> where TContract : CalnoRix.Configuration.Communicaton.Models.IConfigurationContract
	{
		public Dictionary<string, TContract> PendingUpdates { get; set; } = new Dictionary<string, TContract>( StringComparer.OrdinalIgnoreCase );
		public HashSet<string> PendingRemoval { get; set; } = new HashSet<string>( StringComparer.OrdinalIgnoreCase );

		public void DeleteFromPendingUpdates( ICollection<string> keys )
		{
			foreach (var key in keys) {
				PendingUpdates.Remove( key );
			}
		}

		public void DeleteFromPendingRemoval( ICollection<string> keys )
		{
			foreach (var key in keys) {
				PendingRemoval.Remove( key );
			}
		}

		public void AppendUpdate( string key, TContract item )
		{
			PendingUpdates[key] = item;
		}

		public void AppendRemove( string key )
		{
			// Any update pending for the key is dropped so only the removal stays queued;
			// AppendUpdate does not do the reverse, so an update after a removal leaves the key in
			// both collections.
			PendingUpdates.Remove( key );
			PendingRemoval.Add( key );
		}

		public void WriteTo( ModelChanges changes )
		{
			changes.DeletedItemsKeys = PendingRemoval.ToArray();
			changes.ItemsChanges = ConfigurationModelData<TContract>.Serialize( PendingUpdates.Values.ToArray() );
		}

		public void WriteTo( ModelCacheFile cache )
		{
			cache.PendingDeletion = PendingRemoval.ToArray();
			cache.PendingUpdates = ConfigurationModelData<TContract>.Serialize( PendingUpdates.Values.ToArray() );
		}

		public void ReadFrom( ModelChanges changes )
		{
			// remove first
			if (changes.DeletedItemsKeys != null) {
				// Matching entries in PendingUpdates are not dropped here, so a key listed both as
				// deleted and as changed ends up in both collections.
				PendingRemoval.AddMany( changes.DeletedItemsKeys );
			}

			// add remaining updates
			foreach (var item in ConfigurationModelData<TContract>.Deserialize( changes.ItemsChanges )) {
				PendingUpdates[item.GetKey()] = item;
			}
		}

		public void Merge( ModelChangesBuffer<TContract> other )
		{
			// from removals
			foreach (var key in other.PendingRemoval) {
				PendingUpdates.Remove( key );
				PendingRemoval.Add( key );
			}

			// from updates
			foreach (var update in other.PendingUpdates) {
				PendingRemoval.Remove( update.Key );
				PendingUpdates[update.Key] = update.Value;
			}
		}

		internal void DiscardPendingFor( string key )
		{
			PendingRemoval.Remove( key );
			PendingUpdates.Remove( key );
		}

		internal void DiscardAllPending()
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
