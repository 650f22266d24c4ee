/*
 * Holds the user's own draft scripts in a cached repository stored as User.xml in the store
 * folder. Each descriptor is mirrored twice more: as a version in SBACollection and as an entry in
 * the store's instructions. Add, Remove and Modify keep all three in step and raise
 * RepositoryChanged. UpdateItem edits a descriptor in place and raises no event. Loading indexes
 * the cached descriptors, and unloading withdraws them from the instructions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    public class PersonalRepository : CachedRepository
    {
        public PersonalRepository(ZalriVioStore store)
            : base(store)
        {
        }

        protected override string GetCacheFilePath()
        {
            return string.Format(@"{0}\User.xml", ZalriVioStore.StoreFolder);
        }

        protected override RepositoryType GetRepositoryType()
        {
            return RepositoryType.PersonalStore;
        }

        /// <summary>
        /// Ignored until the repository is loaded. Every added item is marked Draft, then stored,
        /// indexed and announced as ItemAdded.
        /// </summary>
        public void Add(SBADescriptor item)
        {
            if (!IsLoaded)
            {
                return;
            }

            // Set its status to be local
            item.eStatus = SBAStatus.Draft;
            AddInternal(item);
            SBAVersion personalSBA = IndexSBA(item);
            FireRepositoryChanged(item, ListChangedType.ItemAdded);
        }

        public void Remove(string itemId)
        {
            if (!IsLoaded || string.IsNullOrEmpty(itemId))
            {
                return;
            }

            // Looking the item up first lets an unknown id return quietly. It also keeps the
            // removed descriptor, whose RootSBAId is needed by RemoveVersion and which is sent
            // with the ItemDeleted event.
            SBADescriptor existSBA = this[itemId];
            if (existSBA == null)
            {
                return;
            }

            SBADescriptor ret = RemoveInternal(itemId);

            SBACollection.RemoveVersion(existSBA.RootSBAId, existSBA.SBAId);
            this.ZalriVioStore.RemoveFromInstructions(existSBA.SBAId);
            FireRepositoryChanged(existSBA, ListChangedType.ItemDeleted);
        }

        /// <summary>
        /// Needs both the map entry and the SBACollection version to exist; otherwise nothing
        /// happens. The existing object is updated in place, so its SBAId and map key stay the
        /// same.
        /// </summary>
        public void UpdateItem(SBADescriptor item)
        {
            SBADescriptor existSBADescriptor = this[item.SBAId];

            if(existSBADescriptor == null)
            {
                return;
            }

            SBAVersion existSBAVersion = this.SBACollection.TryGetVersion(item.RootSBAId, item.SBAId);
            if(existSBAVersion == null)
            {
                return;
            }
           //update the existed item
            existSBADescriptor.UpdateMetaData(item);
            existSBADescriptor.ExecutionDescriptor = item.ExecutionDescriptor;

            //Add tooinstructions 
            //No need to set autoGenerate, since the at that scenario the value is taken from the sba version (become auto generated with the universal tool )
            this.ZalriVioStore.AddToInstructions(existSBAVersion);
        }

        /// <summary>
        /// Replaces the item rather than editing it. The old entry leaves the map, SBACollection
        /// and the instructions, then the incoming item gets a new Guid as its SBAId and is
        /// re-added. The old SBAId no longer resolves afterwards.
        /// </summary>
        public void Modify(SBADescriptor item)
        {
            if (this[item.SBAId] == null)
            {
                return;
            }
            if (SBACollection.TryGetVersion(item.RootSBAId, item.SBAId) == null)
            {
                return;
            }

            SBADescriptor existItem = RemoveInternal(item.SBAId);
            SBAVersion existSBAVersion = SBACollection.RemoveVersion(item.RootSBAId, item.SBAId);
            this.ZalriVioStore.RemoveFromInstructions(item.SBAId);
            item.SBAId = Guid.NewGuid().ToString();

            AddInternal(item);
            SBAVersion personalSBA = IndexSBA(item);
            FireRepositoryChanged(item, ListChangedType.ItemChanged);
        }

        protected void FireRepositoryChanged(SBADescriptor item, ListChangedType type)
        {
            List<SBADescriptor> list = new List<SBADescriptor>();
            list.Add(item);
            FireRepositoryChanged(list, type);
        }

        /// <summary>
        /// Wraps the descriptor in a version tagged with this repository's type, registers it in
        /// SBACollection, and adds it to the store's instructions.
        /// </summary>
        protected SBAVersion IndexSBA(SBADescriptor sbaDescriptor)
        {
            SBAVersion version = new SBAVersion(sbaDescriptor, RepositoryType);
            SBACollection.AddVersion(version);
            // We don't currently support executing personal SBA's from the trigger editor at the Console side
            // Thus, it is more intuitive to act ONLY from the user's SBA's.
            ZalriVioStore.AddToInstructions(version);
            return version;
        }

        /// <summary>
        /// base.OnLoad must run first so the map is filled from the cache before its descriptors
        /// are indexed.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
            foreach (SBADescriptor descriptor in this.scriptCollection.Values)
            {
                IndexSBA(descriptor);
            }
        }

        /// <summary>
        /// Runs before base.OnUnLoad, which saves and then clears the map; in the reverse order no
        /// descriptors would be left to withdraw.
        /// </summary>
        protected override void OnUnLoad()
        {
            foreach (SBADescriptor item in GetDescriptors())
            {
                this.ZalriVioStore.RemoveFromInstructions(item.SBAId);
            }

            base.OnUnLoad();
        }
    }
}
