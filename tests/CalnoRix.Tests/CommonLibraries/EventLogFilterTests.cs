using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Schema.Properties;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // The event log filter drops an event when one of its rules matches every field the rule sets.
    public class EventLogFilterTests
    {
        static RecordPropertyCollection Event(string log, int id, string source)
        {
            var properties = new RecordPropertyCollection();
            properties["Log"] = new RecordProperty(null) { Value = log };
            properties["EventID"] = new RecordProperty(null) { Value = id };
            properties["Source"] = new RecordProperty(null) { Value = source };
            return properties;
        }

        [Fact]
        public void ARuleMatchesOnTheFieldsItSetsOnly()
        {
            var filter = EventLogFilter.Default;
            filter.AddFilterIn(new paEventLogEntryFilter { LogName = "system", EventId = "7036" });

            Assert.True(filter.Match(Event("System", 7036, "Service Control Manager")));
            Assert.False(filter.Match(Event("System", 7040, "Service Control Manager")));
        }

        [Fact]
        public void ARuleWithNoFieldFiltersNothing()
        {
            var filter = EventLogFilter.Default;
            filter.AddFilterIn(new paEventLogEntryFilter());

            Assert.False(filter.Match(Event("System", 7036, "Service Control Manager")));
        }
    }
}
