// Stand-in for a host reached over SSH: one client connection, from the version exchange to the
// channel close (RFC 4253, 4252, 4254, 4419).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace SshHost
{
    internal class SshSession
    {
        // The 1024-bit MODP group of RFC 2409, the size the SSH client asks for as its preferred one.
        private static readonly BigInteger Prime = BigInteger.Parse("00" +
            "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A0879" +
            "8E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B" +
            "0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE65381FFFFFFFFFFFFFFFF",
            System.Globalization.NumberStyles.HexNumber);

        private static readonly RSACryptoServiceProvider HostKey = new RSACryptoServiceProvider(1024);
        private static readonly RandomNumberGenerator Random = RandomNumberGenerator.Create();

        // Mono makes the key on its first use, which takes seconds: done before a client connects,
        // as a host's key is made before it serves.
        internal static void MakeHostKey()
        {
            lock (HostKey)
                HostKey.ExportParameters(false);
        }

        private readonly SshServer server;
        private readonly Stream stream;
        private readonly string serverVersion = "SSH-2.0-SshHostStandIn_1.0";
        private readonly Dictionary<uint, uint> channels = new Dictionary<uint, uint>();
        private readonly Dictionary<uint, ScpSink> sinks = new Dictionary<uint, ScpSink>();
        private string clientVersion;
        private byte[] clientKexInit, serverKexInit, sessionId;
        private uint gexMin, gexPreferred, gexMax, seqIn, seqOut, nextChannel;
        private Direction incoming, outgoing, pendingIncoming;

        public SshSession(SshServer server, Stream stream)
        {
            this.server = server;
            this.stream = stream;
        }

        public void Run()
        {
            var version = Encoding.ASCII.GetBytes(serverVersion + "\r\n");
            stream.Write(version, 0, version.Length);
            do
            {
                clientVersion = ReadLine();
            } while (!clientVersion.StartsWith("SSH-"));

            serverKexInit = new Writer().Byte(20).Raw(RandomBytes(16))
                .Str("diffie-hellman-group-exchange-sha256").Str("ssh-rsa")
                .Str("aes128-ctr").Str("aes128-ctr").Str("hmac-sha2-256").Str("hmac-sha2-256")
                .Str("none").Str("none").Str("").Str("").Byte(0).U32(0).ToArray();
            Send(serverKexInit);

            while (true)
            {
                var payload = Receive();
                var r = new Reader(payload);
                switch (r.Byte())
                {
                    case 1: // disconnect
                        return;
                    case 20: // key exchange init
                        clientKexInit = payload;
                        break;
                    case 34: // group exchange request
                        gexMin = r.U32();
                        gexPreferred = r.U32();
                        gexMax = r.U32();
                        Send(new Writer().Byte(31).MPInt(Prime).MPInt(2).ToArray());
                        break;
                    case 32: // group exchange init
                        ExchangeKeys(r.MPInt());
                        break;
                    case 21: // new keys
                        incoming = pendingIncoming;
                        break;
                    case 5: // service request
                        Send(new Writer().Byte(6).Str(r.Str()).ToArray());
                        break;
                    case 50: // user authentication request
                        Authenticate(r);
                        break;
                    case 80: // global request
                        r.Str();
                        if (r.Byte() != 0)
                            Send(new Writer().Byte(82).ToArray());
                        break;
                    case 90: // channel open
                        OpenChannel(r);
                        break;
                    case 98: // channel request
                        ChannelRequest(r);
                        break;
                    case 94: // channel data
                        ChannelData(r);
                        break;
                    case 97: // channel close: answered if this side has not closed it yet
                        var closed = r.U32();
                        if (channels.TryGetValue(closed, out var client))
                            Send(new Writer().Byte(97).U32(client).ToArray());
                        channels.Remove(closed);
                        sinks.Remove(closed);
                        break;
                }
            }
        }

        private void ExchangeKeys(BigInteger e)
        {
            var y = new BigInteger(RandomBytes(64).Concat(new byte[] { 0 }).ToArray());
            var f = BigInteger.ModPow(2, y, Prime);
            var k = BigInteger.ModPow(e, y, Prime);
            RSAParameters key;
            byte[] signed;
            // The one host key is shared by every session; Mono's RSA provider is not safe to use from two threads.
            lock (HostKey)
                key = HostKey.ExportParameters(false);
            var hostKeyBlob = new Writer().Str("ssh-rsa").MPInt(Unsigned(key.Exponent)).MPInt(Unsigned(key.Modulus)).ToArray();
            var exchange = new Writer().Str(clientVersion).Str(serverVersion).Str(clientKexInit).Str(serverKexInit)
                .Str(hostKeyBlob).U32(gexMin).U32(gexPreferred).U32(gexMax).MPInt(Prime).MPInt(2)
                .MPInt(e).MPInt(f).MPInt(k).ToArray();
            byte[] h;
            using (var sha = SHA256.Create())
                h = sha.ComputeHash(exchange);
            lock (HostKey)
                signed = HostKey.SignData(h, "SHA1");
            sessionId = sessionId ?? h;
            var signature = new Writer().Str("ssh-rsa").Str(signed).ToArray();
            Send(new Writer().Byte(33).Str(hostKeyBlob).MPInt(f).Str(signature).ToArray());
            Send(new Writer().Byte(21).ToArray());

            var secret = new Writer().MPInt(k).ToArray();
            outgoing = new Direction(Derive(secret, h, 'D', 16), Derive(secret, h, 'B', 16), Derive(secret, h, 'F', 32));
            pendingIncoming = new Direction(Derive(secret, h, 'C', 16), Derive(secret, h, 'A', 16), Derive(secret, h, 'E', 32));
        }

        private byte[] Derive(byte[] secret, byte[] h, char letter, int length)
        {
            using (var sha = SHA256.Create())
            {
                var key = sha.ComputeHash(secret.Concat(h).Concat(new[] { (byte)letter }).Concat(sessionId).ToArray());
                while (key.Length < length)
                    key = key.Concat(sha.ComputeHash(secret.Concat(h).Concat(key).ToArray())).ToArray();
                return key.Take(length).ToArray();
            }
        }

        private void Authenticate(Reader r)
        {
            var user = r.Str();
            r.Str();
            var method = r.Str();
            if (method == "password")
            {
                r.Byte();
                if (user == server.User && r.Str() == server.Password)
                {
                    Send(new Writer().Byte(52).ToArray());
                    return;
                }
            }
            Send(new Writer().Byte(51).Str("password").Byte(0).ToArray());
        }

        private void OpenChannel(Reader r)
        {
            var type = r.Str();
            var clientChannel = r.U32();
            if (type != "session")
            {
                Send(new Writer().Byte(92).U32(clientChannel).U32(3).Str("unknown channel type").Str("").ToArray());
                return;
            }
            var ours = nextChannel++;
            channels[ours] = clientChannel;
            Send(new Writer().Byte(91).U32(clientChannel).U32(ours).U32(1 << 21).U32(32768).ToArray());
        }

        private void ChannelRequest(Reader r)
        {
            var ours = r.U32();
            var clientChannel = channels[ours];
            var type = r.Str();
            var wantReply = r.Byte() != 0;
            if (type != "exec")
            {
                if (wantReply)
                    Send(new Writer().Byte(100).U32(clientChannel).ToArray());
                return;
            }
            var command = r.Str();
            if (wantReply)
                Send(new Writer().Byte(99).U32(clientChannel).ToArray());
            if (command.StartsWith("scp -t "))
            {
                sinks[ours] = new ScpSink(command);
                SendData(clientChannel, new byte[1], null);
                return;
            }
            var reply = server.Answer(command);
            SendData(clientChannel, Encoding.UTF8.GetBytes(reply.Output), null);
            SendData(clientChannel, Encoding.UTF8.GetBytes(reply.Error), 1u);
            Send(new Writer().Byte(98).U32(clientChannel).Str("exit-status").Byte(0).U32((uint)reply.ExitStatus).ToArray());
            Send(new Writer().Byte(96).U32(clientChannel).ToArray());
            Send(new Writer().Byte(97).U32(clientChannel).ToArray());
            channels.Remove(ours);
        }

        // The remote end of an upload ("scp -t"): each step the client sends is acknowledged with a zero byte.
        private void ChannelData(Reader r)
        {
            var ours = r.U32();
            if (sinks.TryGetValue(ours, out var sink))
                for (var acks = sink.Take(r.Bytes(), server.Files); acks > 0; acks--)
                    SendData(channels[ours], new byte[1], null);
        }

        private void SendData(uint clientChannel, byte[] data, uint? extended)
        {
            for (var offset = 0; offset < data.Length; offset += 32000)
            {
                var chunk = data.Skip(offset).Take(32000).ToArray();
                var w = new Writer().Byte((byte)(extended == null ? 94 : 95)).U32(clientChannel);
                if (extended != null)
                    w.U32(extended.Value);
                Send(w.Str(chunk).ToArray());
            }
        }

        private void Send(byte[] payload)
        {
            var blockSize = outgoing == null ? 8 : 16;
            var padding = blockSize - (5 + payload.Length) % blockSize;
            if (padding < 4)
                padding += blockSize;
            var packet = new Writer().U32((uint)(1 + payload.Length + padding)).Byte((byte)padding)
                .Raw(payload).Raw(RandomBytes(padding)).ToArray();
            var mac = outgoing?.Mac(seqOut, packet);
            outgoing?.Crypt(packet);
            stream.Write(packet, 0, packet.Length);
            if (mac != null)
                stream.Write(mac, 0, mac.Length);
            stream.Flush();
            seqOut++;
        }

        private byte[] Receive()
        {
            var blockSize = incoming == null ? 8 : 16;
            var first = ReadExact(blockSize);
            incoming?.Crypt(first);
            var length = (int)new Reader(first).U32();
            var rest = ReadExact(4 + length - blockSize);
            incoming?.Crypt(rest);
            var packet = first.Concat(rest).ToArray();
            if (incoming != null && !incoming.Mac(seqIn, packet).SequenceEqual(ReadExact(32)))
                throw new InvalidDataException("MAC mismatch");
            seqIn++;
            return packet.Skip(5).Take(length - 1 - packet[4]).ToArray();
        }

        private byte[] ReadExact(int count)
        {
            var buffer = new byte[count];
            for (var read = 0; read < count;)
            {
                var n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return buffer;
        }

        private string ReadLine()
        {
            var line = new StringBuilder();
            for (var b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
            {
                if (b < 0)
                    throw new EndOfStreamException();
                if (b != '\r')
                    line.Append((char)b);
            }
            return line.ToString();
        }

        private static byte[] RandomBytes(int count)
        {
            var bytes = new byte[count];
            Random.GetBytes(bytes);
            return bytes;
        }

        private static BigInteger Unsigned(byte[] bigEndian)
        {
            return new BigInteger(bigEndian.Reverse().Concat(new byte[] { 0 }).ToArray());
        }

        // One direction's cipher (AES-128 in counter mode) and MAC (HMAC-SHA256).
        private class Direction
        {
            private readonly ICryptoTransform aes;
            private readonly byte[] counter;
            private readonly HMACSHA256 hmac;

            public Direction(byte[] key, byte[] iv, byte[] macKey)
            {
                var cipher = Aes.Create();
                cipher.Mode = CipherMode.ECB;
                cipher.Padding = PaddingMode.None;
                aes = cipher.CreateEncryptor(key, null);
                counter = iv;
                hmac = new HMACSHA256(macKey);
            }

            public void Crypt(byte[] data)
            {
                var stream = new byte[16];
                for (var i = 0; i < data.Length; i += 16)
                {
                    aes.TransformBlock(counter, 0, 16, stream, 0);
                    for (var j = 0; j < 16; j++)
                        data[i + j] ^= stream[j];
                    for (var j = 15; j >= 0 && ++counter[j] == 0; j--)
                    {
                    }
                }
            }

            public byte[] Mac(uint sequence, byte[] packet)
            {
                return hmac.ComputeHash(new Writer().U32(sequence).Raw(packet).ToArray());
            }
        }

        private class Writer
        {
            private readonly MemoryStream buffer = new MemoryStream();

            public Writer Byte(byte value)
            {
                buffer.WriteByte(value);
                return this;
            }

            public Writer Raw(byte[] bytes)
            {
                buffer.Write(bytes, 0, bytes.Length);
                return this;
            }

            public Writer U32(uint value)
            {
                return Raw(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
            }

            public Writer Str(byte[] bytes)
            {
                return U32((uint)bytes.Length).Raw(bytes);
            }

            public Writer Str(string text)
            {
                return Str(Encoding.UTF8.GetBytes(text));
            }

            public Writer MPInt(BigInteger value)
            {
                return Str(value.IsZero ? new byte[0] : value.ToByteArray().Reverse().ToArray());
            }

            public byte[] ToArray()
            {
                return buffer.ToArray();
            }
        }

        private class Reader
        {
            private readonly byte[] data;
            private int position;

            public Reader(byte[] data)
            {
                this.data = data;
            }

            public byte Byte()
            {
                return data[position++];
            }

            public uint U32()
            {
                position += 4;
                return (uint)(data[position - 4] << 24 | data[position - 3] << 16 | data[position - 2] << 8 | data[position - 1]);
            }

            public byte[] Bytes()
            {
                var length = (int)U32();
                position += length;
                return data.Skip(position - length).Take(length).ToArray();
            }

            public string Str()
            {
                return Encoding.UTF8.GetString(Bytes());
            }

            public BigInteger MPInt()
            {
                return new BigInteger(Bytes().Reverse().Concat(new byte[] { 0 }).ToArray());
            }
        }
    }
}
