/*
 * Collects a snapshot of cloud monitoring data and times remote PowerShell queries through a set
 * of service clients. Connect builds a token provider from CustomerId, ClientId and SecretKey,
 * builds every client on it, then generates a token. Both public methods call Connect first when
 * Auth is still null. GetSnapshotAsync runs one delegate per data source concurrently, each
 * filling part of a shared Snapshot when its CollectionOptions flags allow, and logs failures
 * instead of throwing them. InvokePowerShellAsync runs broker commands in parallel and writes each
 * duration, or a cleared flag on failure, back onto the options object.
 */
using Cloud.Obrotro.Monitor.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObviNex.API.Clients;
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.Model;
using AppInstanceDescriptor = ObviNex.API.Models.ApplicationInstanceDescriptor;
using ObviNex.API.Models;
using ObviNex.Authentication;

namespace ObviNex.API
{
  public class TestDataCollector
  {
    /// <summary>
    /// Every client field stays null until Connect runs, and Auth being null is the only sign used
    /// to decide whether to connect.
    /// </summary>
    private TokenProvider _authToken;
    private PlatformClient _platformClient;
    private ODataClient _oDataClient;
    private SoapClient _soapClient;
    private MonitorClient _monitorClient;
    private PowerShellClient _psClient;
    private ElasticSearchClient _elasticSearchClient;
    /// <summary>
    /// One fault state is kept per collector and passed to every monitor-client query, so all
    /// snapshots taken by this instance share it.
    /// </summary>
    private DataCollectionFaultsState _oDataFaultsState = new DataCollectionFaultsState();

    /// <summary>
    /// Static, so every collector instance logs through the same "oDataClient" logger.
    /// </summary>
    public static readonly ILog log = LogManager.GetLogger("oDataClient");

    public TokenProvider Auth
    {
      get { return _authToken; }
      private set { _authToken = value; }
    }
    public string CustomerId { get; set; }
    public string ClientId { get; set; }
    public string SecretKey { get; set; }

    public int ParallelDegree { get; set; }

    public TestDataCollector()
    {

    }

    /// <summary>
    /// The ElasticSearch client is built on the OData client, so _oDataClient must be created
    /// before it. The token is generated only after every client holds the provider.
    /// </summary>
    public async Task Connect()
    {
      log.Info("Connecting...");
      Auth = new TokenProvider(CustomerId, ClientId, SecretKey);
      _platformClient = new PlatformClient(Auth);
      _oDataClient = ODataClientFactory.Create(Auth, _platformClient);
      _soapClient = new SoapClient(Auth);
      _monitorClient = new MonitorClient(Auth, "9.1");
      _psClient = new PowerShellClient(Auth);
      _elasticSearchClient = new ElasticSearchClient(_oDataClient, HttpCallDecoratorFactory.DefaultDecorator, new EsResourceDescriptorResolver());
      await Auth.Generate();
    }

    /// <summary>
    /// Gets all available snapshot options from the cloud
    /// </summary>
    /// <returns></returns>
    public async Task<Snapshot> GetSnapshotAsync(CollectionOptions options)
    {
      // Connects lazily on first use, so callers may skip calling Connect themselves.
      if (Auth == null)
        await Connect();

      var l_expand = options.Expand;
      var l_queryAppInstances = options.FilterAppInstancesBySessionState;
      var l_readAllPages = options.ReadAllPages;


      // A default CancellationToken can never be cancelled, so the health check cannot be cut
      // short.
      var ct = new CancellationToken();
      // Runs outside any try, so a failing health check reaches the caller before any data call
      // starts.
      await _elasticSearchClient.AssertHealthyCollection(ct);


      var snapshot = new Snapshot();

      // Some delegates write the same property under mutually exclusive flags. Sites comes from
      // REST when QueryRest is set, or from SOAP when QueryRest is off and UseSoapForAppData is
      // on. AppInstances comes from SOAP or from the monitor client depending on
      // UseSoapForAppData.
      var calls = new List<Func<Task>>
      {
        async () =>
        {
          if (!options.QueryRest) return;

          snapshot.Sites = await _platformClient.ListSites(HttpCallDecoratorFactory.DefaultDecorator);
        },
        async () =>
        {
          if (!options.QueryRest) return;
          snapshot.Zones = (await _platformClient.ListResourceLocations(HttpCallDecoratorFactory.DefaultDecorator))
            .ItemsToSet();
        },
        async () =>
        {
          if (!options.QueryRest) return;
          snapshot.ConnectionServers = (await _platformClient.ListConnectionServers(HttpCallDecoratorFactory.DefaultDecorator))
              .ItemsToSet();
        },
        async () =>
        {
          if (!options.QueryRest) return;
          snapshot.DeliveryGroups = (await _oDataClient.ListDeliveryGroups(HttpCallDecoratorFactory.DefaultDecorator))
            .ItemsToSet();
        },
        async () =>
        {
          // Both oDataAppInstances and UseSoapForAppData must be true. With UseSoapForAppData
          // false, app instances are read by the monitor-client delegate instead.
          if (!options.oDataAppInstances) return;
          if (!options.UseSoapForAppData) return;
          snapshot.AppInstances = await _soapClient.GetAppInstances(HttpCallDecoratorFactory.DefaultDecorator, options);
        },
        async () =>
        {
          if (options.QueryRest || !options.UseSoapForAppData) return;
          snapshot.Sites = (await _soapClient.GetSite(HttpCallDecoratorFactory.DefaultDecorator))
              .ItemToSet();
        },
        async () =>
        {
          if (!options.oDataCatalogs) return;
          snapshot.Catalogs = await _soapClient.GetCatalogs(HttpCallDecoratorFactory.DefaultDecorator, options);
        },
        async () =>
        {
          // The monitor queries run one after another inside this delegate. If one throws, the
          // properties already set are kept and the later ones stay unassigned.
          try
          {
            // BypassODataClient gates all five monitor-client queries together.
            if (!options.BypassODataClient) return;

            // The resolved descriptor is passed to the machine, session and app-instance queries,
            // but not to the user or application queries.
            var descriptor = _elasticSearchClient.ResourceDescriptor;

            if (options.oDataMachine)
            {
              snapshot.Machines = (await _monitorClient.GetMachines(HttpCallDecoratorFactory.DefaultDecorator, descriptor, options.DefaultOdataPageSize, _oDataFaultsState))
                .Values.ItemsToSet();
            }

            if (options.oDataSessions)
            {
              snapshot.Sessions = (await _monitorClient.GetSessions(HttpCallDecoratorFactory.DefaultDecorator, descriptor, options.DefaultOdataPageSize, _oDataFaultsState))
                .Values.ItemsToSet();
            }

            if (options.oDataUsers)
            {
              snapshot.Users = (await _monitorClient.GetUsers(HttpCallDecoratorFactory.DefaultDecorator, options.DefaultOdataPageSize, _oDataFaultsState))
                .Values.ItemsToSet();
            }

            if (options.oDataApps)
            {
              snapshot.Applications = (await _monitorClient.GetApplications(HttpCallDecoratorFactory.DefaultDecorator, options.DefaultOdataPageSize, _oDataFaultsState))
                .Values.ItemsToSet();
            }

            // The !UseSoapForAppData check keeps this write from racing the SOAP delegate on
            // AppInstances.
            if (options.oDataAppInstances && !options.UseSoapForAppData)
            {
              snapshot.AppInstances = (await _monitorClient.GetApplicationInstances(HttpCallDecoratorFactory.DefaultDecorator, descriptor, options.DefaultOdataPageSize, _oDataFaultsState))
                .Values.Select(instance => AppInstanceDescriptor.Convert(instance)).ItemsToSet();
            }
          }
          catch (Exception ex)
          {
            log.Error("Error while querying oData.", ex);
          }
        }
      };

      // Task.Run starts every delegate at once on the thread pool. Each delegate's exception is
      // caught and logged here, so one failed source never faults WhenAll and the other parts are
      // still filled.
      await Task.WhenAll(calls.Select(async func =>
      {
        try
        {
          await Task.Run(func);
        }
        catch (Exception ex)
        {
          log.Error(string.Format("Error querying data:{0}", ex));
        }
      }));


      // May be partial, holding only the parts whose flags were set and whose calls succeeded.
      return snapshot;
    }

    /// <summary>
    /// Uses options as both input and output. It returns true once every command has finished;
    /// per-command failures show only as cleared flags.
    /// </summary>
    public async Task<bool> InvokePowerShellAsync(PowerShellOptions options)
    {
      if (Auth == null)
        await Connect();

      // Each delegate runs only if its flag is set. On success it stores the returned duration. On
      // any exception it clears its own flag and leaves the duration as it was, so the caller can
      // tell which commands failed.
      var callsBatch1 = new List<Func<Task>>
      {
        async () =>
        {
          if (!options.QueryMachines) return;
          try
          {
            options.QueryMachinesDuration = await _psClient.RunPS("Get-BrokerMachine");
          }
          catch (Exception)
          {
            options.QueryMachines = false;
          }
        },
        async () =>
        {
          if (!options.QuerySessions) return;
          try
          {
            options.QuerySessionsDuration = await _psClient.RunPS("Get-BrokerSession");
          }
          catch (Exception)
          {
            options.QuerySessions = false;
          }
        },
        async () =>
        {
          if (!options.QuerySites) return;
          try
          {
            options.QuerySitesDuration = await _psClient.RunPS("Get-BrokerSite");
          }
          catch (Exception)
          {
            options.QuerySites = false;
          }
        },
        async () =>
        {
          if (!options.QueryApplications) return;
          try
          {
            options.QueryApplicationsDuration = await _psClient.RunPS("Get-BrokerApplication");
          }
          catch (Exception)
          {
            options.QueryApplications = false;
          }
        },
        async () =>
        {
          if (!options.QueryAppInstances) return;
          try
          {
            options.QueryAppInstancesDuration = await _psClient.RunPS("Get-BrokerApplicationInstance");
          }
          catch (Exception)
          {
            options.QueryAppInstances = false;
          }
        },
        async () =>
        {
          if (!options.QueryDesktopGroup) return;
          try
          {
            options.QueryDesktopGroupDuration = await _psClient.RunPS("Get-BrokerDesktop");
          }
          catch (Exception)
          {
            options.QueryDesktopGroup = false;
          }
        },
        async () =>
        {
          if (!options.QueryConfigZone) return;
          try
          {
            options.QueryConfigZoneDuration = await _psClient.RunPS("Get-BrokerConfigZone");
          }
          catch (Exception)
          {
            options.QueryConfigZone = false;
          }
        },
        async () =>
        {
          if (!options.QueryConfigEdge) return;
          try
          {
            options.QueryConfigEdgeDuration = await _psClient.RunPS("Get-ConfigEdgeServer");
          }
          catch (Exception)
          {
            options.QueryConfigEdge = false;
          }
        }
      };

      // Each delegate catches its own exceptions, so this wait only sees errors thrown outside
      // them. The delegates write distinct options properties, so none overwrite one another.
      await Task.WhenAll(callsBatch1.Select(func => Task.Run(func)));

      return true;
    }
  }
}
