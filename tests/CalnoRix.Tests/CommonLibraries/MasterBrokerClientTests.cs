using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Calnorix.ZalriVio.Master.Client;
using ProtoBuf;
using Xunit;
using ZalriVio.Client.Base;
using ZalriVio.MasterBroker.Contracts;

namespace CalnoRix.Tests.CommonLibraries
{
    public class MasterBrokerClientTests
    {
        private static readonly Identifier Caller = new Identifier { OrganizationId = Guid.NewGuid(), ClientId = Guid.NewGuid(), MonitorId = Guid.NewGuid(), IsMonitor = true };

        /// <summary>
        /// Answers one request on 127.0.0.1 with the status and protobuf body given, and hands back
        /// the request's path, Authorization header and body.
        /// </summary>
        private static Task<(string path, string auth, CheckMasterBrokerStatusRequest body)> AnswerOnce(string prefix, HttpStatusCode status, CheckMasterBrokerStatusResponse response)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            return Task.Run(() =>
            {
                var context = listener.GetContext();
                var body = Serializer.Deserialize<CheckMasterBrokerStatusRequest>(context.Request.InputStream);
                context.Response.StatusCode = (int)status;
                context.Response.ContentType = "application/x-protobuf";
                if (response != null)
                    Serializer.Serialize(context.Response.OutputStream, response);
                context.Response.Close();
                listener.Stop();
                return (context.Request.Url.AbsolutePath, context.Request.Headers["Authorization"], body);
            });
        }

        private static string FreePrefix()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        [Fact]
        public void CheckMasterStatusThroughTheBrokerSendsTheSessionTokenAndReadsTheMaster()
        {
            string prefix = FreePrefix();
            var notifierMonitor = Guid.NewGuid();
            var server = AnswerOnce(prefix, HttpStatusCode.OK, new CheckMasterBrokerStatusResponse { IsSuccess = true, IsMaster = false, Notifier = new MasterBrokerNotifier { MonitorId = notifierMonitor, IsMonitor = true } });

            var client = new MasterClientFactory().Create(ServiceTypeEnum.MasterBroker, prefix, null, "console", Caller.OrganizationId, e => { });
            var result = client.CheckMasterStatus(Caller, "db1", "jwt-1", new IndependentSitesMasterData());

            Assert.True(result.IsSuccess);
            Assert.False(result.IsMaster);
            Assert.Equal(notifierMonitor, result.NotifierDescriptor.MonitorId);
            var seen = server.Result;
            Assert.Equal("/master/check", seen.path);
            Assert.Equal("Bearer jwt-1", seen.auth);
            Assert.Equal("db1", seen.body.DBFriendlyName);
            Assert.Equal(Caller.MonitorId, seen.body.MonitorId);
        }

        [Fact]
        public void AFailedBrokerAnswerIsReportedAndThrown()
        {
            string prefix = FreePrefix();
            var server = AnswerOnce(prefix, HttpStatusCode.ServiceUnavailable, null);
            FailedResponseEventArgs reported = null;

            var client = new MasterClientFactory().Create(ServiceTypeEnum.MasterBroker, prefix, null, "console", Caller.OrganizationId, e => reported = e);
            var error = Assert.Throws<BaseProtobufClientException>(() => client.GetMasterStatus(Caller, "db1", "jwt-1", new IndependentSitesMasterData { IsIndependentSiteMode = true }));

            Assert.Equal(HttpStatusCode.ServiceUnavailable, error.StatusCode);
            Assert.NotNull(reported);
            Assert.Equal("/site/master/get", server.Result.path);
        }
    }
}
