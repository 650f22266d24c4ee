/*
 * Groups all stress settings of one counter, keyed by filter text, with the "All" entry acting as
 * the default. The indexer reads an entry, Default reads or lazily creates the "All" entry, and
 * the two add methods create or update an entry by filter. SynchronizeChanges makes this
 * collection's keys match another instance's while keeping existing descriptor objects. Instances
 * are keyed by counter name, which must be unique in their collection.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    [UniqueRestriction("CounterStressName", ErrorDescription = "There is already stress settings for this column")]
    public class CounterStressDescriptorEx : IKeyedItem, IConfigurationAuditElement
    {
        public const string SettingsKey = "CounterStressDescriptorEx";
        public const string NULL_FILTER = "All";

        public CounterStressDescriptorEx()
        {
            CountersStressSettings = new CounterStressDescriptorCollection();
            m_objectGuid = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// this() already creates a collection and a GUID; the collection is replaced here with
        /// another empty one.
        /// </summary>
        public CounterStressDescriptorEx(string name) : this()
        {
            CounterName = name;
            CountersStressSettings = new CounterStressDescriptorCollection();
        }

        /// <summary>
        /// Multiple threshold settings, where the KEY is the filter condition
        /// </summary>
        [ConfigElement(Category = "CounterStressSettings", IsCollection = true)]
        public CounterStressDescriptorCollection CountersStressSettings { get; set; }

        [RestrictionMember("CounterStressName")]
        [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
        public string CounterName { get; set; }

        public string GetKey()
        {
            return CounterName;
        }

        /// <summary>
        /// Only the collection is new: the descriptor objects are shared, so editing a threshold
        /// through the clone also changes this instance. The clone gets its own GUID.
        /// </summary>
        public CounterStressDescriptorEx Clone()
        {
            CounterStressDescriptorEx clone = new CounterStressDescriptorEx(this.CounterName);
            foreach (KeyValuePair<string, CounterStressDescriptor> pair in CountersStressSettings)
            {
                clone.CountersStressSettings.Add(pair.Key, pair.Value);
            }
            return clone;
        }

        /// <summary>
        /// Return the settings according to specified filter, will always return the default settings for All counters if empty filter specified
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public CounterStressDescriptor this[string filter]
        {
            get
            {
                // A null or empty filter falls back to "All", so this[null] and this[""] both read
                // the default entry.
                if (string.IsNullOrEmpty(filter))
                {
                    filter = NULL_FILTER;
                }

                CounterStressDescriptor descriptor;
                bool found = CountersStressSettings.TryGetValue(filter, out descriptor);
                return descriptor;
            }
        }

        /// <summary>
        /// Return the default settings for All counters if existe, otherwise create and add it
        /// </summary>
        public CounterStressDescriptor Default
        {
            get
            {
                // The first call with no "All" entry adds one to the collection; the new entry
                // carries the constructor defaults, with both levels enabled and load values 1 and
                // 2.
                CounterStressDescriptor def = this[NULL_FILTER];
                if (def == null)
                {
                    def = new CounterStressDescriptor(CounterName, NULL_FILTER);
                    CountersStressSettings[NULL_FILTER] = def;
                }
                return def;
            }
        }


        /// <summary>
        /// Delegates to AddOrEditCounterFilter and then reads the entry back, so it returns the new
        /// or updated descriptor for filter.
        /// </summary>
        public CounterStressDescriptor AddCounterFilter(CounterProperties severityBy, ulong midValueThreshold, ulong highValueThreshold, string filter)
        {
            this.AddOrEditCounterFilter(severityBy, midValueThreshold, highValueThreshold, filter);

            if (CountersStressSettings.TryGetValue(filter, out var stressDescriptor))
            {
                return stressDescriptor;
            }

            return null;
        }

        /// <summary>
        /// Only SeverityBy and the two thresholds are written; an existing entry keeps its enabled
        /// flags and load values, and a new entry gets the constructor defaults. Example: with no
        /// "Prod" entry, a call with 10 and 20 creates one with mid threshold 10 and high threshold
        /// 20, both enabled.
        /// </summary>
        public void AddOrEditCounterFilter(CounterProperties severityBy, ulong midValueThreshold, ulong highValueThreshold, string filter)
        {
            CounterStressDescriptor stressDescriptor;
            if (!CountersStressSettings.TryGetValue(filter, out stressDescriptor))
            {
                stressDescriptor = new CounterStressDescriptor(CounterName, filter);
                CountersStressSettings[filter] = stressDescriptor;
            }

            stressDescriptor.SeverityBy = severityBy;
            stressDescriptor.MidValue.Threshold = midValueThreshold;
            stressDescriptor.HighValue.Threshold = highValueThreshold;
        }

        /// <summary>
        /// Merges other into this collection: entries with matching keys are updated in place, new
        /// keys are added, then keys absent from other are removed. Example: this {All, A} and
        /// other {All, B} become {All, B}, with All updated and B added. A null other, or one
        /// without a collection, clears every entry.
        /// </summary>
        public void SynchronizeChanges(CounterStressDescriptorEx other)
        {
            if (this.CountersStressSettings == null)
            {
                this.CountersStressSettings = new CounterStressDescriptorCollection();
            }
            if (other?.CountersStressSettings == null)
            {
                CountersStressSettings.Clear();
                return;
            }
            foreach (var descriptor in other.CountersStressSettings.Values)
            {
                var uiDescriptor = descriptor;
                if (CountersStressSettings.TryGetValue(uiDescriptor.GetKey(), out var configDescriptor))
                {
                    configDescriptor.SynchronizeChanges(uiDescriptor);
                }
                else
                {
                    // Adds other's descriptor object itself, not a copy, so both instances then
                    // share it.
                    CountersStressSettings.Add(uiDescriptor);
                }
            }
            global::FolderTreeSync.KeyedConfigurationExtensions.RemoveKeysNotIn(CountersStressSettings, other.CountersStressSettings);
        }


        #region IConfigurationAuditElement

        /// <summary>
        /// GUID
        /// </summary>
        public string ObjectGuid => m_objectGuid;

        private readonly string m_objectGuid = null;
        public string Type => m_type;

        private const string m_type = "Stress Settings";
        public string ObjectPath => string.Empty;

        /// <summary>
        /// Name of Object
        /// </summary>
        public string sName => string.Empty;


        /// <summary>
        /// Type of Object
        /// </summary>
        public string ObjectType => "Settings";

        #endregion
    }


    public partial class CounterStressDescriptorExCollection : KeyedConfigurationCollection<CounterStressDescriptorEx>
    {
    }

    public partial class CounterStressDescriptorCollection : KeyedConfigurationCollection<CounterStressDescriptor>
    {

    }
}
