/*
 * Sends an upload to every endpoint in list order without stopping after a success. Failures are
 * logged and skipped, and a null list gives null.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.RealTimeStats;
using CalnoRix.ZalriVio.RealTimeStats.Contracts;

namespace CalnoRix.ZalriVio.Client.RealTimeStats.UploadMethods
{
  public class RealTimeStatsWebServiceUploadMethod : IRealTimeStatsUploadMethod
  {
    private List<RealTimeStatsServiceProvider> realTimeStatsServicesProvider;

    public RealTimeStatsWebServiceUploadMethod(List<RealTimeStatsServiceProvider> providers)
    {
      realTimeStatsServicesProvider = providers;
    }

    private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
    public RealTimeStatsUploadResponse UploadRealTimeStats(RealTimeStatsUploadRequest request)
    {
      RealTimeStatsUploadResponse response = null;

      if (realTimeStatsServicesProvider != null)
      {
        foreach (RealTimeStatsServiceProvider provider in realTimeStatsServicesProvider)
        {
          try
          {
            // Each successful call overwrites response. With providers A and B, A returning r1 and
            // B throwing gives r1, while B returning null gives null.
            response = provider.CreateService().UploadRealTimeStats(request);
          }
          catch (Exception ex)
          {
            // Failed to connect (ignoring)
            _log.Error(ex);
          }
        }
      }

      return response;
    }
  }
}
