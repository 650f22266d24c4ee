/*
 * Handles part of the configuration service's site and settings commands: it removes a cluster
 * site after a chain of checks, changes the Azure collecting rules mode in the organization
 * settings, and passes GPU monitoring changes to a helper along with the caller's principal
 * context. Site removal reads three stores (the cluster sites, the monitor clients and the
 * repository tree) and only calls the removal once every check has passed, so a refused request
 * changes nothing. The WCF behavior makes the service one shared instance with single concurrency.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.Agent;
using ZalriVio.PowerShell.Common.Contract.BuiltInSync;
using ZalriVio.PowerShell.Common.Contract.CloudConnection;
using ZalriVio.PowerShell.Common.Contract.Configuration;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Contract.ExportRule;
using ZalriVio.PowerShell.Common.Contract.GPUMonitoring;
using ZalriVio.PowerShell.Common.Contract.IncidentTrigger;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings;
using ZalriVio.PowerShell.Common.Contract.Permissions;
using ZalriVio.PowerShell.Common.Contract.Pool;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.PowerShell.Common.Contract.TriggerSchedules;
using ZalriVio.PowerShell.Common.Contract.TriggerTemplates;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Common.Models;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Configuration.Communication.Common.Clients;
using ZalriVio.PowerShell.Configuration.Communication.Common.Interfaces;
using ZalriVio.PowerShell.Configuration.Communication.Server;
using ZalriVio.PowerShell.Configuration.Model;
using ZalriVio.PowerShell.ServiceModel;
using ZalriVio.PowerShell.SiteLicense;
using ZalriVio.PowerShell.SiteLicense.Configuration;
using log4net;
using CalnoRix.Configuration.BuiltInSync.Models;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration.ITriggerModels;
using CalnoRix.Configuration.Lib.MassClusterEditor;
using CalnoRix.Configuration.Lib.SecurityPolicies;
using CalnoRix.Configuration.Lib.SharedCredential;
using CalnoRix.Configuration.Lib.SharedCredential.Services;
using CalnoRix.Configuration.Licensing;
using CalnoRix.Configuration.Models.Pool;
using CalnoRix.Configuration.Models.TriggerSchedules;
using CalnoRix.Configuration.Models.TriggerTemplates;
using CalnoRix.Configuration.Models.TriggerTemplates.Filters;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CompoundComponent;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Server
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Single, IncludeExceptionDetailInFaults = true)]
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>
        , ICloudConnectionService
        , IPowershellService
        , IEucConnectionService
        , IOrganizationSettingsService
        , ISitesService
        , ITriggerSchedulesService
        , ITriggerTemplatesService
        , IIncidentTriggerService
        , ISharedCredentialaService
        , IExportRuleService
        , IConfigurationService
        , IPermissionsService
        , IBuiltInSyncService
        , IAgentSettingsService
        , IGpuMonitoringService
    {
        public async Task Remove(string siteId)
        {
            // The lookup ignores case, so "abc" and "ABC" find the same site. Later checks use the
            // stored model's SiteId or the siteId argument as passed.
            ClusterSiteModel clusterSiteModel = clusterSitesComponent.ClusterSites.FirstOrDefault(site => string.Equals(site.SiteId, siteId, StringComparison.OrdinalIgnoreCase));

            if (clusterSiteModel == null)
                throw new ArgumentException($"Site with '{siteId}' ID wasn't found");

            // Removal of the site with this fixed ID is refused, whatever its other properties.
            // The comparison ignores case.
            if (string.Equals(siteId, "1827B8ED-1333-4798-AEC2-054F05EB1A98", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException($"Removing '{clusterSiteModel.SiteName}' site with '{clusterSiteModel.SiteId}' ID is not allowed");

            if (clusterSiteModel.IsGlobal)
                throw new ArgumentException("Removing global site is not allowed");

            // Throws when no other site would remain. For example, if the list holds only the site
            // being removed, Any finds no other ID. This comparison uses exact string equality on
            // the stored SiteId.
            if (!clusterSitesComponent.ClusterSites.Any(site => site.SiteId != clusterSiteModel.SiteId))
                throw new ArgumentException("At least one site must remain");

            // Monitor clients are matched to the site by SiteId, ignoring case. Any match blocks
            // the removal, and the error lists every matched client.
            List<MonitorClientModel> monitors = MonitorClientsComponent.Model.Where(client => string.Equals(client.SiteId, siteId, StringComparison.OrdinalIgnoreCase)).ToList();

            if (monitors.Any())
            {
                var sb = new StringBuilder();

                // With two monitors, the message reads "'X' site cannot be deleted due to it has 2
                // monitors(s):", then a blank line, then each NetBios name on its own tab-indented
                // line.
                sb.AppendLine($"'{clusterSiteModel.SiteName}' site cannot be deleted due to it has {monitors.Count} monitors(s):");
                sb.AppendLine();

                foreach (MonitorClientModel monitorClientModel in monitors)
                {
                    sb.AppendLine("\t" + monitorClientModel.NetBios);
                }

                throw new ArgumentException(sb.ToString());
            }

            // Data sources count as belonging to the site when their ParentId exactly equals the
            // siteId argument. Unlike the lookups above, this match is case-sensitive. Any such
            // item blocks the removal, and the error lists their names in the same layout as the
            // monitor error.
            List<cuTreeItem> items = repositoryTree.GetTreeConfiguration().GetAllItems().Where(item => item.ParentId == siteId).ToList();

            if (items.Any())
            {
                var sb = new StringBuilder();

                sb.AppendLine($"'{clusterSiteModel.SiteName}' site cannot be deleted due to it has {items.Count} data source(s):");
                sb.AppendLine();

                foreach (var t in items)
                {
                    sb.AppendLine("\t" + t.sName);
                }

                throw new ArgumentException(sb.ToString());
            }

            // Reached only after every check above has passed, so a thrown ArgumentException
            // leaves the sites untouched.
            await clusterSitesComponent.RemoveSite(siteId, false, false);
        }

        public async Task SetAzureCollectingRulesMode(SetAzureCollectingRulesModeRequest request)
        {
            // The raw request value is checked before the cast below. Casting an integer that is
            // not defined in the enum would still succeed in C#, so without this check an unknown
            // mode would pass through.
            if (!CheckIfValueIsDefinedInAzureCollectingRulesModeEnum(request.AzureCollectingRulesMode))
            {
                throw new Exception($"Value \"{request.AzureCollectingRulesMode}\" is not defined in AzureCollectingRulesMode enum.");
            }

            var azureCollectingRulesMode = (AzureCollectingRulesMode)request.AzureCollectingRulesMode;

            // Rejects a mode that the helper reports as not enabled. Per the error text, that is
            // None (0).
            if (!IsAzureCollectingRulesModeEnabled(azureCollectingRulesMode))
            {
                throw new Exception("Azure collecting rules mode value shouldn't be \"None\" (0).");
            }

            // The update is built from the current organization settings, and only the Azure
            // collecting rules mode is changed on it before it is submitted.
            var organizationSettingsUpdate = new OrganizationSettingsUpdate(OrganizationSettingsComponent.OrganizationSettings);

            organizationSettingsUpdate.UpdateAzureCollectingRulesMode(azureCollectingRulesMode);

            await OrganizationSettingsComponent.SubmitChanges(organizationSettingsUpdate, false, null);
        }

        /// <inheritdoc/>
        public async Task SetGpuHostMonitoringConfiguration(GpuMonitoringHostRequest request)
        {
            // The principal context is read on each call and handed to a new helper instance, so
            // no helper state is kept between requests.
            var pricipleContext = GetPrincipleContext();

            await new GpuConfigurationChangeHelper(consoleEngine).SetGpuHostMonitoringConfiguration(pricipleContext, request);
        }

        /// <inheritdoc/>
        public async Task SetGpuMonitoringConfiguration(GpuMonitoringRequest request)
        {
            // Follows the same pattern as the host-level setter: a fresh helper, given the current
            // principal context, carries out the change.
            var pricipleContext = GetPrincipleContext();

            await new GpuConfigurationChangeHelper(consoleEngine).SetGpuMonitoringConfiguration(pricipleContext, request);
        }
    }
}
