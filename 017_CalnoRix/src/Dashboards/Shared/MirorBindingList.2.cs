/*
 * Keeps a copy of a source RootInstanceCollection in step with it. Each source instance is cloned
 * and the clone's descriptor is added here, while Mirror maps each source instance to its clone.
 * Additions arrive through ListChanged and removals through InstanceRemoved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dashboards.Shared
{
    public class MirorBindingList:RootInstanceCollection
    {
        IDictionary<RootInstance, RootInstance> Mirror;

        RootInstanceCollection Source;

        public MirorBindingList(RootInstanceCollection source)  
        {
            Mirror = new Dictionary<RootInstance, RootInstance> ();

            if (source == null)
            {
                throw new ArgumentNullException("Source binding list is null.");
            }

            this.Source = source;

            foreach (RootInstance instance in source)
            {
                SyncAdd(instance);
            }

            Source.ListChanged += Source_ListChanged;
            Source.InstanceRemoved += Source_InstanceRemoved;
        }

        private void SyncAdd(RootInstance instance)
        {
            // Add(ProviderDescriptor) builds a new RootInstance from the clone's descriptor and
            // ignores a name already present, while Mirror still records the clone for this source
            // instance.
            RootInstance m = instance.Clone();
            this.Add(m.GetDescriptor()); 
            Mirror[instance] = m;
        }

        private void SyncRemove(RootInstance instance)
        {
            RootInstance m;
            if (!Mirror.TryGetValue(instance, out m))
            {
                return;
            }

            Mirror.Remove(instance);
            this.Remove(m.GetDescriptor()); 
        }

        private void Source_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                    // A reset empties the map and this list without re-reading the source.
                    Mirror.Clear();
                    this.Clear();
                    break;

                case ListChangedType.ItemAdded:
                    RootInstance inst = Source[e.NewIndex];
                    SyncAdd(inst);
                    break;

                // Deletions and other changes are ignored here; removals are handled through
                // InstanceRemoved.
                default: break;
            }
        }

        private void Source_InstanceRemoved(object sender, RootInstanceRemovedEventArgs e)
        {
            SyncRemove(e.Instance);
        }

    }
}
