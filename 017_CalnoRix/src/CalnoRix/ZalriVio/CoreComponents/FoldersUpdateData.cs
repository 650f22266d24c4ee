/*
 * Collects the changes found during one folder-tree update so they can be handed on together as a
 * single event. Tree items are stored by ObjectGuid, so a later item with the same guid replaces
 * an earlier one. Events, records and computers are kept in lists, in the order added and with
 * duplicates. Connections to reconnect go into a hash set, which drops repeats.
 * FolderTreeUpdatedEventArgs then copies every collection into lists when it is built, so one
 * FoldersUpdateData can be filled first and then turned into event args.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Folders;
using InformationSources = CalnoRix.ZalriVio.Client.InformationSources;


namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Mutable accumulator: callers add changes through the Add methods and read them back through
    /// the matching IEnumerable properties.
    /// </summary>
    public class FoldersUpdateData
    {
        public FoldersUpdateData()
        {
            // Dictionary.Values is a live view, so these properties show items added after
            // construction without being reassigned; their enumeration order is not specified by
            // the dictionary.
            AddedItems = _added.Values;
            RemovedItems = _removed.Values;
            MovedItems = _moved.Values;
            // The lists and the set are assigned directly, so each property is the backing
            // collection itself, typed as IEnumerable.
            RenameEvents = _renames;
            MonitorClusterSiteChanged = _monitorClusterSitesChanged.Values;
            ItemWeightChanged = _itemsWeightChanged.Values;
            ExtensionConnectionChanges = _extensionConnectionChanges;
            ExtensionConnectionsToReconnect = _extensionConnectionsToReconnect;
            DescriptionChanged = _descriptionChanged;
            ComputersAddedByCurrentUser = _computersAddByCurrectUser;
            ComputersWithExtensionGuidChanges = _computersWithExtensionGuidChanges;
            ComputersWithOutboundReadyChanges = _computersWithOutboundReadyChanges;
        }
        private bool _hasPresetsUpdate;
        /// <summary>
        /// Keyed by ObjectGuid so that re-adding the same item keeps only the latest instance.
        /// </summary>
        private readonly Dictionary<string, cuTreeItem> _added = new Dictionary<string, cuTreeItem>();
        public IEnumerable<cuTreeItem> AddedItems { get; }
        private readonly Dictionary<string, cuTreeItem> _removed = new Dictionary<string, cuTreeItem>();
        public IEnumerable<cuTreeItem> RemovedItems { get; }
        private readonly Dictionary<string, cuTreeItem> _moved = new Dictionary<string, cuTreeItem>();
        public IEnumerable<cuTreeItem> MovedItems { get; }
        /// <summary>
        /// A plain list: two renames of the same record are both kept, in call order.
        /// </summary>
        private readonly List<RecordRenameEventArgs> _renames = new List<RecordRenameEventArgs>();
        public IEnumerable<RecordRenameEventArgs> RenameEvents { get; }
        private readonly Dictionary<string, cuTreeItem> _monitorClusterSitesChanged
            = new Dictionary<string, cuTreeItem>();
        public IEnumerable<cuTreeItem> MonitorClusterSiteChanged { get; }
        private readonly Dictionary<string, cuTreeItem> _itemsWeightChanged = new Dictionary<string, cuTreeItem>();
        public IEnumerable<cuTreeItem> ItemWeightChanged { get; }
        private readonly List<InformationSources.ExtensionConnectionSettingsChangedEventArgs>
            _extensionConnectionChanges =
                new List<InformationSources.ExtensionConnectionSettingsChangedEventArgs>();
        public IEnumerable<InformationSources.ExtensionConnectionSettingsChangedEventArgs> ExtensionConnectionChanges
        { get; }

        /// <summary>
        /// Membership is decided by the records' own equality, so the same connection given twice
        /// is stored once.
        /// </summary>
        private readonly HashSet<InformationSources.IExtensionConnectionRecord> _extensionConnectionsToReconnect
            = new HashSet<InformationSources.IExtensionConnectionRecord>();
        public IEnumerable<InformationSources.IExtensionConnectionRecord>
            ExtensionConnectionsToReconnect
        { get; }
        private readonly List<paRepositoryRecord> _descriptionChanged = new List<paRepositoryRecord>();
        public IEnumerable<paRepositoryRecord> DescriptionChanged { get; }

        private readonly List<cuComputerTreeItem> _computersAddByCurrectUser = new List<cuComputerTreeItem>();
        public IEnumerable<cuComputerTreeItem> ComputersAddedByCurrentUser { get; }
        private readonly List<ExtensionGuidChangeEventArgs> _computersWithExtensionGuidChanges
            = new List<ExtensionGuidChangeEventArgs>();
        public IEnumerable<ExtensionGuidChangeEventArgs> ComputersWithExtensionGuidChanges { get; }
        private readonly List<cuComputerTreeItem> _computersWithOutboundReadyChanges = new List<cuComputerTreeItem>();
        public IEnumerable<cuComputerTreeItem> ComputersWithOutboundReadyChanges { get; }
        
        /// <summary>
        /// Set by callers and only stored here; nothing in this class reads it.
        /// </summary>
        public bool HasPresetsUpdate
        {
            get => _hasPresetsUpdate;
            set => _hasPresetsUpdate = value;
        }

        private bool _hasCollectingRulesSettingsUpdate;
        public bool HasCollectingRulesSettingsUpdate
        {
            get => _hasCollectingRulesSettingsUpdate;
            set => _hasCollectingRulesSettingsUpdate = value;
        }

        /// <summary>
        /// Example: AddNewItem(x) then AddNewItem(y), both with ObjectGuid "A", leaves only y in
        /// AddedItems, and IsJustAdded("A") is true.
        /// </summary>
        public void AddNewItem(cuTreeItem item)
        {
            // The indexer overwrites any existing entry; a null ObjectGuid makes the dictionary
            // throw ArgumentNullException.
            _added[item.ObjectGuid] = item;
        }

        public void AddRemovedItem(cuTreeItem item)
        {
            _removed[item.ObjectGuid] = item;
        }

        public void AddMovedItem(cuTreeItem item)
        {
            _moved[item.ObjectGuid] = item;
        }

        public void AddRenameEvent(RecordRenameEventArgs renameEvent)
        {
            _renames.Add(renameEvent);
        }

        public void AddMonitorClusterSiteChanged(cuTreeItem item)
        {
            _monitorClusterSitesChanged[item.ObjectGuid] = item;
        }
        
        public void AddItemWeightChanged(cuTreeItem item)
        {
            _itemsWeightChanged[item.ObjectGuid] = item;
        }

        public void AddExtensionConnectionChange(
            InformationSources.ExtensionConnectionSettingsChangedEventArgs extensionConnectionChange)
        {
            _extensionConnectionChanges.Add(extensionConnectionChange);
        }

        public void AddExtensionConnectionsToReconnect(
            IEnumerable<InformationSources.IExtensionConnectionRecord> connections)
        {
            _extensionConnectionsToReconnect.AddMany(connections);
        }

        /// <summary>
        /// HashSet.Add returns false when an equal connection is already present, and the set is
        /// then left unchanged.
        /// </summary>
        public void AddExtensionConnectionToReconnect(InformationSources.IExtensionConnectionRecord connection)
        {
            var added = _extensionConnectionsToReconnect.Add(connection);
        }

        public void AddDescriptionChanged(paRepositoryRecord record)
        {
            _descriptionChanged.Add(record);
        }

        /// <summary>
        /// AddRange appends every computer, with no check for ones already in the list; a null
        /// sequence throws ArgumentNullException.
        /// </summary>
        public void AddComputersAddedByCurrentUser(IEnumerable<cuComputerTreeItem> computers)
        {
            _computersAddByCurrectUser.AddRange(computers);
        }

        public void AddComputersWithExtensionGuidChanges(ExtensionGuidChangeEventArgs change)
        {
            _computersWithExtensionGuidChanges.Add(change);
        }

        public void AddComputerWithOutboundReadyChanges(cuComputerTreeItem computer)
        {
            _computersWithOutboundReadyChanges.Add(computer);
        }

        /// <summary>
        /// True only for a non-empty guid that was passed in through AddNewItem; the empty check
        /// comes first, so null never reaches ContainsKey, which would throw on it.
        /// </summary>
        public bool IsJustAdded(string objectGuid)
        {
            return !string.IsNullOrEmpty(objectGuid) && _added.ContainsKey(objectGuid);
        }
    }

    /// <summary>
    /// Immutable snapshot of a FoldersUpdateData, taken when the args are constructed.
    /// </summary>
    public class FolderTreeUpdatedEventArgs : EventArgs
    {
        public FolderTreeUpdatedEventArgs(FoldersUpdateData updateData)
        {
            // ToList enumerates each collection right away, so items added to updateData
            // afterwards do not appear in these args, and changing these args does not change
            // updateData.
            AddedItems = updateData.AddedItems.ToList();
            RemovedItems = updateData.RemovedItems.ToList();
            MovedItems = updateData.MovedItems.ToList();
            RenameEvents = updateData.RenameEvents.ToList();
            MonitorClusterSiteChanged = updateData.MonitorClusterSiteChanged.ToList();
            ItemWeightChanged = updateData.ItemWeightChanged.ToList();
            ExtensionConnectionChanges = updateData.ExtensionConnectionChanges.ToList();
            DescriptionChanged = updateData.DescriptionChanged.ToList();
            ComputersAddedByCurrentUser = updateData.ComputersAddedByCurrentUser.ToList();
            ComputersWithExtensionGuidChanges = updateData.ComputersWithExtensionGuidChanges.ToList();
            ComputersWithOutboundReadyChanges = updateData.ComputersWithOutboundReadyChanges.ToList();
            ExtensionConnectionsToReconnect = updateData.ExtensionConnectionsToReconnect.ToList();
        }

        /// <summary>
        /// Exposed read-only so event handlers cannot change what other handlers see.
        /// </summary>
        public IReadOnlyCollection<cuTreeItem> AddedItems { get; }
        public IReadOnlyCollection<cuTreeItem> RemovedItems { get; }
        public IReadOnlyCollection<cuTreeItem> MovedItems { get; }
        public IReadOnlyCollection<RecordRenameEventArgs> RenameEvents { get; }
        public IReadOnlyCollection<cuTreeItem> MonitorClusterSiteChanged { get; }
        public IReadOnlyCollection<cuTreeItem> ItemWeightChanged { get; }
        public IReadOnlyCollection<InformationSources.ExtensionConnectionSettingsChangedEventArgs> ExtensionConnectionChanges { get; }
        public IReadOnlyCollection<InformationSources.IExtensionConnectionRecord> ExtensionConnectionsToReconnect { get; }
        public IReadOnlyCollection<paRepositoryRecord> DescriptionChanged { get; }
        public IReadOnlyCollection<cuComputerTreeItem> ComputersAddedByCurrentUser { get; }
        public IReadOnlyCollection<ExtensionGuidChangeEventArgs> ComputersWithExtensionGuidChanges { get; }
        public IReadOnlyCollection<cuComputerTreeItem> ComputersWithOutboundReadyChanges { get; }
    }
}
