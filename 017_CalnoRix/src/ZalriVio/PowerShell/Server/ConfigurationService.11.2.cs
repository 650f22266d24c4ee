/*
 * Serves computer, folder, column-limit, agent-key and security-policy requests for the
 * configuration service. Computer listing runs in layers: GetComputerDetails gathers computers
 * from a folder subtree or from the whole computers component, then filters and maps them.
 * GetPermittedComputersForUser takes that list and narrows it by site and by folder view
 * permission, checked through a RepositoryTreeAdapter. PrepareAddComputerRequest normalizes an add
 * request in place and shares a caller-owned domain cache across calls. SetColumnLimitConfig runs
 * GetColumnLimit first, so unknown schema fields are rejected before any add or update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration;
using log4net.Core;
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.PowerShell.Common.Contract.Permissions;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.UserManagement.Contracts.Shadow;
using ZalriVio.UserManagement.Contracts.Shadow.Avm;
using Newtonsoft.Json.Schema;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Configuration.AvmConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.Records;
using System.Xml.Linq;
using System.IO;
using ZalriVio.UM.ShadowAccounts.Client;
using ZalriVio.UserManagement.Contracts;
using LibUserManagement;
using log4net;
using paCommon.Core;
using paCommon.Core.ConfigStore;
using paCommon.Core.Models.Common;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Query;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Repisotry;
using CalnoRix.DS.Cache;
using CalnoRix.UMPrivateCloud;
using CalnoRix.DS;
using CalnoRix.DS.Domains;
using LightWebSocketClient;
using CalnoRix.Services;
using SyslogNet.Client;
using SyslogNet.Client.Serialization;
using SyslogNet.Client.Transport;
using ZalriVio.Common.Enums;
using System.Security.Authentication;
using CalnoRix.UMPrivateCloud.IdentityProvider;
using CalnoRix.UMPrivateCloud.IdentityProvider.SCIM;
using paCommon.Core.Models.Common.DataContracts;
using ZalriVio.Client.Base;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>
    {
        public ComputerDetailsResponse GetComputerDetails(GetComputersRequest request)
        {
            // The list is created up front so that the early return for an unknown folder yields
            // an empty list rather than null.
            var result = new ComputerDetailsResponse { List = new List<ComputerDetails>()};
            IEnumerable<cuComputerTreeItem> computers;

            if (!string.IsNullOrEmpty(request.FolderPath))
            {
                // The ItemResult passed here is a throwaway, so any error it records for a missing
                // folder is not reported to the caller.
                if (!tryFindRecordByPath(request.FolderPath, new ItemResult(), out var folder))
                {
                    return result;
                }

                // Builds the tree from the public folder configuration and cuts it at the
                // requested folder, so only that folder and its descendants are walked.
                var tree = publicConfiguration.PublicConfig.FolderTree.CreateTree();
                var computerTreeNode = tree.GetNode(folder.TreeItemConfiguration);
                var tempTree = tree.SubTree(computerTreeNode);

                var orphanFolderComputers = new List<cuComputerTreeItem>();
                // The post-order walk reaches computers in nested subfolders as well as direct
                // children, and the output keeps this walk order.
                tempTree.PostOrder((item) =>
                {
                    if (item.eType != eItemType.Computer)
                    {
                        return;
                    }
    
                    // The as-cast skips items whose type says Computer but are not
                    // cuComputerTreeItem instances.
                    var computerItem = item as cuComputerTreeItem;
                    if (computerItem != null)
                    {
                        orphanFolderComputers.Add(computerItem);
                    }
                });
                
                // Tree nodes are matched back to live entries in computersComponent.ComputerItems
                // by ObjectGuid. Nodes with no live match are dropped, so returned fields come
                // from the component's entries.
                computers = orphanFolderComputers.Select(comp => computersComponent.ComputerItems.FirstOrDefault(computer => computer.ObjectGuid == comp.ObjectGuid)).Where(comp => comp != null).ToList();
            }
            else
            {
                computers = computersComponent.ComputerItems;
            }
            
            // A null search becomes ".*", which matches everything. Any other value is an
            // unanchored, case-insensitive regex, so "web" matches both "WEB01" and "myweb.corp".
            var regex = new Regex(request.Search ?? ".*", RegexOptions.IgnoreCase);
            // A computer passes if either its NetBios name or its sName (returned as the FQDN)
            // matches.
            Func<cuComputerTreeItem, bool> filter = c => regex.IsMatch(c.NetBios) || regex.IsMatch(c.sName);
            
            foreach (var item in computers)
            {
                // Only entries with ComputerTypeCode 0 are returned. Any other type code is
                // skipped before the name filter runs.
                if (item.ComputerTypeCode != 0)
                {
                    continue;
                }

                if (!filter(item))
                {
                    continue;
                }
                
                // A timestamp comes out as 14 digits (year, month, day, hour, minute, second). A
                // null value becomes an empty string rather than null.
                var lMissedInEucSinceDateTimeUtc = item.MissedInEucSinceDateTimeUtc?.ToString("yyyyMMddHHmmss") ?? string.Empty;
                
                // Path is looked up from ParentGuid in the console folder tree. A null ParentGuid
                // is looked up as an empty string, and an unfound parent leaves Path null.
                result.List.Add(new ComputerDetails
                {
                    Id = item.ObjectGuid,
                    Name = item.NetBios,
                    FQDN = item.sName,
                    Domain = item.DomainDnsName,
                    Port = item.iPort,
                    SiteId = item.SiteId,
                    Description = item.Description,
                    Path = consoleEngine.FolderTree.FindRecordByGuid(item.ParentGuid ?? string.Empty)?.Path,
                    MissedInEucSinceDateTimeUtc = lMissedInEucSinceDateTimeUtc,
                    AddedViaSyncByExtensionId = item.AddedViaSyncByExtensionId
                });
            }
            return result;
        }
        

        /// <summary>
        /// Computers come from an Active Directory query rather than from the configured computers,
        /// so the results have no Id, Port or Path.
        /// </summary>
        public ComputerDetailsResponse QueryComputers(QueryADRequest request)
        {
            var result = new ComputerDetailsResponse { List = new List<ComputerDetails>() };

            try
            {
                // The first argument is true only when EnableLogs is empty. The organization comes
                // from the current caller's user info.
                var adQueryHelper = new ADQueryHelper(EnableLogs.Count <= 0, paUserInfo.Current.OrgId)
                {
                    SelectedDomain = request.Domain
                };
                
                // When no OU is given, the helper keeps its own default root search for the
                // selected domain.
                if (!string.IsNullOrEmpty(request.OU))
                {
                    adQueryHelper.SelectedRootSearch = request.OU;
                }

                var results = adQueryHelper.QueryForComputers(request.Search);

                // Every AD result is given DefaultSiteId, because the query returns no site
                // information.
                results.ForEach(r =>
                {
                    result.List.Add(new ComputerDetails
                    {
                        Name = r.Name,
                        FQDN = r.FQDN,
                        Domain = r.DomainDnsName,
                        SiteId = DefaultSiteId.ToString()
                    });
                });
            }
            catch (Exception)
            {
            }

            // If the query or mapping throws, whatever entries were added before the failure are
            // returned, possibly none.
            return result;
        }
        
        /// <summary>
        /// A null roles collection gives an empty array. Otherwise each contract is converted and
        /// the list is wrapped read-only.
        /// </summary>
        private static IReadOnlyCollection<UserRoleData>ToUserRoleDataCollection(ICollection<UserRoleDataContract>roles)
        {
            if (roles == null)
            {
                return Array.Empty<UserRoleData>();
            }
            return roles.Select(x=>x.ToUserRoleData()).ToList().AsReadOnly();
        }

        public ComputerDetailsResponse GetPermittedComputersForUser(GetComputersRequest request)
        {
            Log.Info("GetPermittedComputersForUser called");
            
            // First get all computers that match the search
            var allComputers = GetComputerDetails(request);
            
            // Create response with only permitted computers
            var result = new ComputerDetailsResponse { List = new List<ComputerDetails>() };
            
            // Get user context for permission evaluation
            PrincipleContext userContext = null;
            try
            {
                // The caller's UPN and their freshly fetched roles form the principal used for
                // every folder check below. The email is passed as null.
                var upn = GetCallerUpn();
                Log.Debug($"User UPN: {upn}");
                var userRoles = ToUserRoleDataCollection(GetUserRoleContracts(upn, true));
                userContext = PrincipleContext.FromUpnAndEmail(upn, null, userRoles);
            }
            catch (Exception ex)
            {
                // If building the context fails, userContext stays null and is still passed to
                // EvaluateViewFolder for each computer.
                Log.Warn("Failed to get user context for permission evaluation", ex);
            }
            
            // Check if independent sites mode is enabled
            var isIndependentSitesMode = independentSitesHelper.Value?.IsIndependentSiteMode ?? false;
            var currentSiteId = independentSitesHelper.Value?.CurrentSiteId;
            
            Log.Debug($"IsIndependentSitesMode: {isIndependentSitesMode}, CurrentSiteId: {currentSiteId}");
                
            // Create a repository adapter for permission checking
            var adapter = CreateRepositoryTreeAdapter();
            
            // Check each computer against permissions and site
            foreach (var computer in allComputers.List)
            {
                // Site-based filtering when independent sites mode is enabled
                if (isIndependentSitesMode && !string.IsNullOrEmpty(currentSiteId))
                {
                    // Site ids are compared as strings, ignoring case, so differently cased forms
                    // of the same GUID still match.
                    if (!string.Equals(computer.SiteId, currentSiteId, StringComparison.OrdinalIgnoreCase))
                    {
                        Log.Debug($"Skipping computer '{computer.Name}' due to site mismatch. Computer SiteId: {computer.SiteId}");
                        continue;
                    }
                }
                
                // Get the folder record for permission checking
                var folderRecord = consoleEngine.FolderTree.FindRecordByPath(computer.Path) as paFolderRecord;
                // A computer is dropped when its Path does not resolve to a paFolderRecord in the
                // console folder tree.
                if (folderRecord == null)
                {
                    Log.Warn($"Folder not found for computer '{computer.Name}' at path '{computer.Path}'");
                    continue;
                }
                
                // Check if user has view permission for this folder
                try
                {
                    // Denial is signalled by an exception. Any exception from this call is treated
                    // as no permission, and that computer is left out.
                    adapter.EvaluateViewFolder(folderRecord, true, userContext);
                }
                catch (Exception ex)
                {
                    Log.Info($"User does not have permission to view folder '{folderRecord.sName}' for computer '{computer.Name}'", ex);
                    continue;
                }
                
                // User has permission, add to result
                result.List.Add(computer);
            }
            
            Log.Info($"GetPermittedComputersForUser returning {result.List.Count} computers");
            return result;
        }

        /// <summary>
        /// Roles are fetched from the security policy factory by UPN with a new Guid on each call,
        /// converted to contracts, and materialized as a list.
        /// </summary>
        private static ICollection<UserRoleDataContract>GetUserRoleContracts(string upn,bool forceRefresh)
        {
            return CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.GetUserRolesByUpn(upn, Guid.NewGuid()).Select(x=>x.ToUserRoleDataContract()).ToList();
        }

        /// <summary>
        /// Changes the request in place: domain, FQDN and SiteId. It returns false only when the
        /// outer domain-resolution block throws, after writing an error into result. Callers pass
        /// the same resolvedDomains dictionary across a batch.
        /// </summary>
        bool PrepareAddComputerRequest(AddComputerRequest request, ItemResult result, Dictionary<string, string> resolvedDomains, bool resolveDomain = true)
        {
            if (!string.IsNullOrEmpty(request.Domain))
            {
                if (resolveDomain)
                {
                    try
                    {
                        // Only a domain name not already in resolvedDomains is looked up in
                        // dsCache. A successful lookup is stored under the name exactly as the
                        // request gave it.
                        if (!resolvedDomains.TryGetValue(request.Domain, out var domain))
                        {
                            dsDomain dsDomain = null;
                            try
                            {
                                // Exceptions from the cache lookup are swallowed here, so a failed
                                // lookup takes the warning branch instead of the outer catch.
                                dsDomain = dsCache.Domains.GetDomain(request.Domain);
                            }
                            catch
                            {
                                // ignored
                            }

                            // A missing domain or one with bIsOK false only logs a warning. The
                            // request keeps its original domain text and preparation continues.
                            if (dsDomain == null || !dsDomain.bIsOK)
                            {
                                Log.WarnFormat("Failed to get domain from domain cache: ({0}).", request.Domain);
                            }
                            else
                            {
                                resolvedDomains[request.Domain] = dsDomain.sDNSName;
                                request.Domain = dsDomain.sDNSName;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reaching this catch fails the item with InvalidDomainNameError and stops
                        // preparation.
                        setPairToBatchResult(result, false, ConfigurationErrorCodes.InvalidDomainNameError,
                            $"Invalid domain name. {ex.Message}. The relevant AD Connection must be configured in the ZalriVio Monitor");
                        return false;
                    }
                }
            }

            // Without an FQDN, one is built as Name + "." + Domain. For example, "SRV01" and
            // "corp.example.com" give "SRV01.corp.example.com", while an empty domain gives
            // "SRV01.".
            if (string.IsNullOrEmpty(request.FQDN))
            {
                request.FQDN = request.Name + "." + request.Domain;
            }

            // A SiteId that is empty or does not parse as a Guid is replaced with the fixed
            // default site GUID below.
            if (string.IsNullOrEmpty(request.SiteId) || !Guid.TryParse(request.SiteId, out _))
            {
                //SiteId missing or invalid. Using default site ID.
                request.SiteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";
            }

            return true;
        }
        
        /// <summary>
        /// Returns every record of type Folder with its streamlined path and descendant counts. Any
        /// failure is logged and rethrown, not turned into an empty response.
        /// </summary>
        public FolderDetailsResponse GetFolderDetails()
        {
            try
            {
                Log.Debug("Getting folder details ...");
                var result = new FolderDetailsResponse
                {
                    List = consoleEngine.FolderTree.ListRepository(i => i.vType == paRecordType.Folder).Select(f => new FolderDetails
                    {
                        Id = f.ObjectGUID,
                        Name = f.sName,
                        Path = f.StreamlinedPath,
                        DescendantsCount = f.DescendantCount,
                        DescendantGroupsCount = f.DescendantGroupCount,
                        DescendantComputersCount = f.DescendantComputerCount,
                        DescendantMonitorsCount = f.DescendantMonitorCount
                    }).ToList()
                };
                
                Log.Debug($"Returning {result.List.Count} folders");
                return result;
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to get folder details", ex);
                throw;
            }
        }
        
        public GetColumnLimitConfigResponse GetColumnLimitConfig( GetColumnLimitConfigRequest request )
        {
            return GetColumnLimit( request );
        }

        /// <summary>
        /// Exist is false when the schema has no such table/column, and no limit is read. When the
        /// field exists but has no configured limit, Limit keeps its default value.
        /// </summary>
        private GetColumnLimitConfigResponse GetColumnLimit( GetColumnLimitConfigRequest request )
        {
            var response = new GetColumnLimitConfigResponse { TableName = request.TableName, ColumnName = request.ColumnName, Exist = true };
            if (ZalriVioSchemaFactory.Schema.GetField(request.TableName, request.ColumnName) == null)
            {
                response.Exist = false;
                return response;
            }
            // The same key builder is used when reading and when writing, so lookups here find
            // entries stored by SetColumnLimitConfig.
            var limitKey = ColumnLimitConfigElement.GetColumnLimitKey(request.TableName, request.ColumnName);
            if (ColumnsLimitConfigurationComponent.Objects.TryGetValue(limitKey, out var value))
            {
                response.Limit = value.Limit;
            }
            return response;
        }

        /// <summary>
        /// The response returned is the one read before the change, so its Limit holds the previous
        /// value, not request.Limit.
        /// </summary>
        public GetColumnLimitConfigResponse SetColumnLimitConfig( SetColumnLimitConfigRequest request )
        {
            var getRequest = new GetColumnLimitConfigRequest { TableName = request.TableName, ColumnName = request.ColumnName };
            var get = GetColumnLimit( getRequest );
            if ( !get.Exist )
            {
                return get;
            }
            var limitKey = ColumnLimitConfigElement.GetColumnLimitKey(request.TableName, request.ColumnName);
            var exist = ColumnsLimitConfigurationComponent.Objects.TryGetValue(limitKey, out var configModel );
            // An existing entry is copied with the new limit through WithLimit. Otherwise a new
            // item is created for this table and column.
            var configItem = exist ?
                configModel.WithLimit( request.Limit ) :
                 new ColumnsLimitConfigurationItemModel( request.TableName, request.ColumnName, request.Limit );
            if (exist)
            {
                // Update or Add is chosen by whether the key already existed. Both calls are
                // awaited synchronously, so the request blocks until the change is submitted.
                ColumnsLimitConfigurationComponent.Update(configItem,false, null).GetAwaiter().GetResult();
            }
            else
            {
                ColumnsLimitConfigurationComponent.Add(configItem, false,null).GetAwaiter().GetResult();
            }
            return get;
        }
        
        public string GetAgentPubKey()
        {
            // Returns the public half of the organization key pair held by the agent connection
            // provider.
            return consoleEngine.GetProvider<IAgentConnectionProvider>().OrgKeyPairProvider.GetPublicKey();
        }

        public string GetAgentRegistrationKey()
        {
            // Returns the registration key currently held in ExistingAgentSettingsModel.
            return ExistingAgentSettingsModel.RegistrationKey;
        }
        
        public void SetBrokerRatio( SetBrokerRatioRequest request )
        {
            // Reads the current advanced settings, derives a copy with the new broker ratio, and
            // blocks until the submission completes.
            var brokerEditor = consoleEngine.GetProvider<IAdvancedSettingsComponent>();
            var model = brokerEditor.Object.WithBrokerRatio( request.BrokerRatio );
            brokerEditor.SubmitChanges( model ).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Writes at Verbose level through the underlying logger. Any logging failure is swallowed
        /// so it cannot affect the caller.
        /// </summary>
        void LogVerbose( string message )
        {
            try
            {
                Log.Logger.Log( null, Level.Verbose, message, null );
            }
            catch ( Exception )
            {
            }
        }

        public bool IsAlive()
        {
            return true;
        }
        
        
        /// <summary>
        /// Each call builds a new adapter over the console engine and its RecordsDB.
        /// GetPermittedComputersForUser creates one per request and reuses it for every computer.
        /// </summary>
        public RepositoryTreeAdapter CreateRepositoryTreeAdapter()
        {
            Log.Debug("Creating new RepositoryTreeAdapter instance");
            return new RepositoryTreeAdapter( consoleEngine, consoleEngine.RecordsDB );
        }

        public async Task<PermissionsResponse> SetupPolicy(SetupPolicyRequest request)
        {
            // The plan is built from the security policy scheme and the request before the update
            // starts, so each update pass applies the same plan.
            var plan = SecurityPolicyPlan.FromSchemeAndRequest(
                CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.Scheme, request);

            PermissionsResponse response = null;
            await UpdateSecurityPolicy((config, cancellationToken) =>
            {
                // Inside the update callback, the plan is applied to the current policy file. Its
                // output is returned as the new configuration, and a success response is recorded.
                plan.ApplyTo( consoleEngine.GetProvider<IConfigurationValueHolder<SecurityPolicyFile>>()
                    .Object, out var output );
                response = PermissionsResponse.WithError(string.Empty);
                return output;
            });
            
            // If the callback never ran, response is still null and a PermissionsResponse(false)
            // is returned instead.
            return response ?? new PermissionsResponse(false); 
        }

        public List<PermissionEntryInfo> ListOperations(PermissionEntryInfo filterLike)
        {
            try
            {
                // Flattens the scheme into one (item, entry) pair per entry. Each pair is mapped
                // to a PermissionEntryInfo, and only entries that filterLike.Accepts are kept.
                return CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.Scheme.Items.Values.SelectMany(
                    item => item.EntriesData.Select(attr => (item, attr))).Select(
                    schemeItemInfo =>new PermissionEntryInfo
                    {
                        Category = schemeItemInfo.item.Name,
                        Operation = schemeItemInfo.attr.Name,
                        DefaultPermission = schemeItemInfo.attr.Acl.ToContractValue().ToDisplayString(),
                        AppLocation = schemeItemInfo.attr.AppLocation,
                        ToolLocation = schemeItemInfo.attr.ToolLocation,
                        DetailedDescription = schemeItemInfo.attr.DetailedDescription,
                        Description = schemeItemInfo.attr.Description,
                        OperationType = schemeItemInfo.attr.OperationType.ToContractValue().ToDisplayString(),
                        RelatedExtension = schemeItemInfo.attr.RelatedExtension
                    }).Where(filterLike.Accepts).ToList();
            }
            catch (Exception)
            {
                // Any failure while reading or mapping the scheme returns an empty list rather
                // than an error.
                return new List<PermissionEntryInfo>();
            }
        }

        public List<PolicyRoleDescriptor> ListRoles()
        {
            // Only roles that pass CanUseForPermissions are listed. The dictionary is keyed by
            // name ignoring case, so two such roles whose names differ only in case make
            // ToDictionary throw.
            return 
                ServiceDirector.GetService<ISecurityRolesComponent>().SecurityRolesState.GetRolesState().Values
                    .Where( x=> x.CanUseForPermissions())
                    .ToDictionary(r => r.Name, StringComparer.OrdinalIgnoreCase)
                    .Values
                    .Select(ToPolicyRoleDescriptor)
                    .ToList();
        }

        public PolicyRoleDescriptor GetRole(string roleName, bool explicitOnly)
        {
            var roleComponent = ServiceDirector.GetService<ISecurityRolesComponent>();
            var policyComponent = ServiceDirector.GetService<ISecurityPoliciesComponent>();
            // The role is found with the same case-insensitive filtering as ListRoles, so roleName
            // may differ in case from the stored name.
            if (roleComponent.SecurityRolesState.GetRolesState().Values
                .Where(x => x.CanUseForPermissions())
                .ToDictionary(r => r.Name, StringComparer.OrdinalIgnoreCase).TryGetValue(roleName, out var entity))
            {
                // With explicitOnly, only stored policy entries are used. Otherwise the default
                // permissions are wrapped as model entries and merged in with Union.
                var entries =
                    explicitOnly
                        ? policyComponent
                            .GetAllEntries()
                        : policyComponent
                            .GetAllEntries()
                            .Union(policyComponent.DefaultPermissions.Values.Select(d => d.AsModelWrapper()));
                
                // Entries are matched on the stored role name exactly, then grouped by attribute
                // so that each attribute produces one ACL.
                var acls = entries
                    .Where(x => x.Value.RoleName == entity.Name)
                    .GroupBy(x => x.Value.Attribute)
                    .Select(ToPermissionAcl).ToArray();
                
                return new PolicyRoleDescriptor
                {
                    RoleName = entity.Name,
                    Members = entity.RoleMembers?.Select(ToPrincipleDescriptor).ToArray(),
                    Acls = acls
                };
            }

            // An unknown or unusable role returns a descriptor holding only the requested name,
            // with null Members and Acls.
            return new PolicyRoleDescriptor { RoleName = roleName };
        }
    }
}
