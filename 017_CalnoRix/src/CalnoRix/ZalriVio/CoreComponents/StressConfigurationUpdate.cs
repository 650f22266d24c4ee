/*
 * Collects the stress configuration changes that one event argument carries: removed descriptors,
 * added, updated or removed alert settings, and added, updated or removed counter settings.
 * Callers build StressCounterUpdate or StressCounterRemove values from a folder item and its table
 * and counter descriptors, then hand those, or plain folder items, to the Register methods. Alert
 * settings are keyed by the folder item's ObjectGuid and counters by a table/counter/filter path,
 * so registering a key again replaces the earlier entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class StressCounterRemove
    {
        /// <summary>
        /// Reads the table and counter names at once, so a null descriptor throws here; filterName
        /// is stored as given, null included.
        /// </summary>
        public StressCounterRemove(cuFolderTreeItem folderItem,
            TableStressDescriptor tableStressDescriptor,
            CounterStressDescriptorEx counterStressDescriptorEx,
            string filterName)
        {
            FolderItem = folderItem;
            TableName = tableStressDescriptor.TableName;
            CounterName = counterStressDescriptorEx.CounterName;
            FilterName = filterName;
        }

        public cuFolderTreeItem FolderItem { get; }

        public string TableName { get; }

        public string CounterName { get; }

        public string FilterName { get; }
    }

    public class StressCounterUpdate
    {
        public StressCounterUpdate(cuFolderTreeItem folderItem,
            TableStressDescriptor tableStressDescriptor,
            CounterStressDescriptorEx counterStressDescriptorEx,
            CounterStressDescriptor counterStressDescriptor)
        {
            FolderItem = folderItem;
            TableName = tableStressDescriptor.TableName;
            CounterName = counterStressDescriptorEx.CounterName;
            CounterStressDescriptor = counterStressDescriptor;
        }

        public cuFolderTreeItem FolderItem { get; }

        public string TableName { get; }

        public string CounterName { get; }

        /// <summary>
        /// Read from the stored descriptor on each access, so a null descriptor does not fail in
        /// the constructor but only once FilterName is read, for example during registration.
        /// </summary>
        public string FilterName => CounterStressDescriptor.FilterName;

        public CounterStressDescriptor CounterStressDescriptor { get; }
    }

    public class StressSettingsUpdatedEventsArgs : EventArgs
    {
        /// <summary>
        /// A plain list, so the same folder item registered twice appears twice, unlike the keyed
        /// collections below.
        /// </summary>
        private readonly List<cuFolderTreeItem> _removedStressDescriptors = new List<cuFolderTreeItem>();
        /// <summary>
        /// The removed-alert dictionary is separate, so registering an item as removed does not
        /// take it out of this one, and one item may sit in both.
        /// </summary>
        private readonly Dictionary<string, cuFolderTreeItem> _addedOrUpdatedAlertSettings = new Dictionary<string, cuFolderTreeItem>();
        private readonly Dictionary<string, cuFolderTreeItem> _removedAlertSettings = new Dictionary<string, cuFolderTreeItem>();
        /// <summary>
        /// Keyed by GetFullCounterPath, so the last registration for a path wins.
        /// </summary>
        private readonly Dictionary<string, StressCounterUpdate> _addedOrUpdatedCounters = new Dictionary<string, StressCounterUpdate>();
        private readonly Dictionary<string, StressCounterRemove> _removedCounters = new Dictionary<string, StressCounterRemove>();

        public IEnumerable<cuFolderTreeItem> RemovedStressDescriptors => _removedStressDescriptors;

        public IEnumerable<cuFolderTreeItem> AddedOrUpdatedAlertSettings => _addedOrUpdatedAlertSettings.Values;

        public IEnumerable<cuFolderTreeItem> RemovedAlertSettings => _removedAlertSettings.Values;

        public IEnumerable<StressCounterUpdate> AddedOrUpdatedCounters => _addedOrUpdatedCounters.Values;
        
        public IEnumerable<StressCounterRemove> RemovedCounters => _removedCounters.Values;

        /// <summary>
        /// True only when all five collections are empty; any single registration makes it false.
        /// </summary>
        public bool IsEmpty =>
            !RemovedStressDescriptors.Any() &&
            !AddedOrUpdatedAlertSettings.Any() &&
            !RemovedAlertSettings.Any() &&
            !AddedOrUpdatedCounters.Any() &&
            !RemovedCounters.Any();

        public void RegisterRemovedStressDescriptor(cuFolderTreeItem folderItem)
        {
            _removedStressDescriptors.Add(folderItem);
        }

        public void RegisterAddedOrUpdatedAlertSettings(cuFolderTreeItem folderItem)
        {
            // Indexer assignment replaces an entry with the same ObjectGuid instead of throwing as
            // Add would; a null ObjectGuid throws ArgumentNullException.
            _addedOrUpdatedAlertSettings[folderItem.ObjectGuid] = folderItem;
        }

        public void RegisterRemovedAlertSettings(cuFolderTreeItem folderItem)
        {
            _removedAlertSettings[folderItem.ObjectGuid] = folderItem;
        }

        public void RegisterAddedOrUpdatedCounter(StressCounterUpdate updatedCounter)
        {
            // Reads FilterName through the update's descriptor, so that descriptor must be
            // non-null.
            _addedOrUpdatedCounters[GetFullCounterPath(updatedCounter.TableName, updatedCounter.CounterName, updatedCounter.FilterName)] = updatedCounter;
        }

        public void RegisterRemovedCounter(StressCounterRemove removedCounter)
        {
            _removedCounters[GetFullCounterPath(removedCounter.TableName, removedCounter.CounterName, removedCounter.FilterName)] = removedCounter;
        }

        private static string GetFullCounterPath(string tableName, string counterName, string filterName)
        {
            // Joins the parts with slashes, e.g. "Cpu", "Load", "Total" gives "Cpu/Load/Total"; a
            // null part interpolates as empty, so a null filter gives "Cpu/Load/".
            return $"{tableName}/{counterName}/{filterName}";
        }
    }
}
