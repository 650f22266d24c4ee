using System;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Credentials;
using CalnoRix.ZalriVio.Client.Query;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using Xunit;

namespace CalnoRix.Tests.CoreEngine
{
    // A credential the console sends to the monitor is stored in a key chain and found again by
    // the connection that names its key: the primary chain first, then the shared one.
    public class KeyChainCredentialTests
    {
        private static KeyChainItem Item(string key, string user, string password)
        {
            var creds = new sxCredentials { UserName = user, UserDomain = "corp" };
            creds.SetPassword(password);
            return new KeyChainItem { Key = key, FriendlyName = "corp\\" + user + key, Creds = creds };
        }

        [Fact]
        public void ACredentialSentToTheMonitorIsStoredAndFoundByItsKey()
        {
            string key = Guid.NewGuid().ToString();
            var received = MonitorKeyChainItem.ConvertToKeyChainItem(new MonitorKeyChainItem(Item(key, "svc", "s3cret")));
            try
            {
                KeyChainFactory.SharedChain.AddItem(received, false);

                var found = new ResolveConnectionProperties { KeyChainItem = new KeyChainItem { Key = key } }.GetCredentials();

                Assert.Equal("svc", found.UserName);
                Assert.Equal("s3cret", found.GetPlainPassword());
            }
            finally
            {
                KeyChainFactory.SharedChain.RemoveItem(key);
            }
        }

        [Fact]
        public void ThePrimaryChainWinsAndAnUnknownKeyFindsNothing()
        {
            string key = Guid.NewGuid().ToString();
            try
            {
                KeyChainFactory.SharedChain.AddItem(Item(key, "shared", "a"), false);
                KeyChainFactory.PrimaryChain.AddItem(Item(key, "own", "b"), false);

                Assert.Equal("own", new ResolveConnectionProperties { KeyChainItem = new KeyChainItem { Key = key } }.GetCredentials().UserName);
                Assert.Null(new ResolveConnectionProperties { KeyChainItem = new KeyChainItem { Key = Guid.NewGuid().ToString() } }.GetCredentials());
                Assert.Null(new ResolveConnectionProperties().GetCredentials());
            }
            finally
            {
                KeyChainFactory.SharedChain.RemoveItem(key);
                KeyChainFactory.PrimaryChain.RemoveItem(key);
            }
        }
    }
}
