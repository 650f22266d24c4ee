/*
 * Checks and prepares cloud connection requests, and lists, adds and removes shared credentials
 * held in the key chains. ValidateRequestData collects user-facing problems with a request.
 * ToProxySettingsConfigElement and CreateTestVmConnectionSettings turn request data into
 * connection settings, which ValidateAzureConnection tries against each given data collector in
 * turn until one connects. AddCredentials and RemoveCredentials keep the key chains,
 * SharedCredentialsComponent and the saved configuration in step. Shared items live in SharedChain
 * only, while other items live in both MonitorSharedChain and PrimaryChain, and each change ends
 * with consoleEngine.SaveConfiguration.
 */
using ZalriVio.Common.Enums;
using ZalriVio.Client.Base.Builders;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.NortaLor;
using ZalriVio.PowerShell.Common.Contract.NortaLor.Data;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;
using ZalriVio.PowerShell.Common.Contract.GpuMonitoring.Requests;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;
using ZalriVio.PowerShell.Common.Extensions;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Common.Models;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.ServiceDiscovery.Common;
using ZalriVio.UM.ShadowAccounts.Client;
using ZalriVio.UserManagement.Contracts;
using ZalriVio.UserManagement.LoginKeyAdapter;
using ZalriVio.WebSocket;
using log4net;
using CalnoRix.ZalriVio.ActiveDirectory.Lib.Exceptions;
using CalnoRix.ZalriVio.ActiveDirectory.Lib.Helpers;
using CalnoRix.ZalriVio.Azure.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Dispatcher;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Legacy;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.Security.AntiXss;
using CalnoRix.ZalriVio.Client.Triggers;
using CalnoRix.ZalriVio.CoreAdapter.DependencyManagement;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Credentials;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Identity;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Infra;
using CalnoRix.ZalriVio.NewModels;
using CalnoRix.ZalriVio.Threading;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Caching;
using System.ServiceModel;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Enums;
using static ZalriVio.PowerShell.Common.Contract.NortaLor.Data.SharedCredentials;
using SharedCredentials = ZalriVio.PowerShell.Common.Contract.NortaLor.Data.SharedCredentials;
using CloudCredentialType = ZalriVio.PowerShell.Common.Contract.NortaLor.Data.CloudCredentialType;
using CalnoRix.ZalriVio.CoreComponents.Legacy;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Core.CalnoRix.Crypto;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.Preferences;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Folders;
using System.Management;
using ZalriVio.PowerShell.Common.Contract.Permissions;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using log4net.Repository.Hierarchy;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using ZalriVio.PowerShell.Common.Contract.CloudConnection;
using ZalriVio.PowerShell.Common.Contract.GpuMonitoring;
using ZalriVio.Client.Base.Models;
using ZalriVio.PowerShell.Configuration.ConfigurationContract;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Models.PlatformConnections;
using ZalriVio.ConfigurationModels.Models.RichApplication;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using CalnoRix.Configuration;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>, ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService, ISitesService, ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, IConfigurationService, IPermissionsService, IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        /// <summary>
        /// Collects every problem instead of stopping at the first, so the caller can report them
        /// all at once; an empty list means the request passed. For example, an unsupported
        /// connection type together with a null siteId yields two messages. keyChain must not be
        /// null, because ToList is called on it.
        /// </summary>
        private List<string> ValidateRequestData(CloudConnectionType connectionType, IEnumerable<KeyChainItem> keyChain, string siteId, ProxySettings proxySettings)
        {
            log.Debug("Validate Request Data");

            var messages = new List<string>();
            if (DefaultCloudConnectionTypes.Contains(connectionType) == false)
            {
                messages.Add($"Currently connection type: {connectionType} is not supported.");
            }
            if (siteId == null)
            {
                messages.Add("There was not found site by provided site name.");
            }
            // Materialized once so that the emptiness test and the access check see the same items
            // without enumerating the source twice.
            var list = keyChain.ToList();
            if (!list.Any())
            {
                // The access check runs only when there is at least one item, so an empty key
                // chain gives just this message and not the permission message as well.
                messages.Add("The provided credentials are not found or don't belong to the provided site.");
            }
            else if (!CallerHasKeyChainAccess(list))
            {
                messages.Add("You do not have permission to use this credential set. Ensure that you have the 'Allow' permission assigned in the Security Policy");
            }
            if (proxySettings != null)
            {
                // Address and port are required only for a manually set proxy. The credential check below
                // applies to any proxy type that requires authentication.
                if (proxySettings.ProxyType == ProxyType.Manual)
                {
                    if (string.IsNullOrEmpty(proxySettings.ProxyAddress))
                    {
                        messages.Add("Please specify proxy address.");
                    }
                    // Rejects zero and negative ports; the upper bound is not checked here.
                    if (proxySettings.ProxyPort <= 0)
                    {
                        messages.Add("Please specify valid proxy port.");
                    }
                }
                if (proxySettings.RequiresAuthentication)
                {
                    if (string.IsNullOrEmpty(proxySettings.Credential))
                    {
                        messages.Add("Please specify proxy credential.");
                    }
                }
            }
            return messages;
        }
        /// <summary>
        /// Builds one set of test settings and reuses it for every data collector. Each entry in
        /// connectDataCollectors is matched against ObjectGuid, and entries with no match are
        /// skipped. The out collection returns every matched collector, not only the one that
        /// connected. Returns the first successful ExtensionConnectionInfo, or throws when no
        /// collector matches or none connects.
        /// </summary>
        private ExtensionConnectionInfo ValidateAzureConnection(string cloudServicesUrl, AzureConnectionType azureConnectionType, AgentAzureIdentityType agentAzureIdentityType, ProxySettingsConfigElement? proxyConfig, IEnumerable<KeyChainItem> keyChain, string[] connectDataCollectors, out KeyedConfigurationCollection<HypervisorConnectViaSettings> connectToSettings)
        {
            log.Debug("Validate Azure Connection start");

            connectToSettings = new KeyedConfigurationCollection<HypervisorConnectViaSettings>();

            var connectionSettings = CreateTestVmConnectionSettings(cloudServicesUrl, azureConnectionType, agentAzureIdentityType, proxyConfig, keyChain);

            // Credentials are logged as Key-UserDomain-UserName triples joined by commas; the
            // generic JoinCredentialNames passes null through when CredentialsCollection is null.
            log.Debug($"Azure ConnectionSettings created: TenantId={cloudServicesUrl}," +
                                   $"Url={connectionSettings.Url}," +
                                   $"ConnectionId={connectionSettings.ConnectionId}," +
                                   $"ExtensionType={connectionSettings.ExtensionType}," +
                                   $"CredentialsCollection={JoinCredentialNames(connectionSettings.CredentialsCollection?.Select(x => $"{x.Item1}-{x.Item2}-{x.Item3}"))}," +
                                   $"AzureConnectionType={azureConnectionType}," +
                                   $"ProxySettingsAddress={connectionSettings.ProxySettings?.sProxyAddress}," +
                                   $"ProxySettingsCredentials={connectionSettings.ProxySettings?.CredentialsKey}");

            foreach (var dataCollectorName in connectDataCollectors)
            {
                // With several matching computers, FirstOrDefault takes the first one in
                // ComputerItems order.
                var dataCollector = computersComponent.ComputerItems.FirstOrDefault(c => c.ObjectGuid == dataCollectorName);

                if (dataCollector != null)
                {
                    connectToSettings.Add(new HypervisorConnectViaSettings { ConnectToRemoteComponent = true, StartAgent = true, DisplayName = dataCollector.sName, ObjectGuid = dataCollector.ObjectGuid });
                }
            }

            // Reached when no name matched any computer, including when connectDataCollectors is
            // empty.
            if (connectToSettings.Any() == false)
            {
                throw new ArgumentException("None of the given data collector names were found in the configuration.");
            }

            ExtensionConnectionInfo info = null;
            var errors = new List<string>();

            foreach (var dataCollector in connectToSettings.Values)
            {
                // Blocks the calling thread until the async connect finishes. Both catch blocks
                // return null, so GetResult never throws for a failed connect; the failure is
                // recorded in errors and the loop moves on to the next collector.
                info = Task.Run(async () =>
                {
                    try
                    {
                        log.Debug("Open connection to data collector");

                        return await consoleEngine.Connect(connectionSettings, dataCollector.Values);
                    }
                    catch (CloudConnectionValidationException ex)
                    {
                        // A validation failure contributes all of its messages, while any other
                        // exception contributes only its Message.
                        errors.AddRange(ex.ValidationMessages);
                        return null;
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex.Message);
                        return null;
                    }
                }).GetAwaiter().GetResult();

                if (info != null)
                {
                    log.Debug($"Validation connection settings was succeeded with objectGuid={dataCollector.ObjectGuid}, displayName={dataCollector.DisplayName}");
                    break;
                }
            }
            // For example, two collectors failing with "a" and "b" produce the message ending in
            // "Errors: a;b".
            if (info == null)
            {
                throw new Exception("Failed to validate the connection with any of the given data collectors. Errors: " + string.Join(";", errors));
            }
            return info;
        }

        /// <summary>
        /// Enumerates keyChain twice, once for KeyChainIds and once for the (Key, UserDomain,
        /// UserName) tuples. Each call gets a fresh ConnectionId from a new Guid. ProxySettings
        /// stays null when proxyConfig is null.
        /// </summary>
        private static TestVmConnectionSettings CreateTestVmConnectionSettings(string cloudServicesUrl, AzureConnectionType azureConnectionType, AgentAzureIdentityType agentAzureIdentityType, ProxySettingsConfigElement? proxyConfig, IEnumerable<KeyChainItem> keyChain)
        {
            return new TestVmConnectionSettings(new MultipleKeyChainPreference
            {
                KeyChainIds = keyChain.Select(x => x.Key).ToArray()
            })
            {
                Url = cloudServicesUrl,
                ConnectionId = Guid.NewGuid().ToString(),
                ExtensionType = 12,
                CredentialsCollection = keyChain.Select(x => (x.Key, x.UserDomain, x.UserName)).ToArray(),
                AzureConnectionType = azureConnectionType,
                AzureIdentityType = agentAzureIdentityType,
                ProxySettings = proxyConfig?.ToProxySettings(KeyChainFactory.Instance)
            };
        }

        /// <summary>
        /// Wraps each key chain item's Key in its own AzureKeyChainIdItem, in enumeration order.
        /// </summary>
        private static KeyedConfigurationCollection<AzureKeyChainIdItem> CreateAzureKeyChainIdCollection(IEnumerable<KeyChainItem> keyChain)
        {
            var selectedKeyChainIds = new KeyedConfigurationCollection<AzureKeyChainIdItem>();
            keyChain.ForEach(x => selectedKeyChainIds.Add(new AzureKeyChainIdItem { KeyChainId = x.Key }));
            return selectedKeyChainIds;
        }

        /// <summary>
        /// Returns null for a null input. The credential is given by friendly name and resolved to
        /// a key from all key chain items. An empty Credential leaves CredentialsKey as
        /// string.Empty, while a name with no matching item makes it null through the
        /// null-conditional.
        /// </summary>
        private static ProxySettingsConfigElement? ToProxySettingsConfigElement(ProxySettings proxySettings)
        {
            if (proxySettings != null)
            {
                ProxySettingsConfigElement proxyConfig;
                var credentialKey = string.Empty;
                if (!string.IsNullOrEmpty(proxySettings.Credential))
                {
                    // When several items share the friendly name, the first one returned by
                    // GetAllItems wins.
                    credentialKey = KeyChainFactory.Instance.GetAllItems(false).FirstOrDefault(predicate: t => t.FriendlyName == proxySettings.Credential)?.Key;
                }
                proxyConfig = new ProxySettingsConfigElement
                {
                    ProxyType = (int)proxySettings.ProxyType,
                    ProxyAddress = proxySettings.ProxyAddress,
                    ProxyPort = proxySettings.ProxyPort,
                    AuthenticationScheme = (int)proxySettings.AuthenticationScheme,
                    RequiresAuthentication = proxySettings.RequiresAuthentication,
                    CredentialsKey = credentialKey
                };
                log.Debug("AddCloudConnection-ProxySettingsConfigElement:" +
                    $"ProxyType={proxyConfig.ProxyType}," +
                    $"ProxyAddress=" + proxyConfig.ProxyAddress + "," +
                    $"ProxyPort={proxyConfig.ProxyPort}," +
                    $"AuthenticationScheme={proxyConfig.AuthenticationScheme}," +
                    $"CredentialsKey=" + proxyConfig.CredentialsKey);

                return proxyConfig;
            }
            return null;
        }

        /// <summary>
        /// Only CloudServices and Azure map to an Azure connection type; any other value throws
        /// ArgumentException.
        /// </summary>
        private static AzureConnectionType ToAzureConnectionType(CloudConnectionType connectionType)
        {
            return connectionType switch
            {
                CloudConnectionType.CloudServices => AzureConnectionType.CloudServices,
                CloudConnectionType.Azure => AzureConnectionType.Azure,
                _ => throw new ArgumentException($"Unsupported cloud connection type:{connectionType}"),
            };
        }
        /// <summary>
        /// Delegates to the generic overload after copying to a list; a null array gives null
        /// instead of an empty string.
        /// </summary>
        private string JoinCredentialNames(string[] values)
        {
            return values != null ? JoinCredentialNames(values.ToList()) : null;
        }

        private string JoinCredentialNames<T>(IEnumerable<T> values)
        {
            return values != null ? string.Join(",", values) : null;
        }
        #region ISharedCredentialsService Impl

        /// <summary>
        /// Projects every object in SharedCredentialsComponent through ConvertSharedCredentials.
        /// </summary>
        public List<SharedCredentials> ListCredentials()
        {
            return SharedCredentialsComponent.Objects.Select(ConvertSharedCredentials)
            .ToList();
        }

        /// <summary>
        /// Any CloudCredentialType other than ServicePrincipal maps to UserAssignedMI. The model's
        /// IsShared becomes IsSharedWithUser.
        /// </summary>
        private SharedCredentials ToSharedCredentials(SharedCredentialsItemModel t)
        {
            return new SharedCredentials
            {
                Domain = t.Domain,
                UserName = t.UserName,
                Key = t.Key,
                FriendlyName = t.FriendlyName,
                SiteId = t.SiteId,
                IsCloud = t.IsCloud,
                CloudCredentialType = t.CloudCredentialType == ZalriVio.Common.Enums.CloudCredentialType.ServicePrincipal ? CloudCredentialType.ServicePrincipal : CloudCredentialType.UserAssignedMI,
                IsSharedWithUser = t.IsShared,
            };
        }

        /// <summary>
        /// Cloud credentials default their friendly name to the user name, and others to a name
        /// suggested from domain and user; an explicit FriendlyName always wins. Name validation,
        /// site resolution and the local monitor lookup all run before any key chain is changed, so
        /// a failure there leaves no partial entry. The request object is updated in place and
        /// returned to the caller.
        /// </summary>
        public SharedCredentials AddCredentials(AddSharedCredentialsRequest request)
        {
            string suggestedName = request.Credentials.IsCloud ? request.Credentials.UserName : KeyChainFactory.SuggestFirendlyName(request.Credentials.Domain, request.Credentials.UserName);
            var keyFriendlyName = request.Credentials.FriendlyName ?? suggestedName;

            ValidateFriendlyName(keyFriendlyName, request.Credentials.IsSharedWithUser);
            //Site
            string siteId = ResolveSiteId(request.Credentials.SiteName);

            //Monitor
            string monitor = ServiceMonitorInfo.FindLocalMonitor(MonitorClientsComponent.Model)?.ClientId ?? throw new Exception("Local monitor is not found.");

            // Any Key sent by the caller is overwritten, so every call creates a new entry, even
            // for a user name that already exists.
            request.Credentials.Key = Guid.NewGuid().ToString();
            request.Credentials.FriendlyName = keyFriendlyName;
            request.Credentials.SiteId = siteId;

            KeyChainItem keyChainItem = CreateKeyChainItem(request.Credentials, monitor);
            // Shared items go only to SharedChain, and other items go to both MonitorSharedChain
            // and PrimaryChain; RemoveCredentials follows the same split.
            if (keyChainItem.IsShared)
            {
                KeyChainFactory.SharedChain.AddOrEditItem(keyChainItem);
            }
            else
            {
                KeyChainFactory.MonitorSharedChain.AddOrEditItem(keyChainItem);
                KeyChainFactory.PrimaryChain.AddOrEditItem(keyChainItem);
            }

            // The returned task is kept but not awaited, so SaveConfiguration and the return can
            // happen before the component add completes.
            Task dbUpdateTask = SharedCredentialsComponent.Add(keyChainItem.ToModel(), true, null, OperationType.ForegroundOperation);

            consoleEngine.SaveConfiguration();
            return request.Credentials; // Ensure we have the same Key and FriendlyName
        }

        /// <summary>
        /// Throws ArgumentException when no stored model has the key, before any chain is touched.
        /// Only shared credentials get a Security Policy check; other credentials are removed from
        /// both chains without one. The component entry is removed after the key chains, and the
        /// configuration is saved last.
        /// </summary>
        public void RemoveCredentials(string key)
        {
            var model = SharedCredentialsComponent.Objects.FirstOrDefault(t => t.Key == key);
            if (model == null)
            {
                throw new ArgumentException($"Credentials with provided key {key} don't exist");
            }

            // The permission context identifies the caller by UPN and email, and the third
            // argument is passed as null.
            PrincipleContext context = PrincipleContext.FromUpnAndEmail(GetCallerUpn(), GetCallerUserEmail(), null);
            if (model.IsShared)
            {
                if (!CredentialsPermissionProvider.Instance.IsSharedCredentialsAllowed(key, context))
                {
                    throw new ArgumentException("You do not have permission to remove this credential set. Ensure that you have the 'Allow' permission assigned in the Security Policy");
                }

                KeyChainFactory.SharedChain.RemoveItem(key);
            }
            else
            {
                KeyChainFactory.MonitorSharedChain.RemoveItem(key);
                KeyChainFactory.PrimaryChain.RemoveItem(key);
            }

            SharedCredentialsComponent.Remove(key, true, null, OperationType.ForegroundOperation);
            consoleEngine.SaveConfiguration();
        }

        #endregion
    }
}
