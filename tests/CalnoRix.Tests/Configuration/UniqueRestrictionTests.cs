using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using Xunit;

namespace CalnoRix.Tests.Configuration
{
    // Unique restrictions declared without a scope, as the adapter's load scans them.
    public class UniqueRestrictionTests
    {
        [Fact]
        public void ColumnsOfTwoTablesEachWithTheirAllFilterStressAreNoConflict()
        {
            var stress = RecordStressDescriptor.Empty;
            stress.Add(Table("Computers", "CPU"));
            stress.Add(Table("Processes", "CPU"));
            var tree = new ModelSerializer(1) { map = new ConfigurationMap() }.CreateElementTree(typeof(RecordStressDescriptor), stress, new CreateElementArguments(0) { Name = "Stress" });
            var map = new ConfigurationMap();

            new ModelSerializer(1) { map = map }.CreateInstance(typeof(RecordStressDescriptor), tree, new CreateElementArguments(0) { Name = "Stress" });

            Assert.Empty(map.ScanForConflicts());
        }

        private static TableStressDescriptor Table(string name, string column)
        {
            var counter = new CounterStressDescriptorEx(column);
            counter.CountersStressSettings.Add(CounterStressDescriptorEx.NULL_FILTER, new CounterStressDescriptor(column, CounterStressDescriptorEx.NULL_FILTER));
            var table = new TableStressDescriptor(name);
            table.CountersStress.Add(column, counter);
            return table;
        }
    }
}
