using System.DirectoryServices;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Credentials;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using libSecureStream;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // The directory library's rules that need no domain controller: which account an entry binds
    // with, how the connections are looked up, and how paths and filters are built.
    public class DirectoryLibraryTests
    {
        [Fact]
        public void EntryOfADomainBindsWithTheAccountOfItsConnection()
        {
            var creds = new sxCredentials { UserName = "svc-monitor", UserDomain = "BINDTEST" };
            creds.SetPassword("secret");
            KeyChainFactory.PrimaryChain.AddItem(new KeyChainItem { Key = "bind-test-key", Creds = creds }, true);
            dsCache.Domains.AddADConnection(new ADConnection("BindTest.Local", "bind-test-key"));

            using (DirectoryEntry entry = SecureDirectory.CreateDirectoryEntry("LDAP://bindtest.local/CN=Users,DC=bindtest,DC=local"))
            {
                Assert.Equal(@"BINDTEST\svc-monitor", entry.Username);
                Assert.Equal(AuthenticationTypes.Secure, entry.AuthenticationType & AuthenticationTypes.Secure);
            }

            // A domain without a connection binds as the process's own account.
            using (DirectoryEntry entry = SecureDirectory.CreateDirectoryEntry("LDAP://other.local/DC=other,DC=local"))
                Assert.Null(entry.Username);
        }

        [Fact]
        public void ConnectionsAreFoundByDomainWithoutRegardToCaseAndFallBackToThePrimaryOnlyWhenAsked()
        {
            var conn = new ADConnection("Lookup.Test", null);
            dsCache.Domains.AddADConnection(conn);

            Assert.Same(conn, dsCache.Domains.GetAssosicatedConnection("LOOKUP.test", false));
            Assert.Null(dsCache.Domains.GetAssosicatedConnection("unknown.test", false));

            dsCache.Domains.RemoveADConnection("lookup.TEST");
            Assert.Null(dsCache.Domains.GetAssosicatedConnection("lookup.test", false));
        }

        [Fact]
        public void ConnectionIsFullySetOnlyWithADomainAndCredentialsItCanFindUnlessItMayRunWithout()
        {
            Assert.False(new ADConnection(null, null).IsFullySet());
            Assert.True(new ADConnection("a.test", null).IsFullySet());
            Assert.False(new ADConnection("a.test", null) { IsPrimary = true }.IsFullySet());
            Assert.False(new ADConnection("a.test", "no-such-key").IsFullySet());
        }

        [Theory]
        [InlineData("LDAP://dc1.corp.local/CN=Joe,OU=Sales,DC=corp,DC=local", "corp.local")]
        [InlineData("cn=joe,ou=sales,dc=child,dc=corp,dc=local", "child.corp.local")]
        [InlineData("CN=Builtin", "")]
        public void DomainNameComesFromTheDcPartsOfAPath(string path, string fqdn)
        {
            Assert.Equal(fqdn, dsDomain.GetDomainFQDNFromPath(path));
        }

        [Fact]
        public void PathsAndFiltersAreBuiltForTheDirectory()
        {
            Assert.Equal("DC=corp,DC=local", dsDomain.GetDistinguishedNameFromFQDN("corp.local"));
            Assert.Equal("corp.local", SecureDirectory.GetServerFromPath("LDAP://corp.local:636/DC=corp,DC=local"));
            Assert.Null(SecureDirectory.GetServerFromPath("LDAP://CN=Joe,DC=corp,DC=local"));
            Assert.Equal(@"a\2a\28b\29\5c", dsDomain.EscapeFilterValue(@"a*(b)\"));
            Assert.Equal("(|(objectClass=computer)(&(objectClass=user)(objectCategory=person)))", dsHelper.GetLDAPFilter(e_ADType.User | e_ADType.Computer));

            var helper = new smartxhelper();
            helper.ParseLDAPPath("LDAP://dc1.corp.local/DC=corp,DC=local", out string server, out int port);
            Assert.Equal("LDAP://dc1.corp.local:389", helper.CreateLDAPPath(server, port));
        }
    }
}
