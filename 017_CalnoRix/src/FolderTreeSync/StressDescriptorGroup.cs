/*
 * Bundles three stress descriptors that identify one filter-level entry: its table, its counter
 * and its counter filter. DescriptorPath joins their names into a single slash-separated key. The
 * constructor requires all three, so every property is non-null after construction.
 */
using System;

using CalnoRix.ZalriVio.Client;

namespace FolderTreeSync
{
    internal class StressDescriptorGroup
    {
        private readonly TableStressDescriptor _tableStressDescriptor;
        private readonly CounterStressDescriptorEx _counterStressDescriptorEx;
        private readonly CounterStressDescriptor _counterStressDescriptor;

        /// <summary>
        /// Throws ArgumentNullException as soon as any of the three descriptors is null, not later
        /// when the path is read.
        /// </summary>
        public StressDescriptorGroup(TableStressDescriptor tableStressDescriptor, CounterStressDescriptorEx counterStressDescriptorEx, CounterStressDescriptor counterStressDescriptor)
        {
            _tableStressDescriptor = tableStressDescriptor ?? throw new ArgumentNullException(nameof(tableStressDescriptor));
            _counterStressDescriptorEx = counterStressDescriptorEx ?? throw new ArgumentNullException(nameof(counterStressDescriptorEx));
            _counterStressDescriptor = counterStressDescriptor ?? throw new ArgumentNullException(nameof(counterStressDescriptor));
        }

        /// <summary>
        /// Joins table name, counter name and filter name in that order. For example, "Disk",
        /// "Latency" and "Total" give "Disk/Latency/Total". A null name concatenates as an empty
        /// string, so a null counter name gives "Disk//Total".
        /// </summary>
        public string DescriptorPath => TableStressDescriptor.TableName + "/" + CounterStressDescriptorEx.CounterName + "/" + CounterStressDescriptor.FilterName;

        public TableStressDescriptor TableStressDescriptor => _tableStressDescriptor;

        public CounterStressDescriptorEx CounterStressDescriptorEx => _counterStressDescriptorEx;

        public CounterStressDescriptor CounterStressDescriptor => _counterStressDescriptor;
    }
}
