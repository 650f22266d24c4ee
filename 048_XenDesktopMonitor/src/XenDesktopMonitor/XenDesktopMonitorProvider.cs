/*
 * Picks a CVAD data provider once, at construction, by trying REST API versions 4, 3 and 2 in that
 * order. It keeps the first one whose connection test succeeds, and falls back to version 1
 * without testing it. A settings value can restrict the probe to one version. The connection test,
 * data collection and OData-instance check all pass straight through to the chosen provider.
 */
using System;
using System.Net;
using CommonLibrary.CommonClass;
using CommonLibrary.ConvertedCommonClasses;
using log4net;

namespace XenDesktopMonitor
{

  
  public class XenDesktopMonitorProvider
  {
    /// <summary>
    /// Set once in the constructor and then used for every public call.
    /// </summary>
    private readonly Internal.ICvadDataProvider _cvadDataProvider;

    public XenDesktopMonitorProvider(string serverIp, NetworkCredential netCred, string unassignedDeliveryGroupId)
    {
      // The ID is checked before any probing, so bad input causes no network calls.
      if (string.IsNullOrEmpty(unassignedDeliveryGroupId))
      {
        throw new ArgumentException(@"Unassigned delivery group ID cannot be null or empty.", nameof(unassignedDeliveryGroupId));
      }

      unassignedDeliveryGroupId = unassignedDeliveryGroupId;
      _cvadDataProvider = CreateDataProvider(serverIp, netCred, unassignedDeliveryGroupId);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "<Pending>")]
    private static Internal.ICvadDataProvider CreateDataProvider(string serverAddress, NetworkCredential networkCredential, string unassignedDeliveryGroupId)
    {
      Log.Debug("Determining CVAD API version ...");
      var callDecorator = new Internal.RestApi.DefaultHttpCallDecorator();
      var errorLogger = new Internal.RestApi.DataCollectorErrorsLogger(callDecorator.Stats);
      // Order matters: the newest version is tried first and the first successful test wins. Only
      // version 4 receives the shared call decorator and error logger.
      var providerConstructorsByApi = new[]
      {
        Tuple.Create<string, Func<Internal.ICvadDataProvider>>("4", () => new Internal.CvadDataProviderV4(serverAddress, networkCredential, unassignedDeliveryGroupId, callDecorator, errorLogger)),
        Tuple.Create<string, Func<Internal.ICvadDataProvider>>("3", () => new Internal.CvadDataProviderV3(serverAddress, networkCredential, unassignedDeliveryGroupId)),
        Tuple.Create<string, Func<Internal.ICvadDataProvider>>("2", () => new Internal.CvadDataProviderV2(serverAddress, networkCredential, unassignedDeliveryGroupId))
      };

      var forcedApiVersion = Internal.SettingsProvider.GetForcedApiVersion();
      foreach (var apiVersionAndConstructor in providerConstructorsByApi)
      {
        // A forced version of "3" skips the entries for 4 and 2. A forced value matching no entry
        // skips every entry and falls through to version 1.
        if (forcedApiVersion != null && apiVersionAndConstructor.Item1 != forcedApiVersion) continue;

        var dataProvider = apiVersionAndConstructor.Item2();
        if (dataProvider.TestConnection())
        {
          Log.Debug("Using CVAD API version: " + apiVersionAndConstructor.Item1);
          return dataProvider;
        }
      }

      // This provider does not get the delivery group ID, and its connection is not tested here.
      return new Internal.CvadDataProviderV1(serverAddress, networkCredential);
    }

    public bool TestConnection()
    {
      return _cvadDataProvider.TestConnection();
    }

    public CommonLibrary.CommonClass.MonitorDataUnit GetData(XDCollectingSettings dataSettings, PSClasses psClasses, bool getPublishedApps = false)
    {
      try
      {
        Log.Debug("enter GetData");
        return _cvadDataProvider.GetData(dataSettings, psClasses, getPublishedApps);
      } 
      catch (Exception e)
      {
        // The message is traced and the exception is rethrown with its stack intact.
        System.Diagnostics.Trace.WriteLine(e.Message);
        throw;
      }       
    }

    public bool DoesSupportODataInstances()
    {
      return _cvadDataProvider.SupportsODataInstances();
    }

    private static readonly ILog Log = LogManager.GetLogger("XenDesktopMonitorProvider");
  }

}
