using CalnoRix.Configuration;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Store.Domain;
using Xunit;

namespace CalnoRix.Tests.Store
{
    public class SBAExecutionDescriptorTests
    {
        [Fact]
        public void UpgradeTakesTheLegacyFlagsWhenNoEntityTypesAreSet()
        {
            var descriptor = new SBAExecutionDescriptor { AllowedEntities = (uint)(eEntityType.Machine | eEntityType.Session) };

            descriptor.UpgradeEntityTypes();

            Assert.Equal(EntityTypeSet.For(eEntityType.Machine, eEntityType.Session), descriptor.GetAllowedEntityTypes());
            Assert.Equal(2, descriptor.AllowedEntityTypes.Count);
        }

        [Fact]
        public void ArgumentsComeBackInArgumentNumberOrder()
        {
            var descriptor = new SBAExecutionDescriptor { Arguments = new KeyedConfigurationCollection<SBAArgumentDescriptor>() };
            descriptor.Arguments.Add(new SBAArgumentDescriptor { ArgumentId = "b", ArgumentNumber = 2 });
            descriptor.Arguments.Add(new SBAArgumentDescriptor { ArgumentId = "a", ArgumentNumber = 1 });

            Assert.Equal(new[] { "a", "b" }, descriptor.GetArguments().ConvertAll(a => a.ArgumentId));
        }
    }
}
