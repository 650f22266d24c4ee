using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Schema.Properties;
using Xunit;

namespace CalnoRix.Tests.Incidents
{
    // An advanced trigger's "from" filter is checked against the values a record had before its
    // update: a property is found by name in any case, and a missing one matches as having no value.
    public class TriggerFromFilterTests
    {
        [Fact]
        public void TheFromFilterReadsTheRecordsEarlierValues()
        {
            var before = new RecordPropertyCollection();
            before.Add("SessionState", new RecordProperty(null) { Value = "Active" });

            Assert.True(new RecordLDAPFromFilter("(sessionstate=Active)").Satisfies(before));
            Assert.False(new RecordLDAPFromFilter("(sessionstate=Idle)").Satisfies(before));
            Assert.False(new RecordLDAPFromFilter("(&(SessionState=Active)(ClientName=*))").Satisfies(before));
        }

        [Fact]
        public void AStoredFromFilterKeepsItsConditionsRegexFlag()
        {
            var root = new FilterNodeDescriptor(0, 0, true, string.Empty, false);
            root.Childrens.Add(new FilterNodeDescriptor(0, 0, false, "SessionState=^Act", true));
            root.Childrens.Add(new FilterNodeDescriptor(0, 0, false, "ClientName=pc1", false));
            var before = new RecordPropertyCollection();
            before.Add("SessionState", new RecordProperty(null) { Value = "Active" });
            before.Add("ClientName", new RecordProperty(null) { Value = "pc1" });

            Assert.True(root.CreateFromFilter().Satisfies(before));
        }
    }
}
