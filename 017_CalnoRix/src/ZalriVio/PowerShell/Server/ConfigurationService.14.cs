/*
 * Serves PowerShell requests that update, list and remove EUC connections kept under the
 * XenDesktop root of the console folder tree. The update resolves its target, which is either a
 * single site connection or a Horizon container of pods. It takes credentials and site from the
 * request or from the existing configuration, validates them and the Horizon connection, and keeps
 * only requested failover servers that validation returned. Changes go into a batch from
 * treeItemUpdateDispatcher, which is created before any UpdateSiteConnection call and submitted
 * after all of them. Each public method logs a failure and rethrows the same exception.
 */
using ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.Instructions.Interfaces;
using CalnoRix.ZalriVio.Instructions.Token;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using System.Linq;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings;
using ZalriVio.PowerShell.Common.Contract.Sites;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using System.ServiceModel;
using System.Threading.Tasks;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.CloudMasterConnector;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Utilities;
using ZalriVio.ConfigurationModels.Abstractions.Interfaces.Entities;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.CredentialsAccountTypes;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;
using ZalriVio.PowerShell.Common.Contract.HorizonPoolsConnectionParameters;
using CalnoRix.ZalriVio.Client.Records.XenDesktop.HorizonPoolsConnectionParameters;
using ZalriVio.PowerShell.Common.Contract.TriggerSchedules.Data;
using ZalriVio.PowerShell.Common.Contract.TriggerTemplates.Data;
using ZalriVio.PowerShell.Common.Contract.IncidentTrigger;
using ZalriVio.PowerShell.Common.Contract.AgentSettings.Data;

namespace ZalriVio.PowerShell.Server
{
	public partial class ConfigurationService : SecuredBasePowerShellService<Configuration.IConfigurationService>, 
		PowerShell.Common.Interfaces.ICloudConnectionService,
		PowerShell.Common.Interfaces.IPowershellService,
		PowerShell.Common.Interfaces.IEucConnectionService,
		PowerShell.Common.Interfaces.IOrganizationSettingsService,
		PowerShell.Common.Interfaces.ISitesService,
		PowerShell.Common.Interfaces.ITriggerSchedulesService,
		PowerShell.Common.Interfaces.ITriggerTemplatesService,
		PowerShell.Common.Interfaces.IIncidentTriggerService,
		PowerShell.Common.Interfaces.ISharedCredentialaService,
		PowerShell.Common.Interfaces.IExportRuleService,
		Configuration.IConfigurationService,
		PowerShell.Common.Interfaces.IPermissionsService,
		PowerShell.Common.Interfaces.IBuiltInSyncService,
		PowerShell.Common.Interfaces.IAgentSettingsService,
		PowerShell.Common.Interfaces.IGpuMonitoringService
	{
		public void UpdateHorizonEucConnection(Common.Contract.EucConnection.UpdateEucConnectionRequest request)
		{
			try
			{
				log.Debug($"UpdateHorizonEUCConnection UpdateEucConnectionRequest: Id={request.Id}, SiteName={request.SiteName}, Credentials={request.Credentials}, DataCollectorName={JoinCredentialNames(request.DataCollectorNames)}, FailoverList={JoinCredentialNames(request.FailoverList)}");

				var siteMap = CalnoRix.Services.ServiceDirector.GetService<CalnoRix.ZalriVio.Client.Interfaces.ISiteMap>();

				// Only direct children of the XenDesktop root are searched, so a pod inside a
				// Horizon container is not matched by its id here. A null root also ends in the
				// ArgumentException below.
				var eucConnection = consoleEngine.FolderTree.XenDesktopRoot?.GetChildren().FirstOrDefault(c => c.ID == request.Id);
				if (eucConnection == null)
				{
					throw new ArgumentException($"Cannot find euc connection with Id: {request.Id}");
				}

				log.Debug($"UpdateHorizonEUCConnection - Existing connection to update: objectGuid={eucConnection.ID}, sName={eucConnection.sName}");

				CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection podOrConnection;
				CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDContainer horizonContainer = null;
				// Any other record is handled as a Horizon container, and its first child pod
				// supplies the configuration used for defaults and validation.
				if (eucConnection is CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection)
				{
					podOrConnection = (CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection)eucConnection;
				}
				else
				{
					horizonContainer = eucConnection as CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDContainer;
					podOrConnection = horizonContainer.GetChildren().First() as CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection;
				}

				var connectionConfiguration = podOrConnection.XDConfiguration;

				CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem keyChainItem;
				// The request's credentials string is compared with the key of every keychain
				// item. If nothing matches, keyChainItem stays null and is handed to
				// ValidateRequestData as is.
				if (!string.IsNullOrEmpty(request.Credentials))
				{
					log.Debug($"UpdateHorizonEUCConnection - Get KeyChainItems");
					keyChainItem = CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.Instance.GetAllItems(false).FirstOrDefault(kci => kci.GetKey() == request.Credentials);
					log.Debug($"UpdateHorizonEUCConnection - Updated connection KeyChainItem: friendlyNames={keyChainItem?.FriendlyName}");
				}
				else //When credentials are not provided take them from the existing connection
				{
					keyChainItem = CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.Instance.FindKeyChainItemInShareAndPrimaryByKey(connectionConfiguration.KeyChainId);
					log.Debug($"UpdateHorizonEUCConnection - Existing connection KeyChainItem: friendlyNames={keyChainItem?.FriendlyName}");
				}

				string siteId = connectionConfiguration.SiteId;
				// A supplied SiteName replaces the existing site id. An unknown name gives a null
				// siteId, which then goes to validation.
				if (!string.IsNullOrEmpty(request.SiteName))
				{
					var siteName = request.SiteName;
					siteId = siteMap.GetSiteBySiteName(siteName)?.SiteId;
					log.Debug($"UpdateHorizonEUCConnection - Received Site Id={siteId} by SiteName={siteName}");
				}

				// All validation errors are joined with spaces into one ArgumentException message,
				// so the tree is not touched when any error is found.
				var requestValidationErrors = ValidateRequestData(keyChainItem, siteId, true, null, null);
				if (requestValidationErrors.Any())
				{
					throw new ArgumentException(String.Join(" ", requestValidationErrors));
				}

				log.Debug("UpdateHorizonEUCConnection - Validated request data successfully");

				// Without DataCollectorNames, the existing ConnectVia collection is reused and its
				// collector names are read back out of it. With names given, a new empty
				// collection is passed to validation together with those names.
				var connectVia = request.DataCollectorNames == null ? connectionConfiguration.ConnectVia : new KeyedConfigurationCollection<HypervisorConnectViaSettings>();
				var DataCollectorNames = request.DataCollectorNames ?? connectionConfiguration.ConnectVia.Values.Select(connect => connect.DataCollectorName).ToArray();
				var connectionInfo = ValidateHorizonConnection(DataCollectorNames, connectVia, connectionConfiguration.Url, connectionConfiguration, keyChainItem, null);

				log.Debug($"UpdateHorizonEUCConnection - Received FailOverList from validation: count={connectionInfo.FailOverList?.Count()}, failoverList={JoinCredentialNames(connectionInfo.FailOverList?.Select(f => f.FailOverServer))}");

				// This stays empty when the request omits FailoverList or validation returns none,
				// and the empty list is still passed to UpdateSiteConnection.
				var requestFailOverList = new List<FailOverItem>();
				if (connectionInfo.FailOverList != null && request.FailoverList != null)
				{
					// Server names are matched ignoring case, and request entries that validation
					// did not return are dropped while request order is kept. For example, a
					// request of SRV-A and srv-x against a validated srv-a yields only srv-a's
					// item.
					var failOverList = connectionInfo.FailOverList.ToDictionary(item => item.FailOverServer, StringComparer.OrdinalIgnoreCase);
					requestFailOverList = request.FailoverList
						.Where(item => failOverList.ContainsKey(item))
						.Select(item => failOverList[item])
						.ToList();

					log.Debug($"UpdateHorizonEUCConnection - Updated connection FailOverList: count={requestFailOverList?.Count}, failoverList={JoinCredentialNames(requestFailOverList?.Select(f => f.FailOverServer))}");
				}

				// One batch collects the updates for every pod, so they are submitted together
				// further down.
				var batchFolderUpdate = treeItemUpdateDispatcher.InitializeUpdate();

				if (horizonContainer != null)
				{
					// Each child pod gets the same failover list, connectVia, site and credential
					// key. The foreach casts every child to a site connection.
					foreach (CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection record in horizonContainer.GetChildren())
					{
						var configuration = record.XDConfiguration;
						UpdateSiteConnection(configuration, requestFailOverList, connectVia, siteId, keyChainItem.GetKey(), batchFolderUpdate);
						log.Debug($"UpdateHorizonEUCConnection - Updated pod: name={record.sName}");
					}
				}
				else
				{
					UpdateSiteConnection(connectionConfiguration, requestFailOverList, connectVia, siteId, keyChainItem.GetKey(), batchFolderUpdate);
					log.Debug($"UpdateHorizonEUCConnection - Updated connection: name={connectionConfiguration.sName}");
				}

				log.Debug("UpdateHorizonEUCConnection - SubmitChanges start");
				// Blocks on the asynchronous submit, so the method returns only after the changes
				// are submitted or the submit throws.
				treeItemUpdateDispatcher.SubmitChanges(batchFolderUpdate, false, null, false).GetAwaiter().GetResult();
				log.Debug("UpdateHorizonEUCConnection - Changes were submitted successfully");

			}
			catch (Exception e)
			{
				log.Error("UpdateHorizonEUCConnection failed", e);
				throw;
			}
		}

		public IEnumerable<Common.Contract.EucConnection.Data.EucConnection> GetEucConnections()
		{
			try
			{
				// A missing XenDesktop root gives an empty list instead of an error.
				var eucConnections = consoleEngine.FolderTree.XenDesktopRoot?.GetChildren() ?? new List<paRepositoryRecord>();

				var result = new List<Common.Contract.EucConnection.Data.EucConnection>();
				foreach (var eucConnection in eucConnections)
				{
					// Every top-level record is listed, whether it is a plain connection or a
					// Horizon container.
					result.Add(new Common.Contract.EucConnection.Data.EucConnection { Id = eucConnection.ID, Name = eucConnection.GetDispalyName() });

					// A container's pods are added right after it, so a container with two pods
					// produces three entries. Pods whose WmiNamespace equals the string form of
					// the WindowsMonitoring provider's integer value are left out.
					if (eucConnection is CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDContainer horizonParent)
					{
						result.AddRange(horizonParent.GetChildren()
							.OfType<CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection>()
							.Where(record => record.WmiNamespace != ((int)CalnoRix.ZalriVio.Client.paProvider.WindowsMonitoring).ToString())
							.Select(record => new Common.Contract.EucConnection.Data.EucConnection { Id = record.ID, Name = record.GetDispalyName() }));
					}
				}

				return result;
			}
			catch (Exception e)
			{
				log.Error("GetEucConnections failed", e);
				throw;
			}
		}

		public void RemoveEucConnections(string id)
		{
			try
			{
				log.Debug($"RemoveEucConnections Id={id}");

				var eucConnections = consoleEngine.FolderTree.XenDesktopRoot?.Children;
				// Matching is by id among top-level children only. With no match or no root the
				// sequence is empty, and the method returns without removing anything or raising
				// an error.
				var eucConnectionsToRemove = eucConnections?.Values.Where(c => c.ID == id) ?? Enumerable.Empty<paRepositoryRecord>();

				// The Where query is deferred, so this Count, the Any check, the removal and the
				// later log each enumerate the children again.
				log.Debug($"RemoveEucConnections - Connection to remove: count={eucConnectionsToRemove.Count()} sName={JoinCredentialNames(eucConnectionsToRemove.Select(o => o.sName))}");

				if (eucConnectionsToRemove.Any())
				{
					// The removal runs on the thread pool and is waited on synchronously. Wait
					// wraps a failure in an AggregateException, and the catch below logs and
					// rethrows it.
					Task.Run(async () => await treeItemUpdateDispatcher.Remove(eucConnectionsToRemove)).Wait();
					log.Debug($"RemoveEucConnections - Removed from FolderTree successfully oGuid={JoinCredentialNames(eucConnectionsToRemove.Select(e => e.ID))}, sName={JoinCredentialNames(eucConnectionsToRemove.Select(e => e.sName))}");
				}
			}
			catch (Exception e)
			{
				log.Error("RemoveEucConnections failed", e);
				throw;
			}
		}

	}
}
