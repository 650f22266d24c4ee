/*
 * Checks whether a TCP connection to the configured host and port can be opened within a time
 * limit, and returns true or false instead of throwing. CheckConnection runs the attempt on a
 * thread-pool task and blocks until it finishes. Every outcome is logged at debug level.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using log4net;

namespace CalnoRix.ZalriVio.Client.Incidents.ConnectionCheckProviders
{
    public class ConnectionCheckProvider : IConnectionCheckProvider
    {
        private static readonly ILog _log = LogManager.GetLogger("ConnectionCheckProvider");
        private string _hostname;
        private int _port;
        /// <summary>
        /// The wait limit in milliseconds. For example, 500 becomes TimeSpan.FromMilliseconds(500),
        /// which is half a second.
        /// </summary>
        private double _timeoutMillisecs;
        public ConnectionCheckProvider(string hostname, int port, double timeoutMillisecs)
        {
            _hostname = hostname;
            _port = port;
            _timeoutMillisecs = timeoutMillisecs;
        }

        bool IConnectionCheckProvider.CheckConnection()
        {
            // Result blocks the calling thread until TcpConnectionAvailable returns. That method
            // catches all of its exceptions, so a failed check comes back as false rather than as
            // an exception.
            return Task.Run(() => TcpConnectionAvailable()).Result;
        }

        private bool TcpConnectionAvailable()
        {
            bool connected = false;

            var tcpClient = new TcpClient();
            try
            {
                IAsyncResult ar = tcpClient.BeginConnect(_hostname, _port, null, null);
                // WaitOne returns true once the attempt completes, whether it succeeded or failed.
                // It returns false if the limit passes first, and connected then stays false.
                if (ar.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(_timeoutMillisecs)))
                {
                    connected = true;
                    // EndConnect throws if the attempt failed, and the catch blocks then reset
                    // connected to false.
                    tcpClient.EndConnect(ar);
                }
            }
            catch (SocketException)
            {
                // Socket exception occurred.
                connected = false;
            }
            catch
            {
                connected = false;
            }

            if (connected)
            {
                _log.Debug("TCP connection to machine: " + _hostname + " is available");
            }
            else
            {
                _log.Debug("Failed to setup TCP connection to machine: " + _hostname);
            }

            return connected;
        }
    }
}
