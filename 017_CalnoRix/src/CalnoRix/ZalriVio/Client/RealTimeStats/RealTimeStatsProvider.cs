/*
 * Keeps a list of real-time stats endpoints, which it replaces from CloudDirector whenever a
 * session is created or initialized or the available servers change. A configuration request is
 * sent to the endpoints in order, and the upload method named in the response decides how later
 * uploads are sent. Every access to the list and the upload method goes through the same lock,
 * including the network calls.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.RealTimeStats.UploadMethods;
using CalnoRix.ZalriVio.RealTimeStats;
using CalnoRix.ZalriVio.RealTimeStats.Contracts;

namespace CalnoRix.ZalriVio.Client.RealTimeStats
{
  public class RealTimeStatsProvider : IRealTimeStatsProvider, ICloudServicesConsumer, IRealTimeStatsService
  {
    private readonly object _lock = new object();
    /// <summary>
    /// Uploads go through the web service until a configuration response sets another method.
    /// </summary>
    private RealTimeStatsUploadMethod _uploadMethod = RealTimeStatsUploadMethod.WebService;

    private List<RealTimeStatsServiceProvider> realTimeStatsServicesProvider;

    /// <summary>
    /// Providers are tried in list order, and the result of the first call that doesn't throw is
    /// returned, even when that result is null. A null response leaves the upload method as it was.
    /// If the list is null or every provider throws, null is returned.
    /// </summary>
    public RealTimeStatsConfigurationsResponse GetRealTimeStatsConfigurations(RealTimeStatsConfigurationsRequest request)
    {
      if (realTimeStatsServicesProvider != null)
      {
        lock (_lock)
        {
          foreach (RealTimeStatsServiceProvider provider in realTimeStatsServicesProvider)
          {
            try
            {
              RealTimeStatsConfigurationsResponse response = provider.CreateService().GetRealTimeStatsConfigurations(request);
              if (response != null)
              {
                _uploadMethod = (RealTimeStatsUploadMethod)response.UploadMethod;
              }

              return response;
            }
            catch (Exception ex)
            {
              // Failed to connect (ignoring)
              _log.Error(ex);
            }
          }
        }
      }

      return null;
    }

    public RealTimeStatsUploadResponse UploadRealTimeStats(RealTimeStatsUploadRequest request)
    {

      RealTimeStatsUploadResponse response;
      lock (_lock)
      {

        // The lock is held for the whole upload, so a session update that replaces the provider
        // list waits until the upload finishes.
        response = GetRealTimeStatsUploadMethod(_uploadMethod).UploadRealTimeStats(request);

      }
      return response;
    }

    private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Any value other than WebService selects the disabled method, whose upload returns null.
    /// </summary>
    private IRealTimeStatsUploadMethod GetRealTimeStatsUploadMethod(RealTimeStatsUploadMethod uploadMethod)
    {
      if (uploadMethod == RealTimeStatsUploadMethod.WebService)
      {
        // A new upload method is built on each call and given the current provider list.
        return new RealTimeStatsWebServiceUploadMethod(realTimeStatsServicesProvider);
      }

      return new RealTimeStatsDisableUploadMethod();
    }

    public void OnSessionCreated(ZalriVioSession session)
    {
      OnSessionStart(session);
    }

    public void OnSessionInitialized(ZalriVioSession session)
    {
      OnSessionStart(session);
    }

    /// <summary>
    /// The provider list from the last session start stays in place after the session ends.
    /// </summary>
    public void OnSessionEnded(ZalriVioSession session)
    {
    }

    public void UpdateAvailableServers(ZalriVioSession session)
    {
      OnSessionStart(session);
    }

    private void OnSessionStart(ZalriVioSession session)
    {
      lock (_lock)
      {
        realTimeStatsServicesProvider = CloudDirector.Director.GetRealTimeStatsServices(session);
      }
    }
  }
}
