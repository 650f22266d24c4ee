using CalnoRix.Controls.DS;
using CalnoRix.DS;
using Xunit;

namespace CalnoRix.Tests.ConsoleControls
{
    [Collection("Windows Forms")]
    public class ADSearchFilterTests
    {
        [Fact]
        public void ChosenKindsMakeTheLdapFilterAndOthersWidenItToEveryObject()
        {
            var filter = new dsADSearchFilter(e_ADType.User | e_ADType.Computer);

            Assert.Equal("(|(&(objectClass=User)(objectCategory=Person))(objectClass=computer))", filter.LDAPFilter);
            Assert.True(filter.ToShowOrNotToShow(e_ADType.Computer));
            Assert.False(filter.ToShowOrNotToShow(e_ADType.Group));

            filter.bShowOthers = true;
            Assert.Equal("(|(objectClass=*))", filter.LDAPFilter);
        }
    }
}
