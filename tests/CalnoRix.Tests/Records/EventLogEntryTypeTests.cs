using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using Xunit;

namespace CalnoRix.Tests.Records
{
    public class EventLogEntryTypeTests
    {
        [Fact]
        public void EntryTypesSortByTheirRankAndReadBackTheirLevel()
        {
            var warning = new paELEntryType(paEventLogEntryType.Warning);
            var error = new paELEntryType(paEventLogEntryType.Error);
            var failure = new paELEntryType(paEventLogEntryType.FailureAudit);
            var information = new paELEntryType(paEventLogEntryType.Information);

            Assert.True(warning.CompareTo(error) < 0);
            Assert.True(error.CompareTo(failure) < 0);
            Assert.True(failure.CompareTo(information) < 0);
            Assert.Equal(0, information.CompareTo(paELEntryType.Information));
            Assert.Equal(paEventLogEntryType.FailureAudit, failure.GetEntryType());
        }

        [Fact]
        public void ALevelWithoutARankKeepsItsNameButSortsAndReadsBackAsWarning()
        {
            var critical = new paELEntryType(paEventLogEntryType.Critical);

            Assert.Equal("Critical", critical.ToString());
            Assert.Equal(0, critical.CompareTo(new paELEntryType(paEventLogEntryType.Warning)));
            Assert.Equal(paEventLogEntryType.Warning, critical.GetEntryType());
        }
    }
}
