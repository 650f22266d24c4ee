/*
 * Keeps a sortable binding list of RootInstance items with two lookups keyed by unique name:
 * Descriptors for ProviderDescriptor objects and Instances for the items. Add(ProviderDescriptor)
 * records the descriptor and appends a RootInstance built from it, whose InsertItem override fills
 * Instances. Remove(ProviderDescriptor) undoes both and then raises InstanceRemoved. ClearItems
 * empties both lookups with the list, and the other members query the two dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Collections;

namespace Dashboards.Shared
{
    public class RootInstanceCollection : sxSortableBindingList<RootInstance>
    {
        private Dictionary<string, ProviderDescriptor> descriptors;

        private Dictionary<string, RootInstance> Instances;

        public RootInstanceCollection()
        {
            Descriptors = new Dictionary<string,ProviderDescriptor>();
            Instances = new Dictionary<string,RootInstance>();
        }

       public Dictionary<string, ProviderDescriptor> Descriptors { get { return descriptors; } private set { descriptors = value; } }

        public event EventHandler<RootInstanceRemovedEventArgs> InstanceRemoved;

        private void OnInstanceRemoved(RootInstance e)
        {
            if (InstanceRemoved != null)
            {
                InstanceRemoved(this, new RootInstanceRemovedEventArgs(e));
            }
        }

        public RootInstance this[string uniqueName]
        {
            get
            {
                RootInstance mInstance = null;
                // Returns null for an unknown name instead of throwing.
                Instances.TryGetValue(uniqueName, out mInstance);
                return mInstance;
            }
        }

        /// <summary>
        /// Looks up Descriptors, so it returns a ProviderDescriptor, or null for an unknown name.
        /// </summary>
        public ProviderDescriptor GetInstanceByName(string uniqueName)
        {
            ProviderDescriptor mDescriptor = null;
            Descriptors.TryGetValue(uniqueName, out mDescriptor);
            return mDescriptor;
        }

        public IEnumerable<RootInstance> Values 
        { 
            get 
            { 
                // A live view of the dictionary, not a copy, so enumerating it while items are
                // added or removed throws.
                return Instances.Values;
            } 
        }

        public IEnumerable<ProviderDescriptor> InstancesValues
        {
            get
            {
                return Descriptors.Values;
            }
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
            this.Descriptors.Clear();
            this.Instances.Clear();
            base.ClearItems();
        }

        protected override void InsertItem(int index, RootInstance item)
        {
            // Overwrites any entry with the same UniqueName; inserting a RootInstance directly
            // leaves Descriptors untouched.
            Instances[item.UniqueName] = item;

            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            // Only Instances is updated here; the descriptor entry stays unless removal went
            // through Remove(ProviderDescriptor), and a failed lookup is ignored so the list
            // removal still happens.
            try 
	        {	        
		        RootInstance inst = this[index];
                Instances.Remove(inst.UniqueName);
	        }
	        catch (Exception )
	        {
            
	        }
            
            base.RemoveItem(index);
        }

        public void Add(ProviderDescriptor mDescriptor)
        {
            if (mDescriptor == null)
            {
                return;
            }

            RootInstance mInstance = new RootInstance(mDescriptor);

            ProviderDescriptor existItem;

            // A name already in Descriptors makes the call a no-op, so the first descriptor added
            // under a name wins.
            if (Descriptors.TryGetValue(mDescriptor.UniqueName, out existItem))
            {
                return;
            }

            Descriptors[mDescriptor.UniqueName] = mDescriptor;
            
            base.Add(mInstance);
        }

        public void Remove(ProviderDescriptor mDescriptor)
        {
            if (mDescriptor == null)
            {
                return;
            }

            // Found by name, so another descriptor object with the same UniqueName removes it; an
            // unknown name returns before Descriptors is touched.
            RootInstance instance = this[mDescriptor.UniqueName];

            if (instance == null)
            {
                return;
            }

            ProviderDescriptor existedDescriptor;
            if (Descriptors.TryGetValue(mDescriptor.UniqueName, out existedDescriptor))
            {
                Descriptors.Remove(mDescriptor.UniqueName);
            }

            // Calls the base Remove(RootInstance), which reaches RemoveItem; InstanceRemoved
            // follows the list removal, and removals made any other way do not raise it.
            Remove(instance);
            
            OnInstanceRemoved(instance);
        }

        public bool ContainsKey(string uniqueName)
        {
            // Checks Descriptors, while TryGetValue checks Instances.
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
            foreach (ProviderDescriptor r in hives)
            {
                Add(r);
            }
        }

        public bool TryGetDescriptorValue(string uniqueName, out ProviderDescriptor ProviderDescriptor)
        {
            return Descriptors.TryGetValue(uniqueName, out ProviderDescriptor);
        }
    }
}
