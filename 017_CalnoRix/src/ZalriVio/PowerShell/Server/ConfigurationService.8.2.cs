/*
 * Manages the Horizon EUC connections kept under the XenDesktop root of the console folder tree:
 * it lists them with their pod children, removes them by id, and updates their credentials, site,
 * data collectors and failover list. An update first finds the target record, which is either a
 * single site connection or a container whose children are pods. It then picks a key chain item
 * and site id from the request or from the existing configuration and validates them. Next it
 * probes the connection through each data collector until one returns connection info, and keeps
 * only the requested failover entries that the probe reported. Every changed configuration is
 * queued into one batch, which is submitted at the end. For new connections, pod configurations
 * are cloned from a parent configuration and given their own GUID, URL and failover list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading.Tasks;
using AppLoadTimeTracing;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;
using ZalriVio.WebSocket;
using ZalriVio.WebSocket.Common;
using ZalriVio.WebSocket.Common.Client;
using ZalriVio.WebSocket.Common.DataContracts.Config;
using Google.Protobuf;
using HorizonCommon.HorizonObjects;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using protobuf.ZalriVio.WebSocket.Proto.Message;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Common.Entities;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Configuration;
using CalnoRix.Collections;
using CalnoRix.Common;
using CalnoRix.Configuration.Models;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Net;
using CalnoRix.Services;
using EnumUtil = CalnoRix.Configuration.EnumUtil;
#pragma warning disable 1591


namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<ZalriVio.PowerShell.Configuration.IConfigurationService>
    {
        /// <summary>
        /// A null or empty Credentials, SiteName or DataCollectorNames keeps the value from the
        /// existing configuration. A null FailoverList does not keep the old list; it leaves the
        /// failover list empty. Any exception is logged and rethrown unchanged.
        /// </summary>
        public void UpdateHorizonEucConnection(UpdateEucConnectionRequest request)
        {
            try
            {
                log.Debug($"UpdateHorizonEUCConnection UpdateEucConnectionRequest: Id={request.Id}, SiteName={request.SiteName}, Credentials={request.Credentials}, DataCollectorName={JoinCredentialNames(request.DataCollectorNames)}, FailoverList={JoinCredentialNames(request.FailoverList)}");

                ISiteMap siteMap = ServiceDirector.GetService<ISiteMap>();

                // Only direct children of the XenDesktop root are searched, so the id of a pod
                // inside a container is not found and raises the ArgumentException below. A
                // missing root is treated the same as no match.
                paRepositoryRecord record = consoleEngine.FolderTree.XenDesktopRoot?.GetChildren().FirstOrDefault(r => r.ID == request.Id);
                if (record == null)
                {
                    throw new ArgumentException("Cannot find euc connection with Id: " + request.Id);
                }

                log.Debug($"UpdateHorizonEUCConnection - Existing connection to update: objectGuid={record.ID}, sName={record.sName}");
                paXDSiteConnection connection;
                paXDContainer pod = null;

                // A container represents a multi-pod environment. Its first child connection
                // supplies the configuration used for key chain, site and validation, while every
                // child is updated later.
                if (record is paXDSiteConnection siteConnection)
                {
                    connection = siteConnection;
                }
                else
                {
                    pod = record as paXDContainer;
                    connection = pod.GetChildren().First() as paXDSiteConnection;
                }

                cuXDSiteConnectionItem configuration = connection.XDConfiguration;

                KeyChainItem keyChainItem;
                if (!string.IsNullOrEmpty(request.Credentials))
                {
                    log.Debug("UpdateHorizonEUCConnection - Get KeyChainItems");

                    // The friendly name is matched case-insensitively, and the first match wins if
                    // names repeat. With no match keyChainItem stays null, and ValidateRequestData
                    // reports it.
                    keyChainItem = KeyChainFactory.Instance.GetAllItems(false).FirstOrDefault(item => string.Equals(item.FriendlyName, request.Credentials, StringComparison.InvariantCultureIgnoreCase));

                    log.Debug($"UpdateHorizonEUCConnection - Updated connection KeyChainItem: friendlyNames={keyChainItem?.FriendlyName}");
                }
                else
                {
                    // Without credentials in the request, the key chain already stored on the
                    // connection is reused.
                    keyChainItem = KeyChainFactory.Instance.FindKeyChainItemInShareAndPrimaryByKey(configuration.KeyChainId);
                    log.Debug($"UpdateHorizonEUCConnection - Existing connection KeyChainItem: friendlyNames={keyChainItem?.FriendlyName}");
                }

                var siteId = configuration.SiteId;
                if (!string.IsNullOrEmpty(request.SiteName))
                {
                    var siteName = request.SiteName;
                    // An unknown site name yields a null siteId, which is reported as a validation
                    // error rather than falling back to the old site.
                    siteId = siteMap.GetSiteBySiteName(siteName)?.SiteId;
                    log.Debug($"UpdateHorizonEUCConnection - Received Site Id={siteId} by SiteName={siteName}");
                }

                // All errors are joined with spaces into one ArgumentException, so the caller sees
                // every problem at once. This check has to run before keyChainItem.GetKey() is
                // used further down.
                List<string> validationErrors = ValidateRequestData(keyChainItem, siteId);
                if (validationErrors.Any())
                {
                    throw new ArgumentException(string.Join(" ", validationErrors));
                }

                log.Debug("UpdateHorizonEUCConnection - Validated request data successfully");

                // When new data collector names are given, a fresh collection is built, so the old
                // entries are replaced. Otherwise the names of the existing ConnectVia entries are
                // resolved again, and ValidateConnection adds its entries to that same existing
                // collection object.
                KeyedConfigurationCollection<HypervisorConnectViaSettings> connectViaCollection = request.DataCollectorNames != null ? new() : configuration.ConnectVia;
                string[] dataCollectorNames = request.DataCollectorNames ?? configuration.ConnectVia.Values.Select(r => r.DisplayName).ToArray();
                ExtensionConnectionInfo snapshotResult = ValidateConnection(dataCollectorNames, connectViaCollection, configuration.Url, configuration, keyChainItem);
                log.Debug($"UpdateHorizonEUCConnection - Received FailOverList from validation: count={snapshotResult.FailOverList?.Count()}, failoverList={JoinCredentialNames(snapshotResult.FailOverList?.Select(r => r.DNS))}");

                var failOverList = new List<FailOverItem>();
                if (snapshotResult.FailOverList != null && request.FailoverList != null)
                {
                    // DNS names are compared case-insensitively. Two snapshot entries whose DNS
                    // differ only in case would make ToDictionary throw.
                    var snapshotFailoverDictionary = snapshotResult.FailOverList.ToDictionary(r => r.DNS, StringComparer.OrdinalIgnoreCase);
                    // For example, if the snapshot has A and B and the request lists b and C, the
                    // result is [B]. Order follows the request, and names the probe did not report
                    // are dropped. If either list is null, the failover list stays empty.
                    failOverList = request.FailoverList.Where(r => snapshotFailoverDictionary.ContainsKey(r)).Select(r => snapshotFailoverDictionary[r]).ToList();
                    log.Debug($"UpdateHorizonEUCConnection - Updated connection FailOverList: count={failOverList?.Count}, failoverList={JoinCredentialNames(failOverList?.Select(r => r.DNS))}");

                }
                // One batch collects the updates for every affected configuration, so they are
                // submitted together by the single SubmitChanges call.
                var batchFolderUpdate = treeItemUpdateDispatcher.InitializeUpdate();
                if (pod != null)
                {
                    var childConnections = pod.GetChildren();
                    foreach (var child in childConnections)
                    {
                        var podConfiguration = (child as paXDSiteConnection).XDConfiguration;

                        // Every pod in the container receives the same failover list, connect-via
                        // collection, site id and key chain key.
                        UpdateConnection(podConfiguration, failOverList, connectViaCollection, siteId, keyChainItem.GetKey(), batchFolderUpdate);
                        log.Debug($"UpdateHorizonEUCConnection - Updated pod: name={child.sName}");
                    }
                }
                else
                {
                    UpdateConnection(configuration, failOverList, connectViaCollection, siteId, keyChainItem.GetKey(), batchFolderUpdate);
                    log.Debug($"UpdateHorizonEUCConnection - Updated connection: name={configuration.sName}");
                }

                log.Debug("UpdateHorizonEUCConnection - SubmitChanges start");
                // The method blocks synchronously on the asynchronous submit and returns only
                // after it completes or throws.
                treeItemUpdateDispatcher.SubmitChanges(batchFolderUpdate, false, null, false).GetAwaiter().GetResult();

                log.Debug("UpdateHorizonEUCConnection - Changes were submitted successfully");
            }
            catch (Exception exc)
            {
                log.Error("UpdateHorizonEUCConnection failed", exc);
                throw;
            }
        }

        /// <summary>
        /// Returns a flat list in which each root child is followed directly by its site-connection
        /// children when it is a container. Root entries are named by GetDispalyName(), children by
        /// their configuration's sName. A missing root gives an empty list.
        /// </summary>
        public IEnumerable<EucConnection> GetEucConnections()
        {
            try
            {
                List<paRepositoryRecord> xdFolderRecords = consoleEngine.FolderTree.XenDesktopRoot?.GetChildren() ?? new List<paRepositoryRecord>();
                List<EucConnection> euc = new List<EucConnection>();

                foreach (var record in xdFolderRecords)
                {
                    euc.Add(new()
                    {
                        Id = record.ID,
                        Name = record.GetDispalyName()
                    });

                    if (record is paXDContainer container)
                    {
                        // Only one level of children is read. Children that are not
                        // paXDSiteConnection, or whose FolderType is not XDSiteConnection, are
                        // skipped.
                        euc.AddRange(container.GetChildren()
                            .OfType<paXDSiteConnection>()
                            .Where(r => r.FolderType == XDFolderTypes.XDSiteConnection)
                            .Select(r => new EucConnection
                            {
                                Id = r.ID,
                                Name = r.XDConfiguration.sName
                            }));
                    }

                }

                return euc;
            }
            catch (Exception exc)
            {
                log.Error("GetEucConnections failed", exc);
                throw;
            }
        }

        /// <summary>
        /// Matches only direct children of the root by ID, so a pod inside a container cannot be
        /// removed on its own. With no match nothing is removed and no error is raised.
        /// </summary>
        public void RemoveEucConnections(string id)
        {
            try
            {
                log.Debug($"RemoveEucConnections Id={id}");
                var childList = consoleEngine.FolderTree.XenDesktopRoot?.Children;
                // recordsToRemove is a deferred LINQ query. It is evaluated again by each Count,
                // Any and Select below, and by the removal call.
                var recordsToRemove = childList.Values.Where(r => r.ID == id);
                log.Debug($"RemoveEucConnections - Connection to remove: count={recordsToRemove.Count()} sName={JoinCredentialNames(recordsToRemove.Select(r=> r.sName))}");
                if (recordsToRemove.Any())
                {
                    // Wait blocks until removal and submission finish. A failure surfaces as an
                    // AggregateException, which the catch logs and rethrows.
                    Task.Run(() => consoleEngine.FolderTree.RemoveFromRepositoryAndSubmitAsync(recordsToRemove)).Wait();
                    log.Debug($"RemoveEucConnections - Removed from FolderTree successfully oGuid={JoinCredentialNames(recordsToRemove.Select(r => r.ID))}, sName={JoinCredentialNames(recordsToRemove.Select(r => r.sName))}");
                }
            }
            catch (Exception exc)
            {
                log.Error("RemoveEucConnections failed", exc);
                throw;
            }
        }

        /// <summary>
        /// Builds the connection settings from the key chain and turns the data collector names
        /// into connect-via entries. It then tries each entry in collection order and returns the
        /// first non-null ExtensionConnectionInfo. If none succeeds, it throws. requestKeyChainItem
        /// is only forwarded to GetConnectionSettings.
        /// </summary>
        private ExtensionConnectionInfo ValidateConnection(
            string[] dataCollectorNames,
            KeyedConfigurationCollection<HypervisorConnectViaSettings> connectViaCollection,
            string url,
            cuXDSiteConnectionItem configuration,
            KeyChainItem connectionKeyChainItem,
            KeyChainItem requestKeyChainItem = null)
        {
            log.Debug("Validate EUC Horizon Connection start");
            HypervisorConnectViaSettings connectToLocal = HypervisorConnectViaSettings.CreateLocal();
            SingleKeyChainPreference preference = CreateSingleKeyChainPreference(connectionKeyChainItem.GetKey());

            var horizonConntionSetting = GetConnectionSettings(preference, configuration, connectionKeyChainItem, requestKeyChainItem);

            log.Debug($"EUC Horizon ConnectionSettings created: Url={horizonConntionSetting.Url}," +
                     $"Name={horizonConntionSetting.Name}," +
                     $"ConnectionId={horizonConntionSetting.ConnectionId}," +
                     $"User={horizonConntionSetting.User}," +
                     $"ExtensionType={horizonConntionSetting.ExtensionType}," +
                     $"CredentialsCollection={JoinCredentialNames(horizonConntionSetting.CredentialsCollection?.Select(creds => $"user:{creds.Item1}, pass:***, domain:{creds.Item3}"))}");

            if (dataCollectorNames != null)
            {
                // A name matches a computer either by its sName or by its ConnectVia value,
                // ignoring case.
                var hashSet = dataCollectorNames.ToHashSet(StringComparer.OrdinalIgnoreCase);
                List<cuComputerTreeItem> dataCollectorItems = computersComponent.ComputerItems.Where(item =>
                    hashSet.Contains(item.sName) || hashSet.Contains(item.ConnectVia)).ToList();

                foreach (var dataCollectorName in dataCollectorNames)
                {
                    // Names are processed in the caller's order, and the first matching computer
                    // is used. For example, "dc01" matches a computer whose sName is "DC01". Names
                    // with no matching computer fall through to the keyword check.
                    cuComputerTreeItem item = dataCollectorItems.FirstOrDefault(r => r.ConnectVia.Equals(dataCollectorName, StringComparison.OrdinalIgnoreCase) || r.sName.Equals(dataCollectorName, StringComparison.OrdinalIgnoreCase));
                    if (item != null)
                    {
                        connectViaCollection.Add(new HypervisorConnectViaSettings()
                        {
                            ConnectToRemoteComponent = true,
                            StartAgent = true,
                            DisplayName = item.sName,
                            ObjectGuid = item.ObjectGuid
                        });
                    }
                    else
                    {
                        string lowerItem = dataCollectorName.ToLower();
                        // ".", "local", "console / monitor" and "monitor", in any case, select the
                        // local connection. Any other unknown name is ignored.
                        if (lowerItem is "." or "local" or "console / monitor" or "monitor")
                        {
                            connectViaCollection.Add(connectToLocal);
                        }
                    }
                }

                // An empty collection is only logged here. The probing loop then runs zero times,
                // and the exception after it reports the failure.
                if (!connectViaCollection.Values.Any())
                {
                    log.Error($"Validate EUC Horizon Connection failed: data collector names {JoinCredentialNames(dataCollectorNames)} were not found in the configuration");
                }
            }
            else
            {
                // A null name array means local-only. The update path never passes null, because
                // it falls back to the existing display names.
                connectViaCollection.Add(connectToLocal);
            }

            ExtensionConnectionInfo supportObject = null;
            List<string> errors = new List<string>();

            foreach (var connectVia in connectViaCollection.Values)
            {
                // GetExtensionConnectionInfo runs synchronously inside the task, and .Result
                // blocks for its value. A null result means this collector failed, so the next one
                // is tried.
                supportObject = Task.Run(async () =>
                {
                    return await Task.FromResult(GetExtensionConnectionInfo(configuration, url, horizonConntionSetting, connectVia));
                }).Result;
                if (supportObject != null)
                {
                    log.Debug($"Validation connection settings was succeeded with objectGuid={connectVia.ObjectGuid}, displayName={connectVia.DisplayName}");
                    break;
                }
            }

            if (supportObject == null)
            {
                throw new Exception($"Failed to validate the connection with any of the given data collectors. Errors: " +
                                    $"{string.Join(";", errors)}");
            }

            return supportObject;
        }

        /// <summary>
        /// Returns all problems found; an empty list means the data is valid. The site and
        /// credential checks always run, while the name, URL and address checks run only when
        /// isUpdateRequest is false.
        /// </summary>
        private List<string> ValidateRequestData(
            KeyChainItem keyChainItem,
            string siteId,
            bool isUpdateRequest = true,
            string requestUrl = null,
            string displayName = null)
        {
            log.Debug("Validate Request Data");

            List<string> errors = new List<string>();

            if (siteId == null)
            {
                errors.Add("There was not found site by provided site name.");
            }

            if (keyChainItem == null)
            {
                errors.Add("The provided credentials are not found.");
            }

            // A key chain item with no SiteId is accepted for any site. Otherwise its SiteId must
            // equal siteId ignoring case, so "ABC" and "abc" pass.
            if (keyChainItem != null && keyChainItem.SiteId != null && !string.Equals(keyChainItem.SiteId, siteId, StringComparison.InvariantCultureIgnoreCase))
            {
                errors.Add("The provided credentials don't belong to the provided site");
            }

            if (!isUpdateRequest)
            {
                var childList = consoleEngine.FolderTree.XenDesktopRoot?.Children;
                // displayName is looked up among the keys of the root's Children collection. A
                // missing root skips this check.
                if (childList != null && childList.ContainsKey(displayName))
                {
                    errors.Add("An EUC Environment with the same name already exists.");
                }

                // URLs are compared exactly and case-sensitively against every site connection,
                // including pods nested in containers.
                if (GetAllXenDesktopSiteConnections().FirstOrDefault(r => r.Url == requestUrl) != null)
                {
                    errors.Add("A Connection Server with the same URL already exists.");
                }

                if (!sxIpRange.IsValidDNSOrIP(requestUrl))
                {
                    errors.Add("The error was occured while accessing the service at the supplied address.");
                }
            }

            return errors;
        }

        /// <summary>
        /// Reads the XenDesktop root through repositoryTree, not through the console folder tree
        /// used elsewhere in this class, and collects site connections at any depth. Returns an
        /// empty list when there is no root.
        /// </summary>
        private List<paXDSiteConnection> GetAllXenDesktopSiteConnections()
        {
            List<paRepositoryRecord> rootChildren = repositoryTree.GetXenDesktopRootFolder()?.GetChildren();
            List<paXDSiteConnection> xdSiteConnections = new List<paXDSiteConnection>();
            if (rootChildren == null)
            {
                return xdSiteConnections;
            }

            foreach (paRepositoryRecord record in rootChildren)
            {
                xdSiteConnections = SetXdSiteConnections(record, xdSiteConnections);
            }

            return xdSiteConnections;
        }

        /// <summary>
        /// Walks containers depth-first and appends into the list it is given, returning that same
        /// list. The caller's reassignment therefore keeps a single list. Site connections of any
        /// other folder type are skipped.
        /// </summary>
        private List<paXDSiteConnection> SetXdSiteConnections(paRepositoryRecord record, List<paXDSiteConnection> xdSiteConnections)
        {
            if (record is paXDSiteConnection site)
            {
                if (site.FolderType == XDFolderTypes.XDSiteConnection)
                {
                    xdSiteConnections.Add(site);
                }
            }
            else if (record is paXDContainer container)
            {
                foreach (var item in container.Children)
                {
                    SetXdSiteConnections(item.Value, xdSiteConnections);
                }
            }

            return xdSiteConnections;
        }

        /// <summary>
        /// Builds a new top-level Horizon connection from an add request. ConnectionName becomes
        /// sName, ServerName becomes Url, the parent is a fixed GUID, and LastChangeSet is the
        /// current UTC tick count.
        /// </summary>
        private cuXDSiteConnectionItem GetConifguration(
            AddEucConnectionRequest request,
            string keyChainId
        )
        {
            return new cuXDSiteConnectionItem()
            {
                ParentGuid = "3D7D036F-E57D-4184-9AAE-F2E1D623381E",
                LastChangeSet = DateTime.UtcNow.Ticks,
                KeyChainId = keyChainId,
                FolderType = XDFolderTypes.XDSiteConnection,
                eXDFolderTypes = ExtensionTypes.Horizon,
                sName = request.ConnectionName,
                Url = request.ServerName,
            };
        }

        /// <summary>
        /// Wraps one key chain id in a non-shared preference, used by ValidateConnection when
        /// building the connection settings.
        /// </summary>
        private static SingleKeyChainPreference CreateSingleKeyChainPreference(string keyChainToUse)
        {
            return new SingleKeyChainPreference()
            {
                KeyChainId = keyChainToUse,
                IsShared = false
            };
        }

        /// <summary>
        /// The pod configuration is a clone of the parent, so all settings not overwritten here are
        /// inherited. Its GUID comes from ServiceGuid and the pod id. The failover list is cleared
        /// so that GetConfiguration can set the pod's own list.
        /// </summary>
        private cuXDSiteConnectionItem GetPodConfiguration(cuXDSiteConnectionItem parentConfiguration, HorizonPodData pod, string horizonRootEntryFolder, string connectionKeyChainId)
        {
            var childGuid = GuidUtils.CreateByName(ServiceGuid, pod.Id).ToString();

            var configuration = ConfigManager.CloneElement(parentConfiguration);
            configuration.Url = ExtractSiteUrl(pod.ConnectionServers, parentConfiguration.Url);
            configuration.ObjectGuid = childGuid;
            configuration.ParentGuid = horizonRootEntryFolder;
            configuration.sName = pod.Name;
            configuration.KeyChainId = connectionKeyChainId;

            configuration.FailOverList.Clear();

            return configuration;
        }

        /// <summary>
        /// Produces one configuration per pod, in podsData order, all placed under the given
        /// folder's ObjectGuid.
        /// </summary>
        private List<cuXDSiteConnectionItem> GetConfigurations(List<HorizonPodData> podsData, cuXDSiteConnectionItem mergedConfiguration, cuXDFolderTreeItem folder, string[] dataCollectors, string keyChainItemKey)
        {
            return podsData
                .Select(pod => GetConfiguration(pod, mergedConfiguration, folder.ObjectGuid, dataCollectors, keyChainItemKey))
                .ToList();
        }

        /// <summary>
        /// The failover items are built from the data collectors and this pod's own connection
        /// servers, replacing the list cleared in GetPodConfiguration.
        /// </summary>
        private cuXDSiteConnectionItem GetConfiguration(HorizonPodData pod, cuXDSiteConnectionItem mergedConfiguration, string horizonRootEntryFolder, string[] dataCollectors, string keyChainItemKey)
        {
            cuXDSiteConnectionItem connectionConfig = GetPodConfiguration(mergedConfiguration, pod, horizonRootEntryFolder, keyChainItemKey);
            List<FailOverItem> failOverItems = CreateFailOverItems(dataCollectors, pod.ConnectionServers);
            connectionConfig.UpdateFailOverList(failOverItems);

            return connectionConfig;
        }

        /// <summary>
        /// Removes everything from the first colon of the parent URL, then returns the pod server
        /// equal to the remaining host ignoring case, or the pod's first server otherwise. For
        /// example, "host1:443" becomes "host1", and with servers ["host2", "HOST1"] the result is
        /// "HOST1". An empty server list makes First() throw InvalidOperationException.
        /// </summary>
        private string ExtractSiteUrl(List<string> podConnectionServers, string connectionServerUrl)
        {
            int index = connectionServerUrl.IndexOf(":", StringComparison.Ordinal);
            if (index >= 0)
            {
                connectionServerUrl = connectionServerUrl.Remove(index);
            }

            foreach (string connectionServer in podConnectionServers)
            {
                if (String.Compare(connectionServerUrl, connectionServer, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return connectionServer;
                }
            }

            return podConnectionServers.First();
        }

        /// <summary>
        /// Builds an updated clone, compares it with the original, and queues a batch update only
        /// when the comparison reports differences.
        /// </summary>
        private void UpdateConnection(cuXDSiteConnectionItem configuration, List<FailOverItem> failOverItems, KeyedConfigurationCollection<HypervisorConnectViaSettings> connectVia, string siteId, string connectionKeyChainId, BatchFolderUpdate batchFolderUpdate)
        {
            cuXDSiteConnectionItem updatedConfig = ConfigManager.CloneElement(configuration);

            updatedConfig.UpdateFailOverList(failOverItems);
            updatedConfig.ConnectVia = connectVia;
            updatedConfig.SiteId = siteId;
            updatedConfig.LastChangeSet = DateTime.UtcNow.Ticks;
            updatedConfig.KeyChainId = connectionKeyChainId;

            // The clone is compared with the untouched original. Because the clone is separate,
            // the original is not modified until the batch applies the queued action.
            var updates = ConfigurationAdapter<cuXDSiteConnectionItem>.GetElementUpdates(updatedConfig, configuration);
            if (!updates.IsEmpty)
            {
                // The action runs on the item the batch supplies and copies the clone's values. It
                // also forces the Horizon and site-connection types and resets ConnectModes to
                // FullDetailAppsOnly alone, but only when an update is queued at all.
                batchFolderUpdate.UpdateItem<cuXDSiteConnectionItem>(configuration, (configItem) =>
                {
                    configItem.eXDFolderTypes = ExtensionTypes.Horizon;
                    configItem.FolderType = XDFolderTypes.XDSiteConnection;
                    configItem.UpdateFailOverList(updatedConfig.FailOverList.Values.ToList());
                    configItem.ConnectVia = updatedConfig.ConnectVia;
                    configItem.ConnectModes.Clear();
                    configItem.ConnectModes.Add((int)BasicConnectionMode.FullDetailAppsOnly);
                    configItem.SiteId = updatedConfig.SiteId;
                    configItem.LastChangeSet = updatedConfig.LastChangeSet;
                    configItem.KeyChainId = updatedConfig.KeyChainId;
                });
            }
        }
    }
}
