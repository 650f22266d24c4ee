/*
 * Accumulates one batch of repository tree changes: added and removed items, moves, renames, RDP
 * and description changes, extension connection changes, computers added by the current user, and
 * extension GUID changes. A batch is either started empty or seeded from a
 * FolderTreeUpdatedEventArgs, and then extended through the Add and Remove methods. Readers use
 * the IReadRepositoryTreeConfigurationChanges view and HasChanges to decide whether anything needs
 * to be applied.
 */
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.CoreComponents;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class RepositoryTreeConfigurationChanges : IReadRepositoryTreeConfigurationChanges
    {
        /// <summary>
        /// Added and removed items are keyed by ObjectGuid, so each GUID appears in each set at
        /// most once.
        /// </summary>
        private readonly Dictionary<string, cuTreeItem> _addedItems;
        private readonly Dictionary<string, cuTreeItem> _removedItems;
        private readonly List<MoveRecordsRequest> _moveRecords;
        private readonly List<RecordRenameEventArgs> _renameEvents;
        private readonly List<paRepositoryRecord> _rdpPropertiesChanged;
        /// <summary>
        /// The sequences from this field down are held exactly as received and are enumerated again
        /// on each read of the property or of HasChanges. No method here adds to them.
        /// </summary>
        private readonly IEnumerable<ExtensionConnectionSettingsChangedEventArgs> _extensionConnectionChanges;
        private readonly IEnumerable<paRepositoryRecord> _descriptionChanged;
        private readonly IEnumerable<cuComputerTreeItem> _computersAddedByCurrentUser;
        private readonly IEnumerable<ExtensionGuidChangeEventArgs> _computersWithExtensionGuidChanges;

        public RepositoryTreeConfigurationChanges()
        {
            _addedItems = new Dictionary<string, cuTreeItem>();
            _removedItems = new Dictionary<string, cuTreeItem>();
            _moveRecords = new List<MoveRecordsRequest>();
            _renameEvents = new List<RecordRenameEventArgs>();
            _extensionConnectionChanges = Enumerable.Empty<ExtensionConnectionSettingsChangedEventArgs>();
            _rdpPropertiesChanged = new List<paRepositoryRecord>();
            _descriptionChanged = Enumerable.Empty<paRepositoryRecord>();
            _computersAddedByCurrentUser = Enumerable.Empty<cuComputerTreeItem>();
            _computersWithExtensionGuidChanges = Enumerable.Empty<ExtensionGuidChangeEventArgs>();
        }

        /// <summary>
        /// Moves and RDP property changes always start empty, even when seeded from the event, and
        /// can only grow through AddMoveRecord and AddRdpPropertiesChanged.
        /// </summary>
        public RepositoryTreeConfigurationChanges(FolderTreeUpdatedEventArgs e)
        {
            // ToDictionary throws ArgumentException if two items share an ObjectGuid, so the
            // event's added and removed lists must have unique GUIDs.
            _addedItems = e.AddedItems.ToDictionary(u => u.ObjectGuid);
            _removedItems = e.RemovedItems.ToDictionary(u => u.ObjectGuid);
            _moveRecords = new List<MoveRecordsRequest>();
            // The rename events are copied into a list so that AddRenameEvent can append to them.
            _renameEvents = e.RenameEvents.ToList();
            _extensionConnectionChanges = e.ExtensionConnectionChanges;
            _rdpPropertiesChanged = new List<paRepositoryRecord>();
            _descriptionChanged = e.DescriptionChanged;
            _computersAddedByCurrentUser = e.ComputersAddedByCurrentUser;
            _computersWithExtensionGuidChanges = e.ComputersWithExtensionGuidChanges;
        }

        public IEnumerable<cuTreeItem> AddedItems => _addedItems.Values;

        public IEnumerable<cuTreeItem> RemovedItems => _removedItems.Values;

        public IEnumerable<MoveRecordsRequest> MoveRecords => _moveRecords;

        public IEnumerable<RecordRenameEventArgs> RenameEvents => _renameEvents;

        public IEnumerable<ExtensionConnectionSettingsChangedEventArgs> ExtensionConnectionChanges => _extensionConnectionChanges;

        public IEnumerable<paRepositoryRecord> RdpPropertiesChanged => _rdpPropertiesChanged;

        public IEnumerable<paRepositoryRecord> DescriptionChanged => _descriptionChanged;

        public IEnumerable<cuComputerTreeItem> ComputersAddedByCurrentUser => _computersAddedByCurrentUser;

        public IEnumerable<ExtensionGuidChangeEventArgs> ComputersWithExtensionGuidChanges => _computersWithExtensionGuidChanges;

        /// <summary>
        /// Evaluation stops at the first non-empty category. It is true if even one category has an
        /// entry, and false for a freshly constructed empty instance.
        /// </summary>
        public bool HasChanges =>
            AddedItems.Any()
            || RemovedItems.Any()
            || MoveRecords.Any()
            || RenameEvents.Any()
            || ExtensionConnectionChanges.Any()
            || RdpPropertiesChanged.Any()
            || DescriptionChanged.Any()
            || ComputersAddedByCurrentUser.Any()
            || ComputersWithExtensionGuidChanges.Any();

        public void AddNewItem(cuTreeItem item)
        {
            // The indexer overwrites an existing entry with the same GUID, so re-adding an item
            // replaces it instead of throwing. AddedItems is a view over the dictionary values and
            // reflects the change immediately.
            _addedItems[item.ObjectGuid] = item;
        }

        public bool ContainsAddedItem(string key) => _addedItems.ContainsKey(key);

        public void RemoveNewItem(string objectGuid)
        {
            // Removing a GUID that was never added does nothing.
            _addedItems.Remove(objectGuid);
        }

        public void AddRemovedItem(cuTreeItem item)
        {
            _removedItems[item.ObjectGuid] = item;
        }

        public void RemoveRemovedItem(string objectGuid)
        {
            _removedItems.Remove(objectGuid);
        }

        public void AddMoveRecord(MoveRecordsRequest moveRecord)
        {
            _moveRecords.Add(moveRecord);
        }

        public void AddRenameEvent(RecordRenameEventArgs renameEvent)
        {
            _renameEvents.Add(renameEvent);
        }

        /// <summary>
        /// Appends every record as given, with no de-duplication, so a record passed twice is
        /// listed twice.
        /// </summary>
        public void AddRdpPropertiesChanged(IEnumerable<paRepositoryRecord> records)
        {
            _rdpPropertiesChanged.AddRange(records);
        }
    }
}
