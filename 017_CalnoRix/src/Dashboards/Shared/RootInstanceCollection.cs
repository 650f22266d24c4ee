/*
 * Bindable, sortable list of RootInstance rows that also keeps two lookups by UniqueName:
 * Descriptors for the provider descriptors and a private map of the row objects. Rows are normally
 * added and removed through the Add and Remove overloads that take a ProviderDescriptor. These
 * update Descriptors and then go through the list's own add and remove, whose InsertItem,
 * RemoveItem and ClearItems overrides keep the row map in step with the list. Removal by
 * descriptor also raises InstanceRemoved. Lookups by name return null or false for unknown names
 * instead of throwing.
 */
using CalnoRix.Collections;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Dashboards.Shared
{
    public class RootInstanceCollection : sxSortableBindingList<RootInstance>
    {
        public RootInstanceCollection()
        {
            Descriptors = new Dictionary<string, ProviderDescriptor>();
            _mInstances = new Dictionary<string, RootInstance>();
        }

        public Dictionary<string, ProviderDescriptor> Descriptors
        {
            get { return _mDescriptors; }
            private set { _mDescriptors = value; }
        }
        public event EventHandler<RootInstanceRemovedEventArgs> InstanceRemoved;
        private void OnRemove(RootInstance instance)
        {
            if (InstanceRemoved != null)
            {
                InstanceRemoved(this, new RootInstanceRemovedEventArgs(instance));
            }
        }

        /// <summary>
        /// Looks up the row map, not the list, and returns null when the name is unknown.
        /// </summary>
        public RootInstance this[string uniqueName]
        {
            get
            {
                RootInstance ret = null;
                bool ok = _mInstances.TryGetValue(uniqueName, out ret);
                return ret;
            }
        }
        
        private Dictionary<String, ProviderDescriptor> _mDescriptors;
        private Dictionary<String, RootInstance> _mInstances;
        public ProviderDescriptor GetInstanceByName(string uniqueName)
        {
            ProviderDescriptor ret = null;
            bool ok = Descriptors.TryGetValue(uniqueName, out ret);
            return ret;
        }

        
        public IEnumerable<RootInstance> Values
        {
            get { return _mInstances.Values; }
        }
        public IEnumerable<ProviderDescriptor> InstancesValues
        {
            get { return Descriptors.Values; }
        }

        public ProviderDescriptor[] InstancesValuesToArray()
        {
            return this.Descriptors.Values.ToArray();
        }

        public string[] InstancesKeysToArray()
        {
            return this.Descriptors.Keys.ToArray();
        }


        /// <summary>
        /// Both lookups are emptied along with the list, so no stale names remain.
        /// </summary>
        protected override void ClearItems()
        {
            Descriptors.Clear();
            _mInstances.Clear();
            base.ClearItems();
        }
        /// <summary>
        /// Indexes the row by UniqueName. A second row with the same name replaces the map entry
        /// while both rows stay in the list, and a null UniqueName makes the dictionary throw
        /// before the row is inserted.
        /// </summary>
        protected override void InsertItem(int index, RootInstance item)
        {
            _mInstances[item.UniqueName] = item;
            base.InsertItem(index, item);
        }
        /// <summary>
        /// Any failure while removing the map entry is swallowed, so the row is still removed from
        /// the list.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            try
            {
                RootInstance item = this[index];
                bool ok = _mInstances.Remove(item.UniqueName);
            }
            catch (Exception)
            {
             
            }
            base.RemoveItem(index);
        }

        /// <summary>
        /// A null descriptor, or one whose UniqueName is already in Descriptors, is ignored.
        /// Otherwise the descriptor is recorded before base.Add, which goes through InsertItem.
        /// </summary>
        public void Add(ProviderDescriptor mDescriptor)
        {
            if (mDescriptor == null)
            {
                return;
            }
            RootInstance item = new RootInstance(mDescriptor);
            ProviderDescriptor tmpDesc;
            if (Descriptors.TryGetValue(mDescriptor.UniqueName, out tmpDesc))
            {
                return;
            }
            Descriptors[mDescriptor.UniqueName] = mDescriptor;
            base.Add(item);
        }
        public void Remove(ProviderDescriptor mDescriptor)
        {
            if (mDescriptor == null)
            {
                return;
            }
            // Nothing happens, and no event is raised, when no row has this name.
            RootInstance item = this[mDescriptor.UniqueName];
            if (item == null)
            {
                return;
            }
            ProviderDescriptor tmpDesc;
            if (Descriptors.TryGetValue(mDescriptor.UniqueName, out tmpDesc))
            {
                bool ok = Descriptors.Remove(mDescriptor.UniqueName);
            }
            // Removing the row goes through RemoveItem, which drops the map entry; the event is
            // raised only after the row is gone.
            bool ok2 = this.Remove(item);
            OnRemove(item);
        }
        /// <summary>
        /// Checks Descriptors only, so a row inserted directly into the list without a descriptor
        /// is not found here, though the name indexer finds it.
        /// </summary>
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
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Each descriptor goes through Add, so nulls and duplicate names are skipped.
        /// </summary>
        public void AddRange(IEnumerable<ProviderDescriptor> hives)
        {
            foreach (ProviderDescriptor tmpDesc in hives)

            {
                Add(tmpDesc);
            }
        }

        public bool TryGetDescriptorValue(string uniqueName, out ProviderDescriptor ProviderDescriptor)
        {
            return Descriptors.TryGetValue(uniqueName, out ProviderDescriptor);
        }
    }
       

    public class RootInstanceRemovedEventArgs : EventArgs
    {
        public RootInstanceRemovedEventArgs(RootInstance instance)
        {
            Instance = instance;
        }

        public RootInstance Instance { get; set; }
    }
}
