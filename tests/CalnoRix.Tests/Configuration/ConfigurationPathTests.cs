using CalnoRix.Configuration;
using Xunit;

namespace CalnoRix.Tests.Configuration
{
    public class ConfigurationPathTests
    {
        [Fact]
        public void AStoreContainerIsCreatedUnderTheParentOfItsDistinguishedName()
        {
            const string dn = @"CN=Deleted\, old,CN=Configurations,CN=cuconfig,O=calnorix";

            Assert.Equal("CN=Configurations,CN=cuconfig,O=calnorix", ConfigurationPath.GetParentDN(dn));
            Assert.Equal(@"Deleted\, old", ConfigurationPath.GetLastChunk(dn));
            Assert.Equal(string.Empty, ConfigurationPath.GetParentDN("O=calnorix"));
        }

        [Fact]
        public void AnElementsInstanceIsTheNameRightBelowTheProductRoot()
        {
            string root = ConfigurationPath.DistinguishedNameToPath("CN=Product,CN=Configurations");
            string element = ConfigurationPath.DistinguishedNameToPath("CN=Items,CN=Root,CN=1234,CN=Product,CN=Configurations");

            Assert.Equal("1234", ConfigurationPath.GetInstanceId(root, element));
            Assert.Equal(string.Empty, ConfigurationPath.GetInstanceId(root, "Other\\1234"));
        }
    }
}
