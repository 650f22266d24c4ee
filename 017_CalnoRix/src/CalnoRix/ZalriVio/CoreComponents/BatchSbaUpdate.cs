/*
 * Stages additions, updates and removals of shared script-based action items against the store
 * configuration's shared-script collection, then writes them back in one pass. BatchSbaUpdate
 * copies the configured items into an id-keyed working map at construction, and its add, update
 * and remove calls edit that map while moving the id between the added, updated and removed sets,
 * so an id sits in at most one of them. Updates are made on a clone and their delegates are
 * recorded, so the configured item changes only when ApplyChangesToPublicConfiguration replays
 * them. The other classes carry version changes and event data about successful or failed updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class BatchSbaUpdate
    {
        private readonly KeyedConfigurationCollection<SBAConfigurationItem> _configSharedScripts;

        private readonly Dictionary<string, SBAConfigurationItem> _sbasById;

        private readonly Dictionary<string, SBAConfigurationItem> _added =
            new Dictionary<string, SBAConfigurationItem>();

        private readonly Dictionary<string, SBAConfigurationItem> _updated =
            new Dictionary<string, SBAConfigurationItem>();

        private readonly Dictionary<string, SBAConfigurationItem> _removed =
            new Dictionary<string, SBAConfigurationItem>();

        private readonly Dictionary<string, Action<SBAConfigurationItem>> _updateActions =
            new Dictionary<string, Action<SBAConfigurationItem>>();

        public BatchSbaUpdate(PublicConfiguration publicConfiguration)
        {
            _configSharedScripts = publicConfiguration?.
                ZalriVioStoreConfiguration?.
                SharedScripts ?? throw new InvalidOperationException("Shared scripts collection is not initialized");

            // ToDictionary throws if two configured items share an SBARootId, so root ids must be
            // unique before a batch can start.
            _sbasById = _configSharedScripts.Values.ToDictionary(x => x.SBARootId, x => x);
        }

        /// <summary>
        /// True when any of the added, updated or removed sets is non-empty.
        /// </summary>
        public bool HasUpdate =>
            AddedOrUpdatedScripts.Concat(RemovedScripts).Any();

        public IEnumerable<SBAConfigurationItem> AddedOrUpdatedScripts => _added.Values.Concat(_updated.Values);

        public IEnumerable<SBAConfigurationItem> AddedScripts => _added.Values;

        public IEnumerable<SBAConfigurationItem> UpdatedScripts => _updated.Values;

        public IEnumerable<SBAConfigurationItem> RemovedScripts => _removed.Values;

        public bool TryGetSharedScript(string rootSbaId, out SBAConfigurationItem sbaItem)
        {
            return _sbasById.TryGetValue(rootSbaId, out sbaItem);
        }

        public void AddSharedScript(SBAConfigurationItem sbaItem)
        {
            string rootSbaId = Id(sbaItem);

            // The working map is updated too, so later TryGetSharedScript and UpdateSharedScript
            // calls see the new item.
            _sbasById[rootSbaId] = sbaItem;
            _added[rootSbaId] = sbaItem;

            // Re-adding an id cancels any pending update or removal of it, but recorded update
            // delegates for it are kept.
            _updated.Remove(rootSbaId);
            _removed.Remove(rootSbaId);
        }

        public void UpdateSharedScript(
            SBAConfigurationItem sbaItem,
            Action<SBAConfigurationItem> updateAction)
        {
            string rootSbaId = Id(sbaItem);

            if (!TryGetSharedScript(rootSbaId, out var existingSba))
            {
                throw new InvalidOperationException("SBA item for update does not exist: " + rootSbaId);
            }

            // Only the first update of an id clones; later updates mutate the same clone, which
            // also replaces the entry in the working map so lookups return the edited copy. An
            // item that was just added is cloned here too and moves from the added set to the
            // updated set.
            if (!_updated.ContainsKey(rootSbaId))
            {
                // First update from stored state, so clone it
                existingSba = ConfigManager.CloneElement(existingSba);
                _updated.Add(rootSbaId, existingSba);
                _sbasById[rootSbaId] = existingSba;
            }

            // The delegate runs now on the clone and is kept so it can be replayed later on the
            // configured item.
            updateAction(existingSba);
            if (_updateActions.TryGetValue(rootSbaId, out var existingAction))
            {
                // Delegates combine into a multicast delegate that runs in call order, e.g. a
                // rename followed by a version change is replayed on the stored item as rename,
                // then version change.
                _updateActions[rootSbaId] = existingAction + updateAction;
            }
            else
            {
                _updateActions.Add(rootSbaId, updateAction);
            }

            _added.Remove(rootSbaId);
        }

        public void RemoveSharedScript(string rootSbaId)
        {
            // An unknown or already removed id is ignored, so removing twice does nothing.
            if (!_sbasById.TryGetValue(rootSbaId, out var sba))
            {
                return;
            }

            _sbasById.Remove(rootSbaId);
            _added.Remove(rootSbaId);
            _updated.Remove(rootSbaId);
            // Keeps the item as last seen in the working map, which may be an edited clone.
            _removed[rootSbaId] = sba;
        }

        public void ApplyChangesToPublicConfiguration()
        {
            foreach (var sba in AddedOrUpdatedScripts)
            {
                string rootSbaId = Id(sba);

                // A configured item is changed in place by replaying its recorded delegates, and
                // the call throws if none were recorded. Items reach the Add branch only when
                // their id is not yet configured.
                if (_configSharedScripts.TryGetValue(rootSbaId, out var existingSba))
                {
                    if (!_updateActions.TryGetValue(rootSbaId, out var updateAction))
                    {
                        throw new InvalidOperationException("Item is neither added nor updated: " + rootSbaId);
                    }

                    updateAction(existingSba);
                }
                else
                {
                    _configSharedScripts.Add(sba);
                }
            }

            // Removals run after additions and updates and are matched by root id only.
            foreach (var sba in _removed.Values)
            {
                bool removed = _configSharedScripts.Remove(Id(sba));
            }
        }

        private static string Id(SBAConfigurationItem sba) => sba.SBARootId;
    }

    /// <summary>
    /// Pairs an item with the value a property held before a change.
    /// </summary>
    public class ConfigurationItemUpdate<TItem, TValue>
    {
        private readonly TItem _item;
        private readonly TValue _oldValue;

        public ConfigurationItemUpdate(TItem item, TValue oldValue)
        {
            _item = item;
            _oldValue = oldValue;
        }

        public TItem Item => _item;
        public TValue OldValue => _oldValue;
    }

    public class SbaVersionUpdate : ConfigurationItemUpdate<SBAConfigurationItem, string>
    {
        public SbaVersionUpdate(SBAConfigurationItem item, string oldValue) : base(item, oldValue)
        {
        }
    }

    /// <summary>
    /// Every collection is required, though any of them may be empty.
    /// </summary>
    public class SbaUpdatedEventArgs : EventArgs
    {
        private readonly IReadOnlyCollection<SBAConfigurationItem> _addedSba;
        private readonly IReadOnlyCollection<SBAConfigurationItem> _removedSba;
        private readonly IReadOnlyCollection<SbaVersionUpdate> _versionUpdates;
        private readonly IReadOnlyCollection<SBADescriptor> _iconUpdates;
        private readonly IReadOnlyCollection<SBAConfigurationItem> _updatedSba;

        public SbaUpdatedEventArgs(
            IReadOnlyCollection<SBAConfigurationItem> addedSba,
            IReadOnlyCollection<SBAConfigurationItem> removedSba,
            IReadOnlyCollection<SbaVersionUpdate> versionUpdates,
            IReadOnlyCollection<SBADescriptor> iconUpdates,
            IReadOnlyCollection<SBAConfigurationItem> updatedSba)
        {
            _addedSba = addedSba ?? throw new ArgumentNullException(nameof(addedSba));
            _removedSba = removedSba ?? throw new ArgumentNullException(nameof(removedSba));
            _versionUpdates = versionUpdates ?? throw new ArgumentNullException(nameof(versionUpdates));
            _iconUpdates = iconUpdates ?? throw new ArgumentNullException(nameof(iconUpdates));
            _updatedSba = updatedSba ?? throw new ArgumentNullException(nameof(updatedSba));
        }

        public IReadOnlyCollection<SBAConfigurationItem> AddedSba => _addedSba;
        public IReadOnlyCollection<SBAConfigurationItem> RemovedSba => _removedSba;
        public IReadOnlyCollection<SbaVersionUpdate> VersionUpdates => _versionUpdates;
        public IReadOnlyCollection<SBADescriptor> IconUpdates => _iconUpdates;
        public IReadOnlyCollection<SBAConfigurationItem> UpdatedSba => _updatedSba;
    }

    public class FailedSbaUpdate
    {
        private readonly SBAConfigurationItem _sba;
        private readonly string _errorDescription;

        public FailedSbaUpdate(SBAConfigurationItem sba, string errorDescription)
        {
            // The item is required; the error description may be null.
            _sba = sba ?? throw new ArgumentNullException(nameof(sba));
            _errorDescription = errorDescription;
        }

        public SBAConfigurationItem Sba => _sba;
        public string ErrorDescription => _errorDescription;
    }

    public class SbaUpdateFailedEventArgs : EventArgs
    {
        private readonly IReadOnlyCollection<FailedSbaUpdate> _failedUpdates;

        /// <summary>
        /// The list is required but may be empty.
        /// </summary>
        public SbaUpdateFailedEventArgs(IReadOnlyCollection<FailedSbaUpdate> failedUpdates)
        {
            _failedUpdates = failedUpdates ?? throw new ArgumentNullException(nameof(failedUpdates));
        }

        public IReadOnlyCollection<FailedSbaUpdate> FailedUpdates => _failedUpdates;
    }
}
