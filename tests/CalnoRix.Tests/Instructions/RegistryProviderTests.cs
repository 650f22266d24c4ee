using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CalnoRix.General;
using CalnoRix.RegMasterShared;
using Dashboards.Shared;
using Microsoft.Win32;
using RPCRegistryProvider;
using Xunit;

namespace CalnoRix.Tests.Instructions
{
    public class RegistryProviderTests : IDisposable
    {
        private const string TestKey = @"Software\CalnoRixTests\RegistryProvider";

        // The provider opens its root through the remote registry, which Mono lacks; like the
        // offline provider, this one roots itself at a local key instead.
        private class LocalProvider : RpcPovider
        {
            public LocalProvider() : base(new ProviderDescriptor { Type = ProviderType.Local, Name = Environment.MachineName })
            {
                _parentKey = Registry.CurrentUser.CreateSubKey(TestKey);
            }
        }

        // A user's provider roots itself at the user's key under HKEY_USERS.
        private class UserProvider : RpcPovider
        {
            public UserProvider() : base(new ProviderDescriptor { Type = ProviderType.Local, Name = Environment.MachineName })
            {
                _parentKey = Registry.Users.CreateSubKey(UserSid);
            }
        }

        private const string UserSid = "S-1-5-21-CalnoRixTests";

        public RegistryProviderTests()
        {
            Registry.CurrentUser.DeleteSubKeyTree(TestKey, false);
            using (var key = Registry.CurrentUser.CreateSubKey(TestKey + @"\Source"))
            {
                key.SetValue("Version", "1.2", RegistryValueKind.String);
                key.SetValue("Count", 3, RegistryValueKind.DWord);
            }
            using (var key = Registry.CurrentUser.CreateSubKey(TestKey + @"\Target\Source"))
                key.SetValue("Version", "kept", RegistryValueKind.String);
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(TestKey, false);
            Registry.Users.DeleteSubKeyTree(UserSid, false);
        }

        [Fact]
        public void RegistryReadRequestAnswersWithTheValueItsKindAndName()
        {
            using (var provider = new LocalProvider())
            {
                object answer = null;
                var request = new DashboardOperationRequest<IRemoteHiveProvider>(new IRemoteHiveProvider[] { provider }, null, (s, e) => answer = e.ReturnValue);
                provider.GetValueAsync(new AsyncOperationRequest<IRemoteHiveProvider>(request, provider), "Source", "Version");

                var value = Assert.IsType<RegMasterRegistryValue>(answer);
                Assert.Equal("Version", value.Name);
                Assert.Equal("1.2", value.Value);
                Assert.Equal(RegistryValueKind.String, value.Kind);
                Assert.True(request.IsCompleted);

                Assert.Equal(new[] { "count", "version" }, provider.GetValues("Source").Select(v => v.Name).OrderBy(n => n));
                Assert.Null(provider.GetValue("Missing", "Version"));
                Assert.Null(provider.GetValues("Missing"));
                Assert.False(provider.CreateValue("Missing", new RegMasterRegistryValue { Name = "x", Value = "y", Kind = RegistryValueKind.String }).IsSuccess);
            }
        }

        [Fact]
        public void ValueNamesAreListedInLowerCaseWithAnIUnderATurkishCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try
            {
                using (var provider = new LocalProvider())
                {
                    provider.CreateValue("Source", new RegMasterRegistryValue { Name = "Index", Value = "1", Kind = RegistryValueKind.String });

                    Assert.Contains("index", provider.GetValues("Source").Select(v => v.Name));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CopyingAKeyTreeKeepsExistingValuesUnlessOverwriting()
        {
            using (var provider = new LocalProvider())
            {
                Assert.True(provider.CopySubKeyTree("Source", "Target", false).IsSuccess);
                Assert.Equal("kept", provider.GetValue(@"Target\Source", "Version").Value);
                Assert.Equal(3, provider.GetValue(@"Target\Source", "Count").Value);

                Assert.True(provider.MoveSubKeyTree("Source", "Target", true).IsSuccess);
                Assert.Equal("1.2", provider.GetValue(@"Target\Source", "Version").Value);
                Assert.DoesNotContain("Source", provider.GetSubKeysNames(""));
            }
        }

        [Fact]
        public void AKeyMovedToTheProvidersRootKeyLandsThere()
        {
            using (var provider = new LocalProvider())
            {
                provider.DeleteSubKey("Source");

                Assert.True(provider.MoveSubKeyTree(@"Target\Source", "", false).IsSuccess);
                Assert.Equal("kept", provider.GetValue("Source", "Version").Value);
            }
        }

        [Fact]
        public void AMovedValueKeepsItsKind()
        {
            using (var provider = new LocalProvider())
            {
                provider.CreateValue("Source", new RegMasterRegistryValue { Name = "Size", Value = 5L, Kind = RegistryValueKind.QWord });

                Assert.True(provider.MoveValue("Source", "Target", "Size", true).IsSuccess);
                Assert.Equal(RegistryValueKind.QWord, provider.GetValue("Target", "Size").Kind);
            }
        }

        [Fact]
        public void RenamingAValueToItsOwnNameKeepsIt()
        {
            using (var provider = new LocalProvider())
            {
                Assert.True(provider.RenameValue("Source", "Version", "Version").IsSuccess);
                Assert.Equal("1.2", provider.GetValue("Source", "Version").Value);
            }
        }

        [Fact]
        public void CopyingAValueIntoAMissingKeyFailsNamingThatKey()
        {
            using (var provider = new LocalProvider())
                Assert.Equal("can't open Missing", provider.CopyValue("Source", "Missing", "Version", false).ErrorDescription);
        }

        [Fact]
        public void ACopiedKeyKeepsItsExpandableStringsUnexpanded()
        {
            using (var provider = new LocalProvider())
            {
                provider.CreateValue("Source", new RegMasterRegistryValue { Name = "Dir", Value = @"%PATH%\x", Kind = RegistryValueKind.ExpandString });

                Assert.True(provider.CopySubKeyTree("Source", "Target", true).IsSuccess);
                Assert.Equal(@"%PATH%\x", provider.GetValues(@"Target\Source").Single(v => v.Name == "dir").Value);
            }
        }

        [Fact]
        public void AReadExpandableStringIsGivenAsStored()
        {
            using (var provider = new LocalProvider())
            {
                provider.CreateValue("Source", new RegMasterRegistryValue { Name = "Dir", Value = @"%PATH%\x", Kind = RegistryValueKind.ExpandString });

                Assert.Equal(@"%PATH%\x", provider.GetValue("Source", "Dir").Value);
            }
        }

        private static List<string> Search(RpcPovider provider, RegistrySearchRequest request)
        {
            var found = new List<string>();
            var ended = new ManualResetEvent(false);
            provider.SearchResultFound += (s, e) => { found.Add(e.SearchResult[0].Path); ThreadPool.QueueUserWorkItem(_ => provider.FindNext()); };
            provider.SearchEnded += (s, e) => ended.Set();
            provider.StartSearch(request);
            Assert.True(ended.WaitOne(5000));
            return found;
        }

        [Fact]
        public void ADataSearchReadsAnExpandableStringAsStored()
        {
            using (var provider = new LocalProvider())
            {
                provider.CreateValue("Source", new RegMasterRegistryValue { Name = "Dir", Value = @"%PATH%\x", Kind = RegistryValueKind.ExpandString });

                Assert.Single(Search(provider, new RegistrySearchRequest { Term = "%path%", IsSearchData = true }));
            }
        }

        [Fact]
        public void TheFirstSearchOfAProviderIsAlreadyCaseSensitiveWhenAsked()
        {
            using (var provider = new LocalProvider())
                Assert.Empty(Search(provider, new RegistrySearchRequest { Term = "KEPT", IsCaseSensitive = true, IsSearchData = true }));
        }

        [Fact]
        public void ACaseInsensitiveSearchFindsNamesWithAnIUnderATurkishCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try
            {
                using (var provider = new LocalProvider())
                    Assert.Equal(2, Search(provider, new RegistrySearchRequest { Term = "VERSION", IsSearchValues = true }).Count);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ASecondSearchOfAProviderRunsItsOwnRequest()
        {
            using (var provider = new LocalProvider())
            {
                Search(provider, new RegistrySearchRequest { Term = "count", IsSearchValues = true });

                Assert.Equal(new[] { "Version", "Version" }, Search(provider, new RegistrySearchRequest { Term = "version", IsSearchValues = true }).Select(p => p.Substring(p.LastIndexOf('\\') + 1)));
            }
        }

        [Fact]
        public void AStartWhileASearchRunsDoesNotRunThatSearchAgain()
        {
            using (var provider = new LocalProvider())
            {
                int results = 0;
                provider.SearchResultFound += (s, e) => { if (Interlocked.Increment(ref results) == 1) provider.StartSearch(new RegistrySearchRequest { Term = "count", IsSearchValues = true }); };
                var found = Search(provider, new RegistrySearchRequest { Term = "version", IsSearchValues = true });

                Thread.Sleep(500);
                Assert.Equal(2, found.Count);
            }
        }

        [Fact]
        public void AFindNextAfterASearchEndedDoesNotReleaseAResultOfTheNextSearch()
        {
            using (var provider = new LocalProvider())
            {
                var found = new SemaphoreSlim(0);
                var ended = new ManualResetEvent(false);
                provider.SearchResultFound += (s, e) => found.Release();
                provider.SearchEnded += (s, e) => ended.Set();
                provider.StartSearch(new RegistrySearchRequest { Term = "count", IsSearchValues = true });
                Assert.True(found.Wait(5000));
                provider.FindNext();
                Assert.True(ended.WaitOne(5000));
                provider.FindNext();

                ended.Reset();
                provider.StartSearch(new RegistrySearchRequest { Term = "version", IsSearchValues = true });
                Assert.True(found.Wait(5000));
                Assert.False(found.Wait(500));
                provider.SearchResultFound += (s, e) => provider.FindNext();
                provider.FindNext();
                Assert.True(ended.WaitOne(5000));
            }
        }

        [Fact]
        public void ACaseSensitiveKeySearchMatchesTheKeysOwnNameNotItsParents()
        {
            using (var provider = new LocalProvider())
                Assert.Single(Search(provider, new RegistrySearchRequest { Term = "arget", IsCaseSensitive = true, IsSearchKeys = true }));
        }

        [Fact]
        public void ARegexKeySearchMatchesEachKeysOwnName()
        {
            using (var provider = new LocalProvider())
                Assert.Equal(2, Search(provider, new RegistrySearchRequest { Term = "(?i)^source$", IsTermRegEx = true, IsSearchKeys = true }).Count);
        }

        [Fact]
        public void AValueFoundOnTheProvidersRootKeyIsGivenUnderThatKeyOnce()
        {
            using (var provider = new LocalProvider())
            {
                provider.CreateValue("", new RegMasterRegistryValue { Name = "Top", Value = "t", Kind = RegistryValueKind.String });

                Assert.Equal(new[] { Registry.CurrentUser.Name + @"\" + TestKey + @"\Top" }, Search(provider, new RegistrySearchRequest { Term = "top", IsSearchValues = true }), StringComparer.OrdinalIgnoreCase);
            }
        }

        [Fact]
        public void AKeySearchMatchingTheProvidersRootKeyGivesThatKeyOnce()
        {
            using (var provider = new LocalProvider())
                Assert.Equal(new[] { Registry.CurrentUser.Name + @"\" + TestKey }, Search(provider, new RegistrySearchRequest { Term = "provider", IsSearchKeys = true }), StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void AValueFoundInAUsersHiveIsGivenUnderTheCurrentUsersHive()
        {
            using (var provider = new UserProvider())
            {
                provider.CreateSubKey("", "App");
                provider.CreateValue("App", new RegMasterRegistryValue { Name = "Level", Value = "1", Kind = RegistryValueKind.String });

                Assert.Equal(new[] { @"HKEY_CURRENT_USER\App\Level" }, Search(provider, new RegistrySearchRequest { Term = "level", IsSearchValues = true }), StringComparer.OrdinalIgnoreCase);
            }
        }

        [Fact]
        public void CopyingAMissingKeyFailsWithoutCreatingItUnderTheTarget()
        {
            using (var provider = new LocalProvider())
            {
                Assert.False(provider.CopySubKeyTree("Missing", "Target", true).IsSuccess);
                Assert.Single(provider.GetSubKeysNames("Target"));
            }
        }
    }
}
