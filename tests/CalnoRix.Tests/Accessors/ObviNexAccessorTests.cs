using System;
using System.Linq;
using System.Net;
using Microsoft.Win32;
using ObviNex.API;
using ODataHost;
using Xunit;

namespace CalnoRix.Tests.Accessors
{
    // The cloud back end's accessor against the REST stand-in: the ObviNexApi setting points its
    // sign-in and platform clients at it. Its snapshot collection reports through ETW
    // (System.Diagnostics.Eventing.EventProvider), which Mono's System.Core lacks, so under Mono the
    // accessor runs as far as sign-in and the site list.
    [Collection("Machine registry")]
    public class ObviNexAccessorTests : IDisposable
    {
        private const string SettingsKey = @"SOFTWARE\CalnoRix\ZalriVio\Agent\Citrix";

        private readonly ODataServer host = new ODataServer { Client = new NetworkCredential("client1", "secret") }.Start();

        public ObviNexAccessorTests()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                key.SetValue("ObviNexApi", host.BaseUrl);

            host.Answer = request => request.Path == "/cvad/manage/me"
                ? new ODataReply(200, "{\"Customers\":[{\"Id\":\"other\",\"Sites\":[{\"Id\":\"site9\",\"Name\":\"Theirs\"}]},{\"Id\":\"CUST1\",\"Sites\":[{\"Id\":\"site1\",\"Name\":\"Main\"}]}]}")
                : null;
        }

        public void Dispose()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                key.DeleteValue("ObviNexApi", false);
            host.Dispose();
        }

        [Fact]
        public void LoginAndSiteListReadTheCustomersSites()
        {
            var accessor = new ObviNexAccessorFactory().CreateCloudAccessor("1.0", new ConnectionInfo(Guid.NewGuid(), "cloud"));

            accessor.Login("cust1", "client1", "secret").Wait();
            var sites = accessor.GetSitesInfo().Result;

            Assert.Equal(("site1", "Main"), (sites.Single().id, sites.Single().displayName));
            Assert.Contains(host.Requests, r => r.Path.EndsWith("/cust1/tokens/clients") && r.Body.Contains("client_secret=secret"));
        }
    }
}
