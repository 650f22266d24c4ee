// Stands in for SyslogNet.Client's transports: a message sent as one UDP datagram, or over TCP
// with octet counting (RFC 6587).
using System;
using System.Net.Sockets;
using System.Text;
using SyslogNet.Client.Serialization;

namespace SyslogNet.Client.Transport
{
    public interface ISyslogMessageSender : IDisposable
    {
        void Reconnect();

        void Send(SyslogMessage message, ISyslogMessageSerializer serializer);
    }

    public class SyslogUdpSender : ISyslogMessageSender
    {
        private readonly string hostname;
        private readonly int port;
        private UdpClient udpClient;

        public SyslogUdpSender(string hostname, int port)
        {
            this.hostname = hostname;
            this.port = port;
            udpClient = new UdpClient();
        }

        public void Reconnect()
        {
            udpClient.Close();
            udpClient = new UdpClient();
        }

        public void Send(SyslogMessage message, ISyslogMessageSerializer serializer)
        {
            byte[] datagram = serializer.Serialize(message);
            udpClient.Send(datagram, datagram.Length, hostname, port);
        }

        public void Dispose()
        {
            udpClient.Close();
        }
    }

    public class SyslogTcpSender : ISyslogMessageSender
    {
        private readonly string hostname;
        private readonly int port;
        private TcpClient tcpClient;

        public SyslogTcpSender(string hostname, int port)
        {
            this.hostname = hostname;
            this.port = port;
            Connect();
        }

        private void Connect()
        {
            tcpClient = new TcpClient(hostname, port);
        }

        public void Reconnect()
        {
            tcpClient.Close();
            Connect();
        }

        public void Send(SyslogMessage message, ISyslogMessageSerializer serializer)
        {
            byte[] body = serializer.Serialize(message);
            byte[] prefix = Encoding.ASCII.GetBytes(body.Length + " ");
            NetworkStream stream = tcpClient.GetStream();
            stream.Write(prefix, 0, prefix.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        public void Dispose()
        {
            tcpClient.Close();
        }
    }
}
