/*
 * Default channel settings: the SSL certificate is not ignored, a JWT is added, and the retry
 * interval is 300000 ms, which is five minutes. All three can be changed, and one instance is
 * shared through WebsocketChannelCreateParams.Default.
 */
using log4net;
using CalnoRix.ZalriVio.Common.Interface.JSONStoreManagement;
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Websocket
{
    public class WebsocketChannelCreateParamsDefault : IWebsocketChannelCreateParams
    {
        private const int IgnoreTimeToReconnect = 300;
        private bool _ignoreSSLCertificate = false;
        private bool _addJWT = true;
        private int _retryIntervalMs = 300000;

        public bool IgnoreSSLCertificate { get => _ignoreSSLCertificate; set => _ignoreSSLCertificate = value; }
        public bool AddJWT { get => _addJWT; set => _addJWT = value; }
        public int RetryIntervalMs { get => _retryIntervalMs; set { _retryIntervalMs = value; } }
    }
}
