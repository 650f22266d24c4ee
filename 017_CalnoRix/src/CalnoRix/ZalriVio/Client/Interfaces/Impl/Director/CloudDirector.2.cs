/*
 * Works out, for a cloud session, where each backend service lives, and builds the client
 * factories and provider descriptors the client uses to reach them. Most list builders read the
 * organization's OrgConfigInfo from the session, take one URL pattern from CloudMetadata or the
 * org's ServicesUrl map, and apply string.Format to it with each ConfigurationServers entry; the
 * entry's int key becomes the descriptor priority. Factory builders instead wrap lambdas that read
 * the session's URL, JWT and user name each time they run. Two configuration URLs can be
 * overridden from HKLM values, read once per process through Lazy fields. A mode detector made in
 * the constructor answers the offline and on-premises queries.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using log4net;

using Microsoft.Win32;

using ZalriVio.AgentState.Client;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.IncidentsReporter.Client;
using ZalriVio.IndependentSites.Client;
using ZalriVio.OutboundSecurity.Client;
using ZalriVio.SBA.Store.Client;
using ZalriVio.StreamingSchema.Clients;

using CalnoRix.Collections;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.CUCatalogService.Core;
using CalnoRix.ZalriVio.Client.CUCatalogService.Wcf;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;
using CalnoRix.ZalriVio.Client.Incidents.WSClient;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.IncidentsViewer.Communication;
using CalnoRix.ZalriVio.SessionProviders;
using UserManagement.DataContracts.Organization;
using ConfigurationServiceClientFactory = CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories.ConfigurationServiceClientFactory;

#endregion

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director
{
	public abstract partial class CloudDirector : Core.Services.WebServicesController, IZalriVioCloudServicesDirector, IZalriVioModeDetectorDetector
	{
		/// <summary>
		/// Host name returned by the download, documentation and purchase server getters.
		/// </summary>
		private static readonly string CloudHost = "fe.zalrivio.com";
		/// <summary>
		/// Pattern with one placeholder, filled with the current session's AffectiveLoginServer in
		/// GetLoggerUrl.
		/// </summary>
		private static readonly string DefaultLoggerUrl = "https://{0}/ZalriVioEventsReporter.WS.Proxy/ZalriVioEventsServiceWS.asmx";
		/// <summary>
		/// Subkey under HKLM that GetRegistryKey opens for both URL overrides.
		/// </summary>
		private static readonly string ConsoleRegistrySubKey = "SOFTWARE\\CalnoRix\\ZalriVio\\Console";
		/// <summary>
		/// Lazy, so the registry is read only on the first access to Value and the result is kept
		/// for the life of the process; a later registry change has no effect until restart. Null,
		/// empty or whitespace means no override.
		/// </summary>
		private static readonly Lazy<string> ConfigurationServiceOverriddenUrl = new Lazy<string>(CloudConsoleRegistryPath);
		/// <summary>
		/// Same once-per-process override as above, for the common configuration service, read from
		/// the IndependentSitesRegistryKeyValue value.
		/// </summary>
		private static readonly Lazy<string> CommonConfigurationServiceOverriddenUrl = new Lazy<string>(IndependentSitesRegistryPath);
		private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.ServicesDirector");

		/// <summary>
		/// Gets the director for client server communication.
		/// </summary>
		/// <value>
		/// The director.
		/// </value>
		public static IZalriVioCloudServicesDirector Director
		{
			// Resolved from the service registry on every access rather than cached, so it returns
			// whatever director is registered at that moment.
			get
			{
				return Services.ServiceDirector.GetService<IZalriVioCloudServicesDirector>();
			}
		}

		protected CloudDirector(paConsoleEngine engine, IServiceTypeResolver serviceTypeResolver = null)
		{
			// One GUID per director instance; every Identifier built by CreateClientIdentifier on
			// this instance carries the same ClientId.
			clientIdentifierGuid = Guid.NewGuid();
			this.engine = engine;
			// With no resolver passed, a MasterServiceTypeResolver is built; GetMasterServices
			// depends on it for both the master URL pattern and the service type enum.
			masterServiceTypeResolver = serviceTypeResolver ?? new MasterServiceTypeResolver(null);
			modeDetector = new ZalriVioModeDetectorDetector();
			// Fetched once here; CreateClientIdentifier and UpdateSiteOnIdentifier use this stored
			// instance.
			independentSitesHelper = Services.ServiceDirector.GetService<IIndependentSitesHelper>();
		}

		/// <summary>
		/// Virtual so derived directors can point these three servers at another host.
		/// </summary>
		public virtual string GetDownloadServer()
		{
			return CloudHost;
		}

		//Document Server = Download Server for Public Cloud
		public virtual string GetDocumentationServer()
		{
			return CloudHost;
		}

		public virtual string GetPurchaseServer()
		{
			return CloudHost;
		}
	   

	    /// <summary>
	    /// When true, GetConfigurationServices replaces every descriptor with a local WCF endpoint
	    /// and stops after the first one.
	    /// </summary>
	    private static bool DevMode = false;

		/// <summary>
		/// Returns an empty list when OrgInfo is null or has no ConfigurationServers. Otherwise
		/// each entry gives one descriptor: with pattern "{0}/cfg" and entry {2, "eu1"}, the
		/// Address is "eu1/cfg" and the Priority is 2. The order follows the dictionary's
		/// enumeration.
		/// </summary>
		public virtual List<Configuration.Services.ServiceProviderDescriptor> GetConfigurationServices(ZalriVioSession session)
		{
			log.Debug("GetConfigurationServices");
			List<Configuration.Services.ServiceProviderDescriptor> result = new List<Configuration.Services.ServiceProviderDescriptor>();

			CalnoRix.ZalriVio.Client.Interfaces.Impl.OrganizationContext orgContext = session.OrganizationContext;
			UserManagement.DataContracts.Organization.OrgConfigInfo orgInfo = orgContext.OrgInfo;

			if (orgInfo == null)
			{
				return result;
			}
			CalnoRix.Collections.SynchronizedDictionary<int, string> list = orgInfo.ConfigurationServers;

			if (list != null)
			{
				// An org-specific pattern takes precedence; the cloud-wide metadata pattern is
				// used only when the org has none.
				string configUrl = orgInfo.ConfigurationServerUrl;
				if (string.IsNullOrEmpty(configUrl))
				{
					configUrl = CloudMetadataProvider.Provider.GetCloudMetadata().ConfigurationUrl;
				}

				// Computed once outside the loop, so every descriptor shares the same ServiceType.
				Configuration.Services.ConfigurationServiceType serviceType = GetServiceType(orgInfo.SvcType);

				foreach (KeyValuePair<int, string> configServerOrgType in list)
				{

					string url = configServerOrgType.Value;
					url = string.Format(configUrl, url);

					int priority = configServerOrgType.Key;
					Configuration.Services.ServiceProviderDescriptor descriptor = new Configuration.Services.ServiceProviderDescriptor();



					descriptor.Address = url;
					descriptor.ServiceType = serviceType;
					descriptor.Priority = priority;

					if (DevMode)
					{
						descriptor.ServiceType = Configuration.Services.ConfigurationServiceType.Wcf;
						descriptor.Address = "http://localhost/Configuration.8.0.WS/ConfigurationService.svc";
					}

					result.Add(descriptor);

					if (DevMode)//In run path do not allow more than one service in list (became it will be refreshed and will override url)
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Looks up a named service URL in the org's ServicesUrl map. When OrgInfo is null or the
		/// name is absent it returns DefaultOutboundSecurityServerUrl, which several factory
		/// getters below compare against to mean "not configured".
		/// </summary>
		private static string GetEnvironmentServerUrl(ZalriVioSession session, string serviceWithName)
		{
			UserManagement.DataContracts.Organization.OrgConfigInfo orgInfo = session.OrganizationContext.OrgInfo;
			if (orgInfo != null && orgInfo.ServicesUrl.ContainsKey(serviceWithName))
			{
				return orgInfo.ServicesUrl[serviceWithName];
			}

			else
			{
				return DefaultOutboundSecurityServerUrl;
			}
		}

		public virtual Configuration.Services.IServiceClientFactory<IConfigurationServiceClient> GetConfigurationServiceClientFactory(ZalriVioSession session)
		{
			// The lambdas are evaluated when the factory asks for them, not here, so a later
			// change to the session's org info, JWT or account is picked up without building a new
			// factory.
			Func<string> urlProvider = () =>
			{
				// A registry override, when present, wins over the org's ConfigurationK8sService
				// URL.
				if (string.IsNullOrWhiteSpace(ConfigurationServiceOverriddenUrl.Value))
				{
					return GetEnvironmentServerUrl(session, "ConfigurationK8sService");
				}
				else
				{
					return ConfigurationServiceOverriddenUrl.Value;
				}
			};

			Func<string> jwtProvider = () =>
			{
				return session.Jwt;
			};

			Func<string> userNameProvider = () =>
			{
				return session.AccountContext.Account.UserName;
			};

			// OrganizationId is read now and fixed in the factory, unlike the URL, JWT and user
			// name.
			return new ConfigurationServiceClientFactory(Core.Services.WebServicesController.Controller, session.OrganizationContext.Organization.OrganizationId, urlProvider, jwtProvider, userNameProvider);
		}

		public virtual Configuration.Services.IServiceClientFactory<ICommonConfigurationServiceClient> GetCommonConfigurationServiceClientFactory(ZalriVioSession session)
		{
			Func<string> urlProvider = () =>
			{
				// Same override-then-org lookup as the configuration factory, with its own
				// registry value and service name.
				if (string.IsNullOrWhiteSpace(CommonConfigurationServiceOverriddenUrl.Value))
				{
					return GetEnvironmentServerUrl(session, "CommonConfigurationK8sService");
				}
				else
				{
					return CommonConfigurationServiceOverriddenUrl.Value;
				}
			};

			Func<string> jwtProvider = () =>
			{
				return session.Jwt;
			};

			Func<string> userNameProvider = () =>
			{
				return session.AccountContext.Account.UserName;
			};

			return new CommonConfigurationServiceClientFactory(Core.Services.WebServicesController.Controller, session.OrganizationContext.Organization.OrganizationId, urlProvider, jwtProvider, userNameProvider);
		}

		public virtual Configuration.Services.IServiceClientFactory<global::ZalriVio.UM.ShadowAccounts.Client.IUmShadowAccountsClient> GetCoreUmShadowAccountsServiceClientFactory(ZalriVioSession session)
		{
			// No registry override and no sentinel check here: an org without
			// UmShadowAccountsK8sService gets a factory pointing at
			// DefaultOutboundSecurityServerUrl.
			Func<string> urlProvider = () => GetEnvironmentServerUrl(session, "UmShadowAccountsK8sService");

			Func<string> jwtProvider = () =>
			{
				return session.Jwt;
			};

			return new UmShadowAccountsClientFactory(Core.Services.WebServicesController.Controller, session.OrganizationContext.Organization.OrganizationId, urlProvider, jwtProvider);
		}

		public virtual Configuration.Services.IServiceClientFactory<paClient.Core.Identities.IAccountIdentitiesManager> GetCoreIdentitiesServiceClientFactory(ZalriVioSession session)
		{
			// This factory takes the whole session and reads what it needs from it.
			return new IdentitiesClientFactory(session);
		}

		public virtual Configuration.Services.IServiceClientFactory<IMonitorOutboundSecurityServiceClient> GetOutboundSecurityServiceClientFactory(ZalriVioSession session)
		{
			Func<string> urlProvider = () => GetEnvironmentServerUrl(session, "OutboundSecurityK8sService");

			Func<string> jwtProvider = () =>
			{
				return session.Jwt;
			};
			// The URL provider is invoked once now to decide availability; when the org has no
			// OutboundSecurityK8sService entry the fallback comes back and the method returns
			// null, so callers must handle a null factory.
			if (urlProvider() == DefaultOutboundSecurityServerUrl)
			{
				return null;
			}
			return new OutboundSecurityServiceClientFactory(Core.Services.WebServicesController.Controller, session.OrganizationContext.Organization.OrganizationId, urlProvider, jwtProvider);
		}
		public virtual Configuration.Services.IServiceClientFactory<global::ZalriVio.BrokerDiscovery.Client.IBrokerDiscoveryServiceClient> GetBrokerDiscoveryServiceClientFactory(ZalriVioSession session)
		{
			Func<string> urlProvider = () => GetEnvironmentServerUrl(session, "BrokerDiscoveryK8sService");

			Func<string> jwtProvider = () =>
			{
				return session.Jwt;
			};
			// The same null-when-unconfigured rule, keyed on BrokerDiscoveryK8sService.
			if (urlProvider() == DefaultOutboundSecurityServerUrl)
			{
				return null;
			}
			return new BrokerDiscoveryServiceClientFactory(Core.Services.WebServicesController.Controller, session.OrganizationContext.Organization.OrganizationId, urlProvider, jwtProvider);
		}

		public Configuration.Services.IServiceClientFactory<IStreamingSchemaClient> GetStreamingSchemaClientFactory(ZalriVioSession session, string address)
		{
			// The caller supplies the address; it is captured as is and never looked up in the
			// org's service map.
			var urlProvider = new Func<string>(() =>
			{
				return address;
			});
			var jwtProvider = new Func<string>(() =>
			{
				return session.Jwt;
			});
			return new StreamingServiceClientFactory(Core.Services.WebServicesController.Controller, session.OrganizationContext.Organization.OrganizationId, urlProvider, jwtProvider);
		}

		public Configuration.Services.IServiceClientFactory<IAgentStateServiceClient> GetAgentStateServiceClientFactory(ZalriVioSession session)
		{
			Func<string> urlProvider = () => GetEnvironmentServerUrl(session, "AgentStateK8sService");
			Func<string> jwtProvider = () =>
			{
				return session.Jwt;
			};
			// Returns null when the org has no AgentStateK8sService entry.
			if (urlProvider() == DefaultOutboundSecurityServerUrl)
			{
				return null;
			}
			return new AgentStateServiceClientFactory(Core.Services.WebServicesController.Controller, session.OrganizationContext.Organization.OrganizationId, urlProvider, jwtProvider);
		}

		public Configuration.Services.IServiceClientFactory<IIndependentSitesClient> GetIndependentSitesServiceClientFactory(ZalriVioSession session)
		{
			Func<string> urlProvider = () => GetEnvironmentServerUrl(session, "IndependentSitesK8sService");
			Func<string> jwtProvider = () =>
			{
				return session.Jwt;
			};
			// Returns null when the org has no IndependentSitesK8sService entry.
			if (urlProvider() == DefaultOutboundSecurityServerUrl)
			{
				return null;
			}
			return new IndependentSitesServiceClientFactory(Core.Services.WebServicesController.Controller, session.OrganizationContext.Organization.OrganizationId, urlProvider, jwtProvider);
		}

		public virtual Configuration.Services.IServiceClientFactory<ISbaStoreClient> GetSbaStoreClientFactory(ZalriVioSession session)
		{
			Func<string> urlProvider = () => GetEnvironmentServerUrl(session, "SbaStoreK8sService");
			Func<string> jwtProvider = () =>
			{
				return session.Jwt;
			};
			// Unlike the agent state and independent sites getters, this one always returns a
			// factory, even when the URL falls back to the default.
			return new SbaStoreClientFactory(Core.Services.WebServicesController.Controller, session.OrganizationContext.Organization.OrganizationId, urlProvider, jwtProvider);
		}

		public Configuration.Services.IServiceClientFactory<IIncidentsReporterClient> GetIncidentReporterClientFactory(ZalriVioSession session, string address)
		{
			var urlProvider = new Func<string>(() =>
			{
				return address;
			});
			var jwtProvider = new Func<string>(() =>
			{
				return session.Jwt;
			});
			// Built like the streaming schema factory: the URL is whatever address the caller
			// passed.
			return new IncidentReporterClientFactory(Core.Services.WebServicesController.Controller, session.OrganizationContext.Organization.OrganizationId, urlProvider, jwtProvider);
		}

		/// <summary>
		/// Gets a list of Incident servers for the specific organization .
		/// </summary>
		public virtual List<IncidentServiceProvider> GetIncidentsServices(ZalriVioSession session)
		{
			List<IncidentServiceProvider> result = new List<IncidentServiceProvider>();

			CalnoRix.ZalriVio.Client.Interfaces.Impl.OrganizationContext orgContext = session.OrganizationContext;
			UserManagement.DataContracts.Organization.OrgConfigInfo orgInfo = orgContext.OrgInfo;

			if (orgInfo == null)
			{
				return result;
			}
			CalnoRix.Collections.SynchronizedDictionary<int, string> list = orgInfo.ConfigurationServers;

			if (list != null)
			{
				// The cloud-wide pattern is the default; an org-level "IncidentsService" entry
				// replaces it for all servers of this org.
				string incidentsReporterUrl = CloudMetadataProvider.Provider.GetCloudMetadata().IncidentsReporterUrl;
				if (orgInfo.ServicesUrl.ContainsKey("IncidentsService"))
					incidentsReporterUrl = orgInfo.ServicesUrl["IncidentsService"];

				// Computed once for the whole list; see GetIncidentServiceType for how
				// dual-uploader mode forces Offline.
				IncidentServiceType serviceType = GetIncidentServiceType(orgInfo.SvcType);

				foreach (KeyValuePair<int, string> incidentsReporter in list)
				{

					string url = incidentsReporter.Value;
					url = string.Format(incidentsReporterUrl, url);

					int priority = incidentsReporter.Key;
					IncidentServiceProvider descriptor = new IncidentServiceProvider();

					descriptor.Address = url;
					descriptor.ServiceType = serviceType;
					descriptor.Priority = priority;

					result.Add(descriptor);

				}
			}

			return result;
		}

		/// <summary>
		/// Gets a list of master servers for the specific organization .
		/// </summary>
		public virtual List<MasterServiceProvider> GetMasterServices(ZalriVioSession session)
		{
			List<MasterServiceProvider> result = new List<MasterServiceProvider>();
			Calnorix.ZalriVio.Master.Client.ServiceTypeEnum masterOrOffline;
			CalnoRix.ZalriVio.Client.Interfaces.Impl.OrganizationContext orgContext = session.OrganizationContext;
			UserManagement.DataContracts.Organization.OrgConfigInfo orgInfo = orgContext.OrgInfo;

			if (orgInfo == null)
			{
				return result;
			}

			CalnoRix.Collections.SynchronizedDictionary<int, string> list = orgInfo.ConfigurationServers;
			if (list != null)
			{
				// The resolver returns the URL pattern and, through the out parameter, a
				// ServiceTypeEnum; both are shared by every descriptor in the loop. It is called
				// only when ConfigurationServers is non-null.
				string masterUrl = masterServiceTypeResolver.Resolve(session.OrganizationContext.OrgInfo.ServicesUrl, out masterOrOffline);

				MasterServiceType serviceType = GetMasterServiceType(orgInfo.SvcType);

				foreach (KeyValuePair<int, string> masterServerOrgType in list)//'int' is Priority
				{
					string url = masterServerOrgType.Value;
					url = string.Format(masterUrl, url);
					int priority = masterServerOrgType.Key;
					MasterServiceProvider descriptor = new MasterServiceProvider();
					descriptor.Address = url;
					descriptor.ServiceTypeEnum = masterOrOffline;
					descriptor.ServiceType = serviceType;
					descriptor.Priority = priority;
					// Logs one line per descriptor at debug level, so the chosen addresses can be
					// traced.
					log.Debug(String.Format("MasterServiceProvider Address={0} svc.ServiceType={1} svc.Priority={2} has been created", descriptor.Address, descriptor.ServiceType, descriptor.Priority));
					result.Add(descriptor);
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the MasterBrokerURL value as a string, or null when the subkey or the value is
		/// missing or the read throws; the exception is logged as a warning and not rethrown.
		/// </summary>
		private static string GetMasterBrokerURLFromRegistry()
		{
			try
			{
				using (RegistryKey regScan = Registry.LocalMachine.OpenSubKey(MasterBrokerRegistrySubKey))
				{
					if (regScan != null)
					{
						string urlKeyName = "MasterBrokerURL";
						var url = regScan.GetValue(urlKeyName, null);
						log.Debug(String.Format("got url={0} from registry={1}:{2}", url, MasterBrokerRegistrySubKey, urlKeyName));
						return url == null ? null : Convert.ToString(url);
					}
				}
			}
			catch (Exception ex)
			{
				log.Warn("Failed at GetMasterBrokerURLFromRegistry.", ex);
			}

			return null;
		}

		/// <summary>
		/// Gets the list of core catalog services.
		/// </summary>
		/// <returns>The list of core catalog services</returns>
		public virtual List<CUCatalogService.ICuCatalogClientFactory> GetCatalogServices(ZalriVioSession session)
		{
			// Indexes ServicesUrl directly, so it would throw if the key were absent; it is only
			// handed to the core factory below after ContainsKey confirms the key.
			var urlProvider = new Func<string>(() =>
			{
				var config = session.OrganizationContext.OrgInfo.ServicesUrl["CuCatalogK8sService"];
				return config;
			});

			var jwtProvider = new Func<string>(() =>
			{
				return session.Jwt;
			});

			List<CUCatalogService.ICuCatalogClientFactory> result = new List<CUCatalogService.ICuCatalogClientFactory>();

			CalnoRix.ZalriVio.Client.Interfaces.Impl.OrganizationContext orgContext = session.OrganizationContext;
			UserManagement.DataContracts.Organization.OrgConfigInfo orgInfo = orgContext.OrgInfo;

			if (orgInfo == null)
			{
				return result;
			}
			// When the org has a CuCatalogK8sService entry, a single core factory is returned and
			// the per-server WCF factories are never built.
			if (session.OrganizationContext.OrgInfo.ServicesUrl.ContainsKey("CuCatalogK8sService"))
			{
				CoreCuCatalogClientFactory coreCuCatalogClientFactory = new CoreCuCatalogClientFactory(urlProvider, jwtProvider);
				result.Add(coreCuCatalogClientFactory);
				return result;
			}

			CalnoRix.Collections.SynchronizedDictionary<int, string> list = orgInfo.ConfigurationServers;

			if (list != null)
			{
				string catalogUrl = CloudMetadataProvider.Provider.GetCloudMetadata().CatalogUrl;

				foreach (KeyValuePair<int, string> catalogServer in list)
				{
					string url = catalogServer.Value;
					url = string.Format(catalogUrl, url);

					int priority = catalogServer.Key;
					WcfCuCatalogClientFactory clientFactory = new WcfCuCatalogClientFactory();
					clientFactory.Address = url;
					// Clamps non-positive priorities: 0 or -3 become 1, while 4 stays 4.
					clientFactory.Priority = Math.Max(priority, 1); //WCF doesn't have Default option, so I use 1 as default here
					result.Add(clientFactory);
				}
			}

			return result;
		}

		/// <summary>
		/// Prefers the audit URL from the login engine, used only when the registered session
		/// provider is a PublicCloudSessionProvider; an empty or null value there falls back to the
		/// cloud metadata URL.
		/// </summary>
		public virtual string GetAuditingUrl()
		{
			var centralizedAuditURL = string.Empty;

			var sessionProvider = Services.ServiceDirector.GetService<IZalriVioSessionProvider>();
			if (sessionProvider != null)
			{
				var sessionProviderByScope = sessionProvider as PublicCloudSessionProvider;
				if (sessionProviderByScope != null)
					centralizedAuditURL = sessionProviderByScope.LoginEngine.CentralizedAuditURL;
			}

			if (string.IsNullOrEmpty(centralizedAuditURL))
				centralizedAuditURL = CloudMetadataProvider.Provider.GetCloudMetadata().CentralizedAuditURL;

			return centralizedAuditURL;
		}
		/// <summary>
		/// Same per-server shape as the other list builders; an org "UploaderService" entry
		/// overrides the metadata pattern for every server.
		/// </summary>
		public virtual List<HRUploaderServiceProvider> GetHRUploaderServices(ZalriVioSession session)
		{
			List<HRUploaderServiceProvider> result = new List<HRUploaderServiceProvider>();

			CalnoRix.ZalriVio.Client.Interfaces.Impl.OrganizationContext orgContext = session.OrganizationContext;
			UserManagement.DataContracts.Organization.OrgConfigInfo orgInfo = orgContext.OrgInfo;

			if (orgInfo == null)
			{
				return result;
			}
			CalnoRix.Collections.SynchronizedDictionary<int, string> list = orgInfo.ConfigurationServers;

			if (list != null)
			{
				string uploaderUrl = CloudMetadataProvider.Provider.GetCloudMetadata().UploaderUrl;

				HRUploaderServiceType serviceType = GetHRUploaderServiceType(orgInfo.SvcType);

				if (session.OrganizationContext.OrgInfo.ServicesUrl.ContainsKey("UploaderService"))
					uploaderUrl = session.OrganizationContext.OrgInfo.ServicesUrl["UploaderService"];

				string offlineServerUrl = null;

				foreach (KeyValuePair<int, string> uploader in list)
				{
					// offlineServerUrl starts as null and is not assigned before the loop, so each
					// entry's own server name is formatted into the pattern.
					string url = (offlineServerUrl == null) ? uploader.Value : offlineServerUrl;
					url = string.Format(uploaderUrl, url);

					int priority = uploader.Key;
					HRUploaderServiceProvider descriptor = new HRUploaderServiceProvider();

					descriptor.Address = url;
					descriptor.ServiceType = serviceType;
					descriptor.Priority = priority;

					result.Add(descriptor);
				}
			}

			return result;
		}

		/// <summary>
		/// Maps WCF and WS directly; every other SvcType value becomes Offline.
		/// </summary>
		protected ConfigurationServiceType GetServiceType(SvcType svcType)
		{
			switch (svcType)
			{
				case SvcType.Wcf:
					{
						return ConfigurationServiceType.Wcf;
					}

				case SvcType.WS:
					{
						return ConfigurationServiceType.WS;
					}

				default:
					{
						return ConfigurationServiceType.Offline;
					}
			}
		}

		/// <summary>
		/// The dual-uploader check comes first and returns Offline here, while the master and
		/// uploader mappings return Dual for the same setting. Only WS survives the switch;
		/// everything else is Offline.
		/// </summary>
		protected IncidentServiceType GetIncidentServiceType(SvcType svcType)
		{
			if (CacheActivitySettings.IsDualUploader(true))
				return IncidentServiceType.Offline;

			switch (svcType)
			{
				case SvcType.WS:
					{
						return IncidentServiceType.WS;
					}

				default:
					{
						return IncidentServiceType.Offline;
					}
			}
		}

		/// <summary>
		/// Dual wins over the org's SvcType; without it only WS maps to WS and any other value to
		/// Offline.
		/// </summary>
		protected MasterServiceType GetMasterServiceType(SvcType svcType)
		{
			if (CacheActivitySettings.IsDualUploader(true))
				return MasterServiceType.Dual;

			switch (svcType)
			{
				case SvcType.WS:
					{
						return MasterServiceType.WS;
					}

				default:
					{
						return MasterServiceType.Offline;
					}
			}
		}

		/// <summary>
		/// Same precedence as GetMasterServiceType: Dual first, then WS, else Offline.
		/// </summary>
		protected HRUploaderServiceType GetHRUploaderServiceType(SvcType svcType)
		{
			if (CacheActivitySettings.IsDualUploader(true))
				return HRUploaderServiceType.Dual;

			switch (svcType)
			{
				case SvcType.WS:
					{
						return HRUploaderServiceType.WS;
					}

				default:
					{
						return HRUploaderServiceType.Offline;
					}
			}

		}

		public virtual string GetLoggerUrl()
		{
			// Depends on ClientSessionFactory.Current being set.
			return string.Format(DefaultLoggerUrl, Security.Sessions.ClientSessionFactory.Current.AffectiveLoginServer);
		}

		/// <summary>
		/// Tries the settings file in the persistent folder first; any exception is logged and the
		/// parameterless base overload is used instead, so a bad or missing file does not stop
		/// startup.
		/// </summary>
		protected override void InitProxySettings()
		{
			try
			{
				base.InitProxySettings(Utils.PersistentFolder + "\\ProxySettings.xml");
			}
			catch (Exception ex)
			{
				log.Error("Failed to init proxy settings", ex);
				base.InitProxySettings();
			}
		}

		/// <summary>
		/// The URL comes from the metadata's IncidentsViewerUrl pattern filled with the logon
		/// server; credentials are this controller's ServiceCredentials.
		/// </summary>
		public IncidentsDataWSClient GetIncidentsViewerService()
		{
			IncidentsDataWSClient wsClient = new IncidentsDataWSClient();

			var server = GetLogonServer();
			CalnoRix.ZalriVio.Client.Interfaces.Data.CloudMetadata metadata = CalnoRix.ZalriVio.Client.Interfaces.Data.CloudMetadataProvider.Provider.GetCloudMetadata();
			wsClient.Url = string.Format(metadata.IncidentsViewerUrl, server);

			wsClient.Credentials = this.ServiceCredentials;
			return wsClient;
		}

		/// <summary>
		/// Gets the client identifier .
		/// </summary>
		/// <param name="session">The session</param>       
		/// <returns>The identifier .</returns>          
		public virtual Calnorix.ZalriVio.Master.Client.Identifier CreateClientIdentifier(ZalriVioSession session)
		{
			Calnorix.ZalriVio.Master.Client.Identifier id = new Calnorix.ZalriVio.Master.Client.Identifier();
			id.ClientId = clientIdentifierGuid;
			id.IsMonitor = engine.IsMonitor;

			OrganizationContext context = session.OrganizationContext;
			if (context != null && context.Organization != null)
			{
				id.OrganizationId = context.Organization.OrganizationId;
				id.OrganizationName = context.Organization.OrganizationName;
			}

			if (session.AccountContext != null && session.AccountContext.Account != null)
			{
				// NotifierDescriptionFormat has a "{0}" slot for the user: machine "WS01" and
				// process 4242 give "WS01@{0}@4242", then "WS01@user1@4242".
				id.NotifierDescription = string.Format(NotifierDescriptionFormat,
					session.AccountContext.Account.UserName);
			}
			
			id.IsVMwareCustomer = ConsoleEdition.IsConsoleInCuForVMwareHorizonMode;

			if (!engine.IsMonitor)
			{
				UpdateSiteOnIdentifier(id, (independentSitesHelper as IConsoleIndependentSitesHelper).ConsoleSiteId);
			}
			return id;
		}
		/// <summary>
		/// Does nothing for a null identifier or outside independent-site mode. An empty site id is
		/// only logged; a non-empty one must be a valid GUID, since Guid.Parse throws
		/// FormatException otherwise.
		/// </summary>
		public virtual void UpdateSiteOnIdentifier(Calnorix.ZalriVio.Master.Client.Identifier identifier, string siteId)
		{
			if (identifier == null || !independentSitesHelper.IsIndependentSiteMode)
				return;

			if (!string.IsNullOrEmpty(siteId))
			{
				Guid parsedSiteId = Guid.Parse(siteId);
				identifier.SiteId = parsedSiteId;
			}
			else
				log.Debug("UpdateSiteOnIdentifier - SiteId is null/empty");
		}

		/// <summary>
		/// Gets a list of available config servers for the specific organization .
		/// </summary>
		public virtual List<ServiceProvider> GetAvailableServices(ZalriVioSession session,
			 Func<CloudMetadata, string> GetUrlPattern)
		{
			List<ServiceProvider> result = new List<ServiceProvider>();

			OrganizationContext orgContext = session.OrganizationContext;
			OrgConfigInfo orgInfo = orgContext.OrgInfo;

			if (orgInfo == null)
			{
				return result;
			}
			SynchronizedDictionary<int, string> list = orgInfo.ConfigurationServers;

			if (list != null)
			{
				CloudMetadata cloudMetaData = CloudMetadataProvider.Provider.GetCloudMetadata();
				string uploaderUrl = GetUrlPattern(cloudMetaData);

				foreach (KeyValuePair<int, string> uploader in list)
				{
					string url = uploader.Value;
					url = string.Format(uploaderUrl, url);

					int priority = uploader.Key;
					ServiceProvider descriptor = new ServiceProvider();

					descriptor.Address = url;
					descriptor.Priority = priority;

					result.Add(descriptor);

				}
			}

			return result;
		}

		private string NotifierDescriptionFormat
		{
			get
			{
				if (!string.IsNullOrEmpty(cu))
					return cu;

				try
				{
					StringBuilder builder = new StringBuilder();
					builder.Append(Environment.MachineName).Append('@').Append("{0}@").Append(Process.GetCurrentProcess().Id);
					return builder.ToString();
				}
				catch (Exception e)
				{
					cu = "ERR";
				}
				return cu;
			}
		}

		/// <summary>
		/// Org DB connection
		/// </summary>
		/// <param name="session"></param>
		/// <returns></returns>
		public string GetOrganizationDBConnection(ZalriVioSession session)
		{
			UserManagement.DataContracts.Organization.OrgConfigInfo orgInfo = session.OrganizationContext.OrgInfo;
			if (orgInfo == null)
			{
				return null;
			}
			return orgInfo.SQLDBName;
		}

		/// <summary>
		/// Returns null when OrgInfo is null.
		/// </summary>
		public string GetOrganizationClusterName(ZalriVioSession session)
		{
			UserManagement.DataContracts.Organization.OrgConfigInfo orgInfo = session.OrganizationContext.OrgInfo;
			if (orgInfo == null)
			{
				return null;
			}
			return orgInfo.ClusterName;
		}

		public bool IsMonitor()
		{
			// Decided by the runtime type: only the two monitor director types count.
			return this is BelmeZo.MonitorPublicCloudDirector || this is BelmeZo.MonitorPrivateCloudDirector;
		}

		public bool IsConsole()
		{
			// True for any director implementing IConsoleCloudDirector.
			return this is IConsoleCloudDirector;
		}

		/// <summary>
		/// Value factory for ConfigurationServiceOverriddenUrl, so it runs once.
		/// </summary>
		private static string CloudConsoleRegistryPath()
		{
			return GetRegistryKey(CloudConsoleRegistryKeyValue);
		}

		private static string IndependentSitesRegistryPath()
		{
			return GetRegistryKey(IndependentSitesRegistryKeyValue);
		}

		/// <summary>
		/// Returns null when the subkey or value is absent and string.Empty when the read throws;
		/// callers treat both as no override through IsNullOrWhiteSpace.
		/// </summary>
		private static string GetRegistryKey(string keyName)
		{
			try
			{
				using (RegistryKey regScan = Registry.LocalMachine.OpenSubKey(ConsoleRegistrySubKey))
				{
					var o = regScan?.GetValue(keyName);
					return o is null ? null : o.ToString();
				}
			}
			catch (Exception e)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// These three properties only forward to the detector built in the constructor.
		/// </summary>
		public bool IsOffline
		{
			get
			{
				return modeDetector.IsOffline;
			}
		}

		public bool IsOnPremises
		{
			get
			{
				return modeDetector.IsOnPremises;
			}
		}

		public bool ZalriVioOfflineOrOnPremises
		{
			get
			{
				return modeDetector.ZalriVioOfflineOrOnPremises;
			}
		}
	}
}
