using System;
using CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers;
using Xunit;

namespace CalnoRix.Tests.DataFlow
{
    // A scheduled trigger's next run: the rest of the current interval counted from its start,
    // and a wait shorter than the threshold pushed to the interval less the minimum duration.
    public class ScheduledTriggerTimingTests
    {
        [Fact]
        public void TheWaitIsTheRestOfTheIntervalAndATooShortWaitBecomesTheIntervalLessTheMinimum()
        {
            var start = new DateTime(2024, 1, 1, 10, 0, 0);
            var now = start.AddHours(3).AddMinutes(20);
            var hour = TimeSpan.FromHours(1);

            Assert.Equal(TimeSpan.FromMinutes(40), ScheduleTriggersHelper.CalculateWithInterval(start, hour, now, TimeSpan.FromMinutes(5)));
            Assert.Equal(TimeSpan.FromMinutes(55), ScheduleTriggersHelper.CalculateWithInterval(start, hour, now, TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(45)));
        }
    }
}
