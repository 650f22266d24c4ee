/*
 * Validates a Horizon EUC connection request and builds the configuration items that store it.
 * ValidateRequestData collects request problems into a list, and an empty list means the request
 * passed. ValidateHorizonConnection turns the requested data collector names into connect-via
 * routes, builds test settings from the credential key chain items, and tries each route in turn
 * until one connection check succeeds. The remaining helpers build the site item, clone it into
 * one item per Horizon pod with its own fail-over list, and queue a batch update on an existing
 * site item only when the edited clone differs from the stored one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using HorizonCommon.HorizonObjects;
using CalnoRix.Configuration;
using CalnoRix.Common;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Net;
using Exception = System.Exception;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>, ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService, ISitesService, ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, IConfigurationService, IPermissionsService, IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        private ExtensionConnectionInfo ValidateHorizonConnection(string[] dataCollectors, KeyedConfigurationCollection<HypervisorConnectViaSettings> connectVia, string server, cuXDSiteConnectionItem connSettings, KeyChainItem credentialKeyChainItem, KeyChainItem urlKeyChainItem)
        {
            log.Debug("Validate EUC Horizon Connection start");
            var localConnVia = HypervisorConnectViaSettings.CreateLocal();

            // The preference takes the credential item's key, is marked as not shared, and is
            // passed on to the test settings built next.
            SingleKeyChainPreference keyChainPreference = CreateKeyChainPreference(credentialKeyChainItem.GetKey());

            TestVmConnectionSettings connSetting = CreateTestConnectionSettings(keyChainPreference, connSettings, credentialKeyChainItem, urlKeyChainItem);
            log.Debug($"EUC Horizon ConnectionSettings created: Url={connSetting.Url},Name={connSetting.Name},ConnectionId={connSetting.ConnectionId},User={connSetting.User},ExtensionType={connSetting.ExtensionType},CredentialsCollection={JoinCredentialNames(connSetting.CredentialsCollection?.Select(c => $"{c.Item1}:{c.Item3}"))}");


            // A null list means no collectors were named, so only the local route is added; a
            // non-null list adds a route only for entries that resolve to a known computer or a
            // local alias.
            if (dataCollectors != null)
            {
                HashSet<string> dataCollectorsHashSet = dataCollectors.ToHashSet(StringComparer.OrdinalIgnoreCase);
                // The computers kept here are those whose ObjectGuid appears among the entries,
                // compared without case. The loop below then matches them by exact sName, so a
                // computer is added only when its GUID is listed and one entry equals its name.
                var componentsConnectViaSettings = computersComponent.ComputerItems.Where(computer => dataCollectorsHashSet.Contains(computer.ObjectGuid)).ToList();
                foreach (string dcName in dataCollectors)
                {
                    var computerName = componentsConnectViaSettings.FirstOrDefault(dc => dc.sName == dcName);
                    if (computerName != null)
                    {
                        connectVia.Add(new HypervisorConnectViaSettings()
                        {
                            ConnectToRemoteComponent = true,
                            StartAgent = true,
                            DisplayName = computerName.sName,
                            ObjectGuid = computerName.ObjectGuid
                        });
                    }
                    else
                    {
                        // Entries matching no computer are lowercased and checked against the
                        // local aliases. For example, "Local" and "Monitor" both add the local
                        // route, while any other unmatched name is skipped without an error.
                        switch (dcName.ToLower())
                        {
                            case ".":
                            case "local":
                            case "console / monitor":
                            case "monitor":
                                connectVia.Add(localConnVia);
                                break;
                        }
                    }
                }

                // This only logs. With an empty collection the loop below never runs, connInfo
                // stays null, and the exception further down is what stops the call.
                if (!connectVia.Any())
                {
                    log.Error("Validate EUC Horizon Connection failed: data collector names " + JoinCredentialNames(dataCollectors) + " were not found in the configuration");
                }
            }
            else
            {
                connectVia.Add(localConnVia);
            }

            ExtensionConnectionInfo connInfo = null;
            var errors = new List<string>();

            foreach (var hypervisorConnectViaSettings in connectVia.Values)
            {
                // Each async check is run synchronously by blocking on Result. The shared errors
                // list is passed to every attempt so the final exception can report them all.
                connInfo = Task.Run(async () => await IsConnectionValid(connSetting, hypervisorConnectViaSettings, errors)).Result;
                if (connInfo != null)
                {
                    log.Debug($"Validation connection settings was succeeded with objectGuid={hypervisorConnectViaSettings.ObjectGuid}, displayName={hypervisorConnectViaSettings.DisplayName}");
                    // The first route that returns connection info wins, and the routes after it
                    // are not tried.
                    break;
                }
            }

            if (connInfo == null)
            {
                // The collected messages are joined with ";" into a single exception text.
                throw new Exception($"Failed to validate the connection with any of the given data collectors. Errors: {string.Join(";", errors)}");
            }

            return connInfo;
        }

        private List<string> ValidateRequestData(KeyChainItem credentialKeyChainItem, string siteId, bool siteExists, string server = null, string envName = null)
        {
            log.Debug($"Validate Request Data");
            List<string> validationErrors = new List<string>();
            // Every check runs even after an earlier one fails, so the caller receives all
            // problems at once.
            if (siteId == null)
            {
                validationErrors.Add("There was not found site by provided site name.");
            }

            if (credentialKeyChainItem == null)
            {
                validationErrors.Add("The provided credentials are not found.");
            }

            // Credentials whose SiteId is null pass this check for any site; a set SiteId must
            // equal siteId, ignoring case.
            if (credentialKeyChainItem != null && credentialKeyChainItem.SiteId != null && !string.Equals(credentialKeyChainItem.SiteId, siteId, StringComparison.InvariantCultureIgnoreCase))
            {
                validationErrors.Add("The provided credentials don't belong to the provided site");
            }

            // The name, URL and address checks apply only when the site does not exist yet.
            if (!siteExists)
            {
                var xenDesktopChildren = consoleEngine.FolderTree.XenDesktopRoot?.Children;
                // The environment name is looked up among the direct children of the XenDesktop
                // root folder.
                if (xenDesktopChildren != null && xenDesktopChildren.ContainsKey(envName))
                {
                    validationErrors.Add("An EUC Environment with the same name already exists.");
                }
                
                // The URL must match an existing Horizon connection exactly, so "cs01" and "CS01"
                // are treated as different servers.
                if (GetXenDesktopSiteConnections2().FirstOrDefault(c => c.Url == server) != null)
                {
                    validationErrors.Add("A Connection Server with the same URL already exists.");
                }

                if (!sxIpRange.IsValidDNSOrIP(server))
                {
                    validationErrors.Add("The error was occured while accessing the service at the supplied address.");
                }
            }
            
            return validationErrors;
        }

        /// <summary>
        /// Returns an empty list when the root folder or its children are missing, and otherwise
        /// every Horizon environment connection found anywhere under the root.
        /// </summary>
        private List<paXDSiteConnection> GetXenDesktopSiteConnections2()
        {
            var xdRoot = repositoryTree.GetXenDesktopRootFolder();
            var xdContainers = xdRoot?.GetChildren();
            var xdSites = new List<paXDSiteConnection>();
            if (xdContainers == null)
                return xdSites;

            foreach (var xdChild in xdContainers)
                xdSites = CollectSiteConnections(xdChild, xdSites);

            return xdSites;
        }

        private List<paXDSiteConnection> CollectSiteConnections(paRepositoryRecord repositoryRecord, List<paXDSiteConnection> xdSites)
        {
            // Site connections are leaves: only those of the HorizonEnvironment folder type are
            // kept. Containers are walked recursively, and any other record type adds nothing. The
            // same list instance is filled and returned throughout.
            if (repositoryRecord is paXDSiteConnection siteConnection)
            {
                if (siteConnection.FolderType == XDFolderTypes.HorizonEnvironment)
                {
                    xdSites.Add(siteConnection);
                }
            }
            else if (repositoryRecord is paXDContainer container)
            {
                foreach (var child in container.Children)
                    xdSites = CollectSiteConnections(child.Value, xdSites);
            }

            return xdSites;
        }

        private cuXDSiteConnectionItem CreateSiteConnectionItem(AddEucConnectionRequest addEucConnectionServiceRequest, string keyChainId)
        {
            // New items always sit under this fixed parent GUID. LastChangeSet stores the current
            // UTC time in ticks.
            return new cuXDSiteConnectionItem
            {
                ParentGuid = "3D7D036F-E57D-4184-9AAE-F2E1D623381E",
                LastChangeSet = DateTime.UtcNow.Ticks,
                KeyChainId = keyChainId,
                FolderType = XDFolderTypes.HorizonEnvironment,
                eXDFolderTypes = ExtensionTypes.Horizon,
                sName = addEucConnectionServiceRequest.ConnectionName,
                Url = addEucConnectionServiceRequest.ServerName
            };
        }

        private static SingleKeyChainPreference CreateKeyChainPreference(string tempKeychainId)
        {
            return new SingleKeyChainPreference
            {
                KeyChainId = tempKeychainId,
                IsShared = false
            };
        }

        private TestVmConnectionSettings CreateTestConnectionSettings(SingleKeyChainPreference keyChainPreference,
            cuXDSiteConnectionItem connSettings, KeyChainItem credentialKeyChainItem, KeyChainItem urlKeyChainItem)
        {

            // When UAG settings are present, a UAG-aware settings type is built that also takes
            // the URL key chain item; otherwise plain test settings are used.
            TestVmConnectionSettings vmConnectionSettings = connSettings.HorizonUagSettings != null
                ? new TestHorizonWithUagVmConnectionSettings(keyChainPreference, urlKeyChainItem,
                    cuXDSiteConnectionItemExtensions.GetHorizonUagSettingsData(connSettings))
                : new TestVmConnectionSettings(keyChainPreference);

            vmConnectionSettings.Url = connSettings.Url;
            vmConnectionSettings.Name = connSettings.sName;
            // A fresh GUID is generated on every call, so each test run gets its own connection
            // id.
            vmConnectionSettings.ConnectionId = Guid.NewGuid().ToString();
            vmConnectionSettings.User = credentialKeyChainItem.GetUserName();
            vmConnectionSettings.ExtensionType = (int)connSettings.eXDFolderTypes;
            vmConnectionSettings.Password = credentialKeyChainItem.getClearTextPassword();
            // The same user and clear-text password also go into the credentials collection,
            // together with the friendly name. The debug log above prints only the user and
            // friendly name from this collection.
            vmConnectionSettings.CredentialsCollection = new (string username, string password, string friendlyName)[]{(credentialKeyChainItem.UserName, credentialKeyChainItem.getClearTextPassword(), credentialKeyChainItem.FriendlyName)};
            vmConnectionSettings.ProxySettings = connSettings.ProxySettings?.ToProxySettings(keyChainFactory);
            vmConnectionSettings.FailOverList = connSettings.GetFailOverList();
            return vmConnectionSettings;
        }

        private cuXDSiteConnectionItem CreatePodConnectionItem(cuXDSiteConnectionItem connSettings, HorizonPodData pod, string domainObjectGuid, string keyChainId)
        {
            // The pod item's ObjectGuid is built from ServiceGuid and the pod's Id.
            string objGuid = GuidUtils.CreateByName(ServiceGuid, pod.Id).ToString();

            // Working on a clone leaves connSettings unchanged, so one source item can be cloned
            // once for each pod.
            var res = ConfigManager.CloneElement(connSettings);

            string url = MatchConnectionServerUrl(pod.ConnectionServers, connSettings.Url);

            res.Url = url;
            res.ObjectGuid = objGuid;
            res.ParentGuid = domainObjectGuid;
            res.sName = pod.Name;
            res.KeyChainId = keyChainId;

            // The fail-over list inherited from the source is cleared here.
            // CreateConnectionItemWithFailOver then fills it with one built from this pod's own
            // connection servers.
            res.FailOverList.Clear();
            return res;
        }

        private List<cuXDSiteConnectionItem> CreatePodConnectionItems(List<HorizonPodData> pods,
            cuXDSiteConnectionItem connSettings, cuXDFolderTreeItem domainObject, string[] dataCollectors, string keyChainId)
        {
            // Each pod gets exactly one item, in pod order, and every item is parented to the
            // domain object.
            return pods.Select(pod => CreateConnectionItemWithFailOver(pod, connSettings, domainObject.ObjectGuid, dataCollectors,
                keyChainId)).ToList();
        }

        private cuXDSiteConnectionItem CreateConnectionItemWithFailOver(HorizonPodData pod, cuXDSiteConnectionItem connSettings,
            string domainObjectGuid, string[] dataCollectors, string keyChainId)
        {
            var newSettings = CreatePodConnectionItem(connSettings, pod, domainObjectGuid, keyChainId);
            var newFailOverList = BuildFailOverList(dataCollectors, pod.ConnectionServers);
            newSettings.UpdateFailOverList(newFailOverList);
            return newSettings;
        }

        private string MatchConnectionServerUrl(List<string> connectionServers, string url)
        {
            //Removes the port from url
            var indexOfPort = url.IndexOf(":", StringComparison.Ordinal);
            if (indexOfPort >= 0)
                url = url.Remove(indexOfPort);

            foreach (var currentServer in connectionServers)
            {
                if (string.Compare(url, currentServer, StringComparison.OrdinalIgnoreCase) == 0)
                    return currentServer;
            }

            // When no server matches, the pod's first connection server is used instead. An empty
            // list makes First throw InvalidOperationException.
            return connectionServers.First();
        }

        private void UpdateSiteConnection(cuXDSiteConnectionItem connSettings, List<FailOverItem> failOverItems,
            KeyedConfigurationCollection<HypervisorConnectViaSettings> connectVia, string siteId, string keyChainId,
            BatchFolderUpdate batchFolderUpdateObject)
        {
            // The edits are made on a clone so they can be compared with the original stored item.
            cuXDSiteConnectionItem newSettings = ConfigManager.CloneElement(connSettings);

            newSettings.UpdateFailOverList(failOverItems);
            newSettings.ConnectVia = connectVia;
            newSettings.SiteId = siteId;
            newSettings.LastChangeSet = DateTime.UtcNow.Ticks;
            newSettings.KeyChainId = keyChainId;

            // The clone is compared with the stored item, and a folder update is queued only when
            // there are differences. The stored item is changed later, when the batch applies
            // these updates.
            var updates = ConfigurationAdapter<cuXDSiteConnectionItem>.GetElementUpdates(newSettings, connSettings);
            if (!updates.IsEmpty)
            {
                batchFolderUpdateObject.UpdateItem(connSettings, folderItem => { ConfigManager.UpdateElement(folderItem, updates); });
            }
        }
    }
}
