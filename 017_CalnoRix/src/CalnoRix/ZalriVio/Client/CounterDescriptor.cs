/*
 * Describes one counter by pairing its name with its stress (threshold) settings and its paint
 * style. Descriptors are stored in a collection keyed by the counter name.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public class CounterDescriptor : IKeyedItem
    {
        public const string SettingsKey = "CounterDescriptor";

        public CounterDescriptor()
        {
        }

        /// <summary>
        /// Builds a ready-to-use descriptor: stress settings with one entry under the "All" filter,
        /// a default paint style named after the counter, and an edit factor of 1.
        /// </summary>
        public CounterDescriptor(string name)
        {
            CounterName = name;
            StressDescriptorEx = new CounterStressDescriptorEx(name);
            var nullFilter = "All";
            var defStressSettings = new CounterStressDescriptor(CounterName, nullFilter);
            // This key matches CounterStressDescriptorEx.NULL_FILTER, so this entry is the one
            // that its Default property and its indexer with an empty filter return.
            StressDescriptorEx.CountersStressSettings[nullFilter] = defStressSettings;
            PaintStyle = new CounterPaintStyle(name);
            EditTresholdFactor = 1;
        }

        public string CounterName { get; set; }
        public CounterStressDescriptorEx StressDescriptorEx { get; set; }
        public CounterPaintStyle PaintStyle { get; set; }
        public ulong EditTresholdFactor { get; set; }

        public ulong ValueForThresholdCalculationFactor { get; set; }

        public bool UnlimitedTreshold { get; set; } = false;
        public long TresholdExplicitLimit { get; set; }
        public string StressUnitLabel { get; set; } = null;
        public string GetKey()
        {
            return CounterName;
        }
    }

    public partial class CounterDescriptorCollection : KeyedConfigurationCollection<CounterDescriptor>
    {
    }
}
