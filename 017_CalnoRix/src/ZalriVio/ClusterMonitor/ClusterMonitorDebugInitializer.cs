/*
 * Sets up a cluster monitor engine for local debugging without cloud services. The initializer
 * creates a DebugClusterLayerDecorator that serves as both the cluster factory and the
 * configuration source. It passes that decorator and the BypassSettings to the cloud director it
 * builds. SetOrganization fills in organization data and switches to in-memory data services.
 * After the base cluster setup, ClusterInitialized is raised. The director returns fixed local
 * answers: an offline master service, a local configuration service when none are set, localhost
 * as the logon server, no logger URL and no cloud services.
 */
using FolderTreeSync;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Services;
using System;
using System.Linq;

namespace ZalriVio.ClusterMonitor
{
	public class ClusterMonitorDebugInitializer : ClusterMonitorEngineInitializer
	{
		private BypassSettings _bypassSettings;

		/// <summary>
		/// Starts from BypassSettings.Default; SetOrganization later changes fields through this
		/// property.
		/// </summary>
		public ClusterMonitorDebugInitializer()
		{
			clusterDecorator = new DebugClusterLayerDecorator();
			BypassSettings = BypassSettings.Default;
		}

		public BypassSettings BypassSettings
		{
			get { return _bypassSettings; }
			set { _bypassSettings = value; }
		}

		/// <summary>
		/// The casts below need clusterDecorator to still be the DebugClusterLayerDecorator set in
		/// the constructor. secureMonitorsMode becomes the decorator's UseMonitorTokens flag.
		/// </summary>
		public void SetOrganization(Guid orgId, string orgName, string baseAddress, bool secureMonitorsMode)
		{
				BypassSettings.Organization.OrganizationId = orgId;
				BypassSettings.Organization.OrganizationName = orgName;
				// int.MaxValue puts the disconnection limit at the largest value an int can hold.
				BypassSettings.OrgConfig.MaxTimeDisconnectedConfig = int.MaxValue;
				// With this flag set, the director's EnableSoapExtensions no longer calls the base
				// extensions.
				BypassSettings.IsRamDataServices = true;
				((DebugClusterLayerDecorator)clusterDecorator).LocalBaseAddress = baseAddress;
				((DebugClusterLayerDecorator)clusterDecorator).UseMonitorTokens = secureMonitorsMode;
		}

		protected override IZalriVioCloudServicesDirector CreateCloudDirector(paConsoleEngine ret)
		{
			return new DebugClusterMonitorPublicCloudDirecotor(_engine, this.ClusterController, this.BypassSettings, clusterDecorator);
		}

		protected override IClusterFactory CreateClusterFactory()
		{
			// Because the decorator is also the factory, ClusterConfiguration reads from the same
			// object that builds the cluster.
			return clusterDecorator;
		}

		protected override void InitCluster()
		{
			base.InitCluster();
			// Copying the handler to a local keeps an unsubscribe between the null check and the
			// call from leaving a null delegate to invoke.
			var handler = ClusterInitialized;
			if(handler == null)
			{
				return;
			}
			handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raised on each InitCluster call, only after base initialization has finished.
		/// </summary>
		public event EventHandler ClusterInitialized;

		public CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration.ClusterConfiguration ClusterConfiguration
		{
			get
			{
				return this.clusterDecorator.Configuration;
			}
		}
	}

	public class DebugClusterMonitorPublicCloudDirecotor : ClusterMonitorPublicCloudDirector
	{
		private bool _isOnline;
		protected BypassSettings Settings;
		public DebugClusterMonitorPublicCloudDirecotor(paConsoleEngine engine,
			IClusterController clusterController,
			BypassSettings settings,
			ClusterLayerDecorator decorator)
			: base(engine, clusterController, decorator)
		{
			this.clusterController = clusterController;
			this.decorator = decorator;
			Settings = settings;
			// Online state is read once at construction, so later metadata changes do not affect
			// EnableSoapExtensions.
			var metadataProvider = ServiceDirector.GetService<IMonitorMetadataProvider>();
			var metadata = metadataProvider.GetMetadata();
			_isOnline = metadata.IsOnline;
		}

		public override IZalriVioSessionProvider GetSessionProvider()
		{
			return new DebugClusterSessionProvider(engine, clusterController, Settings, decorator);
		}
		/// <summary>
		/// If empty, uses a local configuration service
		/// </summary>
		/// <param name="session"></param>
		/// <returns></returns>
		public override System.Collections.Generic.List<CalnoRix.Configuration.Services.ServiceProviderDescriptor>
			GetConfigurationServices(ZalriVioSession session)
		{
			var list = Settings.ConfigurationServices;
			// Otherwise the list from Settings itself is returned, not a copy, so a caller that
			// changes it changes the settings.
			if (list.Count == 0)
			{
				return new System.Collections.Generic.List<CalnoRix.Configuration.Services.ServiceProviderDescriptor>() { new CalnoRix.Configuration.Services.ServiceProviderDescriptor() { ServiceType = CalnoRix.Configuration.Services.ConfigurationServiceType.Local } };
			}

			return list;
		}

		public override System.Collections.Generic.List<CalnoRix.ZalriVio.Client.MasterService.MasterServiceProvider> GetMasterServices(ZalriVioSession session)
		{
			// Each call builds a new list holding a single Offline master service provider,
			// whatever the session.
			return new System.Collections.Generic.List<CalnoRix.ZalriVio.Client.MasterService.MasterServiceProvider>()
			{
				new CalnoRix.ZalriVio.Client.MasterService.MasterServiceProvider()
				{
					ServiceType = CalnoRix.ZalriVio.Client.MasterService.MasterServiceType.Offline
				}
			};
		}

		public override Calnorix.ZalriVio.Master.Client.Identifier CreateClientIdentifier(ZalriVioSession session)
		{
			// The base identifier is kept and only its MonitorId is replaced.
			var ret = base.CreateClientIdentifier(session);
			MonitorMetadata metadata = ServiceDirector.GetService<IMonitorMetadataProvider>().GetMetadata();
			// The engine's client model must hold an entry whose NetBios and Port match this
			// machine's metadata, and its ClientId must be a GUID string, since the match is
			// dereferenced and parsed directly.
			var client = engine.MonitorClientsComponent.Model
				.FirstOrDefault(c => {
					return (c.NetBios == metadata.ComputerName && c.Port == metadata.Port);
				});
			ret.MonitorId = Guid.Parse(client.ClientId);
			return ret;
		}
		public override CalnoRix.Configuration.Services.IServiceClientFactory<ZalriVio.Configuration.Client.IConfigurationServiceClient> 
			GetConfigurationServiceClientFactory(ZalriVioSession session)
		{
			return new ServiceClientFactory2();
		}

		protected override void EnableSoapExtensions()
		{
			// SOAP extensions stay off when the monitor is offline or when RAM data services are
			// on, as SetOrganization sets them.
			if (_isOnline)
			{
				if (!Settings.IsRamDataServices)
				{
					base.EnableSoapExtensions();
				}
			}
		}
		public override string GetLogonServer()
		{
			// Logon always targets the local machine, whatever the settings.
			return "localhost";
		}

		public override void ResetLogonServer()
		{
			base.ResetLogonServer();
		}

		public override string GetLoggerUrl()
		{
			return null;
		}

		public override bool IsUsingCloudServices()
		{
			return false;
		}
	}
}
