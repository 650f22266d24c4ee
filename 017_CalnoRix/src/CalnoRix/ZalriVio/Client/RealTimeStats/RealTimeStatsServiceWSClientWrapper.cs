/*
 * Adapts the SOAP stats client to IRealTimeStatsService. Each call builds a fresh client with the
 * stored address, timeout and credentials, disposes it afterwards, and copies the client's last
 * outgoing message size into this wrapper.
 */
using System;
using CalnoRix.ZalriVio.RealTimeStats;
using CalnoRix.ZalriVio.RealTimeStats.Contracts;
using CalnoRix.Core.Services;
using CalnoRix.WebServices;

namespace CalnoRix.ZalriVio.Client.RealTimeStats
{
  public class RealTimeStatsServiceWSClientWrapper : IRealTimeStatsService, ITrackSoapMessageSize
  {
    private string _address;
    private int _defaultTimeOut;
    private int _lastOutgoingMessageSize;

    public string Address
    {
      get
      {
        return _address;
      }

      private set
      {
        _address = value;
      }
    }

    public int DefaultTimeout
    {
      get
      {
        return _defaultTimeOut;
      }
      set
      {
        _defaultTimeOut = value;
      }
    }

    public RealTimeStatsServiceWSClientWrapper(String address)
    {
      Address = address;
      // 1000 * 1000 * 10 = 10,000,000, passed to the client's Timeout unchanged.
      DefaultTimeout = 1000 * 1000 * 10;
    }

    private RealTimeStatsWSClient CreateClient()
    {
      var client = new RealTimeStatsWSClient();
      client.Url = Address;
      // Default credentials are set first and then replaced by the controller's credentials when
      // those are not null.
      client.UseDefaultCredentials = true;
      client.Timeout = DefaultTimeout;
      if (WebServicesController.Controller.ServiceCredentials != null)
      {
        client.Credentials = WebServicesController.Controller.ServiceCredentials;
      }
      return client;
    }

    public RealTimeStatsConfigurationsResponse GetRealTimeStatsConfigurations(RealTimeStatsConfigurationsRequest request)
    {
      using (var client = CreateClient())
      {
        try
        {
          return client.GetRealTimeStatsConfigurations(request);
        }
        finally
        {
          // Runs in finally, so the size is recorded whether the call returns or throws. The
          // client itself catches exceptions and returns null.
          LastOutgoingMessageSize = client.LastOutgoingMessageSize;
        }
      }
    }

    public RealTimeStatsUploadResponse UploadRealTimeStats(RealTimeStatsUploadRequest request)
    {
      using (var client = CreateClient())
      {
        try
        {
          return client.UploadRealTimeStats(request);
        }
        finally
        {
          LastOutgoingMessageSize = client.LastOutgoingMessageSize;
        }
      }
    }


    #region ITrackSoapMessageSize members

    public int LastOutgoingMessageSize
    {
      get
      {
        return _lastOutgoingMessageSize;
      }
      private set
      {
        _lastOutgoingMessageSize = value;
      }
    }

    /// <summary>
    /// Does nothing here, because the size is copied from the client after each call.
    /// </summary>
    public void RecordLastOutgoingMessageSize(int size)
    {
    }

    #endregion

  }
}
