using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.IcidentsTriggers.ServicesTriggerValidator;
using Xunit;

namespace CalnoRix.Tests.Incidents
{
    // A trigger filter tree stored as XML, read back, and judged by the event trigger rule.
    public class FilterNodeDescriptorTests
    {
        private static FilterNodeDescriptor Root(params FilterNodeDescriptor[] children)
        {
            var root = new FilterNodeDescriptor(0, 0, true, string.Empty, false);
            foreach (var child in children) root.Childrens.Add(child);
            return root;
        }

        [Fact]
        public void StoredFilterReadsBackAsTheSameRecordFilter()
        {
            var group = new FilterNodeDescriptor(0, 1, true, string.Empty, false);
            group.Childrens.Add(new FilterNodeDescriptor(0, 0, false, "CPU>=80", false));
            var root = Root(new FilterNodeDescriptor(0, 0, false, "EventID=4624", false),
                new FilterNodeDescriptor(1, 1, false, "!Source=Sec*", true), group);

            var back = FilterNodeDescriptor.FromXml(root.ToXml());

            Assert.Equal(3, back.Childrens.Count);
            Assert.True(back.Childrens[1].IsRegex);
            Assert.Equal("(&(|(EventID=4624)(!Source=Sec*))(!(CPU>=80)))", back.CreateFilter().LDAPString);
            Assert.Equal("EventID equals to 4624 Or Source does not equal to Sec* And Not (CPU is greater than or equal to 80)",
                FilterNodeDescriptor.ToString(root.ToXml()));
        }

        [Fact]
        public void InformationEventsNeedANarrowingConditionUnderAnd()
        {
            var info = new FilterNodeDescriptor(0, 0, false, "EntryType=Information", false);
            Assert.False(EventTriggerValidator.ValidateInformationEventFilter(Root(info).ToXml()).IsValid);

            var narrowed = Root(new FilterNodeDescriptor(0, 0, false, "EntryType=Information", false),
                new FilterNodeDescriptor(0, 0, false, "EventID=7036", false));
            Assert.True(EventTriggerValidator.ValidateInformationEventFilter(narrowed.ToXml()).IsValid);
        }

        [Fact]
        public void AServiceConditionIsValidWhenAMonitoredServiceHasThatExactName()
        {
            var services = new ServicesConfigurationSettings();
            services.Rules.Add(new AgentConfigurationRule("1", "Dnscache"));
            services.Rules.Add(new AgentConfigurationRule("2", "DNS"));
            var validator = new ServiceTriggerValidator(services);
            validator.Init();

            Assert.True(validator.Validate(Root(new FilterNodeDescriptor(0, 0, false, "ServiceDisplayName=DNS", false)).ToXml()).IsValid);
        }
    }
}
