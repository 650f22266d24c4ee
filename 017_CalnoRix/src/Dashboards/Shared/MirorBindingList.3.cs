/*
 * Mirrors a source RootInstanceCollection into this one. Each source instance is cloned, the
 * clone's descriptor is added here, and the original-to-clone pair is kept in mInstaceMap. The
 * constructor copies existing items before subscribing, so items present at construction are
 * mirrored once. Later additions arrive through ListChanged ItemAdded and removals through the
 * source's InstanceRemoved event. A Reset clears both the map and this list; other ListChanged
 * types are ignored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dashboards.Shared
{
	public partial class MirorBindingList : RootInstanceCollection
	{
		public MirorBindingList(RootInstanceCollection source)
		{
			mInstaceMap = new Dictionary<RootInstance, RootInstance>();
			if (source == null)
			{
				throw new ArgumentNullException("Source binding list is null.");
			}

			mRegistries = source;

			foreach (RootInstance registry in source)
			{
				OnRegistryAdded(registry);
			}

			mRegistries.ListChanged += OnHivesListChanged;
			mRegistries.InstanceRemoved += OnHivesInstanceRemoved;
		}

		private void OnRegistryAdded(RootInstance origInstance)
		{
			RootInstance cloned = origInstance.Clone();
			Add(cloned.GetDescriptor());
			mInstaceMap[origInstance] = cloned;
		}

		private void OnRegistryRemoved(RootInstance origInstance)
		{
			RootInstance registry;
			// Instances that were never mirrored, or were already removed, are skipped without
			// error.
			if (!mInstaceMap.TryGetValue(origInstance, out registry))
			{
				return;
			}

			mInstaceMap.Remove(origInstance);
			Remove(registry.GetDescriptor());
		}

		private void OnHivesListChanged(object sender, ListChangedEventArgs e)
		{
			switch (e.ListChangedType)
			{
				case ListChangedType.Reset:
					mInstaceMap.Clear();
					this.Clear();
					break;
				case ListChangedType.ItemAdded:
					{
						// Reading the source at e.NewIndex relies on the event being raised after
						// the insert, so that index points at the new item.
						RootInstance instance = mRegistries[e.NewIndex];
						OnRegistryAdded(instance);
					}
					break;
			}
		}

		private void OnHivesInstanceRemoved(object sender, RootInstanceRemovedEventArgs e)
		{
			OnRegistryRemoved(e.Instance);
		}
	}
}
