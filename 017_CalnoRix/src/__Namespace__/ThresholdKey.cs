/*
 * Bundles a table, a counter group and a counter stress descriptor, all required to be non-null,
 * and derives a slash-separated string key from their names.
 */
using System;
using CalnoRix.ZalriVio.Client;

namespace __Namespace__
{
    internal class ThresholdKey
    {
        private readonly TableStressDescriptor tableStressDescriptor;
        private readonly CounterStressDescriptorEx counterStressDescriptorEx;
        private readonly CounterStressDescriptor counterStressDescriptor;

        public ThresholdKey(TableStressDescriptor tableStressDescriptor, CounterStressDescriptorEx counterStressDescriptorEx,
            CounterStressDescriptor counterStressDescriptor)
        {
            this.tableStressDescriptor = tableStressDescriptor ?? throw new ArgumentNullException(nameof(tableStressDescriptor));
            this.counterStressDescriptorEx =
                counterStressDescriptorEx ?? throw new ArgumentNullException(nameof(counterStressDescriptorEx));
            this.counterStressDescriptor = counterStressDescriptor ?? throw new ArgumentNullException(nameof(counterStressDescriptor));
        }

        /// <summary>
        /// Recomputed on every read from TableName, the group's CounterName and FilterName. For
        /// example, table Orders, counter Cpu and filter Total give Orders/Cpu/Total. A null name
        /// renders as empty text, so a null counter name gives Orders//Total.
        /// </summary>
        public string Key => $"{TableStressDescriptor.TableName}/{CounterStressDescriptorEx.CounterName}/{CounterStressDescriptor.FilterName}";

        public TableStressDescriptor TableStressDescriptor => this.tableStressDescriptor;

        public CounterStressDescriptorEx CounterStressDescriptorEx => this.counterStressDescriptorEx;

        public CounterStressDescriptor CounterStressDescriptor => this.counterStressDescriptor;
    }
}
