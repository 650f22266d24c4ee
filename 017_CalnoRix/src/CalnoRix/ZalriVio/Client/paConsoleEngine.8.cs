/*
 * Holds session callbacks, service registration helpers and small factories for the console
 * engine. When a session is initialized, it copies organization and account details, plus the
 * Windows domain and user name of the running process, into a new user-info object that replaces
 * CurrentUserInfo. Registration methods add to shared collections: cloud consumer types under
 * stateLock, and database observer factories. Actions managers are cached per user scope, so later
 * requests for a scope return the stored instance. The other helpers build dispatchers and
 * adapters from the engine itself and from services taken from ServiceDirector or GetProvider.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Windows.Forms;
using Auditing.Interfaces;
using ZalriVio.Common.Enums;
using ZalriVioForms.Models.VirtualExpert;
using paClient.Core;
using paClient.Core.Artifactory;
using paClient.Core.Artifactory.Impl;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.EventLog;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Analytics;
using CalnoRix.ZalriVio.Client.BranchMapping;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.EventsReceiving;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Configuration;
using CalnoRix.ZalriVio.Client.EmailTemplates;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.Client.OutboundExtensionConnection;
using CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.Triggers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.Remoting;
using CalnoRix.ZalriVio.Client.Security;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Client.VirtualExpert;
using CalnoRix.ZalriVio.Client.VirtualExpert.Remoting;
using CalnoRix.ZalriVio.Communication.GRPC.Server;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using CalnoRix.ZalriVio.CoreInterfaces;
using CalnoRix.ZalriVio.CoreInterfaces.CommonConfig;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Core.CalnoRix.Security.Sessions;
using CalnoRix.Services;
using CalnoRix.Services.AppServicesDirectory.Repository;
using CalnoRix.Services.LicenseManager;
using CalnoRix.Services.UM.Client;
using CalnoRix.Services.UM.Client.FeatureFlags;
using CalnoRix.UMPrivateCloud.Lib;
using UserManagement.Clients;
using UserManagement.Clients.Contract;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Models;
using ZalriVio.Client.Base;

namespace CalnoRix.ZalriVio.Client
{
	public partial class paConsoleEngine : IServiceProvider, ISystem, IComponentDependenciesProvider, CalnoRix.ZalriVio.IEventLog, ICloudServicesConsumer
	{
		/// <summary>
		/// Event data for a focused-folder change, telling handlers whether the change came from a
		/// drill-down.
		/// </summary>
		public class FocusedFolderChangedEventArgs : EventArgs
		{
			public bool FromDrillDown
			{
				get;
				// Set only by the constructor, so the flag cannot change after the event args are
				// created.
				private set;
			}

			public FocusedFolderChangedEventArgs(bool fromDrillDown)
			{
				FromDrillDown = fromDrillDown;
			}
		}

		/// <summary>
		/// Builds the user snapshot from CurrentOrganization and CurrentAccount. It runs when a
		/// session is initialized, so both must be available by then.
		/// </summary>
		private void BuildCurrentUserInfo()
		{
			paUserInfo userInfo = new paUserInfo();
			OrganizationInfo currentOrganization = CurrentOrganization;
			userInfo.OrgId = currentOrganization.OrganizationId;
			userInfo.OrgName = currentOrganization.OrganizationName;
			UserManagement.DataContracts.UserAccount currentAccount = CurrentAccount;
			userInfo.UserId = currentAccount.UserId;
			userInfo.UserName = currentAccount.UserName;
			userInfo.Email = currentAccount.Email;
			userInfo.NTAccountName = $"{Environment.UserDomainName}\\{Environment.UserName}";
			userInfo.EnvId = currentOrganization.EnvironmentId;
			// A new object is built on each call and replaces the previous one instead of changing
			// it in place.
			CurrentUserInfo = userInfo;
		}

		public void RegisterProvider<Tinterface>(object instance)
		{
			// Registers the instance under the generic interface type rather than under the
			// instance's runtime type.
			RegisterService(typeof(Tinterface), instance);
		}

		public void RegisterForCloudConsumer<Tinterface>() where Tinterface : ICloudServicesConsumer
		{
			// stateLock guards consumerTypes while types are added.
			object sync = stateLock;
			lock (sync)
			{
				consumerTypes.Add(typeof(Tinterface));
			}
		}

		public void RegisterDbObserver(Func<IDBObserver> createdObserv)
		{
			dbObserverFactories.Add(createdObserv);
		}

		/// <summary>
		/// Returns the cached manager for a scope if one exists. The origin argument is used only
		/// when a new manager is built.
		/// </summary>
		public IActionsManager CreateActionsManager(UserScope scope, string origin)
		{
			if (actionsManagers.ContainsKey(scope))
			{
				return actionsManagers[scope];
			}
			ActionsManagerScope obj = new ActionsManagerScope(agentsManager, recordsDb, relatedEntitiesProvider, scope, origin, ServiceDirector.GetService<IActionAuditingManager>(), SecurityPoliciesComponent);
			// Every newly built scope manager is put into monitor mode before it is stored.
			obj.SetMonitorMode(monitorMode: true);
			// TryAdd leaves any existing entry for the scope in place. The object built here is
			// returned in either case.
			actionsManagers.TryAdd(scope, obj);
			return obj;
		}

		public void UpdateAvailableServers(ZalriVioSession session)
		{
		}

		public void OnSessionInitialized(ZalriVioSession session)
		{
			// Only initialization rebuilds the user info. The created and ended callbacks do
			// nothing.
			BuildCurrentUserInfo();
		}

		public void OnSessionCreated(ZalriVioSession session)
		{
		}

		public void OnSessionEnded(ZalriVioSession session)
		{
		}

		private bool IsLocalSite(paRepositoryRecord repositoryRecord)
		{
			// A repository record counts as the local site when its tree item name matches the
			// local FQDN, compared case-insensitively with the invariant culture.
			return repositoryRecord.TreeItemConfiguration.sName.Equals(IndependentSitesHelper.LocalFQDN, StringComparison.InvariantCultureIgnoreCase);
		}

		private bool IsDefaultSite(global::ZalriVio.ConfigurationModels.Models.ClusterSites.ClusterSiteModel clusterSite)
		{
			// Compares the site id with the user's preferred default site id, ignoring case in an
			// ordinal comparison. Two null ids compare as equal.
			return string.Equals(clusterSite.SiteId, ConfigurationManager.PrivateConfig.UserPreferences.DefaultSiteId, StringComparison.OrdinalIgnoreCase);
		}

		private IncidentsCloudDispatcher CreateIncidentsCloudDispatcher()
		{
			return new IncidentsCloudDispatcher(this);
		}

		private IncidentWebHookDispatcher CreateIncidentWebHookDispatcher()
		{
			return new IncidentWebHookDispatcher(this, ServiceDirector.GetService<IAuditingManager>());
		}

		private MasterIdentifierService CreateMasterIdentifierService()
		{
			return new MasterIdentifierService(this, GetProvider<IIndependentSitesHelper>());
		}

		private VirtualExpertManager GetVirtualExpertManager()
		{
			return VirtualExpertManager;
		}

		private EmailTemplateManager GetEmailTemplateManager()
		{
			return EmailTemplateManager;
		}

		private global::FolderTreeSync.ConnectionReservationsManager CreateConnectionsMetricsAdapter()
		{
			return new global::FolderTreeSync.ConnectionReservationsManager(connectionsMetricsLogger);
		}

		private void LogGrpcCallbackTimeout(global::FolderTreeSync.CallbackRequest command, TimeSpan clientTimeout)
		{
			// The metrics logger is optional. Callback timeouts are counted only when it is
			// present.
			if (connectionsMetricsLogger != null)
			{
				// Records the connection and request ids, the callback type as text, and the
				// client timeout that expired.
				connectionsMetricsLogger.IncrementGrpcCallbackTimeouts(command.ConnectionId, command.RequestId, command.CallbackType.ToString(), clientTimeout);
			}
		}
	}
}
