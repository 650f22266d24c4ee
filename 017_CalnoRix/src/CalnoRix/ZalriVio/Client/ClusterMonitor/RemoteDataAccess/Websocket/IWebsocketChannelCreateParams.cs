/*
 * Websocket channel options: skip SSL certificate checks, attach a JWT, and the retry interval in
 * milliseconds.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Websocket
{
    public interface IWebsocketChannelCreateParams
    {
        bool IgnoreSSLCertificate { get; set; }
        bool AddJWT { get; set; }
        int RetryIntervalMs { get; set; }
    }
}
