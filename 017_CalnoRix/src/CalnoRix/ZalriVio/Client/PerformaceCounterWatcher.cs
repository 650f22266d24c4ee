/*
 * Mirrors cached records into Windows performance counters, using category settings stored as
 * registry subkeys. RefreshSettings reads those settings, which also sets the enabled flag. It
 * then indexes, by table name, each category that is already registered on the machine. Cache
 * events flow through AppendEvent: adding a record of a watched table builds one counter set per
 * category, a flush re-checks each category's filter and writes the changed counter fields, and
 * removal disposes the counters. RefreshSettings must run before events are handled; until then
 * the watcher stays disabled and no table is watched.
 */
namespace CalnoRix.ZalriVio.Client
{
    using global::ZalriVio.Common.Enums;
    using log4net;
    using Microsoft.Win32;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Schema;
    using CalnoRix.ZalriVio.Schema.Expressions;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;

    public class PerformaceCounterWatcher : IPerformanceCounterWatcher, ICacheChangesListener
    {
        /// <summary>
        /// The path is relative to HKEY_LOCAL_MACHINE, and each subkey below it is one category
        /// named after that subkey.
        /// </summary>
        private const string SettingsKeyPath = "Software\\CalnoRix\\Perfmon";

        private static readonly ILog _logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.PerformaceCounterWatcher");

        /// <summary>
        /// Only ReadSettings sets this, from the Enabled value; while it is false, AppendEvent
        /// ignores every event.
        /// </summary>
        private bool _enabled;

        /// <summary>
        /// Holds counters per cached record, keyed by record identifier; an entry exists only for
        /// records added while their table had watched categories.
        /// </summary>
        private Dictionary<RecordIdentifier, InstanceCounterMap> _recordCounters = new Dictionary<RecordIdentifier, InstanceCounterMap>();

        /// <summary>
        /// Groups watched categories by table (entity) name, then by category name.
        /// </summary>
        private Dictionary<string, TableCategoryMap> _tableCategories = new Dictionary<string, TableCategoryMap>();

        public void RefreshSettings()
        {
            // Reading happens outside the try, so registry failures reach the caller. Because the
            // catch wraps the whole loop, one category that fails to build stops the remaining
            // ones.
            List<PerformaceCounterWatcherCategory> settings = ReadSettings();
            try
            {
                foreach (PerformaceCounterWatcherCategory setting in settings)
                {
                    var category = new WatchedCategory(setting);
                    // Categories not yet registered with Windows are skipped; nothing here
                    // installs them.
                    if (category.ExistsOnSystem())
                    {
                        TableCategoryMap tableCategories;
                        if (!_tableCategories.TryGetValue(category.Table, out tableCategories))
                        {
                            tableCategories = new TableCategoryMap();
                            _tableCategories[category.Table] = tableCategories;
                        }

                        // Entries are added or replaced by name, and the map is not cleared first,
                        // so a category dropped from the registry remains in it.
                        tableCategories[category.Name] = category;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error("Failed to initiate categories", e);
            }
        }

        public List<PerformaceCounterWatcherCategory> ReadSettings()
        {
            var result = new List<PerformaceCounterWatcherCategory>();
            // The key is opened read-only; when it is missing, the result is empty and _enabled
            // keeps its previous value.
            using (RegistryKey perfmonKey = Registry.LocalMachine.OpenSubKey(SettingsKeyPath, false))
            {
                if (perfmonKey != null)
                {
                    // Only the value 1 enables watching; 0 or a missing value disables it.
                    _enabled = Convert.ToInt32(perfmonKey.GetValue("Enabled", 0)) == 1;
                    foreach (string categoryName in perfmonKey.GetSubKeyNames())
                    {
                        using (RegistryKey categoryKey = perfmonKey.OpenSubKey(categoryName))
                        {
                            var category = new PerformaceCounterWatcherCategory();
                            category.Name = categoryName;
                            category.Table = Convert.ToString(categoryKey.GetValue("Table"));
                            category.Filter = Convert.ToString(categoryKey.GetValue("Filter"));
                            category.Description = Convert.ToString(categoryKey.GetValue("Description"));
                            category.InstanceFormat = Convert.ToString(categoryKey.GetValue("InstanceFormat", null));
                            category.IsSingleton = Convert.ToInt32(categoryKey.GetValue("IsSingleton", 0)) == 1;
                            // The cast expects a multi-string value; a missing value yields an
                            // empty array, while a value of another kind makes the cast throw.
                            category.Counters = (string[])categoryKey.GetValue("Counters", new string[0]);
                            // Subkeys without a Table value are dropped.
                            if (category.IsConfigured())
                            {
                                result.Add(category);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes every category as a subkey, then deletes any subkey not among the settings, so
        /// the registry ends up matching the given collection. settings is enumerated twice, so a
        /// lazy sequence must yield the same items both times.
        /// </summary>
        public void SaveSettings(IEnumerable<PerformaceCounterWatcherCategory> settings)
        {
            using (RegistryKey perfmonKey = Registry.LocalMachine.CreateSubKey(SettingsKeyPath))
            {
                if (perfmonKey != null)
                {
                    // Captured before writing, so only names that existed beforehand are
                    // candidates for deletion.
                    string[] existingNames = perfmonKey.GetSubKeyNames();
                    // StringDictionary compares keys case-insensitively, as registry key names do,
                    // so "Cpu" and "CPU" count as the same category.
                    var savedNames = new StringDictionary();
                    foreach (PerformaceCounterWatcherCategory category in settings)
                    {
                        savedNames[category.Name] = category.Name;
                    }

                    foreach (PerformaceCounterWatcherCategory category in settings)
                    {
                        using (RegistryKey categoryKey = perfmonKey.CreateSubKey(category.Name))
                        {
                            categoryKey.SetValue("Table", category.Table, RegistryValueKind.String);
                            categoryKey.SetValue("Filter", category.Filter, RegistryValueKind.String);
                            categoryKey.SetValue("Description", category.Description, RegistryValueKind.String);
                            categoryKey.SetValue("InstanceFormat", category.InstanceFormat, RegistryValueKind.String);
                            // Stored as a string such as "1", which ReadSettings turns back into a
                            // number with Convert.ToInt32.
                            categoryKey.SetValue("IsSingleton", Convert.ToInt32(category.IsSingleton), RegistryValueKind.String);
                            categoryKey.SetValue("Counters", category.Counters, RegistryValueKind.MultiString);
                        }
                    }

                    foreach (string existingName in existingNames)
                    {
                        if (!savedNames.ContainsKey(existingName))
                        {
                            perfmonKey.DeleteSubKeyTree(existingName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles one cache change; every exception is logged and swallowed, so
        /// AppendEventCollection goes on with the next request.
        /// </summary>
        public void AppendEvent(RecordChangeRequest request)
        {
            try
            {
                if (!_enabled)
                {
                    return;
                }

                InstanceCounterMap counterMap;
                // Computed up front for Remove and FlushSpecific; the Add branch asks the record
                // again.
                RecordIdentifier recordId = request.oRecord.GetRecordIdentifier();
                switch (request.ChangeType)
                {
                    case CacheChangeType.Add:
                        TableCategoryMap tableCategories;
                        // EntityName is matched against each watched category's Table; records of
                        // unwatched tables get no entry.
                        if (_tableCategories.TryGetValue(request.oRecord.EntityName, out tableCategories))
                        {
                            counterMap = new InstanceCounterMap();
                            foreach (WatchedCategory category in tableCategories.Values)
                            {
                                counterMap.AddInstance(new InstanceCounters(request.oRecord, category));
                            }

                            // Replaces any map already stored under this identifier.
                            _recordCounters[request.oRecord.GetRecordIdentifier()] = counterMap;
                        }
                        break;
                    case CacheChangeType.Remove:
                        if (_recordCounters.TryGetValue(recordId, out counterMap))
                        {
                            // The entry is removed before disposal, so it is gone even if
                            // disposing throws.
                            _recordCounters.Remove(recordId);
                            counterMap.ReleaseCounters();
                        }
                        break;
                    // FlushSpecific carries the names of the changed properties; other change
                    // types do nothing.
                    case CacheChangeType.FlushSpecific:
                        if (_recordCounters.TryGetValue(recordId, out counterMap))
                        {
                            counterMap.UpdateCounters(request.Properties);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error("An error occurred while handling a cache event.", e);
            }
        }

        /// <summary>
        /// Requests are applied in order, and because AppendEvent catches its own errors, one
        /// failing request doesn't stop the rest.
        /// </summary>
        public void AppendEventCollection(CacheChanges delta)
        {
            foreach (RecordChangeRequest request in delta.ChangeRequests)
            {
                AppendEvent(request);
            }
        }

        /// <summary>
        /// Holds one record's counters within one category. Counters are created once, the first
        /// time the record satisfies the filter with a non-empty instance name, and are kept
        /// afterwards; values are written only while the record matches.
        /// </summary>
        private class InstanceCounters
        {
            private paRecord _record;

            private WatchedCategory _categoryItem;

            private string _instanceName;

            private bool _isMatch;

            /// <summary>
            /// Keyed by schema field name; the counter name shown in Windows is the field's Header.
            /// </summary>
            private Dictionary<string, PerformanceCounter> Counters;

            /// <summary>
            /// Holds every attribute the category filter tests; a flush that touches one of them
            /// re-runs the filter.
            /// </summary>
            private HashSet<string> _excludedTrackedProperties = new HashSet<string>();

            private RecordLDAPFilter Filter => _categoryItem.ParsedFilter;

            public string CategoryName => _categoryItem.Name;

            public InstanceCounters(paRecord record, WatchedCategory categoryItem)
            {
                _record = record;
                _categoryItem = categoryItem;
                Counters = new Dictionary<string, PerformanceCounter>();

                foreach (var atomicNode in Filter.oAtomicNodes.Values)
                {
                    if (!_excludedTrackedProperties.Contains(atomicNode.sAttribute))
                    {
                        _excludedTrackedProperties.Add(atomicNode.sAttribute);
                    }
                }

                // Evaluates the filter at once, so a record that already matches gets its counters
                // on creation.
                CheckState();
            }

            private void CheckState()
            {
                _isMatch = Filter.Satisfies(_record);

                if (_isMatch)
                {
                    // The instance name is recomputed on each matching check, but existing
                    // counters keep the name they were created with.
                    _instanceName = GetInstanceName();
                    // Prevents a second counter set when a flush re-checks a record that already
                    // has counters.
                    if (Counters.Count == 0)
                    {
                        CreateCounters();
                    }
                }
            }

            private void CreateCounters()
            {
                // No instance name means no counters; since Counters stays empty, a later
                // CheckState tries again.
                if (string.IsNullOrEmpty(_instanceName))
                {
                    return;
                }

                // GetValidFieldDescriptors runs outside the try, so an unknown table throws up to
                // AppendEvent, which logs it.
                foreach (var f in _categoryItem.GetValidFieldDescriptors())
                {
                    var que = new PerformanceCounter();
                    try
                    {
                        que.CounterName = f.Header;
                        que.CategoryName = _categoryItem.Name;
                        que.InstanceName = _instanceName;
                        // Process lifetime removes the instance when this process exits.
                        que.InstanceLifetime = PerformanceCounterInstanceLifetime.Process;
                        que.ReadOnly = false;
                        // The initial value is the record's current average for the field,
                        // truncated to long by the cast.
                        que.RawValue = (long)_record.GetCounterValue(f.Name, CounterProperties.Average);
                        // A counter is stored only after every setter succeeds; a failing field is
                        // disposed and skipped while the other fields still get counters.
                        Counters[f.Name] = que;
                    }
                    catch (Exception e)
                    {
                        que.Dispose();
                        
                         _logger.Error("Unexpected error occurred during build counters.", e);
                    }
                }
            }
            
            /// <summary>
            /// The word between {} will be consider as name of a filed of the row.
            /// </summary>
            private string GetInstanceName()
            {
                // Without a format, the record's Identity is the instance name.
                if (string.IsNullOrEmpty(_categoryItem.InstanceFormat))
                {
                    return _record.Identity;
                }

                var sb = new StringBuilder();
                var buildPropertyName = new StringBuilder();
                for (int i = 0; i < _categoryItem.InstanceFormat.Length; i++)
                {
                    char ch = _categoryItem.InstanceFormat[i];
                    // Braces are not copied: appendProperty returns the index of the closing
                    // brace, and continue moves past it. For example, format "Srv-{Host}" with
                    // Host = "a1" yields "Srv-a1".
                    if (ch == '{')
                    {
                        i = appendProperty(i);
                        continue;
                    }
                    sb.Append(ch);
                }

                string result = sb.ToString();
                // A format made only of placeholders that all resolve to empty still falls back to
                // Identity.
                if (string.IsNullOrEmpty(result))
                {
                    result = _record.Identity;
                }

                return result;

                // Reads the name up to the next '}', appends that property's value and returns the
                // index of the '}'. With no closing brace it returns i unchanged, so only the '{'
                // is dropped and "A{bc" becomes "Abc".
                int appendProperty(int i)
                {
                    buildPropertyName.Clear();

                    int nextIndex = i + 1;

                    while (nextIndex < _categoryItem.InstanceFormat.Length)
                    {
                        char ch = _categoryItem.InstanceFormat[nextIndex];
                        if (ch == '}')
                        {
                            object val = null;
                            // A property that can't be read counts as null, which Convert.ToString
                            // turns into an empty string.
                            try
                            {
                                val = _record[buildPropertyName.ToString()];
                            }
                            catch
                            {
                            }

                            sb.Append(Convert.ToString(val));
                            i = nextIndex;
                            break;
                        }

                        buildPropertyName.Append(ch);
                        nextIndex++;
                    }

                    return i;
                }
            }

            /// <summary>
            /// Re-checks the filter when a filtered attribute changed, then writes only the
            /// counters whose fields appear among the flushed names.
            /// </summary>
            public void UpdateCounters(IEnumerable<string> paRecordEvent_FlushPropertiesIterator)
            {
                var update = false;
                var propertyNames = new List<string>();

                foreach (string attributeName in paRecordEvent_FlushPropertiesIterator)
                {
                    if (_excludedTrackedProperties.Contains(attributeName))
                    {
                        update = true;
                    }

                    // Fields are collected before CheckState runs; counters that CheckState
                    // creates already hold a fresh value from CreateCounters, so they don't need
                    // the write below.
                    if (Counters.ContainsKey(attributeName))
                    {
                        propertyNames.Add(attributeName);
                    }
                }

                if (update)
                {
                    CheckState();
                }

                // While the record doesn't match, the counters keep their last written values.
                if (_isMatch)
                {
                    foreach (string fieldName in propertyNames)
                    {
                        Counters[fieldName].RawValue = (long)_record.GetCounterValue(fieldName,
                            CounterProperties.Average);
                    }
                }
            }

            /// <summary>
            /// Disposes the counters without clearing the dictionary; in AppendEvent the owning map
            /// has already been removed.
            /// </summary>
            public void ReleaseCounters()
            {
                if (Counters != null)
                {
                    foreach (var item in Counters.Values)
                    {
                        item.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Holds one record's counters, with one InstanceCounters per category name.
        /// </summary>
        private class InstanceCounterMap : Dictionary<string, InstanceCounters>
        {
            public void AddInstance(InstanceCounters instanceCounters)
            {
                this[instanceCounters.CategoryName] = instanceCounters;
            }

            public void ReleaseCounters()
            {
                foreach (InstanceCounters item in Values)
                {
                    item.ReleaseCounters();
                }
            }

            internal void UpdateCounters(IEnumerable<string> paRecordEvent_FlushPropertiesIterator)
            {
                foreach (InstanceCounters value in Values)
                {
                    value.UpdateCounters(paRecordEvent_FlushPropertiesIterator);
                }
            }
        }

        /// <summary>
        /// A category setting plus its filter, parsed once and shared by every record's
        /// InstanceCounters.
        /// </summary>
        private class WatchedCategory : PerformaceCounterWatcherCategory
        {
            public RecordLDAPFilter ParsedFilter;

            public WatchedCategory(PerformaceCounterWatcherCategory category)
            {
                Name = category.Name;
                Description = category.Description;
                Table = category.Table;
                InstanceFormat = category.InstanceFormat;
                IsSingleton = category.IsSingleton;
                Filter = category.Filter;
                Counters = category.Counters;
                // Parsed at construction, so a filter that can't be parsed throws here, inside the
                // try in RefreshSettings.
                ParsedFilter = new RecordLDAPFilter(Filter, null, false);
            }

            public bool ExistsOnSystem()
            {
                // Checks only that Windows knows the category name, not that its counters match
                // the configured ones.
                return PerformanceCounterCategory.Exists(Name);
            }

            /// <summary>
            /// Registers the category and its counter fields with Windows; every error, including
            /// the argument checks below, is logged rather than thrown.
            /// </summary>
            public void InstallCategory()
            {
                try
                {
                    if (Counters == null)
                    {
                        throw new ArgumentException("There are no counters configured.");
                    }

                    var creationData = new CounterCreationDataCollection();
                    IEnumerable<ZalriVioFieldDescriptor> descriptors = GetValidFieldDescriptors();
                    // descriptors is a lazy query, so Count() and each later foreach re-run the
                    // schema lookup.
                    if (descriptors.Count() == 0)
                    {
                        throw new ArgumentException("There are no valid counters configured.");
                    }

                    // For a new category every valid field becomes a 64-bit item count; for an
                    // existing one only the counters it lacks are listed.
                    if (!PerformanceCounterCategory.Exists(Name))
                    {
                        foreach (ZalriVioFieldDescriptor descriptor in descriptors)
                        {
                            creationData.Add(new CounterCreationData
                            {
                                CounterName = descriptor.Header,
                                CounterType = PerformanceCounterType.NumberOfItems64,
                                CounterHelp = descriptor.Description
                            });
                        }
                    }
                    else
                    {
                        var existingCategory = new PerformanceCounterCategory(Name);
                        foreach (ZalriVioFieldDescriptor descriptor in descriptors)
                        {
                            if (!existingCategory.CounterExists(descriptor.Header))
                            {
                                creationData.Add(new CounterCreationData
                                {
                                    CounterName = descriptor.Header,
                                    CounterType = PerformanceCounterType.NumberOfItems64,
                                    CounterHelp = descriptor.Description
                                });
                            }
                        }
                    }

                    // Nothing is created when every counter already exists.
                    if (creationData.Count > 0)
                    {
                        PerformanceCounterCategory.Create(
                            Name,
                            Description,
                            IsSingleton ? PerformanceCounterCategoryType.SingleInstance : PerformanceCounterCategoryType.MultiInstance,
                            creationData);
                    }
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Failed to install category {0}", Name), e);
                }
            }

            /// <summary>
            /// Maps configured counter names to schema fields, keeping only non-empty names that
            /// the table schema contains and marks as counters. For example, {"Hits", "", "Name"},
            /// where Name isn't a counter, yields only Hits. Throws ArgumentException when the
            /// lookup for Table returns null.
            /// </summary>
            public IEnumerable<ZalriVioFieldDescriptor> GetValidFieldDescriptors()
            {
                ZalriVioTableSchema tableSchema = ZalriVioSchemaFactory.Schema[Table];
                if (tableSchema is null)
                {
                    throw new ArgumentException("Invalid table Name");
                }

                return Counters
                    .Where(counterName => !string.IsNullOrEmpty(counterName)
                        && tableSchema.Contains(counterName)
                        && tableSchema[counterName].IsCounter)
                    .Select(counterName => tableSchema[counterName]);
            }
        }

        /// <summary>
        /// Holds the watched categories of one table, keyed by category name.
        /// </summary>
        private class TableCategoryMap : Dictionary<string, WatchedCategory>
        {
        }
    }
}
