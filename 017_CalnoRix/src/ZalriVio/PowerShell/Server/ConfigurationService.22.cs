/*
 * Serves the PowerShell configuration contracts. It reads and changes sites, folders, users,
 * policies, notification channels, credentials, Azure connections, trigger schedules, triggers,
 * builtin sync settings, AD scan and role visibility jobs, agent app monitors and GPU monitoring.
 * Every public member runs its work inside RunAuthenticated and goes through the CccManger
 * sub-managers (Cmm, Iom, tr, fo, um) with the context Cac. Results are mapped from internal
 * records to contract response types. Builtin sync settings and scan jobs share one store: jobs
 * point at a setting through BuiltinSyncSettingId. Temporary settings are created on demand and
 * removed once no job refers to them. Writes to that store open with a Begin call on Iom, and scan
 * job writes also hold a lock on the AD scan wait handle.
 */
using ZalriVio.Auxiliary.Configuration;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Converters.SharedComponents;
using ZalriVio.ConfigurationModels.Helpers;
using ZalriVio.ConfigurationModels.Models.ExtensionSync;
using ZalriVio.ConfigurationModels.Models.Folders;
using ZalriVio.ConfigurationModels.Models.PrivateCloud;
using ZalriVio.ConfigurationModels.Models.ReportRule;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using ZalriVio.ConfigurationModels.Models.SharedCredentialsExceptions;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.SyncClusterMonitors;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Contract.IntegrationsSyncSettings;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings;
using ZalriVio.PowerShell.Common.Contract.Permissions;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Configuration.Contract;
using ZalriVio.PowerShell.Server.Configuration;
using ZalriVio.PowerShell.Server.Validation;
using ZalriVio.PowerShell.Server.Validation.Extensions;
using ZalriVio.UserManagement.Contracts;
using ZalriVio.UserManagement.Contracts.RoleMembers;
using LibCalnoRixCommonGUI.Threads;
using CalnoRix.ConfigHelpers;
using CalnoRix.ConfigHelpers.Models;
using CalnoRix.ConfigHelpers.TreeItemExcludeSettings.Converters;
using CalnoRix.ZalriVio.Agent.ApplicationMonitors.Properties;
using CalnoRix.ZalriVio.BuiltInSync;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Agent;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Email;
using CalnoRix.ZalriVio.Client.ExtensionSync;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Folders.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Integrations;
using CalnoRix.ZalriVio.Client.Infractures;
using CalnoRix.ZalriVio.Client.NotificationChannels.Interfaces;
using CalnoRix.ZalriVio.Client.OrganizationSettings;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Reports;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.SharedCredentialsExceptions;
using CalnoRix.ZalriVio.Client.SharedObjects;
using CalnoRix.ZalriVio.Client.SyncClusterMonitor;
using CalnoRix.ZalriVio.Client.TreeItemExcludeSettings;
using CalnoRix.ZalriVio.Client.Triggers;
using CalnoRix.ZalriVio.Client.UserManagement;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Infrastructure.Shared.Entities;
using CalnoRix.ZalriVio.Instructions.Clients;
using CalnoRix.ZalriVio.Interfaces.Triggers;
using CalnoRix.ZalriVio.MasterConnection;
using CalnoRix.ZalriVio.Schema.Records;
using CalnoRix.ZalriVio.Schema.Records.Models;
using CalnoRix.ZalriVio.Security;
using CalnoRix.ZalriVio.UmCommon;
using CalnoRix.ZalriVio.UserManagement.Converters.EucRoles;
using CalnoRix.ZalriVio.UserManagement.Converters.EucRoles.RoleMembers;
using CalnoRix.ZalriVio.UserManagement.Converters.EucUsers;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Storage;
using CalnoRix.UMPrivateCloud.Lib.Helper;
using CalnoRix.UMPrivateCloud.Lib.ReportRule;
using CalnoRix.UMPrivateCloud.Lib.ReportRule.Helpers;
using CalnoRix.UMPrivateCloud.Lib.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using static System.Extensions;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Server
{   
    public partial class ConfigurationService : SecuredBasePowerShellService<ZalriVio.PowerShell.Configuration.IConfigurationService>,
        ICloudConnectionService,
        IPowershellService,
        IEucConnectionService,
        IOrganizationSettingsService,
        ISitesService,
        ITriggerSchedulesService,
        ITriggerTemplatesService,
        IIncidentTriggerService,
        ISharedCredentialaService,
        IExportRuleService,
        ZalriVio.PowerShell.Configuration.IConfigurationService,
        IPermissionsService,
        IBuiltInSyncService,
        IAgentSettingsService,
        IGpuMonitoringService
    {
        
        #region IConfigurationService Members
        #region System Diagnostics
        /// <summary>
        /// Diagnostics come entirely from SystemDiagnosticsHelper, which is given only the current
        /// context Cac.
        /// </summary>
        public Task<SystemDiagnosticsResponse> GetSystemDiagnosticsAsync()
        {
            return RunAuthenticated(() => SystemDiagnosticsHelper.GetSystemDiagnosticsAsync(Cac));
        }
        #endregion

        #region Users
        public Task<GetCustomUsersResponse> GetCustomUsersAsync()
        {
            return RunAuthenticated(() => {
                // Users are fetched with the converter's fetch flags, so each IEucUser carries the
                // fields ToCustomUserData reads.
                IReadOnlyCollection<IEucUser> users = CccManger.Cmm.GetEucUsers(Cac, EucUsersConverter.ResponseFetchFlags);
                
                // System accounts are dropped so that only custom users reach the response. The
                // query stays lazy until ToArray builds the response array.
                IEnumerable<IEucUser> enumerable1 = users.Where(u => !u.IsAnyZalriVioSystemAccount());
                IEnumerable<CustomUserData> customUsers = enumerable1.Select(u => u.ToCustomUserData());
                
                return new GetCustomUsersResponse()
                {
                    CustomUsers = customUsers.ToArray<CustomUserData>()
                };
            });
        }
        #endregion

        #region Folders
        public Task<GetFolderDetailsResponse> GetFolderDetailsAsync(GetFolderDetailsRequest request)
        {
            return RunAuthenticated(() => {
                // The separator character is wrapped in a one-element string array for TrimEnd, so
                // the lookup path carries no trailing separator.
                string[] pathSeparator = new string[1]{ cuObjectTree.PATH_SEPERATOR.ToString() };
                
                // GetFoldersByPath can return several records, and each one becomes its own
                // FolderDetails entry.
                IReadOnlyCollection<paRepositoryRecord> source = CccManger.fo.GetFoldersByPath(request.Path.TrimEnd(pathSeparator), Cac);
                
                // FolderType comes from the record's "FolderType" property. ExcludeText is the
                // enum's text form, while ExcludeOptions carries the structured exclude settings
                // of the tree item.
                Func<paRepositoryRecord, FolderDetails> selector = x => new FolderDetails()
                {
                    Id = x.ID,
                    Name = x.sName,
                    Path = x.Path,
                    FolderType = x.Properties["FolderType"].GetStringValue(),
                    ExcludeText = x.eExcludeFromMonitor.ToString(),
                    ExcludeOptions = x.TreeItemConfiguration.ExcludeFromMonitor
                };
                
                FolderDetails[] array = source.Select(selector).ToArray<FolderDetails>();
                
                return new GetFolderDetailsResponse()
                {
                    FolderDetails = array
                };
            });
        }
        /// <summary>
        /// Maps an IFolder to FolderDetails using only Id, Name, Path and FolderType, so
        /// ExcludeText and ExcludeOptions keep their defaults.
        /// </summary>
        private FolderDetails Folder2FolderDetailsConverter(IFolder folder)
        {
            return new FolderDetails()
            {
                Id = folder.Id,
                Name = folder.Name,
                Path = folder.Path,
                FolderType = folder.FolderType
            };
        }
        #endregion

        #region Site
        public Task<SiteResponse> GetSite(string id)
        {
            return RunAuthenticated(() => {
                // An unknown id does not throw. The caller gets a SiteResponse whose Site is left
                // unset.
                ISite site = CccManger.Cmm.TryGetSiteById(Cac, id);
                if (site == null)
                    return new SiteResponse();
                return new SiteResponse()
                {
                    Site = site.ToCuSite()
                };
            });
        }
        #endregion

        #region Builtin Sync
        public Task<GetBuiltinSyncResponse> GetBuiltinSyncSettingsAsync()
        {
            return RunAuthenticated(() =>
            {
                // Each stored builtin sync setting is converted to its contract form in store
                // order.
                var syncSettings = CccManger.Cmm.GetBuiltInSyncSettings(Cac).Select(setting => setting.ToSyncSetting()).ToArray();
                
                return new GetBuiltinSyncResponse()
                {
                    SyncSettings = syncSettings
                };
            });
        }

        public Task<AddBuiltinSyncResponse> AddTemporaryBuiltinSyncSettingAsync(AddBuiltinSyncRequest request)
        {
            // Builds a Temporary builtin sync setting after two duplicate checks and returns its
            // contract form. No Iom add call happens inside this body.
            return RunAuthenticated<AddBuiltinSyncResponse>(() =>
            {
                String userFriendlyName;
                Guid? resolvedDirectoryId;
                // Normalizes the account name and optional directory id through out parameters.
                // Its result, not the raw request value, is what goes into the new setting.
                RunAsUtils.ValidateAndFormatAccountName(this, request.UserFriendlyName, request.ResolvedDirectoryId, out userFriendlyName, out resolvedDirectoryId);
    
                // First duplicate check, by friendly name through GetBuiltinSyncSettingByName. The
                // error message quotes the normalized account and the setting that already uses
                // the name.
                BuiltinSyncSetting existingSetting = CccManger.Iom.GetBuiltinSyncSettingByName(request.FriendlyAccountName, Cac);
    
                if (existingSetting != null)
                {
                    throw new InvalidOperationException($"Can't add current sync setting.{Environment.NewLine}Impersonation account '{userFriendlyName}' is already used for '{existingSetting.FriendlyAccountName}'.");
                }
    
                // Second duplicate check, over every setting and ignoring case, so "Job1" and
                // "job1" collide.
                if (CccManger.Iom.GetBuiltInSyncSettings().Any(s => s.FriendlyAccountName.Equals(request.FriendlyAccountName,StringComparison.OrdinalIgnoreCase)))
                {
                    throw new InvalidOperationException("Job with this name exists. Please use a different name.");
                }
                
                BuiltinSyncSetting newSetting = new BuiltinSyncSetting
                {
                    BuiltinImpersonationAccount = userFriendlyName,
                    ResolvedDirectoryId = resolvedDirectoryId != null ? resolvedDirectoryId.ToString() : string.Empty,
                    FriendlyAccountName = request.FriendlyAccountName,
                    BuiltinSyncSettingState = BuiltinSyncSettingState.Temporary
                };
                return new AddBuiltinSyncResponse()
                {
                    SyncSetting = newSetting.ToSyncSetting()
                };
            });
        }
        
        public Task<PermanentiseBuiltinSyncSettingResponse> PermanentiseBuiltinSyncSettingAsync(PermanentiseBuiltinSyncSettingRequest request,
            ICloudConfigManager cloudConfigManager)
        {
            return RunAuthenticated<PermanentiseBuiltinSyncSettingResponse>(() =>
            {
                // Finds the setting by Uuid. Its current friendly name is kept before the rename
                // because EndUpdateBuiltInSyncSetting takes the old name together with the changed
                // setting.
                IBuiltinSyncSetting syncSettings = cloudConfigManager.Iom.GetBuiltInSyncSettings().FirstOrDefault(setting => setting.Uuid == request.Uuid);
                string oldFriendlyName = syncSettings.FriendlyAccountName;
                // BeginUpdate comes before the fields change, and EndUpdate after. Between them
                // the state becomes Permanent and the friendly name is replaced with the requested
                // one.
                cloudConfigManager.Iom.BeginUpdateBuiltInSyncSetting(syncSettings);
                syncSettings.BuiltinSyncSettingState = BuiltinSyncSettingState.Permanent;
                syncSettings.FriendlyAccountName = request.FriendlyAccountName;
                cloudConfigManager.Iom.EndUpdateBuiltInSyncSetting(syncSettings, Cac, oldFriendlyName);
                return new PermanentiseBuiltinSyncSettingResponse() {SyncSetting = syncSettings.ToSyncSetting()};
            });
        }
        
        public Task<UpdateBuiltinSyncResponse> UpdateBuiltinSyncSettingAsync(UpdateBuiltinSyncRequest request,
            ICloudConfigManager cloudConfigManager)
        {
            // These checks run before RunAuthenticated, so they throw straight from the call
            // instead of through the returned task. UserFriendlyName and ResolvedDirectoryId must
            // be given together or both left out.
            if (request.UserFriendlyName != null && !request.ResolvedDirectoryId.HasValue)
            {
                throw new ArgumentException("You can not change the username without specifying a ResolvedDirectoryId");
            }
            if (request.UserFriendlyName == null && request.ResolvedDirectoryId.HasValue)
            {
                throw new ArgumentException("You can not change the ResolvedDirectoryId without specifying a UserFriendlyName");
            }
            
            return RunAuthenticated<UpdateBuiltinSyncResponse>(() =>
            {
                // Finds the target by Uuid on the supplied manager, not on CccManger. No match
                // raises ArgumentException.
                var setting = cloudConfigManager.Iom.GetBuiltInSyncSettings()
                    .FirstOrDefault(s => s.Uuid == request.Uuid);
                
                if (setting == null)
                {
                    throw new ArgumentException("Cant find Builtin Sync with the Uuid");
                }
                
                // The account is only revalidated when a new one is supplied. Its directory id is
                // then stored as the Guid string, or null when absent.
                if (request.UserFriendlyName != null)
                {
                    String userFriendlyName;
                    Guid? resolvedDirectoryId;
                    RunAsUtils.ValidateAndFormatAccountName(this, request.UserFriendlyName, request.ResolvedDirectoryId, out userFriendlyName, out resolvedDirectoryId);

                    setting.BuiltinImpersonationAccount = userFriendlyName;
                    setting.ResolvedDirectoryId = resolvedDirectoryId.HasValue ? resolvedDirectoryId.ToString() : null;
                }
                
                // The requested friendly name is checked against AD scan settings, and any scan
                // setting already using that name makes the update fail.
                var adScanSetting = cloudConfigManager.Iom.GetAdScanSettingByName(request.FriendlyAccountName, Cac);
                
                if (adScanSetting != null)
                {
                    throw new ArgumentException("Setting with the given name is already exist");
                }
                
                // The old name is read before being overwritten because
                // EndUpdateBuiltInSyncSetting receives it alongside the changed setting.
                var oldFriendlyName = setting.FriendlyAccountName;
                setting.FriendlyAccountName = request.FriendlyAccountName;
                
                // Opens the write with BeginWrite and commits the changed setting with EndUpdate,
                // passing the old name.
                cloudConfigManager.Iom.BeginWriteBuiltInSyncSetting(Cac);
                cloudConfigManager.Iom.EndUpdateBuiltInSyncSetting(setting, Cac, oldFriendlyName);
                
                return new UpdateBuiltinSyncResponse() {SyncSetting = setting.ToSyncSetting()};
            });
        }

        public Task<DeleteBuiltinSyncResponse> DeleteBuiltinSyncSettingAsync(DeleteBuiltinSyncRequest request, ICloudConfigManager cloudConfigManager)
        {
            // Opens a write and deletes the setting by Uuid. The job removal methods below also
            // call this method to drop temporary settings that no job uses.
            return RunAuthenticated<DeleteBuiltinSyncResponse>(() =>
            {
                cloudConfigManager.Iom.BeginWriteBuiltInSyncSetting(Cac);
                cloudConfigManager.Iom.DeleteBuiltinSyncSetting(request.Uuid);
                
                return new DeleteBuiltinSyncResponse();
            });
        }
        #endregion
        #region Permissions

        public Task<GetPermissionsResponse> GetPermissionsAsync(GetPermissionsRequest request)
        {
            return RunAuthenticated(() =>
            {
                // Flattens the two-level policy schema into (group, item) pairs. A group G with
                // items X and Y yields two entries, X and Y, both with Group set to G's title.
                var policy = GetSecurityPolicy();

                IEnumerable<(SecurityPolicyGroupSchemeItem, SecurityPolicySchemeItem)> flatPermissions = policy.SecurityPolicyGroupSchema.GetChildren().SelectMany(groupItem =>
                {
                    return groupItem.GetChildren().Select(schemeItem => (groupItem, schemeItem));
                });

                var permissionEntries = flatPermissions.Select(entry => new PermissionEntryInfo()
                {
                    Group = entry.Item1.Title,
                    Id = entry.Item2.Id,
                    Name = entry.Item2.Title
                }).ToArray();
                return new GetPermissionsResponse()
                {
                    PermissionEntries = permissionEntries
                };
            });
        }
        public Task<GetPoliciesResponse> GetPoliciesAsync(GetPoliciesRequest request)
        {
            return RunAuthenticated(() =>
            {
                // Hidden roles are filtered out, so no policy is reported for them. The filtered
                // roles drive both the Policies and the Roles lists.
                IReadOnlyCollection<RoleModel> roles = CccManger.GetAllRoles()
                    .Where(role => !SecurityPolicyConstants.HiddenRoles.Contains(role.RoleId))
                    .ToArray();
                
                string[] items = roles.Select(role => role.RoleId).ToArray();
                
                var policies = new List<PolicyDescriptor>();

                foreach (var item in items)
                {
                    // Each role id is also a policy id. GetActiveActionFromPermissionSchemeItem
                    // reduces the role's permission entries to the ids reported as granted.
                    SecurityPolicyData policyData = GetSecurityPolicy(item);
                    var grantedPermissions = GetActiveActionFromPermissionSchemeItem(policyData.PermissionEntries);

                    policies.Add(new PolicyDescriptor()
                    {
                        PolicyId = item,
                        PermissionIds = grantedPermissions.ToArray()
                    });
                }

                var roleDescriptors = roles.Select(role =>
                {
                    return new PolicyRoleDescriptor()
                    {
                        RoleName = role.Name,
                        Members = role.RoleMembers?.Select(member => new PrincipleDescriptor()
                        { 
                            DisplayName = member.DisplayName, 
                            SecurityIdentifier = member.Sid
                        }).ToArray()
                    };
                }).ToArray();
                
                return new GetPoliciesResponse()
                {
                    Roles = roleDescriptors,
                    Policies = policies.ToArray()
                };
            });
        }
        
        public Task<SavePoliciesResponse> SavePoliciesAsync(SavePoliciesRequest request)
        {
            return RunAuthenticated(() =>
            {
                // Roles are loaded with the same hidden-role filter as GetPoliciesAsync. A policy
                // id that is hidden or unknown finds no role, and its Role is set to null.
                var systemRoles = CccManger.GetAllRoles()
                    .Where(role => !SecurityPolicyConstants.HiddenRoles.Contains(role.RoleId))
                    .ToArray();

                // Each descriptor replaces its policy's whole permission state. Entries whose
                // ParentId is missing from PermissionIds are disabled, not left alone.
                foreach (PolicyDescriptor policyDescriptor in request.Policies)
                {
                    var policyData = GetSecurityPolicy(policyDescriptor.PolicyId);
                    
                    var roleModel = systemRoles.FirstOrDefault(role => role.RoleId.Equals(policyDescriptor.PolicyId));
                    policyData.Role = roleModel;

                    var flatPermissions = policyData.PermissionEntries.ToArray();

                    foreach (var configManager in flatPermissions)
                    {
                        // For example, with PermissionIds ["p1"], entries with ParentId p1 become
                        // enabled and entries with ParentId p2 become disabled.
                        bool isEnabled = policyDescriptor.PermissionIds.Contains(configManager.Model.ParentId);
                        configManager.Model.IsEnabled = isEnabled;
                    }
                }

                return new SavePoliciesResponse();   
            });
        }
        #endregion

        #region Notification Channels
        public Task<GetNotificationChannelsResponse> GetNotificationChannelsAsync()
        {
            return RunAuthenticated(() => {
                // Channels and the user dictionary are loaded once. The dictionary is shared by
                // every conversion in the selector.
                IReadOnlyCollection<INotificationChannel> notificationChannels = CccManger.Cmm.GetAllNotificationChannels(Cac);
                CalnoRix.Collections.SynchronizedDictionary<string, paUser> eucUsers = CccManger.um.GetUsersAsDictionary(Cac);
                
                Func<INotificationChannel, CCNotificationChannel> selector = x => x.ToNotificationChannel(eucUsers);

                List<CCNotificationChannel> list = notificationChannels.Select(selector).ToList();

                // The default channel is appended last, so the response holds at least one channel
                // even when none are stored.
                list.Add(GetDefaultNotificationChannel());
                
                return new GetNotificationChannelsResponse()
                {
                    NotificationChannels = list.ToArray()
                };
            });
        }

        public Task<AddNotificationChannelResponse> AddNotificationChannelAsync(AddNotificationChannelRequest request)
        {
            // Creates the channel from the request's ReferenceId, Name, ParentId and
            // RuleAssociation, then converts the stored result with a freshly loaded user
            // dictionary.
            return RunAuthenticated(() => new AddNotificationChannelResponse()
            {
                NotificationChannel = CccManger.Cmm
                    .AddNotificationChannel(Cac, request.NotificationChannel.ReferenceId, request.NotificationChannel.Name, request.NotificationChannel.ParentId, request.NotificationChannel.RuleAssociation)
                    .ToNotificationChannel(CccManger.um.GetUsersAsDictionary(Cac))
            });
        }

        public Task<UpdateNotificationChannelResponse> UpdateNotificationChannelAsync(UpdateNotificationChannelRequest request)
        {
            return RunAuthenticated(() => {
                // Updates the channel identified by ReferenceId and returns the stored result,
                // converted the same way as in the add path.
                INotificationChannel channel = CccManger.Cmm.UpdateNotificationChannel(Cac,
                    request.NotificationChannel.ReferenceId, request.NotificationChannel.Name, request.NotificationChannel.ParentId, request.NotificationChannel.RuleAssociation);
                return new UpdateNotificationChannelResponse()
                {
                    NotificationChannel = channel.ToNotificationChannel(CccManger.um.GetUsersAsDictionary(Cac))
                };
            });
        }

        public Task<DeleteNotificationChannelResponse> DeleteNotificationChannelAsync(DeleteNotificationChannelRequest request)
        {
            return RunAuthenticated(() => {
                // References in trigger actions are removed first, run synchronously through
                // RunSync. A request id that is not a GUID makes Guid.Parse throw here, before
                // anything changes.
                CccManger.tr.DeleteNotificationChannelFromTriggerActionsAsync(Cac, Guid.Parse(request.Id)).RunSync();
                
                ICloudConfigManager cccManger = CccManger;
                Guid id = Guid.Parse(request.Id);

                // A second pass clears NotificationChannelId on every incident trigger action
                // still pointing at the channel and saves each one. Only after that is the channel
                // itself deleted.
                IReadOnlyList<IIncidentTrigger> triggers = CccManger.tr.GetIncidentTriggers();
                
                foreach (var action in triggers.SelectMany(x => x.TriggerActions).Where(x => x.NotificationChannelId != null && x.NotificationChannelId.Value == id))
                {
                    action.NotificationChannelId = null;
                    CccManger.tr.UpdateIncidentTriggerAction(action, Cac);
                }

                cccManger.Cmm.DeleteNotificationChannel(Cac, id);
                
                return new DeleteNotificationChannelResponse();
            });
        }
        #endregion
        
        #region Infracture Sharing
        public Task<GetCredentialExceptionsResponse> GetCredentialExceptionsAsync(GetCredentialExceptionsRequest request)
        {
            return RunAuthenticated(() => {
                // Each entry pairs a shared credential with its exception record. The record's
                // ToString text becomes ExceptionCredential.
                IReadOnlyCollection<CredentialExceptionItemDataWrapper<CredentialRecord>> collection = CccManger.Cmm.GetCredentialExceptions(Cac);
                
                Func<CredentialExceptionItemDataWrapper<CredentialRecord>, CredentialException> selector = x => new CredentialException
                {
                    Credential = x.Credential.Name,
                    ExceptionCredential = x.Model.ToString()
                };
                
                CredentialException[] array = collection.Select(selector).ToArray();
                
                return new GetCredentialExceptionsResponse()
                {
                    Credentials = array
                };
            });
        }

        public Task<SaveCredentialExceptionsResponse> SaveCredentialExceptionsAsync(SaveCredentialExceptionsRequest request)
        {
            // The request is mapped before RunAuthenticated, so the credential lookups and
            // argument parsing in CreateCredentialException run eagerly on the calling path.
            CredentialExceptionItemDataWrapper<CredentialRecord>[] exceptions = request.Exceptions.Select(CreateCredentialException).ToArray();
            
            return RunAuthenticated(() =>
            {
                // Saving is a full replacement: all existing exceptions are deleted first, then
                // the request's set is written.
                CccManger.Cmm.DeleteCredentialExceptions(Cac);
                CccManger.Cmm.UpdateCredentialExceptions(Cac, exceptions);
                return new SaveCredentialExceptionsResponse();
            });
        }

        private CredentialExceptionItemDataWrapper<CredentialRecord> CreateCredentialException(CredentialException exception)
        {
            // The base credential is looked up by the name given in the request.
            CredentialRecord credential = CccManger.Cmm.GetSharedCredentialByName(Cac, exception.Credential);
            
            string credentialsArgsString = exception.ExceptionCredential;
            
            // The exception text is parsed like a query string. Null or empty text yields no
            // arguments.
            string[] strArray = !string.IsNullOrEmpty(credentialsArgsString) ? credentialsArgsString.Trim().Split('&') : new string[0];

            var dictionary = new Dictionary<string, string>();
            // Each pair is split on its first "=" only. Empty parts are removed, so "k=" or "=v"
            // leaves one part and is skipped. For example, "name=a%20b&x=1" yields {name: "a b",
            // x: "1"}. A repeated key makes Dictionary.Add throw ArgumentException.
            foreach (var source in strArray.Select(arg => arg.Split(new string[1]{"=", }, 2, StringSplitOptions.RemoveEmptyEntries)).Where(source => source.Length == 2))
            {
                var key = WebUtility.UrlDecode(source.ElementAt(0));
                var value = WebUtility.UrlDecode(source.ElementAt(1));
                dictionary.Add(key, value);
            }
            
            // The dictionary is passed by ref, so the helper may reorder or replace it before it
            // becomes the argument set.
            ArrayTools.ReorderCredentialException(ref dictionary);
            
            // The raw exception text serves as both of the first two constructor arguments. The
            // parsed pairs become its PasswordArguments.
            var exceptionCredential = new CredentialRecord(exception.ExceptionCredential, exception.ExceptionCredential, Cac);
            exceptionCredential.Arguments = new PasswordArguments(dictionary);
            
            return new CredentialExceptionItemDataWrapper<CredentialRecord>(credential, exceptionCredential);
        }
        
        #endregion

        #region Cloud Connection
        public Task<GetEucConnectionsResponse> GetCloudConnectionsAsync()
        {
            return RunAuthenticated(() => {
                IReadOnlyCollection<paAzureConnection> source = CccManger.Cmm.GetAzureConnections(Cac);
                // The site name is resolved only when the connection has a site, otherwise Site is
                // null. State is a direct cast of eExcludeFromMonitor.
                Func<paAzureConnection, EucConnection> selector = x => new EucConnection()
                {
                    Credential = x.AzureConfiguration.Credential.Name,
                    Id = x.ID,
                    Path = x.Path,
                    Site = x.AzureConfiguration.Site != null
                        ? CccManger.Cmm.GetSiteById(Cac, x.AzureConfiguration.Site.Id).Name
                        : null,
                    State = (State) x.eExcludeFromMonitor,
                    Subscription = x.AzureConfiguration.Name,
                    IgnoreSslCert = x.AzureConfiguration.IgnoreSslCert,
                    IncludeExistingComputers = x.AzureConfiguration.IncludeExistingComputers
                };
                var array = source.Select(selector).ToArray();
                return new GetEucConnectionsResponse()
                {
                    Connections = array
                };
            });
        }
        
        private string GetValidAzureCloudSiteIdOrEmpty(string siteName, string subscriptionName)
        {
            // A null or empty site name means "no site" and yields string.Empty. A name that does
            // not resolve raises CloudSiteNotFoundException, which names both the subscription and
            // the site. Otherwise the site's Uuid string is returned.
            if (string.IsNullOrEmpty(siteName))
                return string.Empty;
            ISite site = CccManger.Cmm.TryGetSiteByName(Cac, siteName);
            if (site == null)
                throw new CloudSiteNotFoundException(subscriptionName, siteName);
            return site.Uuid.ToString();
        }
        
        public Task<UpdateEucConnectionResponse> UpdateCloudConnectionAsync(UpdateCloudConnectionRequest request)
        {
            return RunAuthenticated(() => {
                // Connections are matched by name ignoring case. When several match, the first is
                // updated.
                paAzureConnection[] array = CccManger.Cmm.GetAzureConnections(Cac).Where(connection => string.Equals(connection.sName, request.Subscription, StringComparison.OrdinalIgnoreCase)).ToArray();
                
                if (array.Length == 0)
                   throw new ArgumentException(string.Format(LibUMGui.LocRM.GetString("UMPrivateCloudWindow_UpdateAzureConnection_SubscriptionNameNotExist"), request.Subscription), nameof (request));
                
                CredentialRecord sharedCredentialByName = CccManger.Cmm.GetSharedCredentialByName(Cac, request.Credential);
                
                if (sharedCredentialByName == null)
                   throw new ArgumentException(string.Format(LibUMGui.LocRM.GetString("UMPrivateCloudWindow_UpdateAzureConnection_CredentialNotExist"), request.Credential), nameof (request));
                
                string azureCloudSiteIdOrEmpty = GetValidAzureCloudSiteIdOrEmpty(request.Site, request.Subscription);
                
                bool? includeExistingHost = request.IncludeExistingComputers;
                // A null or false IncludeExistingComputers both give false, and only an explicit
                // true gives true.
                bool includeExistingComputers = includeExistingHost.HasValue && includeExistingHost.GetValueOrDefault();
                
                // The connection is updated by the first match's ID and the credential's Id. The
                // fourth value after Cac is null, and the state arrives as a flag. The following
                // boolean is true only when State is set and its ToBool() yields null.
                CccManger.Cmm.UpdateAzureConnection(Cac,
                    array[0].ID,
                    sharedCredentialByName.Id,
                    azureCloudSiteIdOrEmpty,
                    null,
                    request.State.ToStateFlag(),
                    request.State.HasValue && request.State.Value.ToBool() == null,
                    request.IgnoreSslCert,
                    includeExistingComputers);
                
                return new UpdateEucConnectionResponse();
            });
        }
        #endregion
        #region ICloudConnectionService Members
        public Task<GetCloudConnectionsResponse> GetAvailableCloudConnectionsAsync()
        {
            return RunAuthenticated(() =>
            {
                // Only the Azure branch is filled, and it carries the subscriptions from
                // GetAzureSubscriptions.
                return new GetCloudConnectionsResponse()
                {
                    Azure = new GetAzureCloudConnectionsResponse()
                    {
                        Subscriptions = GetAzureSubscriptions().ToArray()
                    }
                };
            });
        }





        #endregion
        #region TriggerSchedules Members
        public Task<GetTriggerSchedulesResponse> GetTriggerSchedulesAsync()
        {
            // Stored day numbers are cast straight to System.DayOfWeek, so 0 becomes Sunday and 1
            // becomes Monday.
            return RunAuthenticated(() => new GetTriggerSchedulesResponse()
            {
                TriggerSchedules = CccManger.tr.GetTriggerSchedules().Select(x => new TriggerSchedule()
                {
                    Id = x.TriggerScheduleId,
                    Name = x.TriggerScheduleName,
                    DaysOfTheWeek = x.ScheduleSettings.DaysOfTheWeek.Select(y => (DayOfWeek) y.DayOfTheWeek).ToArray(),
                    Occurrences = x.ScheduleSettings.Occurrences,
                    RepeatingEveryWeeks = x.ScheduleSettings.RepeatingEveryWeeks,
                    StartTime = x.ScheduleSettings.StartDateTime,
                    UseUTC = x.ScheduleSettings.UseUTC
                }).ToArray()
            });
        }

        public Task<TestTriggerScheduleResponse> TestTriggerScheduleAsync(TestTriggerScheduleRequest request)
        {
            // Returns whatever tr.TestCronExpression computes as the next date time for the
            // expression.
            return RunAuthenticated(() => new TestTriggerScheduleResponse()
            {
                NextDateTime = CccManger.tr.TestCronExpression(request.CronExpression)
            });
        }

        public Task<AddTirggerScheduleResponse> AddTriggerScheduleAsync(AddTriggerScheduleRequest request)
        {
            // Requested days are cast from DayOfWeek to int for storage, the reverse of the read
            // path. The stored schedule is converted with the current trigger list.
            return RunAuthenticated(() => new AddTirggerScheduleResponse()
            {
                TriggerSchedule = CccManger.tr.AddTriggerSchedule(Cac, new TriggerScheduleModel(request.Name)
                {
                    ScheduleSettings = new TriggerScheduleSettingsModel()
                    {
                        Occurrences = request.Occurrences,
                        RepeatingEveryWeeks = request.RepeatingEveryWeeks,
                        StartDateTime = request.StartTime,
                        DaysOfTheWeek = request.DaysOfTheWeek.Select(x => new TriggerScheduleDayOfWeekModel((int)x)).ToList()
                    },
                    TriggerScheduleName = request.Name
                }).ToCuTriggerSchedule(CccManger.tr.GetIncidentTriggers().ToList())
            });
        }

        public Task<UpdateTriggerScheduleResponse> UpdateTriggerScheduleAsync(UpdateTriggerScheduleRequest request)
        {
            return RunAuthenticated(() => {
                // A schedule referenced by any Schedule-scoped trigger cannot be changed. Those
                // triggers' scope values must parse as GUIDs, otherwise Guid.Parse throws.
                if (CccManger.tr.GetIncidentTriggers().Any(x => x.TriggerScopeType == eTriggerScopeType.Schedule && Guid.Parse(x.TriggerScopeValue) == request.ScheduleId))
                    throw new ArgumentException("The given schedule can't be changed since it's used by at least one trigger");
                // The model carries the request's ScheduleId so the update targets the existing
                // schedule.
                TriggerScheduleModel triggerScheduleModel = CccManger.tr.UpdateTriggerSchedule(Cac, new TriggerScheduleModel(request.Name)
                  {
                      TriggerScheduleId = request.ScheduleId,
                      ScheduleSettings = new TriggerScheduleSettingsModel()
                      {
                          Occurrences = request.Occurrences,
                          RepeatingEveryWeeks = request.RepeatingEveryWeeks,
                          StartDateTime = request.StartTime,
                          DaysOfTheWeek = request.DaysOfTheWeek.Select(x => new TriggerScheduleDayOfWeekModel((int)x)).ToList()
                      },
                      TriggerScheduleName = request.Name
                  });
                return new UpdateTriggerScheduleResponse()
                {
                    TriggerSchedule = triggerScheduleModel.ToCuTriggerSchedule(CccManger.tr.GetIncidentTriggers().ToList())
                };
            });
        }

        public Task<DeleteTriggerScheduleResponse> DeleteTriggerScheduleAsync(DeleteTriggerScheduleRequest request)
        {
            return RunAuthenticated(() => {
                // Deletion uses the same in-use guard as the update.
                if (CccManger.tr.GetIncidentTriggers().Any(x => x.TriggerScopeType == eTriggerScopeType.Schedule && Guid.Parse(x.TriggerScopeValue) == request.ScheduleId))
                    throw new ArgumentException("The schedule can't be deleted since it's used by at least one trigger");
                CccManger.tr.DeleteTriggerSchedule(Cac, request.ScheduleId);
                return new DeleteTriggerScheduleResponse();
            });
        }
        #endregion

        
        #region TriggerTemplate Members

        /// <param name="flag">Enabled/Disabled state</param>
        private CalnoRix.ZalriVio.Client.IncidentTrigger[] GetTriggerTemplateByFilters(GetTriggerTemplatesRequest request, bool? flag)
        {
            // Filters are composed lazily and only run at ToArray. Type filtering is skipped when
            // request.Type matches the description of eIncidentType.Any, ignoring case. An
            // unmatched description falls back to the enum's default value through FirstOrDefault.
            IEnumerable<CalnoRix.ZalriVio.Client.IncidentTrigger> incidentTriggers = CccManger.tr.GetIncidentTriggers();
            
            if (!string.Equals(request.Type, eIncidentType.Any.GetDescription(), StringComparison.OrdinalIgnoreCase))
            {
                eIncidentType incidentType = Enum.GetValues(typeof (eIncidentType)).OfType<eIncidentType>().FirstOrDefault(y => string.Equals(y.GetDescription(),request.Type, StringComparison.OrdinalIgnoreCase));
                incidentTriggers = incidentTriggers.Where(y => y.IncidentType == incidentType);
            }
            // Keeps triggers where at least one metric equals request.Metric exactly.
            if (!string.IsNullOrEmpty(request.Metric))
                incidentTriggers = incidentTriggers.Where(t =>
                {
                    return t.Metrics.FirstOrDefault(m => m.Metric == request.Metric) != null;
                });
            
            if (!string.IsNullOrEmpty(request.ObjectType))
            {
                // Unlike the type filter, this uses First, so an ObjectType matching no
                // eEntityType description throws InvalidOperationException.
                var objectType = Enum.GetValues(typeof(eEntityType)).OfType<eEntityType>().First(y => string.Equals(y.GetDescription(), request.ObjectType, StringComparison.OrdinalIgnoreCase));
                incidentTriggers = incidentTriggers.Where(y => y.ComponentType == objectType);
            }
            // A null flag keeps triggers in either enabled state.
            if (flag.HasValue)
                incidentTriggers = incidentTriggers.Where(y => y.TriggerEnabled == flag.Value);
            
            IUserData paUser = CccManger.um.GetUserDataByUserGuid(request.UserId, Cac);
            if (!request.IncludeAutoActionTriggers)
            {
                if (paUser == null)
                    incidentTriggers = incidentTriggers.Where(y => !y.TriggerIsDesktopGenerated);
                else
                    incidentTriggers = incidentTriggers.Where(y =>
                {
                    string triggerScopeValue = y.TriggerScopeValue;
                    Guid? userId1 = request.UserId;
                    Guid guid = paUser.Id;
                    if (userId1.HasValue)
                    {
                        if (!(userId1.GetValueOrDefault() == guid))
                            return true;
                    }
                    return triggerScopeValue != paUser.UserDomain + "\\" + paUser.UserName;
                });
            }

            // No folder path means no folder filtering.
            if (request.FolderPath == null)
            {
                return incidentTriggers.ToArray<CalnoRix.ZalriVio.Client.IncidentTrigger>();
            }
            CalnoRix.ZalriVio.Client.Folders.cuTreeItem cuItemByPath = CccManger.fo.GetCuItemByPath(request.FolderPath);
            
            // Only Folder-scoped triggers can match. Scope equal to the folder's ObjectGuid,
            // ignoring case, matches. If the folder is instead among the action configuration's
            // excluded scope folders, the ExcludeScopeFolders setting decides. Anything else is
            // dropped.
            return incidentTriggers.Where(x =>
            {
                if (x.TriggerScopeType == eTriggerScopeType.Folder)
                {
                    if (x.TriggerScopeValue.Equals(cuItemByPath.ObjectGuid, StringComparison.OrdinalIgnoreCase))
                        return true;
                    ITriggerScopeConfigurationSettings actionConfigurationSettings = TryGetTriggerActionConfigurationSettings(x.TriggerActions);
                    
                    IReadOnlyList<TriggerScopeFolderModel> triggerScopeFolderModelList = actionConfigurationSettings != null ? actionConfigurationSettings.TriggerScopeExcludedFolders : default(IReadOnlyList<TriggerScopeFolderModel>);
                    if (triggerScopeFolderModelList != null && triggerScopeFolderModelList.Any(folder => string.Equals(folder.FolderGuid, cuItemByPath.ObjectGuid, StringComparison.OrdinalIgnoreCase)))
                        return actionConfigurationSettings.ExcludeSettings.ExcludeScopeFolders;
                }
                return false;
            }).ToArray();
        }
        
        public Task<GetTriggerTemplatesResponse> GetTriggerTemplatesAsync(GetTriggerTemplatesRequest request)
        {
            return RunAuthenticated(() => {
                // Only enabled triggers become templates.
                CalnoRix.ZalriVio.Client.IncidentTrigger[] triggers = GetTriggerTemplateByFilters(request, new bool?(true));
                
                // Maps action type names to resource keys. Each action's type is cast to
                // TriggerAction and looked up by its ToString text.
                IDictionary<string, string> actions = CccManger.tr.GetTriggerActionTypes().GetCuActionTypeStringToNameDictionary();
                
                var array = triggers.Select(trigger => new
                {
                    t = trigger,
                    a = trigger.TriggerActions.Select(action => (TriggerAction) action.ActionType)
                }).Select(item => new TriggerTemplate()
                {
                    TriggerName = item.t.TriggerName,
                    Type = item.t.IncidentType.GetDescription(),
                    Metric = item.t.Metrics.First().Metric,
                    Condition = LocRM.GetString(item.t.InstructionString),
                    ActionDescriptions = item.a.Select(actionType =>
                    {
                        string str;
                        // An action type missing from the map is shown as "UNKNOWN". The others
                        // are localized through LocRM.
                        return !actions.TryGetValue(actionType.ToString(), out str) ? "UNKNOWN" : LocRM.GetString(str);
                    }).ToArray()
                }).ToArray();
                
                return new GetTriggerTemplatesResponse()
                {
                    TriggerTemplates = array
                };
            });
        }
        #endregion

        #region IncidentsTicketing Members
        public Task<GetTriggersReponse> GetTriggersAsync(GetTriggersRequest request)
        {
            return RunAuthenticated(() =>
            {
                IReadOnlyList<CalnoRix.ZalriVio.Client.IncidentTrigger> incidentTriggers = CccManger.tr.GetIncidentTriggers();
                // Every trigger must be an IncidentTriggerConfigurationSettings or Cast throws
                // InvalidCastException. eIncidentType.None and eEntityType.Invalid are shown as
                // "<Any>".
                IncidentTriggerTicketing[] array = incidentTriggers.Cast<IncidentTriggerConfigurationSettings>().Select(x => new IncidentTriggerTicketing()
                {
                    Name = x.TriggerName,
                    Type = x.IncidentType != eIncidentType.None ? x.IncidentType.ToString() : "<Any>",
                    ComponentType = x.ComponentType != eEntityType.Invalid ? x.ComponentType.ToString() : "<Any>",
                    Metric = x.Metric,
                    Enabled = x.TriggerEnabled,
                    Threshold = x.Threshold,
                    Comparison = (ZalriVio.PowerShell.Common.Contract.Triggers.Data.OperatorType) x.Comparison,
                    ActionDescriptions = incidentTriggers.SelectMany(t => t.TriggerActions).Select(a => a.AgenStrConfiguration).ToArray()
                }).ToArray();
                return new GetTriggersReponse()
                {
                    Triggers = array
                };
            });
        }
        #endregion

        #region TriggerScripts Members
        public Task<GetTriggerScriptsResponse> GetTriggerScriptsAsync(GetTriggerScriptsRequest request)
        {
            return RunAuthenticated(async () =>
            {
                // The lambda is async because script versions are fetched asynchronously.
                var versions = await SbaService.GetSbaVersionsAsync();
                
                // Only versions whose signature check against consoleEngine returns Allowed are
                // listed. RecordSubTypes stays null when the metadata has none.
                var q = versions.Where(version => version.AllowedBySbaSignature(consoleEngine) ==
                                                  AutoActionDeclineReason.Allowed)
                    .Select(version => new TriggerScript()
                    {
                        Name = version.SbaMetadata.scriptname, RecordTypes = version.SbaMetadata.actionmetadata.RecordTypes.ToList(), RecordSubTypes = version.SbaMetadata.actionmetadata.RecordSubTypes?.ToList()
                    });
                
                // A null request returns every allowed script unfiltered.
                if (request != null)
                {
                    if (!string.IsNullOrWhiteSpace(request.Name))
                    {
                        // The name filter matches a case-insensitive substring, so "clean" matches
                        // "CleanTemp". Scripts without a name never match.
                        q = q.Where(script =>
                        {
                            string a = script.Name;
                            if (a == null)
                                return false;
                            return a.IndexOf(request.Name, StringComparison.OrdinalIgnoreCase) >= 0;
                        });
                    }
                    if (request.RecordType.HasValue)
                    {
                        // The record type filter keeps scripts whose RecordTypes contain the
                        // requested value. Scripts with no list are dropped.
                        q = q.Where(script =>
                        {
                            var a = script.RecordTypes;
                            if (a == null)
                                return false;
                            return a.Any(recordType => recordType == request.RecordType.Value);
                        });
                    }
                }
                
                return new GetTriggerScriptsResponse()
                {
                    Scripts = q.ToArray()
                };
            });
        }
        #endregion

        #region IncidentTrigger Members
        public Task<GetIncidentTriggersResponse> GetIncidentTriggersAsync()
        {
            // Each incident trigger is converted to its contract form with ToCuIncidentTrigger.
            return RunAuthenticated(() => new GetIncidentTriggersResponse()
            {
                Triggers = CccManger.tr.GetIncidentTriggers().Select(x => x.ToCuIncidentTrigger()).ToArray()
            });
        }

        public Task<IncidentsServiceInitResponse> GetIncidentServiceInitializationAsync(IncidentsServiceInitRequest request)
        {
            // Returns the address given by Message.GetMachineIPAddress(true) as the interface
            // address.
            return RunAuthenticated(() => new IncidentsServiceInitResponse()
                {
                    InterfaceAddress = Message.GetMachineIPAddress(true)
                });
        }

        public Task AddIncidentTriggerAsync(AddIncidentTriggerRequest request)
        {
            return RunAuthenticated(() => {
                // The trigger model and its actions are converted from the request and then added
                // as one trigger.
                IncidentTrigger incidentTrigger = request.Trigger.ToIncidentTriggerModel();
                incidentTrigger.TriggerActions = request.TriggerActions.Select(x => x.ToCuIncidentAction()).ToList();
                CccManger.tr.AddIncidentTrigger(incidentTrigger, Cac);
            });
        }
        
        public Task<SetTriggerEnabledResponse> SetTriggerEnabledAsync(SetTriggerEnabledRequest request)
        {
            return RunAuthenticated(() => {
                // Triggers are addressed by name when enabling or disabling.
                CccManger.tr.SetTriggerEnabled(request.TriggerName, request.Enabled, Cac);
                return new SetTriggerEnabledResponse();
            });
        }

        public Task RemoveTriggerAsync(RemoveTriggerRequest request)
        {
            // Removal is also by trigger name.
            return RunAuthenticated(() => CccManger.tr.DeleteIncidentTrigger(request.TriggerName, Cac));
        }

        public Task AssignTriggerActionAsync(AssignTriggerActionRequest request)
        {
            return RunAuthenticated(() => {
                // If request.Action's id matches a stored action, that action is overwritten with
                // the request data and keeps its id. Otherwise this step does nothing.
                Guid id = Guid.Parse(request.Action.Id);
                IncidentTriggerAction action = CccManger.tr.GetIncidentTriggerActions().FirstOrDefault(x =>  x.TriggerActionId == id);
                if (action != null)
                {
                    IncidentTriggerAction incidentTriggerAction = request.Action.ToCuIncidentAction();
                    incidentTriggerAction.TriggerActionId = action.TriggerActionId;
                    CccManger.tr.UpdateIncidentTriggerAction(incidentTriggerAction, Cac);
                }
                
                // The trigger is found by exact name. An unknown name ends the call after the step
                // above.
                IncidentTrigger incidentTrigger = CccManger.tr.GetIncidentTriggers().FirstOrDefault(x =>x.TriggerName == request.TriggerName);
                
                if (incidentTrigger == null)
                    return;
                // Action ids are copied into a list before deleting, so the deletions never walk
                // the trigger's own collection. A null collection counts as empty.
                List<string> list = (incidentTrigger.TriggerActions ?? Array.Empty<IncidentTriggerAction>()).Select(x => x.TriggerActionId.ToString()).ToList();
                for (int index = list.Count - 1; index >= 0; --index)
                    CccManger.tr.DeleteIncidentTriggerAction(list[index], Cac);
                foreach (CUTriggerActionData action1 in request.TriggerActions)
                {
                    // Each new action's Id is cleared before conversion, so it is not tied to an
                    // id from the request. It is added to the store and to the trigger, and the
                    // trigger is saved once at the end.
                    action1.Id = null;
                    IncidentTriggerAction action2 = action1.ToCuIncidentAction();
                    CccManger.tr.AddIncidentTriggerAction(action2, Cac);
                    incidentTrigger.TriggerActions.Add(action2);
                }
                CccManger.tr.UpdateIncidentTrigger(incidentTrigger, Cac);
            });
        }

        public Task<RemoveTriggerActionsResponse> RemoveTriggerActionsAsync(RemoveTriggerActionRequest request)
        {
            
            return RunAuthenticated(() => {
                // ActionId must be a GUID, otherwise Guid.Parse throws before any trigger is
                // touched.
                var guid = Guid.Parse(request.ActionId);
                foreach (var incidentTrigger in CccManger.tr.GetIncidentTriggers())
                {
                    IReadOnlyList<IncidentTriggerAction> triggerActions = incidentTrigger.TriggerActions;

                    // Any trigger holding the action gets a new action list without it and is
                    // saved.
                    if (triggerActions?.Any(c => c.TriggerActionId == guid) == true)
                    {
                        incidentTrigger.TriggerActions =
                            triggerActions.Where(triggerAction =>
                                triggerAction.TriggerActionId != guid).ToList();
                        CccManger.tr.UpdateIncidentTrigger(incidentTrigger, Cac);
                    }

                    // Excluded scope folders are read from the remaining actions. When one has a
                    // FolderGuid equal to ActionId, using case-sensitive string Equals, the
                    // trigger is saved again.
                    IReadOnlyList<TriggerScopeFolderModel> triggerScopeFolderModelList = TryGetTriggerActionConfigurationSettings(incidentTrigger.TriggerActions)?.TriggerScopeExcludedFolders;
                    if (triggerScopeFolderModelList?.Any(c => c.FolderGuid.Equals(request.ActionId)) == true)
                        CccManger.tr.UpdateIncidentTrigger(incidentTrigger, Cac);
                }
                
                return new RemoveTriggerActionsResponse();
            });
        }
        #endregion
        #region Sharedcredentials Members
        public Task<GetCredentialResponse> GetCredentialsAsync(GetCredentialRequest request)
        {
            return RunAuthenticated(() => {
                IEnumerable<CredentialRecord> sharedCredentials = CccManger.Cmm.GetSharedCredentials(Cac);
                
                // Scope is a flags value. FileBased selects credentials without an
                // XmlCredentialObject and XmlBased selects those with one. With both set,
                // file-based names come first. With neither set, the array is empty.
                var array = ((request.Scope & GetCredentialsScope.FileBased) != 0
                        ? sharedCredentials.Where(credential => credential.XmlCredentialObject == null).Select(credential => credential.Name)
                        : Array.Empty<string>()).Concat(
                        (request.Scope & GetCredentialsScope.XmlBased) != 0 ? sharedCredentials.Where(credential => credential.XmlCredentialObject != null).Select(credential => credential.Name) : Array.Empty<string>()).ToArray();
                
                return new GetCredentialResponse()
                {
                    Credentials = array
                };
            });
        }

        #endregion
        #region ExportRules Members
        public Task<GetAvailableReportRulesResponse> GetAvailableExportRulesAsync()
        {
            return RunAuthenticated(() => new GetAvailableReportRulesResponse()
            {
                ReportRules = CccManger.Cmm.GetReportRules(Cac).Select(x => new ZalriVio.PowerShell.Configuration.ReportRule()
                {
                    AllowMultipleRecords = x.AllowMultipleRecords,
                    CorrelationGuid = x.CorrelationGuid,
                    Id = x.ID,
                    Name = x.Name
                }).ToArray()
            });
        }
        #endregion
        #region Whitebox
        public Task<ReportResponse> GetReportAsync(ReportRequest request)
        {
            return RunAuthenticated(() =>
            {
                // The exceptions component is built for the request's parent site. Its value is
                // handed to the export strategy below.
                IComponent component = ComponentHelper.GetExportRulesExceptionsList(request.ParentSiteId, CccManger.Cmm, Cac);
                List<IDependantItemData> folders = new List<IDependantItemData>();
                CalnoRix.ZalriVio.Client.Folders.cuTreeItem treeItemByGuid = CccManger.fo.GetCuItemByGuid(request.ObjectGuid);

                // The folder must exist by ObjectGuid, otherwise InvalidOperationException names
                // the guid.
                if (treeItemByGuid == null)
                {
                    throw new InvalidOperationException(string.Format("Folder with objectguid='{0}' wasn't found", request.ObjectGuid));
                }

                folders.Add(FolderDependantItemConverter.CuTreeItemToFolderDependantItemData(treeItemByGuid));
                // The report covers a single folder. Both range bounds are new DateTime(), which
                // is DateTime.MinValue.
                return new ReportResponse()
                {
                    Report = new BasicExportRuleStrategy(request.Name, request.CorrelationGuid, component.GetValue(), folders, NullLogger.Instance).GetReport(new DateTime(), new DateTime(), Cac)
                };
            });
        }
        #endregion
        #endregion
        #region IIncidentTriggerService

        public Task<TestRecipientResponse> TestReciepentByEmailAsync(TestReciepentByEmailRequest request)
        {
            return RunAuthenticated(() => new TestRecipientResponse()
            {
                IsValidResult = EmailHelper.ValidateRecipient(request.To.Split(';'))
            });
        }

        #endregion

        #region IIntegrationsSyncSettingsService

        public Task<CUIntegrationsSyncSettingsResponse> GetIntegrationsSyncSettings(CUIntegrationsSyncSettingsRequest request)
        {
            return RunAuthenticated(() =>
            {
                // The configurations are read first, and then
                // AddMissingIExtensionSyncConfigurations runs on Cmm.
                List<IExtensionSyncConfiguration> extensionSyncConfigurations = CccManger.Cmm.GetExtensionSyncConfigurations(Cac);
                SynchingHelpers.AddMissingIExtensionSyncConfigurations(CccManger.Cmm, Cac);
                
                // A null TeamsChannelGuid keeps every configuration. Otherwise only those whose
                // destination ids include it are kept.
                Func<IExtensionSyncConfiguration, bool> predicate = x => request.TeamsChannelGuid == null || ((IEnumerable<string>)x.ExtensionDestinationIds).Contains<string>(request.TeamsChannelGuid);
                
                // The user dictionary is fetched again for each configuration the selector
                // converts.
                Func<IExtensionSyncConfiguration, CUIntegrationsSyncSetting> selector = x => x.IExtensionSyncConfigurationToCUSyncSetting(CccManger.um.GetUsersAsDictionary(Cac), Cac);
                
                var items = extensionSyncConfigurations.Where(predicate).Select(selector).ToArray();

                ICloudConfigManager cccManger = CccManger;
                // The credential is optional and matched by ID. When found, its "Password"
                // argument is initialized through InitCryptArguments before the response is built,
                // and only its name is returned.
                paCredential credential = request.SeviceNowCredentialGuid == null ? (paCredential)null : CccManger.Cmm.GetSharedCredentials(Cac).FirstOrDefault(sharedCredential => sharedCredential.ID == request.SeviceNowCredentialGuid);
                if (credential != null)
                    CccManger.Cmm.InitCryptArguments(Cac, credential, new string[1] {"Password"});
                
                return new CUIntegrationsSyncSettingsResponse()
                {
                    Credential = credential?.Name,
                    IgnoreCertificate = cccManger.icc.IgnoreSelfSignedCertificateIntegrations,
                    SyncSettings = items
                };
            });
        }

        #endregion
        #region IBuiltInSyncService

        public Task<AddOrUpdateAdScanJobResponse> AddOrUpdateAdScanJobAsync(AddOrUpdateAdScanJobRequest request, ICloudConfigManager ccManager)
        {
            return RunAuthenticated(() =>
            {
                // Both checks run inside the task, so a missing id or job surfaces as a faulted
                // task, not a synchronous throw.
                if (request.ImpersonationAccountId == null)
                    throw new ArgumentNullException(nameof(request.ImpersonationAccountId));
                if (request.AdScanJob == null)
                    throw new ArgumentNullException("updateJobRequest.AdScanJob");
                
                var builtInSettings = ccManager.Iom.GetBuiltInSyncSettings();
                // The impersonation account must be an existing builtin sync setting, found by
                // Uuid.
                var setting = builtInSettings.FirstOrDefault(s => s.Uuid == request.ImpersonationAccountId.Value);
                if (setting == null)
                {
                    throw new ArgumentException("Invalid impersonation account");
                }

                var job = request.AdScanJob.ToAdScanSetting(request.ImpersonationAccountId.Value, request.AdScanJob.FriendlyName);
                // A null or empty job Id gets a new Guid. Any other value must parse as a Guid.
                job.Uuid = string.IsNullOrEmpty(request.AdScanJob.Id)? Guid.NewGuid(): Guid.Parse(request.AdScanJob.Id) ;
                // The job holding the resolved Uuid drives the existence and name checks in
                // AddOrUpdateScanJob. A second conversion of the same request is what gets added
                // or edited and returned.
                return new AddOrUpdateAdScanJobResponse() { AdScanJob = AddOrUpdateScanJob(ccManager, job, request.AdScanJob.ToAdScanSetting(request.ImpersonationAccountId.Value, request.AdScanJob.FriendlyName)).ToAdScanJob()};
            });
        }

        public Task<AddOrUpdateLocalScanJobResponse> AddOrUpdateLocalScanJobAsync(AddOrUpdateLocalScanJobRequest request, ICloudConfigManager ccManager)
        {
            return RunAuthenticated(() =>
            {
                // The directory id is validated first. Principal-style accounts must supply one,
                // and that one must already belong to a stored setting.
                String validResolvedDirId = GetValidResolvedDirectoryId(ccManager, request.AccountName, request.ResolvedDirectoryId);
                // An existing setting must match both the account, ignoring case, and the
                // validated directory id.
                var setting = ccManager.Iom.GetBuiltInSyncSettings().FirstOrDefault(s => s.BuiltinImpersonationAccount.Equals(request.AccountName, StringComparison.OrdinalIgnoreCase) && (s.ResolvedDirectoryId == validResolvedDirId));
                // The write is opened before any setting is added, so a new temporary setting and
                // the job land in the same write.
                ccManager.Iom.BeginWriteBuiltInSyncSetting(Cac);
                if (setting == null)
                {
                    // Settings created here are Temporary and named "[Temporary-<new guid>]", so
                    // they never collide by name. DeleteEmptyTemporaryBuiltinSyncSetting removes
                    // them once no job uses them.
                    setting = new BuiltinSyncSetting()
                    {
                        BuiltinImpersonationAccount = request.AccountName, 
                        ResolvedDirectoryId = validResolvedDirId,
                        BuiltinSyncSettingState = BuiltinSyncSettingState.Temporary, 
                        FriendlyAccountName = $"[Temporary-{Guid.NewGuid().ToString()}]"
                    };
                    try
                    {
                        ccManager.Iom.AddBuiltInSyncSetting(setting);
                    }
                    catch (Exception)
                    {
                        // If adding fails, any setting with the same account is reused, whatever
                        // its directory id. With none found, the bare throw rethrows the original
                        // exception with its stack.
                        setting = ccManager.Iom.GetBuiltInSyncSettings().FirstOrDefault(s => s.BuiltinImpersonationAccount.Equals(request.AccountName, StringComparison.OrdinalIgnoreCase));
                        if (setting == null)
                        {
                            throw;
                        }
                    }
                }

                var job = request.AdScanJob.ToAdScanSetting(setting.Uuid.ToString(),
                    request.FriendalyName);
                // Only a null Id gets a new Guid here. An empty string goes to Guid.Parse, which
                // throws FormatException.
                job.Uuid = request.AdScanJob.Id == null ? Guid.NewGuid() : Guid.Parse(request.AdScanJob.Id);
                var adScanSetting =  AddOrUpdateScanJob(ccManager, job,
                    request.AdScanJob.ToAdScanSetting(setting.Uuid.ToString(), request.FriendalyName));
                var adScanJob = adScanSetting.ToAdScanJob();
                // The account name is copied from the job's linked builtin setting into the
                // response.
                adScanJob.BuiltinImpersonationAccount = adScanSetting.BuiltInSyncSettings.BuiltinImpersonationAccount;
                var response = new AddOrUpdateLocalScanJobResponse() {AdScanJob = adScanJob};
                // EndUpdateAdScanSetting runs here once more, after AddOrUpdateScanJob has already
                // called it inside its lock.
                ccManager.Iom.EndUpdateAdScanSetting();
                return response;
            });
        }

        public Task<TestBuiltinSyncSettingResponse> TestBuiltinSyncSettingAsync(TestBuiltinSyncSettingRequest request,
            ISystemImpersonationProvider builtinSyncImpersonationProvider, ICloudConfigManager cccManager)
        {
            return RunAuthenticated(() =>
            {
                IBuiltinSyncSetting adScanSetting;
                // A stored setting is used when SettingId matches. A non-empty account in the
                // request overrides its account and directory id on that object. With no match,
                // the request must carry a BuiltinSyncSetting, which becomes a standalone test
                // setting.
                BuiltinSyncSetting setting = request.SettingId == null ? null : cccManager.Iom.GetBuiltInSyncSettings().FirstOrDefault(s => s.Uuid == request.SettingId);
                if (setting == null)
                {
                    if (request.BuiltinSyncSetting == null)
                        throw new ArgumentNullException(nameof(request.BuiltinSyncSetting));
                    adScanSetting = new BuiltinSyncSetting
                    {
                        BuiltinImpersonationAccount = request.BuiltinSyncSetting.BuiltinImpersonationAccount,
                        ResolvedDirectoryId = request.BuiltinSyncSetting.ResolvedDirectoryId
                    };
                }
                else
                {
                    if (!String.IsNullOrEmpty(request.BuiltinSyncSetting?.BuiltinImpersonationAccount))
                    {
                        setting.BuiltinImpersonationAccount = request.BuiltinSyncSetting?.BuiltinImpersonationAccount;
                        setting.ResolvedDirectoryId = request.BuiltinSyncSetting?.ResolvedDirectoryId;   
                    }
                    adScanSetting = setting;
                }

                // Logging is switched off on the clone, not on the provider passed in.
                var testProvider = builtinSyncImpersonationProvider.Clone();
                testProvider.LogFactory = NullLogFactory.Instance;
                // Failure is reported through the out exception and rethrown as is, so a null
                // exception means the test passed.
                testProvider.Impersonator.TryImpersonate(adScanSetting, SafeTokenHandleImpersonationMode.Default, out Boolean isComplete, out Exception exception);
                if (exception != null)
                {
                    throw exception;   
                }
                return new TestBuiltinSyncSettingResponse();
            });
        }
    public Task<GetAdScanJobsResponse> GetAdScanJobsAsync()
        {
            return RunAuthenticated(() =>
            {
                // Every stored AD scan setting is converted to its job contract form.
                var jobs = CccManger.Iom.GetAdScanSettings()
                    .Select(adScanSetting => adScanSetting.ToAdScanJob()).ToArray();
                return new GetAdScanJobsResponse() {AdScanJobs = jobs};
            });
        }

        public Task<BaseAdScanJobResponse> RemoveAdScanJobAsync(BaseAdScanJobRequest request)
        {
            return RunAuthenticated(() =>
            {
                // The job is read before it is deleted so the response can still describe it. It
                // is null when the Uuid was unknown.
                var setting = CccManger.Iom.GetAdScanSettings().FirstOrDefault(s => s.Uuid == request.Uuid);
                CccManger.Iom.BeginWriteBuiltInSyncSetting(Cac);
                CccManger.Iom.DeleteAdScanSetting(request.Uuid);

                // Temporary settings with no AD scan job are deleted through
                // DeleteBuiltinSyncSettingAsync. This test looks only at AD scan jobs.
                IEnumerable<IBuiltinSyncSetting> settings = CccManger.Iom.GetBuiltInSyncSettings().Where(syncSetting => syncSetting.BuiltinSyncSettingState == BuiltinSyncSettingState.Temporary);
                
                foreach (var temporarySetting in settings)   
                {
                    if (CccManger.Iom.GetAdScanSettings().All(job => job.BuiltinSyncSettingId != temporarySetting.Uuid))
                    {
                        DeleteBuiltinSyncSettingAsync(new DeleteBuiltinSyncRequest(temporarySetting.Uuid), cloudConfigManager: CccManger);
                    }
                }
                // This cleanup applies the stricter test: a temporary setting is removed only when
                // neither AD scan nor role visibility jobs refer to it.
                DeleteEmptyTemporaryBuiltinSyncSetting();
                return new BaseAdScanJobResponse() { AdScanJob = setting?.ToAdScanJob()};
            });
        }

        public Task<AddOrUpdateRoleVisibilityJobResponse> AddOrUpdateRoleVisibilityJobAsync(AddOrUpdateRoleVisibilityJobRequest request, ICloudConfigManager ccManager)
        {
            return RunAuthenticated(() =>
            {
                // These checks run inside the task, as in the AD scan path.
                if (request.ImpersonationAccountId == null)
                    throw new ArgumentNullException(nameof(request.ImpersonationAccountId));
                if (request.RoleVisibilityJob == null)
                    throw new ArgumentNullException(nameof(request.RoleVisibilityJob));
                
                var builtInSettings = ccManager.Iom.GetBuiltInSyncSettings();
                var setting = builtInSettings.FirstOrDefault(s => s.Uuid == request.ImpersonationAccountId.Value);
                if (setting == null)
                {
                    throw new ArgumentException("Invalid impersonation account");
                }
                
                // The builtin setting is not passed on, so the helper looks it up again by
                // BuiltinSyncSettingId after taking its lock.
                return new AddOrUpdateRoleVisibilityJobResponse() { RoleVisibilityJob = AddOrUpdateRoleVisibilityJob(ccManager, request.RoleVisibilityJob.ToRoleVisibilitySetting(request.ImpersonationAccountId.Value, request.RoleVisibilityJob.FriendlyName)).ToRoleVisibilityJob()};
            });
        }
        
        private String GetValidResolvedDirectoryId(ICloudConfigManager configManager, String builtinAccount,
            String resolvedDirectoryId)
        {
            String validResolvedDirId = null;
            if (resolvedDirectoryId != null)
            {
                var setting = configManager.Iom.GetBuiltInSyncSettings().FirstOrDefault(s =>
                    s.ResolvedDirectoryId == resolvedDirectoryId);
                if (setting == null)
                {
                    throw new ArgumentException(String.Format("Resolved ID '{0}' is invalid.", resolvedDirectoryId),
                        nameof(resolvedDirectoryId));
                }

                validResolvedDirId = resolvedDirectoryId;
            }
            else
            {
                if (builtinAccount.Contains('@'))
                {
                    throw new ArgumentException("Should provide resolved ID for principle name.");
                }
            }

            return validResolvedDirId;
        }
        
        private BuiltinSyncSetting BuiltInSyncSetting(ICloudConfigManager configManager, String builtinAccount, String resolvedDirectoryId)
        {
            // Requires a stored setting matching the account, ignoring case, and the validated
            // directory id. ArgumentException is thrown when none exists.
            String validResolvedDirId = GetValidResolvedDirectoryId(configManager, builtinAccount, resolvedDirectoryId);

            var setting = configManager.Iom.GetBuiltInSyncSettings().FirstOrDefault(s =>
                s.BuiltinImpersonationAccount.Equals(builtinAccount, StringComparison.OrdinalIgnoreCase) && (s.ResolvedDirectoryId == validResolvedDirId));
            if (setting == null)
            {
                throw new ArgumentException("Invalid impersonation account");
            }

            return setting;
        }
        
        private RoleVisibilitySetting AddOrUpdateRoleVisibilityJob(ICloudConfigManager configManager, RoleVisibilitySetting setting, BuiltinSyncSetting builtInSyncSetting = null)
        {
            // Locking the AD scan wait handle serializes this method with AddOrUpdateScanJob, so
            // the name checks and the add or edit are not interleaved.
            lock (configManager.Iom.GetAdScanWaitHandle())
            {
                configManager.Iom.BeginWriteBuiltInSyncSetting(Cac);
                if (builtInSyncSetting == null)
                {
                    // Without a supplied builtin setting, the job's BuiltinSyncSettingId must
                    // point at an existing one.
                    builtInSyncSetting = configManager.Iom.GetBuiltInSyncSettings().FirstOrDefault(s => s.Uuid == setting.BuiltinSyncSettingId);
                    if (builtInSyncSetting == null)
                        throw new ArgumentException("Invalid impersonation account.");
                }

                // Role visibility jobs are stored as AD scan settings, converted against the
                // builtin setting's Uuid.
                var adScanJob = setting.ToAdScanSetting(builtInSyncSetting.Uuid.ToString(), setting.FriendlyName);

                var existJob = configManager.Iom.GetAdScanSettings().FirstOrDefault(s => s.Uuid == setting.Uuid);

                if (existJob == null)
                {
                    // New jobs need a free name. The comparison uses ==, so it is case-sensitive,
                    // unlike AddOrUpdateScanJob.
                    var existJobByName = configManager.Iom.GetAdScanSettings().FirstOrDefault(s => s.FriendlyAccountName == adScanJob.FriendlyAccountName);

                    if (existJobByName != null)
                    {
                        throw new ArgumentException("Job with the given name is already exist.");
                    }
                    
                    configManager.Iom.AddAdScanSetting(adScanJob);
                }
                else
                {
                    // An existing job is checked for a name clash only when its name changes.
                    if (adScanJob.FriendlyAccountName != existJob.FriendlyAccountName)
                    {
                        var existJobByName = configManager.Iom.GetAdScanSettings().FirstOrDefault(s => s.FriendlyAccountName == adScanJob.FriendlyAccountName);

                        if (existJobByName != null)
                        {
                            throw new ArgumentException("Job with the given name is already exist.");
                        }    
                    }
                    
                    configManager.Iom.EditAdScanSetting(adScanJob);
                }
                
                // The update is closed inside the lock before the stored job is returned.
                configManager.Iom.EndUpdateAdScanSetting();

                return adScanJob;
            }
        }

        private AdScanSetting AddOrUpdateScanJob(ICloudConfigManager configManager, AdScanSetting setting, AdScanSetting adScanJob)
        {
            lock (configManager.Iom.GetAdScanWaitHandle())
            {
                configManager.Iom.BeginWriteBuiltInSyncSetting(Cac);

                // Looks up the job by Uuid, and separately any job with a non-empty Uuid holding
                // the same name, ignoring case.
                var existJob = configManager.Iom.GetAdScanSettings().FirstOrDefault(s => s.Uuid == setting.Uuid);
                
                var existJobByName = configManager.Iom.GetAdScanSettings().FirstOrDefault(s => !Guid.Empty.Equals(s.Uuid) && s.FriendlyAccountName.Equals(setting.FriendlyAccountName, StringComparison.OrdinalIgnoreCase));

                // A name clash fails when the job is new, or when the name belongs to another job.
                // Updating job U under its own name passes, and renaming U to a name held by V
                // throws.
                if (existJobByName != null && (existJob == null || existJobByName.Uuid != setting.Uuid))
                {
                    throw new ArgumentException("Job with the given name is already exist.");
                }
                
                if (existJob == null)
                {
                    // Add or edit uses the second argument, adScanJob, not setting. That second
                    // object is also what is returned.
                    configManager.Iom.AddAdScanSetting(adScanJob);
                }
                else
                {
                    configManager.Iom.EditAdScanSetting(adScanJob);
                }

                configManager.Iom.EndUpdateAdScanSetting();

                return adScanJob;
            }
        }

        private BuiltinSyncSetting DeleteEmptyTemporaryBuiltinSyncSetting()
        {
            // A temporary setting counts as empty only when no AD scan job and no role visibility
            // job refer to its Uuid.
            IBuiltinSyncSetting[] emptyTempBuiltinSyncSettings = CccManger.Iom.GetBuiltInSyncSettings().Where(syncSetting =>
            {
                if (syncSetting.BuiltinSyncSettingState == BuiltinSyncSettingState.Temporary && CccManger.Iom.GetAdScanSettings().All(job => job.BuiltinSyncSettingId != syncSetting.Uuid))
                    return CccManger.Iom.GetRoleVisibilitySettings().All(job => job.BuiltinSyncSettingId != syncSetting.Uuid);
                return false;
            }).ToArray();
            
            var q = emptyTempBuiltinSyncSettings;
            for (int index = 0; index < q.Length; ++index)
            {
                CccManger.Iom.DeleteBuiltinSyncSetting(q[index].Uuid);
            }

            // The update is closed even when nothing was deleted. The return value is the first
            // deleted setting in contract form, or null when there was none.
            CccManger.Iom.EndUpdateBuiltInSyncSetting(null, Cac);
            return emptyTempBuiltinSyncSettings.Length != 0 ? emptyTempBuiltinSyncSettings[0].ToSyncSetting() : null;
        }

        public Task<GetAdScanJobsResponse> GetRoleVisibilityJobsAsync()
        {
            return RunAuthenticated(() =>
            {
                // Role visibility jobs come back in a GetAdScanJobsResponse, in its
                // RoleVisibilityJobs field.
                var jobs = CccManger.Iom.GetRoleVisibilitySettings().Select(s =>
                {
                    return s.ToRoleVisibilityJob();
                }).ToArray();

                return new GetAdScanJobsResponse() { RoleVisibilityJobs = jobs };
            });
        }
        
        public Task<BaseAdScanJobResponse> RemoveRoleVisibilityJobAsync(BaseAdScanJobRequest request)
        {
            return RunAuthenticated(() =>
            {
                // Mirrors RemoveAdScanJobAsync. The loop here tests only role visibility jobs, and
                // the cleanup below also checks AD scan jobs.
                var setting = CccManger.Iom.GetRoleVisibilitySettings().FirstOrDefault(s => s.Uuid == request.Uuid);
                CccManger.Iom.BeginWriteBuiltInSyncSetting(Cac);
                CccManger.Iom.DeleteRoleVisibilitySetting(request.Uuid);

                IEnumerable<IBuiltinSyncSetting> tempSettings = CccManger.Iom.GetBuiltInSyncSettings().Where(syncSetting => syncSetting.BuiltinSyncSettingState == BuiltinSyncSettingState.Temporary);
                
                foreach (var temporarySetting in tempSettings)
                {
                    if (CccManger.Iom.GetRoleVisibilitySettings().All(job => job.BuiltinSyncSettingId != temporarySetting.Uuid))
                    {
                        DeleteBuiltinSyncSettingAsync(new DeleteBuiltinSyncRequest(temporarySetting.Uuid), cloudConfigManager: CccManger);
                    }
                }
                DeleteEmptyTemporaryBuiltinSyncSetting();

                return new BaseAdScanJobResponse() { RoleVisibilityJob = setting?.ToRoleVisibilityJob()};
            });
        }
        
        public Task<TestBuiltinSyncSettingResponse> TestAdScanJobAsync(TestAdScanJobRequest request)
        {
            return RunAuthenticated(() =>
            {
                // Without an impersonation account, the stored job itself is the setting under
                // test and must exist. With one, a standalone setting is built from the request.
                AdScanSetting setting = CccManger.Iom.GetAdScanSettings().FirstOrDefault(s => s.Uuid == request.Uuid);
                IBuiltinSyncSetting testSetting;
                if (string.IsNullOrEmpty(request.ImpersonationAccount))
                {
                    testSetting = setting ?? throw new ArgumentException("You have to set impersonation account for a new AD Scan setting.");
                }
                else
                {
                    testSetting = new BuiltinSyncSetting()
                    {
                        BuiltinImpersonationAccount = request.ImpersonationAccount,
                        ResolvedDirectoryId = request.ResolvedDirectoryId
                    };
                }
                
                // Stays the result if the delegate returns early because Iom is disposed. In that
                // case this exception is thrown.
                Exception exception = new Exception("AD scan environment ConfigurationManager is disposed.");

                ThreadHelper.RunWithTimeoutRetry(0, 40000, 1, delegate
                {
                    if (CccManger.Iom is IDisposable iomManger && iomManger.IsDisposed)
                    {
                        return;
                    }
                    
                    // Waits on TestConfigurationAsync. A negative Timeout makes the wait 30000,
                    // and any other value is used as the wait, so -1 gives 30000 and 5000 gives
                    // 5000. A null result means success.
                    exception = paClient.Shared.Utils.AsyncWorkflow.Result(CalnoRix.ZalriVio.AdScanner.Helpers.AdScanHelper.TestConfigurationAsync(testSetting, CccManger, NullLogFactory.Instance, request.Timeout), request.Timeout < 0 ? 30000 : (int)request.Timeout);
                });

                if (exception == null)
                {
                    return new TestBuiltinSyncSettingResponse();
                }
                
                throw exception;
            });
        }
        #endregion

        #region Agent Settings

        public Task<GetAgentServicesResponse> GetApplicationMonitorsAsync()
        {
            return RunAuthenticated(() => {
                
                // Monitor definitions are read from FileRepository, and five fields of each are
                // copied into the contract.
                IReadOnlyList<AgentServiceSettings> agentServiceSettingsList = AgentSettingsService.GetAppMonitorsConfiguration(FileRepository);
                
                Func<AgentServiceSettings, AgentServiceConfiguration> selector = x => new AgentServiceConfiguration()
                {
                    Name = x.Name,
                    DisplayName = x.DisplayName,
                    Category = x.Category,
                    ExtendedProcessName = x.ExtendedProcessName,
                    ProcessName = x.ProcessName
                };
                
                AgentServiceConfiguration[] appMonitors = agentServiceSettingsList.Select(selector).ToArray();
                
                return new GetAgentServicesResponse()
                {
                    Services = appMonitors
                };
            });
        }
        
        public Task<SaveApplicationMonitorsResponse> AddCustomApplicationMonitorsAsync(SaveApplicationMonitorsRequest request)
        {
            // Validation runs before RunAuthenticated, so invalid monitors throw straight from the
            // call.
            request.Monitors.ThrowValidationExceptionOnFailedValidation();
            return RunAuthenticated(() =>
            {
                // Null process names are stored as empty strings.
                var settings = request.Monitors.Select(x => new AgentServiceSettings()
                {
                    DisplayName = x.DisplayName,
                    Category = x.Category,
                    ProcessName = x.ProcessName ?? string.Empty,
                    ExtendedProcessName = x.ExtendedProcessName ?? string.Empty
                });
                
                var validationResult = AgentSettingsService.AddCustomAppMonitorsConfigurationSettings(FileRepository, settings);

                // The service returns validation messages. Any message makes the call fail with
                // the localized validation exception, carrying all messages.
                if (validationResult.Count > 0)
                {
                    throw new LocalizedValidationException("UpdateMonitorsScript_ValidationError_Description", (IReadOnlyList<string>) validationResult.ToArray());
                }
                
                return new SaveApplicationMonitorsResponse();
            });
        }
        
        public Task<DeleteCustomApplicationMonitorsResponse> DeleteCustomMonitorsAsync(DeleteApplicationMonitorsRequest request)
        { 
            return RunAuthenticated(() => {
                // The monitor to delete is matched by its display name, category, process name and
                // extended process name.
                SettingsModificationResult modificationResult = AgentSettingsService.DeleteCustomAppMonitorsConfigurationSettings(FileRepository, new AgentServiceSettings()
                {
                    DisplayName = request.DisplayName,
                    Category = request.Category,
                    ProcessName = request.ProcessName,
                    ExtendedProcessName = request.ExtendedProcessName
                });
                
                // A delete that touched no record is treated as an error, not a silent success.
                if (modificationResult.RecordsAffected == 0)
                {
                    throw new InvalidOperationException("No changes were made by the requested delete operation");
                }
                
                return new DeleteCustomApplicationMonitorsResponse();
            });
        }
        #endregion

        #region GpuMonitoring
        public Task<GetGpuMonitoringResponse> GetGpuMonitoringAsync(GetGpuMonitoringRequest request)
        {
            return RunAuthenticated(() => {
                // Without TreeItemId the machines tree root is used, and a record without an ID is
                // rejected.
                paRepositoryRecord byIdOrPath = request.TreeItemId != null ? CccManger.fo.GetRecordByIdOrPath(request.TreeItemId) : CccManger.fo.GetMachinesTree(Cac);
                if (byIdOrPath == null || byIdOrPath.ID == null)
                    throw new ArgumentException("TreeItemId not valid");
                
                // A null or empty credential name skips the lookup. The next check still rejects
                // "", because it is not null while no credential is resolved.
                paCredential sharedCredentialByName = String.IsNullOrEmpty(request.MonitoringCredential) ? (paCredential)null : CccManger.Cmm.GetSharedCredentialByName(Cac, request.MonitoringCredential);
                if (request.MonitoringCredential != null && sharedCredentialByName == null)
                    throw new ArgumentException("MonitoringCredential not exist");
                
                paCredential managementCredentials = byIdOrPath.GetManagementCredentials(CccManger, Cac);
                
                // Inherited picks the inherited record. The current user then resolves the exclude
                // state, and the config is read at that resolved path. TreeItemPath reports the
                // record from before resolution.
                paRepositoryRecord repositoryRecord1 = request.Inherited ? byIdOrPath.GetInheritedRecord(CccManger, Cac) : byIdOrPath;
                paRepositoryRecord repositoryRecord2 = Cac.CurrentUser.ResolveInheritedExcludeForNewComputer(new paRepositoryRecord[1]
                {
                   repositoryRecord1
                });
                
                var configModels = CccManger.Cmm.GetGpuMonitoringConfig(Cac, repositoryRecord2.Path, null);
                var response = new GetGpuMonitoringResponse()
                {
                    ManagementCredential = managementCredentials.Name,
                    TreeItemPath = repositoryRecord1.Path
                };
                
                if (configModels != null)
                {
                    response.MonitoringCredential = configModels.MonitoringCredentialName;
                    // A missing config leaves both fields at their defaults, and a null IsNvidia
                    // is reported as false.
                    response.Nvidia = configModels.IsNvidia.HasValue && configModels.IsNvidia.Value;
                }
                
                return response;
            });
        }

        public Task<UpdateGpuMonitoringResponse> SetGpuMonitoringAsync(UpdateGpuMonitoringRequest request)
        {
            return RunAuthenticated(() => {
                paRepositoryRecord byIdOrPath = request.TreeItemId != null ? CccManger.fo.GetRecordByIdOrPath(request.TreeItemId) : CccManger.fo.GetMachinesTree(Cac);
                
                if (byIdOrPath == null || byIdOrPath.ID == null)
                    throw new ArgumentException("TreeItemId not valid");
                
                // Only a non-empty credential name is checked, so null or "" is stored as given.
                if (!string.IsNullOrEmpty(request.MonitoringCredential) && CccManger.Cmm.GetSharedCredentialByName(Cac, request.MonitoringCredential) == null)
                    throw new ArgumentException("MonitoringCredential not exist");
                
                // The config is written at the record's own path, with no inheritance resolution.
                CccManger.Cmm.SetGpuMonitoringConfig(Cac, byIdOrPath.Path, new ZalriVio.ConfigurationModels.Models.GpuMonitoring.GpuMonitoringConfigModel()
                {
                    IsNvidia = new bool?(request.Nvidia),
                    MonitoringCredentialName = request.MonitoringCredential
                });
                
                return new UpdateGpuMonitoringResponse();
            });
        }

        public Task<BaseGpuMonitoringResponse> RemoveGpuMonitoringAsync(BaseGpuMonitoringRequest request)
        {
            return RunAuthenticated(() => {
                paRepositoryRecord byIdOrPath = request.TreeItemId != null ? CccManger.fo.GetRecordByIdOrPath(request.TreeItemId) : CccManger.fo.GetMachinesTree(Cac);
                
                if (byIdOrPath == null || byIdOrPath.ID == null)
                    throw new ArgumentException("TreeItemId not valid");
                
                // Removal also targets the record's own path.
                CccManger.Cmm.DeleteGpuMonitoringConfig(Cac, byIdOrPath.Path);
                
                return new BaseGpuMonitoringResponse();
            });
        }
        #endregion
    }
}
