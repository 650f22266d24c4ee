// Stand-in for a host reached over SSH (a Linux machine, a GPU host): an SSH-2 server bound to
// 127.0.0.1 that takes one user's password and answers each command it is asked to run from the
// data it was given, and keeps the files uploaded to it over SCP. It speaks one set of algorithms
// (diffie-hellman-group-exchange-sha256, ssh-rsa, aes128-ctr, hmac-sha2-256) and runs exec
// requests on session channels only.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SshHost
{
    public class SshServer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        /// <summary>
        /// Answers each command through the given function.
        /// </summary>
        public SshServer(string user, string password, Func<string, SshReply> answer)
        {
            User = user;
            Password = password;
            Answer = answer;
        }

        /// <summary>
        /// Answers a command with its output from the table, exit status 0; a command not in the
        /// table fails as a shell would, with status 127.
        /// </summary>
        public SshServer(string user, string password, IDictionary<string, string> outputs)
            : this(user, password, command => outputs.TryGetValue(command, out var output)
                ? new SshReply(0, output)
                : new SshReply(127, string.Empty, command + ": command not found\n"))
        {
        }

        internal string User { get; }

        internal string Password { get; }

        internal Func<string, SshReply> Answer { get; }

        /// <summary>
        /// The files uploaded over SCP, by their path on the host.
        /// </summary>
        public ConcurrentDictionary<string, byte[]> Files { get; } = new ConcurrentDictionary<string, byte[]>();

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public SshServer Start()
        {
            SshSession.MakeHostKey();
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            return this;
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    new SshSession(this, client.GetStream()).Run();
                }
                catch (Exception)
                {
                    // The client went away or broke the protocol: the connection ends.
                }
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
