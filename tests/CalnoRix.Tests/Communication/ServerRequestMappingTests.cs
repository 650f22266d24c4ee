using System;
using System.Collections.Generic;
using System.Reflection;
using Google.Protobuf;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Communication.DataContracts;
using ZalriVio.Communication.Grpc.v1;
using Xunit;

namespace CalnoRix.Tests.Communication
{
    // A key exchange request as the agent's side writes it to gRPC and the server's side reads it
    // back from the wire: the user it names arrives whole, and tokens never set stay unset.
    public class ServerRequestMappingTests
    {
        private static MethodInfo Method(string type, string name, params Type[] args) =>
            typeof(paUserInfo).Assembly.GetType(type, true).GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);

        [Fact]
        public void TheServerReadsTheKeyExchangeRequestTheAgentSends()
        {
            var user = new paUserInfo { UserName = "ann", OrgName = "org1", EnvId = Guid.NewGuid(), NTAccountName = @"dom\ann", SecureData = new Dictionary<string, string> { { "k", "v" } } };
            var request = new ExchangeKeyRequest { UserInfo = user, PublicKey = "<RSAKeyValue/>", KeySize = 2048 };

            var sent = (ExchangeKeyRequestData)Method("FolderTreeSync.RequestDataMapper", "ToGrpcExchangeKeyRequest", typeof(ExchangeKeyRequest), typeof(string))
                .Invoke(null, new object[] { request, "c1" });
            var wire = ExchangeKeyRequestData.Parser.ParseFrom(sent.ToByteArray());
            var read = (ExchangeKeyRequest)Method("paServer.Communication.Grpc.Service.Grpc.Mapping", "Map", typeof(ExchangeKeyRequestData))
                .Invoke(null, new object[] { wire });

            Assert.Equal(2048, read.KeySize);
            Assert.Equal("<RSAKeyValue/>", read.PublicKey);
            Assert.Equal(new[] { "ann", "org1", @"dom\ann" }, new[] { read.UserInfo.UserName, read.UserInfo.OrgName, read.UserInfo.NTAccountName });
            Assert.Equal(user.EnvId, read.UserInfo.EnvId);
            Assert.Equal(user.ProcessId, read.UserInfo.ProcessId);
            Assert.Null(read.UserInfo.UserTokens);
            Assert.Equal("v", read.UserInfo.SecureData["k"]);
        }
    }
}
