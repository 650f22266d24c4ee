using CalnoRix.ZalriVio.CoreComponents;
using Xunit;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.OrganizationSettings;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace CalnoRix.Tests.CoreEngine
{
    // Edits of the organization settings, made on a copy and submitted only when a value changed.
    public class OrganizationSettingsUpdateTests
    {
        private static OrganizationSettingsModel Current()
        {
            return new OrganizationSettingsModel(false, new SecuritySettingsModel(null, null, 0, false), 5, null, false,
                AzureCollectingRulesMode.AllFilters, null, null, null, null, null, false, null);
        }

        [Fact]
        public void ChangedValuesMakeAnUpdateAndTheCurrentSettingsStay()
        {
            var current = Current();
            var update = new OrganizationSettingsUpdate(current);
            var owner = new RoleMember(RoleMember.LocalADProvider, "Admin", "S-1-5-21-1", "corp", RoleMemberType.User);

            update.UpdateOwner(owner);
            update.UpdateDisableIncidentsReport(true);

            Assert.True(update.HasUpdate);
            Assert.Equal(owner, update.UpdatedSettings.SecuritySettings.Owner);
            Assert.True(update.UpdatedSettings.DisableIncidentsReport);
            Assert.Null(current.SecuritySettings.Owner);
            Assert.False(current.DisableIncidentsReport);
        }

        [Fact]
        public void SettingTheValuesTheSettingsAlreadyHoldIsNoUpdate()
        {
            var update = new OrganizationSettingsUpdate(Current());

            update.UpdateSharedCredentialsLastUpdateTimestamp(5);
            update.UpdateAzureCollectingRulesMode(AzureCollectingRulesMode.AllFilters);

            Assert.False(update.HasUpdate);
        }
    }
}
