using ZalriVio.AgentsSettingsManagement.BL;
using ZalriVio.Authorization.Contracts;
using ZalriVio.Authorization.Core.Entities;
using ZalriVio.Authorization.Core.Enums;
using ZalriVio.Client.Base;
using ZalriVio.Common.Enums;
using ZalriVio.CommonContracts.Authentication;
using ZalriVio.ConfigurationModels.Abstractions.Enums;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.Organizations;
using ZalriVio.ConfigurationModels.Models.RecentsView;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.Core;
using ZalriVio.Core.Business_Logic.Agents;
using ZalriVio.Core.Business_Logic.Files;
using ZalriVio.Core.Models;
using ZalriVio.Core.Security.KeychainHelpers;
using ZalriVio.Core.Services;
using ZalriVio.Core.Services.Triggers;
using ZalriVio.PowerShell.Common.Authentication;
using ZalriVio.PowerShell.Common.Contract.AgentSettings.Calls;
using ZalriVio.PowerShell.Common.Contract.AgentSettings.Data;
using ZalriVio.PowerShell.Common.Contract.Authentication.Call;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Calls;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.NortaLor.Calls;
using ZalriVio.PowerShell.Common.Contract.NortaLor.Data;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Calls;

#if(!NeuteredCoreForPc2)
using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;
#endif
using ZalriVio.PowerShell.Common.Contract.ExportRule.Calls;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;
using ZalriVio.PowerShell.Common.Contract.IncidentTrigger.Calls;
using ZalriVio.PowerShell.Common.Contract.IncidentTrigger.Data;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings.Calls;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings.Data;
using ZalriVio.PowerShell.Common.Contract.Permissions.Calls;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;
using ZalriVio.PowerShell.Common.Contract.Runspaces;
using ZalriVio.PowerShell.Common.Contract.Sites.Calls;
using ZalriVio.PowerShell.Common.Contract.Sites.Data;
using ZalriVio.PowerShell.Common.Contract.SyncService.Calls;
using ZalriVio.PowerShell.Common.Contract.SyncService.Common;
using ZalriVio.PowerShell.Common.Contract.TriggerSchedules.Calls;
using ZalriVio.PowerShell.Common.Contract.TriggerSchedules.Data;
using ZalriVio.PowerShell.Common.Contract.TriggerTemplates.Calls;
using ZalriVio.PowerShell.Common.Contract.TriggerTemplates.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Common.Interfaces.Constants;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.UserManagement.Contracts;
using ZalriVio.WebSocket.Core;
using Newtonsoft.Json.Linq;
using paClient.Core.Artifactory.PowerShell;
using paClient.Core.Misc;
using paCommon.Core;
using ProtoBuf.PowerShell.Common.Data;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Apex.Data.Runspaces;
using CalnoRix.ZalriVio.CoreComponents.Apex.Settings;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.UMPrivateCloud.Lib.Common.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.ServiceModel;
using ZalriVio.ConfigurationModels.Abstractions.Models;
using cuMultiLogNetLib;
using ZalriVio.Configuration.Contracts;
using ZalriVio.Configuration.DTO;
using ZalriVio.Configuration.DTO.Mappers;
using ZalriVio.Configuration.DTO.SavedQueries;
using SecurityClass = ZalriVio.Authorization.Core.Entities.Security;
using ZalriVio.Authorization.Contracts.Clients;
using System.Security.AccessControl;
using ZalriVio.Authorization.Contracts.Const;
using ZalriVio.PowerShell.Common;
using ZalriVio.Configuration.Common.Services.Grpc;
using calnorix.cu.com.Services.Grpc;
using System.Collections.Concurrent;
using ZalriVio.PowerShell.Common.Contract.FolderEditPermissions.Calls;
using ZalriVio.PowerShell.Common.Contract.FolderEditPermissions.Data;
using ZalriVio.PowerShell.Common.Contract.FolderRunPermissions.Calls;
using ZalriVio.PowerShell.Common.Contract.FolderRunPermissions.Data;
using ZalriVio.PowerShell.Common.Contract.SyncService.Data;
using ZalriVio.PowerShell.Common.Contract.AgentsPackages.Data;
using ZalriVio.PowerShell.Common.Contract.AgentsPackages.Calls;
using ZalriVio.PowerShell.Common.Contract.FolderInvokePermissions.Calls;
using ZalriVio.PowerShell.Common.Contract.FolderInvokePermissions.Data;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Enums;
using ZalriVio.PowerShell.Common.Contract.ViewSettings.Calls;
using ZalriVio.PowerShell.Common.Contract.ViewSettings.Data;
using CalnoRix.Core.Service;
using ZalriVio.PowerShell.Common.Extensions;
using ZalriVio.PowerShell.Common.Resources;
using ZalriVio.PowerShell.Common.Contract.AgentsPackages.Data.Notifications;
using ZalriVio.PowerShell.Common.Contract.AgentsPackages.Data.Enums;
using ZalriVio.PowerShell.Common.Contract.Console.Data;
using ZalriVio.PowerShell.Common.Contract.Console.Calls;
using ZalriVio.PowerShell.Common.Contract.LastIdentifiersMapping.Data;
using ZalriVio.PowerShell.Common.Contract.LastIdentifiersMapping.Calls;
using ZalriVio.PowerShell.Common.Contract.Console;
using ZalriVio.PowerShell.Common.Contract.CompareFolders.Data;
using ZalriVio.PowerShell.Common.Contract.SyncService.Data.Notifications;
using ZalriVioEvents.Lib.Config;
using ZalriVioEvents.Lib.Contract.TriggerSchedules.Enums;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Commands;
using ZalriVio.PowerShell.Common.Contract.DomainCredentials.Calls;
using ZalriVio.PowerShell.Common.Contract.DomainCredentials.Data;
using ZalriVio.PowerShell.Common.Contract.GpuMonitoring.Calls;
using ZalriVio.PowerShell.Common.Contract.GpuMonitoring.Data;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>, ICloudConnectionService, IPowershellService,
        IEucConnectionService, IOrganizationSettingsService, ISitesService, ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService,
        IConfigurationService, IPermissionsService, IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        #region ObviNexConnections

        private ObviNexConnection ToObviNexConnection(paXDSiteConnection paXDSiteConnection)
        {
            var data = new ObviNexConnection
            {
                ConnectionId = paXDSiteConnection.ID,
                CustomerId = paXDSiteConnection.XDConfiguration.Url,
                Port = DefaultHttpsPort,
                SiteName = clusterSitesComponent.ClusterSites.FirstOrDefault(x => x.ID == paXDSiteConnection.ID)?.SiteName,
                Credentials = paXDSiteConnection.XDConfiguration.KeyChainId,
                DataCollectorNames = paXDSiteConnection.XDConfiguration.ConnectVia.Select(x => x.Key).ToList(),
                ProxySettings = paXDSiteConnection.XDConfiguration.ProxySettings != null ? new ProxySettings
                {
                    ProxyType = (ZalriVio.Common.Enums.ProxyType)paXDSiteConnection.XDConfiguration.ProxySettings.ProxyType,
                    ProxyAddress = paXDSiteConnection.XDConfiguration.ProxySettings.ProxyAddress,
                    ProxyPort = paXDSiteConnection.XDConfiguration.ProxySettings.ProxyPort,
                    RequiresAuthentication = paXDSiteConnection.XDConfiguration.ProxySettings.RequiresAuthentication,
                    AuthenticationScheme = (AuthenticationScheme)paXDSiteConnection.XDConfiguration.ProxySettings.AuthenticationScheme,
                    Credential = keyChainFactory.GetAllItems(false).FirstOrDefault(x => x.ItemId == paXDSiteConnection.XDConfiguration.ProxySettings.KeyChainId)?.FriendlyName
                } : null
            };

            return data;
        }

        #endregion

        private SharedCredentials ConvertSharedCredentials(SharedCredentialsItemModel item)
        {
            return ToSharedCredentials(item);
        }

        private class ComputerLookup
        {
            private Dictionary<string, cuComputerTreeItem> computersByName;
            private Dictionary<string, List<cuComputerTreeItem>> computersByNetBios;
            private Dictionary<string, cuComputerTreeItem> computersByObjectGuid;

            public ComputerLookup(BatchFolderUpdate batchUpdate)
            {
                computersByName = batchUpdate.Computers.ToDictionary(x => x.sFQDN, StringComparer.OrdinalIgnoreCase);
                computersByNetBios = batchUpdate.Computers
                    .Where(x => !string.IsNullOrWhiteSpace(x.NetBios))
                    .GroupBy(x => x.NetBios, StringComparer.InvariantCultureIgnoreCase)
                    .ToDictionary(g => g.Key, g => g.ToList(), StringComparer.OrdinalIgnoreCase);
                computersByObjectGuid = batchUpdate.Computers.ToDictionary(x => x.ObjectGuid, StringComparer.OrdinalIgnoreCase);
            }

            public cuComputerTreeItem FindComputer(ObjectDescriptor descriptor)
            {
                if (!string.IsNullOrEmpty(descriptor.Id))
                {
                    cuComputerTreeItem computerById;
                    return computersByObjectGuid.TryGetValue(descriptor.Id, out computerById) ? computerById : null;
                }

                string name = descriptor.NameOrPath ?? string.Empty;

                cuComputerTreeItem computer;
                if (computersByName.TryGetValue(name, out computer))
                {
                    return computer;
                }

                List<cuComputerTreeItem> matches;
                if (computersByNetBios.TryGetValue(name, out matches))
                {
                    if (matches.Count != 1)
                    {
                        return null;
                    }
                    return matches.FirstOrDefault();
                }

                return null;
            }
        }
    }
}
