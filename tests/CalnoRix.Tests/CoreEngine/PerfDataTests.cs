using System.Linq;
using CalnoRix.ZalriVio.Performance;
using Xunit;

namespace CalnoRix.Tests.CoreEngine
{
    // A counter's samples: what counts as a new sample, and the history and statistics kept.
    public class PerfDataTests
    {
        [Fact]
        public void AnUnchangedValueIsNoSampleAndTheHistoryKeepsTheNewest()
        {
            var data = new PerfData(2);

            Assert.True(data.UpdateValue(10));
            Assert.False(data.UpdateValue(10));
            data.UpdateValue(30);
            data.UpdateValue(20);

            Assert.Equal(new[] { 30f, 20f }, data.HistorySamples.Select(h => h.Value));
            Assert.Equal(10, data._oLastRemovedFromQueue.Value);
            Assert.Equal(30, data.fMaxValue);
            Assert.Equal(10, data.fMinValue);
            Assert.Equal(20, data.fAvarageValue);
            Assert.Equal(25, data.fAvarageInHistory);
        }
    }
}
