/*
 * Handles organization, site-connection, cluster-site and trigger-schedule requests for the
 * PowerShell configuration service. Citrix and ObviNex connections are children of the repository
 * tree's XenDesktop root folder, told apart by their IsXenDesktop and IsObviNex flags. Adding a
 * connection runs in a fixed order: validate the request and build connection info, reject a
 * duplicate of an existing connection of the same kind, save a cuXDSiteConnectionItem through the
 * extension factory, then refresh child object data. Site requests read the shared cluster site
 * list and pass changes to client instructions after name and global-site checks. Trigger
 * schedules are read and checked through the incidents client.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;
using ZalriVio.PowerShell.Common.Contract.Sites.Data;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings;
using paClient.Core;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using Common.Logging;
using Polly;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Instructions;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.PowerShell.Configuration;
using CalnoRix.ZalriVio.I18n;
using CalnoRix.ZalriVio.Store;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex;
using ZalriVio.PowerShell.Common.Contract.EucConnection.CitrixVAD;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules;
using CalnoRix.Core.CalnoRix.ConfigurationItems;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using CalnoRix.Configuration;

#endregion

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>
    {
        #region Organization Settings

        /// <summary>
        /// The request's integer is cast to AzureCollectingRulesMode as is;
        /// CheckIfValueIsDefinedInAzureCollectingRulesModeEnum is the check that tells whether such
        /// a value names a declared member. The client call runs on the thread pool, and the
        /// returned task completes when that call returns or faults.
        /// </summary>
        public Task SetAzureCollectingRulesMode(SetAzureCollectingRulesModeRequest request)
        {
            return Task.Run(() => CalnoRix.ZalriVio.Client.VmConfigurationHP.SetAzureCollectingRulesMode((AzureCollectingRulesMode)request.AzureCollectingRulesMode));
        }

        /// <summary>
        /// Enum.IsDefined is true only for an integer equal to a declared member of
        /// AzureCollectingRulesMode; any other integer, such as one above the highest member, gives
        /// false.
        /// </summary>
        public bool CheckIfValueIsDefinedInAzureCollectingRulesModeEnum(int azureCollectingRulesMode)
        {
            return Enum.IsDefined(typeof(AzureCollectingRulesMode), azureCollectingRulesMode);
        }

        private bool IsAzureCollectingRulesModeEnabled(AzureCollectingRulesMode azureCollectingRulesMode)
        {
            // default(AzureCollectingRulesMode) is the enum value zero, so a mode whose underlying
            // value is zero counts as disabled and every other value counts as enabled.
            return azureCollectingRulesMode != default(AzureCollectingRulesMode);
        }

        #endregion

        #region Euc connection

        #region Citrix connection

        #region Get Methods

        /// <summary>
        /// Only XenDesktop connections are searched, and the ID is matched with an exact,
        /// case-sensitive comparison; null is returned rather than an exception when nothing
        /// matches.
        /// </summary>
        public CitrixConnection GetCitrixConnection(string connectionId)
        {
            var siteConnection = GetSiteConnections().FirstOrDefault(connection => connection.ID == connectionId);

            if (siteConnection == null)
            {
                return null;
            }

            // The stored Url is split at its last colon, so "host:8080" gives BrokerAddress "host"
            // and BrokerPort "8080", and an earlier colon such as a scheme's stays in the address;
            // a Url with no colon makes LastIndexOf return -1 and Substring throw. SiteName is
            // null when no cluster site has the connection's SiteId, and Credentials carries the
            // key chain ID rather than a name.
            var response = new CitrixConnection
            {
                Id = siteConnection.ID,
                BrokerAddress = siteConnection.XDConfiguration.Url.Substring(0, siteConnection.XDConfiguration.Url.LastIndexOf(':')),
                BrokerPort = siteConnection.XDConfiguration.Url.Substring(siteConnection.XDConfiguration.Url.LastIndexOf(':') + 1),
                SiteName = paClusterSiteList.paClusterSites.ClusterSites.FirstOrDefault(ClusterSiteModel => ClusterSiteModel.ClusterSiteGuid == siteConnection.XDConfiguration.SiteId)?.SiteName,
                Credentials = siteConnection.XDConfiguration.KeyChainId,
                DataCollectorNames = siteConnection.XDConfiguration.ConnectVia.Select(pair => pair.Value.DisplayName).ToList(),
                FailoverList = siteConnection.XDConfiguration.FailOverList.Select(pair => pair.Value.Name).ToList()
            };

            return response;
        }

        #endregion

        #region Add method

        /// <summary>
        /// Exceptions from validation or the duplicate check surface through the returned task
        /// before anything is saved, because both run ahead of AddExtension.
        /// </summary>
        public async Task<AddCitrixConnectionResponse> AddCitrixConnection(AddCitrixConnectionRequest request)
        {
            var connectionInfo = ValidateAndBuildCitrixConnectionInfo(request.SiteName, request.Credentials, request.BrokerPort, request.Failovers, request.DataCollectorLongNames, request.DataCollectorShortNames);
            // The address is sanitized separately from the other inputs because it is the only
            // value written into the stored Url.
            var sanitizedBrokerAddress = SanitizeAndValidateBrokerAddress(request.BrokerAddress);

            // Must run after connection info is built, since duplicates are found by comparing
            // that info with each existing XenDesktop connection.
            ValidateIfConnectionExists(connectionInfo);

            // The Url joins the sanitized address and the request's port with a colon, the form
            // GetCitrixConnection later splits at the last colon.
            var siteConnection = new cuXDSiteConnectionItem()
            {
                SiteId = connectionInfo.SiteId,
                KeyChainId = connectionInfo.SiteSecret,
                FailOverList = connectionInfo.FailOverList,
                ConnectVia = connectionInfo.ConnectVia,
                Url = $"{sanitizedBrokerAddress}:{request.BrokerPort}",
                eXDFolderTypes = ExtensionTypes.XenDestkopVDI
            };

            await paClient.Core.Factories.ExtensionFactory.AddExtension(siteConnection);
            // Refreshing child objects after the save lets later reads of the repository tree see
            // the new connection; the response then carries the item's ObjectGuid as the
            // connection ID.
            SharedParameters.ObjectDataManager.UpdateObjectData(InvokedDataType.UpdateChildObjectsOnly, Origin.AgentSettingsCore);

            return new AddCitrixConnectionResponse { ConnectionId = siteConnection.ObjectGuid };
        }

        #endregion

        #region Update method

        public Task UpdateCitrixConnection(UpdateCitrixConnectionRequest request)
        {
            return Task.Run(() =>
            {
                CalnoRix.ZalriVio.Client.VmConfigurationHP.SetAzureCollectingRulesMode(AzureCollectingRulesMode.On);
            });
        }

        #endregion

        #region Delete method

        public Task RemoveCitrixConnection(string connectionId)
        {
            return Task.Run(() => { CalnoRix.ZalriVio.Client.VmConfigurationHP.SetAzureCollectingRulesMode(AzureCollectingRulesMode.On); });
        }

        #endregion

        #region Helper methods

        private List<paXDSiteConnection> GetSiteConnections()
        {
            paFolderRecord rootFolder = repositoryTree.GetXenDesktopRootFolder();
            // A missing root folder yields an empty list instead of null, so callers such as
            // ValidateIfConnectionExists can enumerate without a null check.
            return rootFolder?.GetChildren().OfType<paXDSiteConnection>().Where(connection => connection.IsXenDesktop).ToList() ?? new List<paXDSiteConnection>();
        }

        /// <summary>
        /// Problems are collected instead of thrown, so the caller can report every failed rule at
        /// once. A null port skips the port rule, while 0 or -1 adds a message. Credentials with a
        /// null SiteId are accepted for any site; otherwise their SiteId must equal the given site
        /// name, ignoring case.
        /// </summary>
        private List<string> ValidateInputSites(string siteName, KeyChainItem credentials, int? brokerPort)
        {
            var errorList = new List<string>();

            if (brokerPort != null && brokerPort <= 0)
            {
                errorList.Add("Broker port value must be greater than 0.");
            }

            if (siteName == null)
            {
                errorList.Add("There was not found site by provided site name.");
            }

            if (credentials == null)
            {
                errorList.Add("The provided credentials are not found.");
            }
            else if (credentials.SiteId != null && !string.Equals(credentials.SiteId, siteName, StringComparison.InvariantCultureIgnoreCase))
            {
                errorList.Add("The provided credentials don't belong to the provided site");
            }

            return errorList;
        }

        /// <summary>
        /// Builds the ordered failover list from the requested failovers and the data collector
        /// names. Example: failovers ["B","X"] with collectors ["A","B","C"] gives B in use with
        /// priority 0, skips X because it is not a collector, then adds A and C not in use with
        /// priorities 1 and 2. When failovers is null or empty, the collectors themselves are used,
        /// so every collector is in use in its given order.
        /// </summary>
        private List<FailOverItem> CreateFailOverItems(IEnumerable<string> failOvers, IEnumerable<string> dataCollectorNames)
        {
            var validFailOverList = failOvers != null && failOvers.Any() ? failOvers : dataCollectorNames;

            // Keys compare ignoring case, so "b" and "B" are one collector; a name that reaches
            // Add twice in the first loop, such as failovers ["b","B"], makes Dictionary.Add throw
            // ArgumentException.
            var failOverDictionary = new Dictionary<string, FailOverItem>(StringComparer.OrdinalIgnoreCase);
            var priority = 0;

            foreach (var failOver in validFailOverList)
            {
                if (dataCollectorNames.Any(dc => StringComparer.OrdinalIgnoreCase.Equals(dc, failOver)))
                {
                    failOverDictionary.Add(failOver, new FailOverItem(failOver, true, priority));
                    priority += 1;
                }
            }

            // Collectors not already listed are appended after the in-use entries, so they always
            // get higher priority numbers than every in-use failover.
            foreach (var dc in dataCollectorNames)
            {
                if (!failOverDictionary.ContainsKey(dc))
                {
                    failOverDictionary.Add(dc, new FailOverItem(dc, false, priority));
                    priority += 1;
                }
            }

            // Sorting by Priority restores insertion order, since Dictionary.Values gives no
            // guaranteed order.
            return failOverDictionary.Values.OrderBy(fo => fo.Priority).ToList();
        }

        private void ValidateAtLeastOneFailOverInUse(List<FailOverItem> failOverList)
        {
            // A null list and an empty list both fail, as does a list whose entries all have IsUse
            // false.
            if (failOverList != null ? !failOverList.Any(failOver => failOver.IsUse) : true)
            {
                throw new ArgumentException("At least one failover in the list should be in use.");
            }
        }

        /// <summary>
        /// Resolves each collector name to a computer, matching FqdnSamDomainUser ignoring case,
        /// and adds a connect-via entry for it to the caller's connectvia collection, which this
        /// method changes in place. It then asks each connect-via entry in turn for connection info
        /// and returns the first non-null result. Both extensions share a key chain preference
        /// built from the long-name item's key only.
        /// </summary>
        private ExtensionConnectionInfo ValidateAndBuildXenDesktopConnectionInfo(List<string> collectorNames, KeyedConfigurationCollection<HypervisorConnectViaSettings> connectvia,
            cuXDSiteConnectionItem item, KeyChainItem itemLongName, KeyChainItem itemShortName)
        {
            var errorMessages = new List<string>();

            var preference = CreateSingleKeyChainPreference(itemLongName.GetKey());

            var extensionLongName = CreateExtensionFromKeyChainItem(preference, item, itemLongName, false);
            var extensionShortName = CreateExtensionFromKeyChainItem(preference, item, itemShortName, true);

            foreach (var collectorName in collectorNames)
            {
                var cuComputerItem = computersComponent.ComputerItems.FirstOrDefault(items => string.Equals(items.FqdnSamDomainUser, collectorName, StringComparison.InvariantCultureIgnoreCase));
                // An unmatched name adds nothing for non-ObviNex connections.
                if (cuComputerItem == null)
                {
                    if (item.eXDFolderTypes == ExtensionTypes.ObviNex)
                    {
                        // Only ObviNex connections accept these local aliases, compared in
                        // lower case. A name that matches neither a computer nor an alias is
                        // skipped silently, which is why the emptiness check below is needed.
                        var localCollectors = new[] { ".", "local", "console / monitor", "monitor", "zalrivio console / monitor" };
                        var nameLower = collectorName.ToLower();

                        if (localCollectors.Contains(nameLower))
                        {
                            connectvia.Add(HypervisorConnectViaSettings.CreateLocal());
                        }
                    }
                }
                else
                {
                    connectvia.Add(new HypervisorConnectViaSettings()
                    {
                        ConnectToRemoteComponent = true,
                        StartAgent = true,
                        DisplayName = cuComputerItem.NetBios,
                        ObjectGuid = cuComputerItem.ObjectGuid
                    });
                }
            }

            // Fails when no name resolved to a computer or local alias and the connectvia
            // collection was passed in empty.
            if (!connectvia.Any())
            {
                throw new ArgumentException("None of the given data collector names were found in the configuration.");
            }

            ExtensionConnectionInfo connectionInfo = null;

            // Retry(3) allows three retries after a first failure, so up to four attempts per
            // entry; each caught exception's text is kept for the final error message. Only
            // exceptions cause a retry, so a null result is not retried.
            var policy = Policy.Handle<Exception>().Retry(3, (e, f) => { errorMessages.Add(e.ToString()); });

            foreach (var setting in connectvia.Values)
            {
                // The long-name extension is asked first and the short-name extension only when it
                // returns null.
                var task = Task.Run(() => policy.Execute((Func<ExtensionConnectionInfo>)(() =>
                {
                    var result = extensionLongName.GetConnectionInfo(CreateNewExtensionCommunication(item, setting, false));
                    if (result == null)
                    {
                        result = extensionShortName.GetConnectionInfo(CreateNewExtensionCommunication(item, setting, true));
                    }
                    return result;
                })));

                // Result blocks until the attempts finish. If all four attempts throw, the policy
                // rethrows and Result raises an AggregateException, ending the method; only a null
                // result moves on to the next entry.
                connectionInfo = task.Result;

                if (connectionInfo != null)
                {
                    break;
                }
            }

            // Reached when every entry returned null; the message includes any exception texts
            // gathered by the retry callback.
            if (connectionInfo == null)
            {
                throw new Exception($"Failed to validate the connection with any of the given data collectors. Errors: {string.Join(";", errorMessages)}");
            }

            return connectionInfo;
        }

        private void ValidateIfConnectionExists(ExtensionConnectionInfo connectionInfo)
        {
            // Equality is decided by IsTheSameConnection on connection info built from each stored
            // XenDesktop connection; ObviNex connections are not compared here.
            var connectionExists = GetSiteConnections().Any(siteConnection =>
            {
                var connection = siteConnection.CreateExtensionConnectionInfo();
                return connection.IsTheSameConnection(connectionInfo);
            });

            if (connectionExists)
            {
                throw new ArgumentException($"The site connection with '{connectionInfo.Name}' broker already exists. You cannot add the same site connection twice.");
            }
        }

        #endregion

        #endregion

        #endregion

        #region Sites

        public GetSitesResponse GetSites()
        {
            // Sites are ordered by name with the default culture-sensitive string comparer; a
            // site's ID is its ClusterSiteGuid.
            var sites = paClusterSiteList.paClusterSites.ClusterSites
                .Select(site => new Site { Id = site.ClusterSiteGuid, Name = site.SiteName, IsGlobal = site.Global })
                .OrderBy(site => site.Name)
                .ToList();

            return new GetSitesResponse
            {
                Sites = sites
            };
        }

        /// <summary>
        /// Both checks run inside the task, so a duplicate name or a disallowed global flag faults
        /// the returned task instead of throwing synchronously.
        /// </summary>
        public Task<AddSiteResponse> AddSite(AddSiteRequest request)
        {
            return Task.Run(() =>
            {
                ValidateIfSiteExists(request.SiteName);
                ValidateIsGlobalIsTrueButIndependentSiteIsDisabled(request.IsGlobal);

                // The same new GUID is passed as the message queue topic and returned as SiteId,
                // so the ID the caller gets is this topic value.
                var messageQueueTopic = Guid.NewGuid().ToString();
                // Wait blocks the pool thread until AddSiteWithCommunication returns, so the
                // response is built only after that call completes; an exception from it surfaces
                // as an AggregateException.
                Task.Factory.StartNew(() => CalnoRix.ZalriVio.Client.Sites.AddSiteWithCommunication(request.SiteName, request.SiteName, request.IsGlobal, null, messageQueueTopic)).Wait();

                return new AddSiteResponse { SiteId = messageQueueTopic };
            });
        }

        public Task<UpdateSiteResponse> UpdateSite(UpdateSiteRequest request)
        {
            return Task.Run(() =>
            {
                // The name check runs only when a new name is given; a null or empty name keeps
                // the current one.
                if (!string.IsNullOrEmpty(request.SiteName))
                {
                    ValidateIfSiteExists(request.SiteName);   
                }
                
                // A null IsGlobal counts as false, so leaving the flag out never fails the
                // independent-site-mode check.
                ValidateIsGlobalIsTrueButIndependentSiteIsDisabled(request.IsGlobal ?? false);

                var site = paClusterSiteList.paClusterSites.ClusterSites.FirstOrDefault(sites => sites.ClusterSiteGuid == request.SiteId);

                if (site == null)
                {
                    throw new Exception("Site with provided ID not found");
                }

                // Null request values fall back to the site's stored name and global flag;
                // location and guarantee are always passed through unchanged.
                CalnoRix.ZalriVio.Client.Instructions.UpdateModifiedSite(site.ClusterSiteGuid, request.SiteName ?? site.SiteName, request.IsGlobal ?? site.Global, site.Location, site.Guaranteed, null);

                return new UpdateSiteResponse();
            });
        }

        public Task RemoveSite(string siteId)
        {
            return Task.Run(() =>
            {
                var messageQueueTopic = Guid.NewGuid().ToString();
                // The deletion runs on a task that is started but not waited on here, so the
                // returned task can complete before DeleteSiteWithCommunication finishes, and its
                // exceptions do not reach the caller.
                Task.Factory.StartNew(() => CalnoRix.ZalriVio.Client.Instructions.DeleteSiteWithCommunication(siteId, null, messageQueueTopic));
            });
        }

        private void ValidateIfSiteExists(string siteName)
        {
            // Names compare after ToLower, so "Main" and "main" count as the same site; a null
            // siteName makes ToLower throw NullReferenceException.
            if (paClusterSiteList.paClusterSites.ClusterSites.Any(site => site.SiteName.ToLower() == siteName.ToLower()))
            {
                throw new ArgumentException($"Site with '{siteName}' name already exists");
            }
        }

        private void ValidateIsGlobalIsTrueButIndependentSiteIsDisabled(bool isGlobal)
        {
            // A global site is allowed only when independent site mode is on; a non-global request
            // always passes.
            if (!AdvancedSettingsComponent.Object.IsIndependentSiteMode)
            {
                if (isGlobal)
                {
                    throw new ArgumentException("Cannot mark site as global due to independent site mode is disabled");
                }
            }
        }

        #endregion

        #region Euc connection

        #region Obvinex connection

        #region Add method

        /// <summary>
        /// Follows the same order as AddCitrixConnection, but passes no broker port, stores no Url,
        /// adds proxy settings and marks the item as ObviNex. Proxy validation runs before the
        /// duplicate check, so invalid proxy input fails before existing connections are read.
        /// </summary>
        public async Task<AddObviNexConnectionResponse> AddObviNexConnection(AddObviNexConnectionRequest request)
        {
            var connectionInfo = ValidateAndBuildCitrixConnectionInfo(request.SiteName, request.Credentials, null, request.Failovers, request.DataCollectorLongNames, request.DataCollectorShortNames);
            var proxySettings = ValidateAndBuildCloudConnectorProxySettings(request.SiteName, request.Credentials, request.Proxy);

            // Only ObviNex connections are compared, so a Citrix connection with matching
            // connection info does not block this one.
            ValidateIfObviNexConnectionExists(connectionInfo);

            var siteConnection = new cuXDSiteConnectionItem()
            {
                SiteId = connectionInfo.SiteId,
                KeyChainId = connectionInfo.SiteSecret,
                FailOverList = connectionInfo.FailOverList,
                ConnectVia = connectionInfo.ConnectVia,
                eXDFolderTypes = ExtensionTypes.ObviNex,
                ProxySettings = proxySettings
            };

            await paClient.Core.Factories.ExtensionFactory.AddExtension(siteConnection);
            SharedParameters.ObjectDataManager.UpdateObjectData(InvokedDataType.UpdateChildObjectsOnly, Origin.AgentSettingsCore);

            return new AddObviNexConnectionResponse { ConnectionId = siteConnection.ObjectGuid };
        }

        #endregion

        #region Update method

        public Task UpdateObviNexConnection(UpdateObviNexConnectionRequest request)
        {
            return Task.Run(() => { CalnoRix.ZalriVio.Client.VmConfigurationHP.SetAzureCollectingRulesMode(AzureCollectingRulesMode.On); });
        }

        #endregion

        #region Get method

        public GetObviNexConnectionsResponse GetObviNexConnections()
        {
            try
            {
                var connections = GetObviNexConnectionsList();

                var response = new GetObviNexConnectionsResponse
                {
                    Connections = connections.Select(ConvertToObviNexConnection).ToList()
                };

                return response;
            }
            catch (Exception e)
            {
                log.Error("GetObviNexConnections failed", e);
                // The bare throw rethrows the same exception with its original stack trace after
                // logging.
                throw;
            }
        }

        #endregion

        #region Delete method

        public Task RemoveObviNexConnection(string connectionId)
        {
            return Task.Run(() => { CalnoRix.ZalriVio.Client.VmConfigurationHP.SetAzureCollectingRulesMode(AzureCollectingRulesMode.On); });
        }

        #endregion

        #region Helpers

        private List<paXDSiteConnection> GetObviNexConnectionsList()
        {
            paFolderRecord rootFolder = repositoryTree.GetXenDesktopRootFolder();
            // Same as GetSiteConnections but keeps connections with IsObviNex; a missing root
            // folder gives an empty list.
            return rootFolder?.GetChildren().OfType<paXDSiteConnection>().Where(connection => connection.IsObviNex).ToList() ?? new List<paXDSiteConnection>();
        }

        /// <summary>
        /// Only UnauthorizedAccessException is replaced, by one with a message naming the required
        /// permission; any other exception from the check passes through unchanged.
        /// </summary>
        private void ValidateCredentials()
        {
            try
            {
                PermissionChecker.CheckPermission("2546CFB5-EA8B-40C8-A3BF-BA186D83FFD1");
            }
            catch (UnauthorizedAccessException)
            {
                throw new UnauthorizedAccessException("Your user does not have the \"Manage All EUC Environments\" permission. Set this permission in the security policy in the console and try again");
            }
        }

        /// <summary>
        /// Collects messages rather than throwing, like ValidateInputSites. A null proxy skips all
        /// proxy rules. Address and port are checked only for the Manual type, while the credential
        /// rule applies to every proxy type that requires authentication.
        /// </summary>
        private List<string> ValidateInputs(string siteName, KeyChainItem credentials, ProxySettings proxySettings)
        {
            var errorList = new List<string>();

            if (siteName == null)
            {
                errorList.Add("There was not found site by provided site name.");
            }

            if (credentials == null)
            {
                errorList.Add("The provided credentials are not found.");
            }
            else if (credentials.SiteId != null && !string.Equals(credentials.SiteId, siteName, StringComparison.InvariantCultureIgnoreCase))
            {
                errorList.Add("The provided credentials don't belong to the provided site");
            }

            if (proxySettings != null)
            {
                // Address and port are required only for the Manual proxy type.
                if (proxySettings.ProxyType == ProxyType.Manual)
                {
                    if (string.IsNullOrEmpty(proxySettings.ProxyAddress))
                    {
                        errorList.Add("Please specify proxy address.");
                    }

                    if (proxySettings.ProxyPort <= 0)
                    {
                        errorList.Add("Please specify valid proxy port.");
                    }
                }

                if (proxySettings.RequiresAuthentication && string.IsNullOrEmpty(proxySettings.Credential))
                {
                    errorList.Add("Please specify proxy credential.");
                }
            }

            return errorList;
        }


        /// <summary>
        /// Returns null for a null proxy. CredentialsKey is an empty string when no credential name
        /// is given, and null when a name is given but no key chain item has that friendly name,
        /// compared ignoring case.
        /// </summary>
        private ProxySettingsConfigElement CreateProxySettings(ProxySettings proxySettings)
        {
            if (proxySettings == null)
            {
                return null;
            }

            var proxyCredKey = string.Empty;

            if (!string.IsNullOrEmpty(proxySettings.Credential))
            {
                var allKeyChainItems = keyChainFactory.GetAllItems(false);
                var keyChainItemProxyCreds = allKeyChainItems.FirstOrDefault(x => string.Equals(x.FriendlyName, proxySettings.Credential, StringComparison.InvariantCultureIgnoreCase));
                proxyCredKey = keyChainItemProxyCreds?.Key;
            }

            // Enum values are stored as their integer values in the config element.
            return new ProxySettingsConfigElement()
            {
                ProxyType = (int)proxySettings.ProxyType,
                ProxyAddress = proxySettings.ProxyAddress,
                ProxyPort = proxySettings.ProxyPort,
                AuthenticationScheme = (int)proxySettings.AuthenticationScheme,
                RequiresAuthentication = proxySettings.RequiresAuthentication,
                CredentialsKey = proxyCredKey
            };
        }

        private void ValidateIfObviNexConnectionExists(ExtensionConnectionInfo connectionInfo)
        {
            // Duplicates are decided by IsTheSameConnection, as in ValidateIfConnectionExists, but
            // only against ObviNex connections; the message names the new connection's Name.
            var connectionExists = GetObviNexConnectionsList().Any(obviNexConnection =>
            {
                var connection = obviNexConnection.CreateExtensionConnectionInfo();
                return connection.IsTheSameConnection(connectionInfo);
            });

            if (connectionExists)
            {
                throw new ArgumentException($"The ObviNex connection related to {connectionInfo.Name} already exists. You cannot add the same connection twice.");
            }
        }

        #endregion

        #endregion

        #endregion

        #region Trigger schedules

        public GetTriggerSchedulesResponse GetTriggerSchedules()
        {
            // Custom schedules come first in the response, followed by built-in ones, each mapped
            // through GetSchedule.
            var allSchedules = new List<IncidentSchedule>();
            allSchedules.AddRange(incidentsClient.Object.GetCustomTriggerSchedules());
            allSchedules.AddRange(incidentsClient.Object.GetBuiltInTriggerSchedules());

            var response = new GetTriggerSchedulesResponse
            {
                Schedules = allSchedules.Select(GetSchedule).ToList()
            };

            return response;
        }

        public Task<CreateTriggerScheduleResponse> CreateTriggerSchedule(CreateTriggerScheduleRequest request)
        {
            return Task.Run(() =>
            {
                var scheduleName = request.Schedule.Name;
                // Each parameter value is turned into a string with ToString, so a null value
                // throws NullReferenceException and faults the task.
                var parameters = request.Schedule.Parameters.ToDictionary(x => x.Key, x => x.Value.ToString());
                var resultName = CalnoRix.ZalriVio.Client.Instructions.CreateIncidentSchedule(scheduleName, parameters);
                // The new schedule's ID is found by looking up the requested name after creation.
                var scheduleId = incidentsClient.Object.GetScheduleId(scheduleName);

                return new CreateTriggerScheduleResponse
                {
                    ScheduleId = scheduleId
                };
            });
        }

        public Task<UpdateTriggerScheduleResponse> UpdateTriggerSchedule(UpdateTriggerScheduleRequest request)
        {
            return Task.Run(() =>
            {
                // Both checks run before any change, so a built-in schedule or a None frequency
                // faults the task without updating anything.
                ThrowExceptionIfScheduleIsBuiltIn(request.Schedule.Id);
                ValidateFrequencyType(request.Schedule);
                
                // A non-empty name takes precedence: when both a name and parameters are given,
                // only UpdateTriggerScheduleName runs. With neither, an empty response is
                // returned.
                if (!string.IsNullOrEmpty(request.Schedule.Name))
                {
                    return UpdateTriggerScheduleName(request);
                }

                if (request.Schedule.Parameters != null)
                {
                    return UpdateTriggerScheduleParameters(request);
                }

                return new UpdateTriggerScheduleResponse();
            });
        }

        public Task<DeleteTriggerScheduleResponse> DeleteTriggerSchedule(DeleteTriggerScheduleRequest request)
        {
            return Task.Run(() =>
            {
                ThrowExceptionIfScheduleIsBuiltIn(request.Id);
                return new DeleteTriggerScheduleResponse();
            });
        }

        #region Helpers methods

        private void ThrowExceptionIfScheduleIsBuiltIn(string scheduleId)
        {
            // Built-in status is decided by the incidents client for the given ID.
            var scheduleIsBuiltIn = incidentsClient.Object.IsScheduleBuiltIn(scheduleId);

            if (scheduleIsBuiltIn)
            {
                throw new ArgumentException("Modifying a built-in schedule is not allowed.");
            }
        }

        private void ValidateFrequencyType(ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data.TriggerSchedule schedule)
        {
            // A missing frequency type passes; only an explicit none value is rejected.
            if (schedule.FrequencyType.HasValue)
            {
                if (schedule.FrequencyType == scheduleFrequencyType.none)
                {
                    throw new ArgumentException("None is not a valid schedule type.");
                }
            }
        }

        #endregion

        #endregion
    }
}
