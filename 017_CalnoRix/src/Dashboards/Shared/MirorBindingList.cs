/*
 * Maintains a collection of clones of another RootInstanceCollection's items and keeps it in step
 * with that source through its events. The constructor copies the existing items and then
 * subscribes to ListChanged and InstanceRemoved. Adds and resets arrive through ListChanged, and
 * removals through InstanceRemoved. originalToData links each source instance to its clone so the
 * matching copy can be found and removed.
 */
namespace Dashboards.Shared
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class MirorBindingList : RootInstanceCollection
    {
        private RootInstanceCollection source;
        /// <summary>
        /// Keys are source instances, and values are the clones whose descriptors were added to
        /// this collection.
        /// </summary>
        private Dictionary<RootInstance, RootInstance> originalToData = new Dictionary<RootInstance, RootInstance>();

        public MirorBindingList(RootInstanceCollection source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("Source binding list is null.");
            }
            this.source = source;

            foreach (RootInstance instance in source)
            {
                this.AddInstance(instance);
            }

            this.source.ListChanged += new ListChangedEventHandler(this.Source_ListChanged);
            this.source.InstanceRemoved += new EventHandler<RootInstanceRemovedEventArgs>(this.Source_InstanceRemoved);
        }

        /// <summary>
        /// Cloning keeps the mirror's items separate from the source's instances. A later add of
        /// the same source instance overwrites its map entry.
        /// </summary>
        private void AddInstance(RootInstance instance)
        {
            RootInstance instanceClone = instance.Clone();
            base.Add(instanceClone.GetDescriptor());

            this.originalToData[instance] = instanceClone;
        }

        /// <summary>
        /// Instances that were never mirrored are ignored.
        /// </summary>
        private void RemoveInstance(RootInstance instance)
        {
            RootInstance copy;
            if (!this.originalToData.TryGetValue(instance, out copy))
            {
                return;
            }
            bool isSucceed = this.originalToData.Remove(instance);
            base.Remove(copy.GetDescriptor());
        }
        /// <summary>
        /// Only Reset and ItemAdded are handled. ItemAdded reads the new item from the source at
        /// NewIndex, and other change types leave the mirror unchanged.
        /// </summary>
        private void Source_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                    this.originalToData.Clear();
                    base.Clear();
                    break;
                case ListChangedType.ItemAdded:
                    RootInstance newInstance = source[e.NewIndex];
                    this.AddInstance(newInstance);

                    break;
            }
        }

        private void Source_InstanceRemoved(object sender, RootInstanceRemovedEventArgs e)
        {
            this.RemoveInstance(e.Instance);
        }
    }
}
