/*
 * Sortable binding list of RootInstance that keeps two lookups by UniqueName: Descriptors maps
 * names to ProviderDescriptor, and _instanceMap maps names to the RootInstance held in the list.
 * Add(ProviderDescriptor) wraps the descriptor in a new RootInstance and skips names already
 * known. Remove(ProviderDescriptor) drops both entries and raises InstanceRemoved. The overridden
 * InsertItem and RemoveItem keep _instanceMap in step with the list even when base list methods
 * change it. ClearItems empties both maps before the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Collections;

namespace Dashboards.Shared
{
	public partial class RootInstanceCollection : sxSortableBindingList<RootInstance>
	{
		public RootInstanceCollection()
		{
			Descriptors = new Dictionary<string, ProviderDescriptor>();
			_instanceMap = new Dictionary<string, RootInstance>();
		}

		public Dictionary<string, ProviderDescriptor> Descriptors { get; private set; }

		public event EventHandler<RootInstanceRemovedEventArgs> InstanceRemoved;

		private void FireInstanceRemoved(RootInstance removedInstance)
		{
			if (InstanceRemoved != null)
			{
				InstanceRemoved(this, new RootInstanceRemovedEventArgs(removedInstance));
			}
		}

		/// <summary>
		/// An unknown name yields null rather than throwing; TryGetValue turns that null into
		/// false.
		/// </summary>
		public RootInstance this[string uniqueName]
		{
			get
			{
				RootInstance instance = null;
				_instanceMap.TryGetValue(uniqueName, out instance);
				return instance;
			}
		}

		public ProviderDescriptor GetInstanceByName(string uniqueName)
		{
			ProviderDescriptor hive = null;
			Descriptors.TryGetValue(uniqueName, out hive);
			return hive;
		}

		public IEnumerable<RootInstance> Values
		{
			get { return _instanceMap.Values; }
		}

		public IEnumerable<ProviderDescriptor> InstancesValues
		{
			get { return Descriptors.Values; }
		}

		public ProviderDescriptor[] InstancesValuesToArray()
		{
			return Descriptors.Values.ToArray();
		}

		public string[] InstancesKeysToArray()
		{
			return Descriptors.Keys.ToArray();
		}

		protected override void ClearItems()
		{
			Descriptors.Clear();
			_instanceMap.Clear();
			base.ClearItems();
		}

		protected override void InsertItem(int index, RootInstance item)
		{
			_instanceMap[item.UniqueName] = item;
			base.InsertItem(index, item);
		}

		/// <summary>
		/// Any failure while reading the item or its name is swallowed, so the base removal still
		/// runs.
		/// </summary>
		protected override void RemoveItem(int index)
		{
			try
			{
				RootInstance instance = this[index];
				_instanceMap.Remove(instance.UniqueName);
			}
			catch (Exception)
			{
			}
			base.RemoveItem(index);
		}

		/// <summary>
		/// Duplicate names are dropped silently and the first descriptor stays. For example, adding
		/// two descriptors named "A" leaves one item.
		/// </summary>
		public void Add(ProviderDescriptor mDescriptor)
		{
			if (mDescriptor == null)
				return;

			RootInstance instance = new RootInstance(mDescriptor);
			ProviderDescriptor currentHive;
			if (Descriptors.TryGetValue(mDescriptor.UniqueName, out currentHive))
				return;

			Descriptors[mDescriptor.UniqueName] = mDescriptor;
			base.Add(instance);
		}

		/// <summary>
		/// Lookup is by UniqueName, so a different descriptor object with the same name removes the
		/// stored item. InstanceRemoved fires only when an item was found and removed.
		/// </summary>
		public void Remove(ProviderDescriptor mDescriptor)
		{
			if (mDescriptor == null)
				return;

			RootInstance instance = this[mDescriptor.UniqueName];
			if (instance == null)
				return;

			ProviderDescriptor found;
			if (Descriptors.TryGetValue(mDescriptor.UniqueName, out found))
			{
				Descriptors.Remove(mDescriptor.UniqueName);
			}

			base.Remove(instance);
			FireInstanceRemoved(instance);
		}

		public bool ContainsKey(string uniqueName)
		{
			return Descriptors.ContainsKey(uniqueName);
		}

		public bool TryGetValue(string name, out RootInstance item)
		{
			item = this[name];
			if (item == null)
			{
				return false;
			}

			return true;
		}

		public void AddRange(IEnumerable<ProviderDescriptor> hives)
		{
			foreach (ProviderDescriptor hive in hives)
			{
				Add(hive);
			}
		}

		public bool TryGetDescriptorValue(string uniqueName, out ProviderDescriptor ProviderDescriptor)
		{
			return Descriptors.TryGetValue(uniqueName, out ProviderDescriptor);
		}

	}
}
