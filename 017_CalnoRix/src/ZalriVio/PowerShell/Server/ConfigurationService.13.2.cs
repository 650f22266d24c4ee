/*
 * Adds two kinds of site connections to the configuration tree from PowerShell requests. One is
 * keyed by a customer id and carries optional proxy settings; the other is keyed by a broker
 * address and port and carries a failover list. Both methods resolve the site id and the keychain
 * entry by name, validate them, and build a provisional connection item so
 * ValidateAndBuildXenDesktopConnectionInfo can derive connection info. The persisted item is then
 * created from that info inside one batch that creates the tree root, adds the connection and is
 * submitted once. Each method returns the new connection's ObjectGuid, which comes from the
 * derived instance UUID.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex;
using ZalriVio.PowerShell.Common.Contract.EucConnection.CitrixVAD;
using ZalriVio.PowerShell.Configuration;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>
    {
        private async Task<AddObviNexConnectionResponse> AddObviNexConnectionInternalAsync(AddObviNexConnectionRequest request)
        {
            PrepareData();

            // An empty or null SiteName falls back to the fixed site id. Otherwise the trimmed
            // name is matched case-insensitively against the cluster sites, and no match yields
            // null, which is handed to validation rather than rejected here.
            var siteId = string.IsNullOrEmpty(request.SiteName) ? "1827B8ED-1333-4798-AEC2-054F05EB1A98" : clusterSitesComponent.ClusterSites.FirstOrDefault(cs => string.Equals(request.SiteName.Trim(), cs.SiteName, StringComparison.OrdinalIgnoreCase))?.SiteId;
            // The credential is looked up by keychain friendly name, ignoring case; when no entry
            // matches, kcItem is left null.
            KeyChainItem kcItem = keyChainFactory.GetAllItems(false).
                                        FirstOrDefault(kc => string.Equals(kc.FriendlyName, request.Credentials, StringComparison.OrdinalIgnoreCase));

            // Validation runs before kcItem.GetKey() below dereferences the keychain item, and all
            // errors are joined with spaces into a single ArgumentException message.
            var errors = ValidateInputs(siteId, kcItem, request.Proxy);
            if (errors.Any())
            {
                throw new ArgumentException(string.Join(" ", errors));
            }

            // This provisional item sits under a fixed parent and serves only as input for
            // building the connection info; it is not added to the tree.
            cuXDSiteConnectionItem connectionParams = new cuXDSiteConnectionItem
            {
                ParentGuid = "3D7D036F-E57D-4184-9AAE-F2E1D623381E",
                LastChangeSet = DateTime.UtcNow.Ticks,
                KeyChainId = kcItem.GetKey(),
                FolderType = XDFolderTypes.Site,
                eXDFolderTypes = ExtensionTypes.Cloud,
                Url = request.CustomerId,
                ProxySettings = ToProxySettingsConfigElement(request.Proxy),
            };

            // The same collection instance is passed to the builder and later stored as
            // ConnectVia, so whatever the builder puts into it is persisted with the connection.
            var connectViaData = new KeyedConfigurationCollection<HypervisorConnectViaSettings>();
            ExtensionConnectionInfo instance = ValidateAndBuildXenDesktopConnectionInfo(request.DataCollectorNames, connectViaData, connectionParams, kcItem, null);

            ValidateHypervisorAndUpdateMonitoring(instance);

            BatchFolderUpdate batch = treeItemUpdateDispatcher.InitializeUpdate();
            cuXDFolderTreeItem xdsites = repositoryTree.CreateXDRoot(batch, false);

            // Name and ObjectGuid come from the derived connection info. IsHorizonStandard is true
            // when PodList is null or empty: null gives null != true and empty gives false !=
            // true, both true, while one pod gives true != true, which is false.
            cuXDSiteConnectionItem newConnection = new cuXDSiteConnectionItem
            {
                ParentGuid = xdsites.ObjectGuid,
                LastChangeSet = DateTime.UtcNow.Ticks,
                KeyChainId = kcItem.GetKey(),
                FolderType = XDFolderTypes.Site,
                eXDFolderTypes = ExtensionTypes.Cloud,
                sName = instance.Name,
                Url = request.CustomerId,
                ProxySettings = ToProxySettingsConfigElement(request.Proxy),
                AccountName = kcItem.GetAccount(),
                ConnectVia = connectViaData,
                ObjectGuid = instance.InstanceUUID,
                SiteId = siteId,
                IsHorizonStandard = instance.PodList?.Any() != true
            };

            // The root created into the same batch is the parent here, and the single
            // SubmitChanges call sends the root and the connection together.
            repositoryTree.AddNewConnection(batch, xdsites, newConnection);
            await treeItemUpdateDispatcher.SubmitChanges(batch, false, null, false);

            return new AddObviNexConnectionResponse { ConnectionId = newConnection.ObjectGuid };
        }

        private async Task<AddCitrixConnectionResponse> AddCitrixConnectionInternalAsync(AddCitrixConnectionRequest request)
        {
            PrepareData();

            // Site and credential resolution works the same way as in the customer-id path,
            // including the fallback site id and null on no match.
            var siteId = string.IsNullOrEmpty(request.SiteName) ? "1827B8ED-1333-4798-AEC2-054F05EB1A98" : clusterSitesComponent.ClusterSites.FirstOrDefault(cs => string.Equals(request.SiteName.Trim(), cs.SiteName, StringComparison.OrdinalIgnoreCase))?.SiteId;
            KeyChainItem kcitem = keyChainFactory.GetAllItems(false).
                FirstOrDefault(kc => string.Equals(kc.FriendlyName, request.Credentials, StringComparison.OrdinalIgnoreCase));

            // This validation checks the broker port alongside the site and the credential.
            var errors = ValidateInputSites(siteId, kcitem, request.BrokerPort);
            if (errors.Any())
            {
                throw new ArgumentException(string.Join(" ", errors));
            }

            // Url joins the address and port with a colon, so address "broker" and port 443 give
            // "broker:443"; the persisted item below reuses this string.
            cuXDSiteConnectionItem connectionParams = new cuXDSiteConnectionItem
            {
                ParentGuid = "3D7D036F-E57D-4184-9AAE-F2E1D623381E",
                LastChangeSet = DateTime.UtcNow.Ticks,
                KeyChainId = kcitem.GetKey(),
                FolderType = XDFolderTypes.Site,
                eXDFolderTypes = ExtensionTypes.VMware,
                Url = $"{request.BrokerAddress}{':'}{request.BrokerPort}",
            };

            var connectViaData = new KeyedConfigurationCollection<HypervisorConnectViaSettings>();
            ExtensionConnectionInfo instance = ValidateAndBuildXenDesktopConnectionInfo(request.DataCollectorNames, connectViaData, connectionParams, kcitem, null);

            ValidateFailOverAndSetItToServer(instance);

            // Failover entries are built from the requested list together with the names the
            // derived connection info reports in FailOverList. At least one of them must be in use
            // before anything is batched.
            var failOverItems = CreateFailOverItems(request.FailoverList, instance.FailOverList.Select(x => x.Name));
            ValidateAtLeastOneFailOverInUse(failOverItems);

            BatchFolderUpdate batch = treeItemUpdateDispatcher.InitializeUpdate();
            cuXDFolderTreeItem xdsites = repositoryTree.CreateXDRoot(batch, false);

            cuXDSiteConnectionItem newConnection = new cuXDSiteConnectionItem
            {
                ParentGuid = xdsites.ObjectGuid,
                LastChangeSet = DateTime.UtcNow.Ticks,
                KeyChainId = kcitem.GetKey(),
                FolderType = XDFolderTypes.Site,
                eXDFolderTypes = ExtensionTypes.VMware,
                sName = instance.Name,
                Url = connectionParams.Url,
                AccountName = kcitem.GetAccount(),
                ConnectVia = connectViaData,
                ObjectGuid = instance.InstanceUUID,
                SiteId = siteId,
                IsHorizonStandard = instance.PodList?.Any() != true
            };
            connectionParams.UpdateFailOverList(failOverItems);

            // As in the customer-id path, the connection and the root go out together in one
            // submitted batch.
            repositoryTree.AddNewConnection(batch, xdsites, newConnection);
            await treeItemUpdateDispatcher.SubmitChanges(batch, false, null, false);

            return new AddCitrixConnectionResponse { ConnectionId = newConnection.ObjectGuid };
        }
    }
}
