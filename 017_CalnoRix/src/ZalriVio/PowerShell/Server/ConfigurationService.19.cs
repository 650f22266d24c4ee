/*
 * Serves folder, computer and column-limit requests for a PowerShell-facing configuration service,
 * as one part of a partial class. The folder helpers look for a parent first in the live folder
 * tree and then in a dictionary of folders the caller passes in. When neither has it, they record
 * an InvalidParentFolderPath error on the ItemResult. Computer listing reads either the computer
 * component or a copied subtree of the public folder tree, keeps type code 0 entries that match a
 * case-insensitive regex, and returns flat details. The permission-filtered listing reruns that
 * query, then drops entries by site and by a folder view check that reports denial by throwing.
 * Column limits are read from the schema and the limits component, and are set by updating or
 * adding a model keyed by table and column.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Schema;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Extensions;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
using ZalriVio.ConfigurationModels.Models.TriggerTemplate;
using ZalriVio.PowerShell.Common.Extensions;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Common.LocalCodeProj;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Configuration.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Schema;
using Newtonsoft.Json.Serialization;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Models;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Query;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Triggers2;
using CalnoRix.ZalriVio.Triggers2.TriggerSchedule;
using CalnoRix.Configuration;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using AddColumnRequest = ZalriVio.PowerShell.Configuration.AddColumnRequest;
using ComputerDetails = ZalriVio.PowerShell.Configuration.ComputerDetails;
using RemoveColumnRequest = ZalriVio.PowerShell.Configuration.RemoveColumnRequest;
using paConsoleEngine = CalnoRix.ZalriVio.Client.paConsoleEngine;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<ZalriVio.PowerShell.Configuration.IConfigurationService>, ICloudConnectionService, IPowershellService,
        IEucConnectionService, IOrganizationSettingsService, ISitesService, ITriggerSchedulesService,
        ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, ZalriVio.PowerShell.Configuration.IConfigurationService, 
        IPermissionsService, IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        /// <summary>
        /// Combines the two outputs of ValidateParentFolder into one parent. A live folder record
        /// wins, and its own TreeItemConfiguration becomes the tree item; otherwise both come from
        /// the cached tuple. If both inputs are null, it returns null and the out tree item stays
        /// null.
        /// </summary>
        private paFolderRecord ResolveFolder(paFolderRecord parentFolder, Tuple<cuFolderTreeItem, paFolderRecord> parentFolderTreeItem, out cuTreeItem parentTreeItem)
        {
            parentTreeItem = null;
            paFolderRecord result = null;

            if (parentFolder != null)
            {
                result = parentFolder;
                parentTreeItem = result.TreeItemConfiguration;
            }
            else if (parentFolderTreeItem != null)
            {
                result = parentFolderTreeItem.Item2;
                parentTreeItem = parentFolderTreeItem.Item1;
            }

            return result;
        }

        /// <summary>
        /// Returns true when ParentPath is found in the live tree or in orgFolders. At most one of
        /// the two out values is set: the cached tuple is searched only when the live lookup
        /// returned null. On failure an InvalidParentFolderPath error is written to resultItem and
        /// false comes back.
        /// </summary>
        private bool ValidateParentFolder(AddFolderRequest request, ItemResult resultItem, Dictionary<string, Tuple<cuFolderTreeItem, paFolderRecord>> orgFolders, out paFolderRecord parentFolder, out Tuple<cuFolderTreeItem, paFolderRecord> parentFolderTreeItem)
        {
            parentFolderTreeItem = null;
            parentFolder = this.FindFolderByPath(request.ParentPath);

            if (parentFolder == null)
            {
                // If PS is used, might be that the parent folder that was just added is there, but the new folders' cache wasn't synced yet, so we check against the cached folders
                if (TryFindCachedFolder(request.ParentPath, resultItem, orgFolders, out parentFolderTreeItem) == false)
                {
                    log.ErrorFormat("Failed to find folder path ({0}).", request.ParentPath);
                    SetResultError(resultItem, false, ConfigurationErrorCodes.InvalidParentFolderPath, "Invalid parent folder path. Parent folder path couldn't be found");
                }
            }

            // Success means either source matched, so callers must check both out values, as
            // ResolveFolder does.
            return (parentFolder != null) || (parentFolderTreeItem != null);
        }

        private bool TryFindCachedFolder(string parentPath, ItemResult resultItem, Dictionary<string, Tuple<cuFolderTreeItem, paFolderRecord>> orgFolders, out Tuple<cuFolderTreeItem, paFolderRecord> parentFolderTreeItem)
        {
            parentFolderTreeItem = null;
            // The path is lower-cased before the lookup, so it matches only entries whose
            // dictionary keys were stored in lower case; "\Root\Apps" is looked up as
            // "\root\apps".
            var parent = parentPath.ToLower();

            if (orgFolders.ContainsKey(parent))
            {
                parentFolderTreeItem = orgFolders[parent];
                return true;
            }

            SetResultError(resultItem, false, ConfigurationErrorCodes.InvalidParentFolderPath, "Invalid parent folder path. Parent folder path couldn't be found");

            return false;
        }

        /// <summary>
        /// Builds the computer list for one folder subtree when FolderPath is set, or for the whole
        /// organization otherwise. If FolderPath cannot be resolved, the empty list is returned and
        /// no error is reported to the caller.
        /// </summary>
        public ComputerDetailsResponse GetComputerDetails(GetComputersRequest request)
        {
            var result = new ComputerDetailsResponse()
            {
                List = new List<ZalriVio.PowerShell.Configuration.ComputerDetails>()
            };

            IEnumerable<cuComputerTreeItem> deviceItems;

            if (!string.IsNullOrEmpty(request.FolderPath))
            {
                if (!TryGetParentFolder(request.FolderPath, new ItemResult(), out paFolderRecord folderItem))
                {
                    return result;
                }

                // A temporary tree is built from the public configuration and cut at the folder's
                // node, so the post-order walk visits that folder and every nested folder beneath
                // it.
                Tree<cuTreeItem> tempTree = publicConfiguration.PublicConfig.FolderTree.CreateTree();
                TreeNode<cuTreeItem> node = tempTree.GetNode(folderItem.TreeItemConfiguration);
                Tree<cuTreeItem> subTree = tempTree.SubTree(node);

                var items = new List<cuComputerTreeItem>();
                subTree.PostOrder(li =>
                {
                    var item = li as cuComputerTreeItem;
                    if (item != null)
                    {
                        items.Add(item);
                    }
                });

                // Each computer is rebuilt with a null final constructor argument and only the
                // listed properties copied, so the details below are read from these copies rather
                // than the tree's own objects.
                deviceItems = items.Select(t =>
                {
                    var device = new cuComputerTreeItem
                    (
                        t.DomainDnsName,
                        t.sName,
                        t.NetBios,
                        t.sGuid,
                        t.ParentGuid,
                        t.RecordType,
                        null
                    )
                    {
                        SiteId = t.SiteId,
                        MissedInEucSinceDateTimeUtc = t.MissedInEucSinceDateTimeUtc,
                        ComputerTypeCode = t.ComputerTypeCode,
                        AddedViaSyncByExtensionId = t.AddedViaSyncByExtensionId,
                        Description = t.Description,
                        iPort = t.iPort
                    };

                    return device;
                }).Where(t => t.ComputerTypeCode == 0).ToList();
            }
            else
            {
                deviceItems = computersComponent.ComputerItems;
            }

            // Search is used as a regular expression, not a literal, and is matched without regard
            // to case through MatchesSearch. A null Search becomes ".*", so every device passes;
            // "web.*" would accept both "web01" and "WEB02".
            var regex = new Regex(request.Search ?? ".*", RegexOptions.IgnoreCase);
            Func<cuComputerTreeItem, bool> filter = t => t.MatchesSearch(regex);
            foreach (var device in deviceItems)
            {
                // Only type code 0 is returned. The folder branch already filtered on this, but
                // the whole-organization branch from computersComponent has not, so the check is
                // needed here.
                if (device.ComputerTypeCode != 0)
                {
                    continue;
                }

                if (!filter(device))
                {
                    continue;
                }

                // Path is found by looking up ParentGuid in the console folder tree, with null
                // mapped to an empty string; an unmatched guid leaves Path null. The missed-since
                // time becomes a 14-digit year-to-second string with no separators, or empty when
                // unset.
                result.List.Add(new ZalriVio.PowerShell.Configuration.ComputerDetails()
                {
                    Id = device.ObjectGuid,
                    Name = device.NetBios,
                    FQDN = device.sName,
                    Domain = device.DomainDnsName,
                    Port = device.iPort,
                    SiteId = device.SiteId,
                    Description = device.Description,
                    Path = consoleEngine.FolderTree.FindRecordByGuid(device.ParentGuid ?? string.Empty)?.Path,
                    MissedInEucSinceDateTimeUtc = device.MissedInEucSinceDateTimeUtc?.ToString("yyyyMMddHHmmss") ?? string.Empty,
                    AddedViaSyncByExtensionId = device.AddedViaSyncByExtensionId
                });
            }

            return result;
        }

        /// <summary>
        /// Queries Active Directory through ADQueryHelper for the requested domain, optionally
        /// starting from the given OU, and returns name, domain and full name per match. The first
        /// constructor argument is true only while MachineRecordCache is empty. Any exception ends
        /// the query and returns whatever has been added so far, possibly nothing, with no error to
        /// the caller.
        /// </summary>
        public ComputerDetailsResponse QueryComputers(QueryADRequest request)
        {
            var result = new ComputerDetailsResponse();

            result.List = new List<ZalriVio.PowerShell.Configuration.ComputerDetails>();
            try
            {
                var ou = new ADQueryHelper(MachineRecordCache.Count <= 0, paUserInfo.Current.OrgId)
                {
                    SelectedDomain = request.Domain
                };

                if (!string.IsNullOrEmpty(request.OU))
                {
                   ou.SelectedRootSearch = request.OU;
                }

                var computers = ou.QueryForComputers(request.Search);

                computers.ForEach(c =>
                {
                    result.List.Add(
                        new ZalriVio.PowerShell.Configuration.ComputerDetails()
                        {
                            Name = c.Name,
                            Domain = c.ADSLocation.Domain,
                            FQDN = c.ADSLocation.FullName
                        });
                });
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// A null collection becomes an empty array. Otherwise each contract maps to a UserRoleData
        /// that carries only its UserRoleId, and the list is wrapped read-only.
        /// </summary>
        private static IReadOnlyCollection<UserRoleData> ToReadOnlyRoles(ICollection<UserRoleDataContract> userRoleDataContracts)
        {
            if (userRoleDataContracts == null)
            {
                return Array.Empty<UserRoleData>();
            }

            return userRoleDataContracts.Select(userRole => new UserRoleData {UserRoleId = userRole.UserRoleId}).ToList().AsReadOnly();
        }

        /// <summary>
        /// Calls GetComputerDetails with the same request, then keeps a computer only if it passes
        /// the site filter and the folder view check. The result keeps the order of that first
        /// list.
        /// </summary>
        public ComputerDetailsResponse GetPermittedComputersForUser(GetComputersRequest request)
        {
            log.Info("GetPermittedComputersForUser called");
            var allComputers = GetComputerDetails(request);
            var permittedComputers = new ComputerDetailsResponse()
            {
                List = new List<ZalriVio.PowerShell.Configuration.ComputerDetails>()
            };

            // Create principle context for permission evaluation
            PrincipleContext principleContext = null;
            // If resolving the caller's UPN or roles throws, only a warning is logged.
            // principleContext then stays null and is passed as null to every EvaluateViewFolder
            // call below.
            try
            {
                var upn = GetCallerUpn();
                log.Debug("User UPN: " + upn);

                var userRoleDataContracts = ToReadOnlyRoles(GetUserRoleContracts(upn, true));
                principleContext = PrincipleContext.FromUpnAndEmail(upn, null, userRoleDataContracts);
            }
            catch (Exception ex)
            {
                log.Warn("Failed to get user context for permission evaluation", ex);
            }

            // Determine independent sites mode and priority site
            bool isIndependentSitesMode = independentSitesHelper.Value?.IsIndependentSiteMode == true;
            // The site filter applies only when independent-sites mode is on and the current site
            // id is non-empty. The comparison ignores case, so "ab12" equals "AB12". A computer
            // with a null SiteId never equals a non-empty site id and is skipped.
            var prioritySiteId = independentSitesHelper.Value?.CurrentSiteId;
            log.Debug($"IsIndependentSitesMode: {isIndependentSitesMode}, CurrentSiteId: {prioritySiteId}");

            // Create repository tree adapter for permission evaluation
            var repo = CreateRepositoryTreeAdapter();

            // Filter computers based on permissions
            foreach (var computer in allComputers.List)
            {
                // Check site filtering for independent sites mode
                if (isIndependentSitesMode && !string.IsNullOrEmpty(prioritySiteId))
                {
                    if (!string.Equals(computer.SiteId, prioritySiteId, StringComparison.OrdinalIgnoreCase))
                    {
                        log.Debug($"Skipping computer '{computer.Name}' due to site mismatch. Computer SiteId: {computer.SiteId}");
                        continue;
                    }
                }

                // Get folder record for permission evaluation
                var folderItem = consoleEngine.FolderTree.FindRecordByPath(computer.Path) as paFolderRecord;
                // A computer whose Path resolves to no folder record is dropped with a warning
                // rather than returned unchecked.
                if (folderItem == null)
                {
                    log.Warn($"Folder not found for computer '{computer.Name}' at path '{computer.Path}'");
                    continue;
                }

                // Evaluate permissions
                try
                {
                    // Denial is signalled by an exception. Any exception here, whatever its cause,
                    // is treated as no view permission, and the computer is skipped.
                    repo.EvaluateViewFolder(folderItem, true, principleContext);
                }
                catch (Exception ex)
                {
                    log.Info($"User does not have permission to view folder '{folderItem.sName}' for computer '{computer.Name}'",ex);
                    continue;
                }
                permittedComputers.List.Add(computer);
            }

            log.Info($"GetPermittedComputersForUser returning {permittedComputers.List.Count} computers");
            return permittedComputers;
        }

        /// <summary>
        /// Asks SecurityPolicyFactory for the user's role ids by UPN, passing a fresh Guid on each
        /// call. Each returned id is wrapped in a UserRoleDataContract.
        /// </summary>
        private static ICollection<UserRoleDataContract> GetUserRoleContracts(string userUpn, bool onlyOriginalReferenceGroupsAndRoles)
        {
            var userRolesDataContracts = SecurityPolicyFactory.Instance.GetUserRolesByUpn(userUpn, Guid.NewGuid());
            return userRolesDataContracts.Select(userRole => new UserRoleDataContract {UserRoleId = userRole}).ToList();
        }

        /// <summary>
        /// Fills in the request in place before a computer is added and returns false only when
        /// domain checking throws. If Domain is empty or reportErrors is false, no domain check is
        /// made. validDomains carries input-to-DNS mappings across calls, so a domain already in it
        /// is accepted without a cache lookup.
        /// </summary>
        private bool NormalizeComputerRequest(AddComputerRequest request, ItemResult resultItem, Dictionary<string, string> validDomains, bool reportErrors = true)
        {
            if (string.IsNullOrEmpty(request.Domain) == false)
            {
                if (reportErrors)
                {
                    try
                    {
                        if (validDomains.TryGetValue(request.Domain, out string domain) == false)
                        {
                            dsDomain domainInfo = null;

                            try
                            {
                                domainInfo = dsCache.Domains.GetDomain(request.Domain);
                            }
                            catch
                            {
                            }

                            // A cache miss or a domain whose bIsOK is false only logs a warning.
                            // The request keeps the domain as given, and the method still returns
                            // true.
                            if ((domainInfo == null) || (domainInfo.bIsOK == false))
                            {
                                log.WarnFormat("Failed to get domain from domain cache: ({0}).", request.Domain);
                                // In case the cache return value = false the just ignore the error because domain are freshly updated before so should be found in next 60 sec except the case that the discovery server account does not have domain permissions in AD
                            }
                            else
                            {
                                // For example, if the user gives the NetBIOS name "DOM1" and the
                                // cache resolves it, both the shared dictionary and the request
                                // get the DNS name.
                                validDomains[request.Domain] = domainInfo.sDNSName;
                                // This will ensure that if the user provided the domain as Netbios it will be saved as FQDN
                                request.Domain = domainInfo.sDNSName;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception escaping the domain check fails this request with
                        // InvalidComputerDomain, and the exception text is included in the
                        // message.
                        SetResultError(resultItem, false, ConfigurationErrorCodes.InvalidComputerDomain, "Invalid domain name. " + ex.Message + ". The relevant AD Connection must be configured in the ZalriVio Monitor");
                        return false;
                    }
                }
            }

            if (string.IsNullOrEmpty(request.FQDN))
            {
                // This runs after domain normalization, so a resolved DNS name is used: Name
                // "srv01" with domain "ad.test" gives FQDN "srv01.ad.test". An FQDN the caller
                // already supplied is kept unchanged.
                request.FQDN = request.Name + "." + request.Domain;
            }

            // A SiteId that is empty or does not parse as a Guid is replaced by the default site
            // id. Any valid Guid string is kept exactly as given.
            if ((string.IsNullOrEmpty(request.SiteId) == true) || (Guid.TryParse(request.SiteId, out Guid siteId) == false))
            {
                request.SiteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98"; // Default Site
            }

            return true;
        }

        /// <summary>
        /// Lists every repository record whose ItemType is Folder, returning its guid and path.
        /// Failures are logged and rethrown, so the caller sees the exception.
        /// </summary>
        public FolderDetailsResponse GetFolderDetails()
        {
            try
            {
                log.Debug("Getting folder details ...");

                var result = new ZalriVio.PowerShell.Configuration.FolderDetailsResponse();

                result.List =
                    consoleEngine.FolderTree.ListRepository(record => record.ItemType == paItemType.Folder)
                        .Select(folder => new FolderDetails()
                        {
                            Id = folder.sGuid,
                            FolderPath = folder.Path
                        }).ToList();

                log.Debug($"Returning {result.List.Count} folders");
                return result;
            }
            catch (Exception ex)
            {
                log.Error("Failed to get folder details", ex);
                throw;
            }
        }

        public GetColumnLimitConfigResponse GetColumnLimitConfig(GetColumnLimitConfigRequest request)
        {
            return BuildColumnLimitConfig(request);
        }
        /// <summary>
        /// Exist starts true and becomes false when the schema has no field for the table and
        /// column pair; in that case no limit lookup is made. Limit is set only when the limits
        /// component has an entry under the combined key; otherwise it keeps its default value.
        /// </summary>
        private GetColumnLimitConfigResponse BuildColumnLimitConfig(GetColumnLimitConfigRequest request)
        {
            var result = new GetColumnLimitConfigResponse
            {
                TableName = request.TableName,
                ColumnName = request.ColumnName,
                Exist = true
            };

            var tableField = CalnoRix.ZalriVio.Schema.ZalriVioSchemaFactory.Schema
                .GetField(request.TableName, request.ColumnName);

            if (tableField == null)
            {
                result.Exist = false;
                return result;
            }
            var key = ColumnLimitConfigElement.GetColumnLimitKey(request.TableName, request.ColumnName);

            if (ColumnsLimitConfigurationComponent.Objects.TryGetValue(key, out ColumnsLimitConfigurationItemModel item))
            {
                result.Limit = item.Limit;
            }
            return result;
        }

        /// <summary>
        /// Returns early with Exist false when the table and column pair is not in the schema, so
        /// no limit is stored for unknown columns.
        /// </summary>
        public GetColumnLimitConfigResponse SetColumnLimitConfig(SetColumnLimitConfigRequest request)
        {
            var prevResult = BuildColumnLimitConfig(new GetColumnLimitConfigRequest
            {
                TableName = request.TableName,
                ColumnName = request.ColumnName
            });

            var response = prevResult;
            if (!response.Exist)
            {
                return response;
            }
            var key = ColumnLimitConfigElement.GetColumnLimitKey(request.TableName, request.ColumnName);

            var isExistingColl = ColumnsLimitConfigurationComponent.Objects.TryGetValue(key, out ColumnsLimitConfigurationItemModel item);
            // An existing entry is copied through WithLimit; otherwise a new model is built from
            // the request. Whether it exists also decides between Update and Add below.
            var updateItem = isExistingColl
                ? item.WithLimit(request.Limit)
                : new ColumnsLimitConfigurationItemModel(
                    request.TableName,
                    request.ColumnName,
                    request.Limit);

            if (isExistingColl)
            {
                // Both asynchronous calls are blocked on with GetAwaiter().GetResult(). The method
                // therefore returns only after the change completes, and any exception from Update
                // or Add propagates unwrapped to the caller.
                ColumnsLimitConfigurationComponent.Update(updateItem, false).GetAwaiter().GetResult();
            }
            else
            {
                ColumnsLimitConfigurationComponent.Add(updateItem, false).GetAwaiter().GetResult();
            }

            return response;
        }

        /// <summary>
        /// Returns the public half of the organization key pair held by the agent connection
        /// provider, which is resolved from consoleEngine on each call.
        /// </summary>
        public string GetAgentPubKey()
        {
            return consoleEngine.GetProvider<IAgentConnectionProvider>().OrgKeyPairProvider.GetPublicKey();
        }


        /// <summary>
        /// Returns the RegistrationKey stored in AgentSettings, unchanged.
        /// </summary>
        public string GetAgentRegistrationKey()
        {
            return AgentSettings.RegistrationKey;
        }
    }
}
