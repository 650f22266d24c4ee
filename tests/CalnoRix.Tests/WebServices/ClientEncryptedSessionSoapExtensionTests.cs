using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using CalnoRix.Security.Sessions;
using CalnoRix.WebServices;
using Xunit;

namespace CalnoRix.Tests.WebServices
{
    // The encrypted session's SOAP extension on a real call to a server on 127.0.0.1: the call goes
    // out encrypted and signed under the current token and names the session, the server's reply
    // signed for that token is read back, and a token error from the server drops the token.
    public class ClientEncryptedSessionSoapExtensionTests
    {
        // The server's signing key, made for the run; the extension checks replies against it.
        static readonly RSACryptoServiceProvider ServerKey = new RSACryptoServiceProvider(1024);

        public class ServerKeyExtension : ClientEncryptedSessionSoapExtension
        {
            protected override RSACryptoServiceProvider GetRSAProvider()
            {
                var provider = new RSACryptoServiceProvider();
                provider.FromXmlString(ServerKey.ToXmlString(false));
                return provider;
            }
        }

        [AttributeUsage(AttributeTargets.Method)]
        public class ServerKeyExtensionAttribute : SoapExtensionAttribute
        {
            public override Type ExtensionType => typeof(ServerKeyExtension);
            public override int Priority { get; set; }
        }

        [WebServiceBinding(Namespace = "urn:t")]
        [SecureHttp(Sid = "client", ExtensionType = typeof(ServerKeyExtension))]
        public class EchoClient : SoapHttpClientProtocol
        {
            [SoapDocumentMethod("urn:t/Echo", RequestNamespace = "urn:t", ResponseNamespace = "urn:t")]
            [ServerKeyExtension]
            public string Echo(string text) => (string)Invoke("Echo", new object[] { text })[0];
        }

        static ClientSecurityToken NewToken()
        {
            Func<int, byte[]> random = n => { var b = new byte[n]; RandomNumberGenerator.Create().GetBytes(b); return b; };
            var token = new ClientSecurityToken { TokenDescriptor = new SecurityTokenDescriptor
                { TokenId = Guid.NewGuid(), Autority = "test", HashKey = random(64), EncryptionKey = random(32), EncryptionVector = random(16) } };
            ClientSessionFactory.SetSecurityToken(token);
            return token;
        }

        // The server's reply: the body encrypted with the token and signed with the server's key.
        static string Reply(SecurityToken token, string body, int errorCode)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
            var env = new SoapEnvelope(doc, true);
            var header = new SessionHeaderInfo { TokenId = token.TokenDescriptor.TokenId, TimeStamp = DateTime.UtcNow.Ticks, ErrorCode = errorCode };
            env.EncryptBody(token);
            byte[] hash = token.ComputeHash(Encoding.Unicode.GetBytes(header.TimeStamp + env.BodyXml));
            header.Signature = ServerKey.SignHash(hash, CryptoConfig.MapNameToOID(SecurityToken.HashName));
            env.WriteSessionHeader(header);
            return doc.OuterXml;
        }

        static string Call(Func<XmlDocument, string> serve)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                Task.Run(() =>
                {
                    var context = listener.GetContext();
                    var request = new XmlDocument();
                    request.Load(context.Request.InputStream);
                    byte[] reply = Encoding.UTF8.GetBytes(serve(request));
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                });
                return new EchoClient { Url = url, Proxy = new WebProxy(), Timeout = 20000 }.Echo("hi there");
            }
        }

        [Fact]
        public void CallGoesOutEncryptedAndSignedUnderTheTokenAndItsSignedReplyIsRead()
        {
            var token = NewToken();
            ClientSessionFactory.SessionId = Guid.NewGuid();
            SessionHeaderInfo sent = null;
            string sentBody = null, plainBody = null;
            bool signed = false;

            string result = Call(request =>
            {
                var env = new SoapEnvelope(request, true);
                sent = env.ReadSessionHeader();
                sentBody = env.BodyXml;
                signed = Convert.ToBase64String(sent.Signature) == Convert.ToBase64String(token.ComputeHash(Encoding.Unicode.GetBytes(sent.TimeStamp + env.BodyXml)));
                env.CompressionOptions = (CompressionOptions)sent.CompressionOptions;
                env.DecryptBody(token);
                plainBody = env.BodyXml;
                return Reply(token, "<EchoResponse xmlns=\"urn:t\"><EchoResult>back</EchoResult></EchoResponse>", 0);
            });

            Assert.Equal(ClientSessionFactory.SessionId.ToString(), sent.SessionId);
            Assert.Equal(token.TokenDescriptor.TokenId, sent.TokenId);
            Assert.True(signed);
            Assert.DoesNotContain("hi there", sentBody);
            Assert.Contains("hi there", plainBody);
            Assert.Equal("back", result);
        }

        [Fact]
        public void TokenErrorFromTheServerDropsTheTokenAndThrowsItsCode()
        {
            var token = NewToken();

            var error = Assert.Throws<InvalidTokenException>(() => Call(request => Reply(token, "", 7)));

            Assert.Equal(7, error.ErrorCode);
            Assert.Equal(token.TokenDescriptor.TokenId, error.InvalidTokenId);
            Assert.Null(ClientSessionFactory.GetSecurityToken());
            Assert.Null(ClientSessionFactory.GetSecurityToken(token.TokenDescriptor.TokenId));
        }
    }
}
