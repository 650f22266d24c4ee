/*
 * Nested helper classes each hold a few values captured from a configuration-service method and
 * expose small predicates, lookups or async actions that read them. The caller sets the public
 * fields first and then passes the methods to collection searches or awaits them. A method called
 * before its fields are set dereferences null. Name matching differs between helpers: ordinal,
 * invariant-culture or current-culture case-insensitive comparison, exact equality, or whatever
 * comparer a HashSet was built with. ConnectionValidationContext turns any exception into a
 * message in a shared error list and a null result.
 */
using AzureCommon.AzureObjects;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>,
        ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService, ISitesService,
        ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService,
        IExportRuleService, IConfigurationService, IPermissionsService, IBuiltInSyncService,
        IAgentSettingsService, IGpuMonitoringService
    {
        private sealed partial class CloudCredentialSiteFilter
        {
            /// <summary>
            /// Source of the changes; ApplyChanges copies from this item into the target, never the
            /// other way.
            /// </summary>
            public cuAzureConnectionTreeItem TreeItem;

            internal void ApplyChanges(cuAzureConnectionTreeItem target)
            {
                target.SynchronizeChanges(TreeItem);
            }
        }

        private sealed class AddCloudConnectionFilter
        {
            public AddCloudConnectionRequest Request;

            internal bool MatchesTenantUrl(paAzureConnection connection)
            {
                // Compares the connection's service URL with the request's TenantId, ignoring case
                // by ordinal rules, so "Contoso" and "contoso" count as the same tenant.
                return string.Equals(connection.AzureConfiguration.ServiceUrl, Request.TenantId, StringComparison.OrdinalIgnoreCase);
            }

            internal bool HasSubscription(SubscriptionData subscription)
            {
                // Membership is decided by subscription name alone, using whatever equality the
                // request's Subscriptions collection applies.
                return Request.Subscriptions.Contains(subscription.Name);
            }
        }

        /// <summary>
        /// Shared by every ConnectionValidationContext in one validation run: Owner supplies the
        /// engine, TestSettings are passed unchanged to each check, and Errors collects the message
        /// of every failed check.
        /// </summary>
        private sealed class AzureValidationContext
        {
            public ConfigurationService Owner;
            public TestVmConnectionSettings TestSettings;
            public List<string> Errors;
        }

        private sealed class ComputerNameFilter
        {
            public string ComputerName;

            /// <summary>
            /// True when either the display name or the NetBIOS name equals ComputerName, ignoring
            /// case ordinally; for example "HOST01" matches a computer whose NetBios is "host01"
            /// even when sName differs.
            /// </summary>
            internal bool Matches(cuComputerTreeItem computer)
            {
                return string.Equals(ComputerName, computer.sName, StringComparison.OrdinalIgnoreCase)
                       || string.Equals(ComputerName, computer.NetBios, StringComparison.OrdinalIgnoreCase);
            }
        }

        private sealed class ConnectionValidationContext
        {
            public HypervisorConnectViaSettings ConnectSettings;
            public AzureValidationContext Context;

            /// <summary>
            /// Returns the engine's connection info, or null after a failure; each catch logs the
            /// exception and appends its message to Context.Errors, so callers must check both the
            /// result and the list.
            /// </summary>
            internal async Task<ExtensionConnectionInfo> ValidateConnectionAsync()
            {
                try
                {
                    log.Debug("ValidateHypervisorConnectionSettings with HypervisorConnectViaSettings:" +
                              $"ConnectToRemoteComponent={ConnectSettings.ConnectToRemoteComponent}," +
                              $"StartAgent={ConnectSettings.StartAgent}," +
                              "DisplayName=" + ConnectSettings.DisplayName + ",ObjectGuid=" + ConnectSettings.ObjectGuid);
                    // Always validates as an Azure extension, whatever ConnectSettings describe.
                    return await Context.Owner.InformationSourceEngine.ValidateHypervisorConnectionSettings(Context.TestSettings, ConnectSettings, ExtensionTypes.Azure);
                }
                catch (ExtensionConnectionException e)
                {
                    log.Error("ExtensionConnectionException was thrown during connection validation with objectGuid=" + ConnectSettings.ObjectGuid + ", displayName=" + ConnectSettings.DisplayName + ": " + e.Message, e);
                    Context.Errors.Add(e.Message);
                    return null;
                }
                catch (InvalidOperationException e)
                {
                    log.Error("InvalidOperationException was thrown during connection validation with objectGuid=" + ConnectSettings.ObjectGuid + ", displayName=" + ConnectSettings.DisplayName + ": " + e.Message, e);
                    Context.Errors.Add(e.Message);
                    return null;
                }
                catch (Exception e)
                {
                    log.Error("Validation connection failed with objectGuid=" + ConnectSettings.ObjectGuid + ", displayName=" + ConnectSettings.DisplayName + ": " + e.Message, e);
                    Context.Errors.Add(e.Message);
                    return null;
                }
            }
        }

        private sealed class AzureKeyChainCollector
        {
            /// <summary>
            /// Must be created before AddKeyChainItem runs; each call adds one new entry holding
            /// only the key chain item's key.
            /// </summary>
            public KeyedConfigurationCollection<AzureKeyChainIdItem> AzureKeyChainItems;

            internal void AddKeyChainItem(KeyChainItem item)
            {
                AzureKeyChainItems.Add(new AzureKeyChainIdItem { KeyChainId = item.GetKey() });
            }
        }

        private sealed class ProxyCredentialMatcher
        {
            public ProxySettings ProxySettings;

            internal bool MatchesCredential(KeyChainItem item)
            {
                // The proxy's credential is stored as a key chain friendly name, matched here
                // ignoring case ordinally.
                return string.Equals(item.FriendlyName, ProxySettings.Credential, StringComparison.OrdinalIgnoreCase);
            }
        }

        private sealed class RemoveCredentialsContext
        {
            public string Key;

            internal bool MatchesKey(SharedCredentialsItemModel item)
            {
                // Uses ==, so the key must match exactly, including case, unlike the name matchers
                // in this class.
                return item.Key == Key;
            }
        }

        private sealed class PasswordUpdateContext
        {
            public string Key;

            internal bool MatchesKey(SharedCredentialsItemModel item)
            {
                return item.Key == Key;
            }
        }

        private sealed class AddEucContext
        {
            public AddEucConnectionRequest Request;

            internal bool MatchesCredentials(KeyChainItem item)
            {
                // Friendly name and requested credentials are compared ignoring case under
                // invariant-culture rules.
                return item.FriendlyName.Equals(Request.Credentials, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        private sealed class FailOverContext
        {
            public Dictionary<string, FailOverItem> FailOvers;

            /// <summary>
            /// Call before GetFailOver: the dictionary indexer throws KeyNotFoundException for an
            /// absent key.
            /// </summary>
            internal bool ContainsFailOver(string key)
            {
                return FailOvers.ContainsKey(key);
            }

            internal FailOverItem GetFailOver(string key)
            {
                return FailOvers[key];
            }
        }

        private sealed class UpdateEucConnectionMatcher
        {
            public UpdateEucConnectionRequest Request;

            internal bool MatchesId(paRepositoryRecord record)
            {
                // Current-culture comparison, so whether two IDs match can depend on the culture
                // of the calling thread.
                return string.Equals(record.ID, Request.Id, StringComparison.CurrentCultureIgnoreCase);
            }

            internal bool MatchesCredentials(KeyChainItem item)
            {
                // Same credential rule as AddEucContext: friendly name compared ignoring case
                // under invariant culture.
                return item.FriendlyName.Equals(Request.Credentials, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        private sealed class FailOverDictionaryLookup
        {
            public Dictionary<string, FailOverItem> FailOvers;

            /// <summary>
            /// Same contract as FailOverContext: check the key here before GetFailOverItem, whose
            /// indexer throws on a missing key.
            /// </summary>
            internal bool ContainsFailOverKey(string key)
            {
                return FailOvers.ContainsKey(key);
            }

            internal FailOverItem GetFailOverItem(string key)
            {
                return FailOvers[key];
            }
        }

        private sealed class RemoveRequestContext
        {
            public string RecordId;
            /// <summary>
            /// Gives RemoveComputersClosure access to the service's console engine, so it must be
            /// set before that closure runs.
            /// </summary>
            public ConfigurationService Service;

            internal bool MatchesRecordId(paRepositoryRecord record)
            {
                // Matches records by ID ignoring case under current-culture rules.
                return string.Equals(record.ID, RecordId, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        private sealed class RemoveComputersClosure
        {
            public IEnumerable<paRepositoryRecord> ComputerRecords;
            public RemoveRequestContext Context;

            internal async Task RemoveComputersAsync()
            {
                // Removes all of ComputerRecords from the folder tree in a single call, tagged as
                // coming from the computers view.
                await Context.Service.consoleEngine.FolderTree.Remove(ComputerRecords, TreeUpdateSource.ComputersView, true);
            }
        }

        /// <summary>
        /// Same role as AzureValidationContext, with the site whose connection is being validated
        /// added.
        /// </summary>
        private sealed class ValidationContext2
        {
            public ConfigurationService Owner;
            public TestVmConnectionSettings TestSettings;
            public cuXDSiteConnectionItem Site;
            public List<string> Errors;
        }

        private sealed class ComputerNameFilter2
        {
            public HashSet<string> ComputerNames;

            internal bool Matches(cuComputerTreeItem computer)
            {
                // Case sensitivity comes from the comparer the HashSet was built with, not from
                // this method; a hit on either sName or NetBios is enough.
                return ComputerNames.Contains(computer.sName) || ComputerNames.Contains(computer.NetBios);
            }
        }

        private sealed class ComputerLookup2
        {
            public string ComputerName;

            internal bool Matches(cuComputerTreeItem computer)
            {
                // NetBIOS name is tried first, then display name, both ignoring case under
                // invariant culture; Equals is called on the computer's own fields.
                return computer.NetBios.Equals(ComputerName, StringComparison.InvariantCultureIgnoreCase)
                       || computer.sName.Equals(ComputerName, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        private sealed partial class ConnectionTestRunner
        {
            /// <summary>
            /// Connection settings for one test, paired with the shared ValidationContext2 that
            /// holds the site, test settings and error list.
            /// </summary>
            public HypervisorConnectViaSettings ConnectSettings;
            public ValidationContext2 Context;
        }
    }
}
