using CalnoRix.ZalriVio.Client;
using Xunit;
using ZalriVio.Common.Enums;

namespace CalnoRix.Tests.Records
{
    public class CounterStressTests
    {
        [Fact]
        public void ACounterFilterGetsItsThresholdsAndAnEmptyFilterReadsTheAllDefault()
        {
            var counter = new CounterStressDescriptorEx("CPU");
            var filtered = counter.AddCounterFilter(CounterProperties.AverageInHistory, 60, 90, "Servers");

            Assert.Equal(90UL, counter["Servers"].HighValue.Threshold);
            Assert.Same(filtered, counter["Servers"]);
            Assert.Null(counter[null]);

            var all = counter.Default;
            Assert.Same(all, counter[""]);
            Assert.Equal(CounterProperties.Max, all.SeverityBy);
            Assert.Equal(CounterErrorStressLevel.Red, all.ErrStressLevel);
            Assert.Equal(CounterErrorStressLevel.Green, all.NAStressLevel);
        }

        [Fact]
        public void SynchronizingKeepsExistingDescriptorsAndDropsFiltersTheOtherLacks()
        {
            var config = new CounterStressDescriptorEx("CPU");
            var kept = config.AddCounterFilter(CounterProperties.CurrentValue, 10, 20, "Servers");
            config.AddCounterFilter(CounterProperties.CurrentValue, 10, 20, "Desktops");

            var edited = new CounterStressDescriptorEx("CPU");
            edited.AddCounterFilter(CounterProperties.Min, 30, 40, "Servers");
            config.SynchronizeChanges(edited);

            Assert.Same(kept, config["Servers"]);
            Assert.Equal(40UL, kept.HighValue.Threshold);
            Assert.Equal(CounterProperties.Min, kept.SeverityBy);
            Assert.Null(config["Desktops"]);
        }
    }
}
