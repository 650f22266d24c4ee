using System.IO;
using System.ServiceModel.Channels;
using Xunit;
using ZalriVio.PowerShell.Common.ApiToken;

namespace CalnoRix.Tests.PowerShell
{
    // The API tokens the secured cmdlets send: kept per profile, protected on disk, and the
    // current one added to each request.
    [Collection("PowerShell module")]
    public class ApiTokenStoreTests
    {
        private static ApiTokenProvider NewStore()
        {
            var folder = Path.Combine(ModuleHost.ConfigFolder, "ZalriVio");
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            var store = new ApiTokenProvider(new ApiTokensDataAccessorEnrypted(new ApiTokensDataAccessor()));
            store.Init();
            return store;
        }

        [Fact]
        public void SavedTokenIsProtectedOnDiskAndSentWithRequests()
        {
            var store = NewStore();

            Assert.True(store.SaveToken("secret-token", "Prod"));

            Assert.DoesNotContain("secret-token", File.ReadAllText(Path.Combine(ModuleHost.ConfigFolder, "ZalriVio", ".cuapi")));
            var request = Message.CreateMessage(MessageVersion.Soap12WSAddressing10, "GetSites");
            new TokenAuthenticationMessageInspector(store).BeforeSendRequest(ref request, null);
            Assert.Equal("secret-token", request.Headers.GetHeader<string>(ApiTokenHeaderNames.ApiTokenHeaderName, ApiTokenHeaderNames.MonitorTokenHeaderNamespace));
        }

        [Fact]
        public void ProfilesAreChosenByNameIgnoringCase()
        {
            var store = NewStore();
            store.SaveToken("first", null);
            store.SaveToken("second", "Prod");

            Assert.False(store.SetCurrentProfile("Test"));
            Assert.True(store.SetCurrentProfile("DEFAULT"));
            Assert.Equal(("default", "first"), (store.GetCurrentProfileName(), store.GetCurrentToken()));
            Assert.False(store.SaveToken(null, "Prod"));
        }
    }
}
