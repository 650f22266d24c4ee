using System;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.GroupRules;
using Xunit;

namespace CalnoRix.Tests.Configuration
{
    // A machine group's IP range rule is checked before its computers are listed: the range must
    // run upwards and span at most 1000 addresses.
    public class MachineGroupRuleTests
    {
        [Theory]
        [InlineData("10.0.0.200", "10.0.0.1")]
        [InlineData("10.0.0.0", "10.0.3.255")]
        public void AnIpRangeRunningDownwardsOrOverAThousandAddressesIsRefused(string from, string to)
        {
            var group = new paMachineGroup("lab");
            group.Rules.Add(new paGroupRule { RuleType = eRuleType.IPRange, sFromIP = from, ToIp = to });

            Assert.Throws<Exception>(() => group.AllComputers);
        }
    }
}
