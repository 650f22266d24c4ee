/*
 * Holds ExportAutomaticConfig entries keyed by each entry's Key, and every method reads or changes
 * the collection while holding a private guard object, so adds, replacements, removals, clears and
 * snapshots from different threads run one at a time. There are two ways to add.
 * AddOldConfigToNewConfig and AddRangeSafe go through base.Add. AddSettings and AddSettingsRange
 * assign through the indexer, so an entry with an existing key replaces the stored one. GetItems
 * returns a copy of the values in a new array, and AddRangeSafe uses it to read the source list.
 */
namespace CalnoRix.ZalriVio.ADConnections
{
    using CalnoRix.Configuration;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ExportAutomaticConfigList : KeyedConfigurationCollection<ExportAutomaticConfig>
    {
        public ExportAutomaticConfigList()
        {
            // The guard is created per instance, so it only orders calls made on this list, not
            // calls on other lists.
            this._guard = new object();
        }

        public void AddOldConfigToNewConfig(ExportAutomaticConfigCollection exportAutomaticConfigCollection)
        {
            lock (this._guard)
            {
                foreach (ExportAutomaticConfig config in exportAutomaticConfigCollection)
                {
                    base.Add(config.Key, config);
                }
            }
        }

        public ExportAutomaticConfig[] GetItems()
        {
            lock (this._guard)
            {
                ExportAutomaticConfig[] array = null;
                array =  new ExportAutomaticConfig[base.Count];
                ((CalnoRix.Collections.SynchronizedDictionary<string, ExportAutomaticConfig>)this).Values.CopyTo(array, 0);
                return array;
            }
        }

        public void ClearSafe()
        {
            lock (this._guard)
            {
                base.Clear();
            }
        }

        public void AddRangeSafe(ExportAutomaticConfigList exportAutomaticConfigList)
        {
            lock (this._guard)
            {
                // GetItems copies the source list under that list's own lock, so the loop walks a
                // fixed array rather than a collection that may be changing.
                foreach (ExportAutomaticConfig config in exportAutomaticConfigList.GetItems())
                {
                    base.Add(config.Key, config);
                }
            }
        }

        public void AddSettings(ExportAutomaticConfig exportScheduleSettings)
        {
            lock (this._guard)
            {
                // Always overwrite
                base[exportScheduleSettings.Key] = exportScheduleSettings;
            }
        }

        public void RemoveSettings(string key)
        {
            lock (this._guard)
            {
                // The lookup and the removal happen under one lock, so no other call can remove
                // the key between them; a missing key is simply ignored.
                if (base.ContainsKey(key))
                {
                    base.Remove(key);
                }
            }
        }

        public void AddSettingsRange(List<ExportAutomaticConfig> settingsList)
        {
            lock (this._guard)
            {
                foreach (ExportAutomaticConfig config in settingsList)
                {
                    base[config.Key] = config;
                }
            }
        }
    }
}
