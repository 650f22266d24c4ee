/*
 * Holds the settings for creating a websocket channel as plain get/set properties with no
 * validation. By default the SSL certificate is ignored, the JWT is not added, and retries wait 30
 * seconds.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Websocket
{
  public class WebsocketChannelCreateParamsCOP : IWebsocketChannelCreateParams
  {
    const int DEFAULT_RETRY_INTERVAL_MS  = 30000;

    bool _addJWT;
    bool _ignoreSSLCertificate = true;
    int  _retryIntervalMs = DEFAULT_RETRY_INTERVAL_MS;

    public WebsocketChannelCreateParamsCOP()
    {

    }

    public bool IgnoreSSLCertificate
    {
      get
      {
        return _ignoreSSLCertificate;
      }
      set
      {
        _ignoreSSLCertificate = value;
      }
    }

    public bool AddJWT
    {
      get
      {
        return _addJWT;
      }
      set
      {
        _addJWT = value;
      }
    }

    /// <summary>
    /// Any value, including zero or negative, is stored unchanged.
    /// </summary>
    public int RetryIntervalMs
    {
      get
      {
        return _retryIntervalMs;
      }
      set
      {
        _retryIntervalMs = value;
      }
    }
  }
}
