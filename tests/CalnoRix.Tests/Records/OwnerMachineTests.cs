using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using Xunit;

namespace CalnoRix.Tests.Records
{
    public class OwnerMachineTests
    {
        [Fact]
        public void AnOwnerStaysUntilEveryUseIsRemovedAndCollectionsDoNotNest()
        {
            var machine = Guid.NewGuid();
            var owners = new paOwnerMachineIDCollection();
            owners.Add(new paOwnerMachineID(machine));
            owners.Add(new paOwnerMachineID(machine));
            owners.Add(new paOwnerMachineID(Guid.NewGuid()));

            owners.Remove(new paOwnerMachineID(machine));
            Assert.Contains(machine, owners.GetOwners().Select(o => o.Guid));
            owners.Remove(new paOwnerMachineID(machine));
            Assert.DoesNotContain(machine, owners.GetOwners().Select(o => o.Guid));
            Assert.Equal(1, owners.Count);

            Assert.True(owners.Multiple);
            Assert.Throws<Exception>(() => owners.Add(new paOwnerMachineIDCollection()));
        }
    }
}
