/*
 * RootInstanceCollection is a sortable binding list of RootInstance that also keeps two
 * dictionaries keyed by UniqueName: Descriptors for ProviderDescriptor and H for RootInstance.
 * Add(ProviderDescriptor) builds a RootInstance and inserts it unless that name is already known,
 * and the InsertItem, RemoveItem and ClearItems overrides keep H in step with the list.
 * Remove(ProviderDescriptor) drops both entries and then raises InstanceRemoved. MirorBindingList
 * follows a source collection: it adds on ItemAdded, clears on Reset and removes on the source's
 * InstanceRemoved, with J mapping each source item to its clone.
 */
using System;
using System.Collections.Generic;
using Dashboards.Shared;
using RPCRegistryProvider;
using CalnoRix.Collections;
using ProtosMessages.MPData;
using System.Linq;
using System.ComponentModel;
using System.Collections;

namespace Dashboards.Shared
{
	public partial class RootInstanceCollection : sxSortableBindingList<RootInstance>
	{
		public RootInstanceCollection()
		{
			Descriptors = new Dictionary<string, ProviderDescriptor>();
			H = new Dictionary<string, RootInstance>();
		}

		#region Descriptors
		/// <summary>
		/// Gets the descriptor dictionary.
		/// </summary>
		/// <value>
		/// The descriptors.
		/// </value>
		public Dictionary<string, ProviderDescriptor> Descriptors
		{ get { return this.S; } private set { this.S = value; } }

		/// <summary>
		/// Add and remove swap the delegate without a lock. Each pass reads the current handler,
		/// builds the combined one and stores it only if the field still holds what was read.
		/// </summary>
		public event EventHandler<RootInstanceRemovedEventArgs> InstanceRemoved
		{
			add
			{
				EventHandler<RootInstanceRemovedEventArgs> previous;
				EventHandler<RootInstanceRemovedEventArgs> eventHandler = this.G;

				do
				{
					previous = eventHandler;
					EventHandler<RootInstanceRemovedEventArgs> combined = (previous + value);
					// CompareExchange returns the value it found; if another thread changed G in
					// between, that value differs from previous and the loop retries from it.
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RootInstanceRemovedEventArgs>>(ref this.G, combined, previous);
				} while (eventHandler != previous);
			}
			remove
			{
				EventHandler<RootInstanceRemovedEventArgs> previous;

				EventHandler<RootInstanceRemovedEventArgs> eventHandler = this.G;

				do
				{
					previous = eventHandler;
					EventHandler<RootInstanceRemovedEventArgs> combined = (previous - value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RootInstanceRemovedEventArgs>>(ref this.G, combined, previous);
				} while (eventHandler != previous);
			}
		}
		private void OnInstanceRemoved(RootInstance instance)
		{
			if (this.G != null)
			{
				this.G(this, new RootInstanceRemovedEventArgs(instance));
			}
		}
		#endregion Descriptors


		/// <summary>
		/// Returns null for an unknown name instead of throwing; TryGetValue below relies on this.
		/// </summary>
		public RootInstance this[string uniqueName]
		{
			get
			{
				RootInstance result = null;
				H.TryGetValue(uniqueName, out result);
				return result;
			}
		}

		public Dashboards.Shared.ProviderDescriptor GetInstanceByName(string uniqueName)
		{
			ProviderDescriptor result = null;
			Descriptors.TryGetValue(uniqueName, out result);
			return result;
		}

		public IEnumerable<RootInstance> Values
		{
			get { return H.Values; }
		}

		public IEnumerable<Dashboards.Shared.ProviderDescriptor> InstancesValues
		{
			get { return Descriptors.Values; }
		}

		public Dashboards.Shared.ProviderDescriptor[] InstancesValuesToArray()
		{
			return Descriptors.Values.ToArray();
		}

		public string[] InstancesKeysToArray()
		{
			return Descriptors.Keys.ToArray();
		}

		/// <summary>
		/// Clears both dictionaries along with the list so a Reset leaves no stale names behind.
		/// </summary>
		protected override void ClearItems()
		{
			Descriptors.Clear();
			H.Clear();
			base.ClearItems();
		}

		protected override void InsertItem(int index, RootInstance item)
		{
			// Writing through the indexer replaces any H entry with the same name;
			// Add(ProviderDescriptor) checks Descriptors first so names stay unique.
			H[item.UniqueName] = item;
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			try
			{
				// Any exception while updating H is caught, so base.RemoveItem still removes the
				// list item.
				RootInstance rootInstance = this[index];
				H.Remove(rootInstance.UniqueName);

			}
			catch (Exception)
			{
				
			}
			base.RemoveItem(index);
		}

		public void Add(ProviderDescriptor mDescriptor)
		{
			if (mDescriptor == null)
				return;
			
			RootInstance RootInstance =  new RootInstance(mDescriptor);
		
			ProviderDescriptor d;
			// A name that is already present is ignored and the first descriptor is kept; adding
			// two descriptors both named X leaves one item.
			if (Descriptors.TryGetValue(mDescriptor.UniqueName, out d))
				return;

			this.Descriptors[mDescriptor.UniqueName] = mDescriptor;
			// base.Add goes through InsertItem, which records the new instance in H.
			base.Add(RootInstance);
		}

		public void Remove(ProviderDescriptor mDescriptor)
		{
			if (mDescriptor == null)
				return;

			// Looked up through H; if no instance has this name, Descriptors is left untouched and
			// no event fires.
			var RootInstance = this[mDescriptor.UniqueName];
			if (RootInstance == null)
				return;
			
			ProviderDescriptor d;
			if (this.Descriptors.TryGetValue(mDescriptor.UniqueName, out d))
				this.Descriptors.Remove(mDescriptor.UniqueName);


			// base.Remove goes through RemoveItem, which drops the H entry; the event is raised
			// only afterwards, so handlers see the collection without the instance.
			base.Remove(RootInstance);
			OnInstanceRemoved(RootInstance);
		}

		/// <summary>
		/// Checks Descriptors, not H.
		/// </summary>
		public bool ContainsKey(string uniqueName)
		{
			return this.Descriptors.ContainsKey(uniqueName);
		}

		public bool TryGetValue(string name, out RootInstance item)
		{
			item = this[name];
			return item != null;
		}

		public void AddRange(IEnumerable<ProviderDescriptor> hives)
		{
			// Each descriptor passes through Add, so null and duplicate names are skipped one by
			// one.
			foreach (ProviderDescriptor HiveDescription in hives)
				this.Add(HiveDescription);
		}

		public bool TryGetDescriptorValue(string uniqueName, 
										  out ProviderDescriptor ProviderDescriptor)
		{
			return this.Descriptors.TryGetValue(uniqueName, out ProviderDescriptor);
		}
	}

	public partial class MirorBindingList : RootInstanceCollection
	{
		/// <summary>
		/// The base constructor has already created Descriptors and H. Existing source items are
		/// mirrored before the handlers are attached, so later changes arrive only through the two
		/// events.
		/// </summary>
		public MirorBindingList(RootInstanceCollection source)
		{
			this.J = new Dictionary<RootInstance, RootInstance>();
			if (source == null)
				throw new ArgumentNullException("Source binding list is null.");
			this.Q = source;
			foreach (RootInstance h in source)
				this.AddMirror(h);
			this.Q.ListChanged += this.OnSourceListChanged;
			this.Q.InstanceRemoved += this.OnSourceInstanceRemoved;
		}

		private void AddMirror(RootInstance original)
		{
			// Add builds a new RootInstance from the clone's descriptor for this list, while J
			// keeps the clone itself. RemoveMirror finds the list entry again by that descriptor's
			// UniqueName.
			RootInstance mirror = original.Clone();
			Add(mirror.GetDescriptor());
			this.J[original] = mirror;
		}

		private void RemoveMirror(RootInstance original)
		{
			RootInstance mirror;
			// Originals that were never mirrored are ignored.
			if (!this.J.TryGetValue(original, out mirror))
				return;
			this.J.Remove(original);
			Remove(mirror.GetDescriptor());
		}

		private void OnSourceListChanged(object sender, ListChangedEventArgs e)
		{
			ListChangedType changeType = e.ListChangedType;
			// A source Reset clears J and this list; base.Clear runs ClearItems, which also
			// empties both dictionaries.
			if (changeType == ListChangedType.Reset)
			{
				this.J.Clear();
				base.Clear();
				return;
			}
			// Every other change type is ignored; removals arrive through InstanceRemoved, which
			// carries the removed instance.
			if (changeType != ListChangedType.ItemAdded)
				return;
			// NewIndex is the position of the added item in the source list.
			RootInstance added = this.Q[e.NewIndex];
			this.AddMirror(added);
		}

		private void OnSourceInstanceRemoved(object sender, RootInstanceRemovedEventArgs e)
		{
			this.RemoveMirror(e.Instance);
		}
	}
}
