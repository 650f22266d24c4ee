using System;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalriVio.WebSocket;
using ZalriVio.WebSocket.SocketIO;

namespace CalnoRix.Tests.WebSocket
{
    public class SocketIOChannelTests
    {
        [Fact]
        public async Task EventWithAckId_RunsHandlerWithRequestIdHeader_AndAcksItsAnswer()
        {
            string seen = null;
            var ack = await AckOf("427[\"query\",{\"payload\":\"{\\\"a\\\":1}\",\"requestId\":\"r1\"}]",
                c => c.On("query", (Func<object, object>)(p => { seen = (string)p; return "done"; })));
            Assert.Equal("r1", (string)JObject.Parse(seen)["headers"]["requestId"]);
            Assert.Equal("done", (string)ack[0]["payload"]);
            Assert.Equal("r1", (string)ack[0]["requestId"]);
        }

        [Fact]
        public async Task EventWithoutListener_ReachesInvalidApiHandler_AndIsAckedWith404()
        {
            var ack = await AckOf("427[\"nosuch\",{\"payload\":\"{}\",\"requestId\":\"r2\"}]",
                c => c.On(c.InvalidAPIEventName, (Func<object, object>)(p => "never")));
            Assert.Equal(404, (int)ack[0]["statusCode"]);
            Assert.Equal("Received unknown API 'nosuch'", (string)ack[0]["payload"]);
            Assert.Equal("r2", (string)ack[0]["requestId"]);
        }

        // The channel's throttle: requests in hand at once are counted, and one past the limit is
        // refused with 415.
        [Fact]
        public async Task RequestForAnUnknownApi_DoesNotFreeAThrottleSlot()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var channel = new SocketIOChannel("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, "test", new Creator(), AuthenticationSchemes.None, 1);
            using (var held = new ManualResetEventSlim())
            using (var release = new ManualResetEventSlim())
            {
                try
                {
                    channel.On(channel.InvalidAPIEventName, (Func<object, object>)(p => "never"));
                    channel.On("query", (Func<object, object>)(p =>
                    {
                        if ((string)JObject.Parse((string)p)["headers"]["requestId"] == "held")
                        {
                            held.Set();
                            release.Wait(10000);
                        }
                        return "done";
                    }));
                    channel.Connect();
                    using (var client = await listener.AcceptTcpClientAsync())
                    {
                        var ws = Handshake(client.GetStream());
                        foreach (var text in new[] { "0{\"sid\":\"s\",\"pingInterval\":25000,\"pingTimeout\":5000}", "40" })
                            await Send(ws, text);

                        await Send(ws, "421[\"nosuch\",{\"payload\":\"{}\",\"requestId\":\"r1\"}]");
                        Assert.Equal(404, (int)(await AckOf(ws, "431"))[0]["statusCode"]);

                        // One request in hand fills the channel's one slot, so the next is refused.
                        await Send(ws, "422[\"query\",{\"payload\":\"{}\",\"requestId\":\"held\"}]");
                        Assert.True(held.Wait(10000));
                        await Send(ws, "423[\"query\",{\"payload\":\"{}\",\"requestId\":\"r3\"}]");
                        var refused = await AckOf(ws, "433");
                        release.Set();

                        Assert.Equal(415, (int?)refused[0]["statusCode"]);
                    }
                }
                finally
                {
                    release.Set();
                    channel.Dispose();
                    listener.Stop();
                }
            }
        }

        // A socket.io endpoint on 127.0.0.1 speaking only what the tests need: the WebSocket upgrade, the
        // Engine.IO open, the socket.io connect, one event with ack id 7, and the ack that comes back.
        private static async Task<JArray> AckOf(string eventPacket, Action<SocketIOChannel> register)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var channel = new SocketIOChannel("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, "test", new Creator(), AuthenticationSchemes.None, 10);
            try
            {
                register(channel);
                channel.Connect();
                using (var client = await listener.AcceptTcpClientAsync())
                {
                    var ws = Handshake(client.GetStream());
                    foreach (var text in new[] { "0{\"sid\":\"s\",\"pingInterval\":25000,\"pingTimeout\":5000}", "40", eventPacket })
                        await Send(ws, text);
                    var buffer = new byte[4096];
                    var received = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), new CancellationTokenSource(10000).Token);
                    var ack = Encoding.UTF8.GetString(buffer, 0, received.Count);
                    Assert.StartsWith("437", ack);
                    return JArray.Parse(ack.Substring(3));
                }
            }
            finally
            {
                channel.Dispose();
                listener.Stop();
            }
        }

        private static System.Net.WebSockets.WebSocket Handshake(NetworkStream stream)
        {
            var request = new StringBuilder();
            while (!request.ToString().EndsWith("\r\n\r\n")) request.Append((char)stream.ReadByte());
            var key = Regex.Match(request.ToString(), @"Sec-WebSocket-Key: *(\S+)", RegexOptions.IgnoreCase).Groups[1].Value;
            var accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            var head = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            stream.Write(head, 0, head.Length);
            return WebSocketProtocol.CreateFromStream(stream, true, null, TimeSpan.FromMinutes(1));
        }

        private static Task Send(System.Net.WebSockets.WebSocket ws, string text) =>
            ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);

        // The next frame that is the ack with the given prefix; pings and other frames are skipped.
        private static async Task<JArray> AckOf(System.Net.WebSockets.WebSocket ws, string prefix)
        {
            var buffer = new byte[4096];
            while (true)
            {
                var received = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), new CancellationTokenSource(10000).Token);
                var frame = Encoding.UTF8.GetString(buffer, 0, received.Count);
                if (frame.StartsWith(prefix + "["))
                    return JArray.Parse(frame.Substring(prefix.Length));
            }
        }

        private class Creator : IMessageCreator<string>
        {
            public IMessage<string> GetMessage(object from) => JObject.FromObject(from).ToObject<SimpleMessage<string>>();
            public IMessage<string> CreateMessage(object from) => new SimpleMessage<string> { payload = from?.ToString() };
            public IMessage<string> CreateError(Exception ex) => CreateError(ex.Message, 500);
            public IMessage<string> CreateError(string errMsg, int errCode) => new SimpleMessage<string> { payload = errMsg, statusCode = errCode };
            public string GetMessageChannelType(object from) => null;
            public object CreateIdentifier(string channelType) => null;
            public object CreateRegisterMessage(string channelType) => null;
            public object CreateUnregisterMessage(string channelType) => null;
            public System.Collections.Generic.Dictionary<string, string> CreateHandshakeProperties(string channelType) => null;
        }
    }
}
