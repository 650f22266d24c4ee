/*
 * Keeps one process-wide security policy manager that holds permission state, lookup tables and
 * caches for the console UI. The constructor builds case-insensitive dictionaries and registers
 * evaluators keyed by entry id. It also creates three expiring caches and subscribes to the
 * instruction factory and the shared-credentials component. SetConsoleEngine must run before any
 * member that reads consoleEngine, because the component properties go through it; it then hooks
 * configuration, folder tree, policy, role and settings events. Shared-credentials events keep one
 * Right entry per shared item under a credentials group in Scheme and raise
 * credentials-instruction notifications, while ClearCache and Unload reset cached lookups and
 * session state.
 */
using log4net;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Caching;
using CalnoRix.ZalriVio.Client.Models;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Handlers;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.ZalriVio.EUC.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.SBA;
using CalnoRix.UMPrivateCloud.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Common;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public partial class SecurityPolicyFactory : ISecurityPolicyUIManager
    {
        private const string SharedCredentialsPermissionDescription = @"Assign permissions for shared credentials in your environment. If you set ""Deny"" or ""Not Set"", then a user in this role will not be able to use this permission in any script or automated action. If credentials are configured for a hypervisor, EUC environment, etc. in a specific monitor site, we recommend to set ""Allow"" only to users from that site.";
        private const string CredentialsCategoryName = "Credentials";
        /// <summary>
        /// Takes one format argument for its {0} placeholder, and so does RunActionsFormat.
        /// </summary>
        private const string ContainerActionsDescriptionFormat = "Perform all of the actions in this category on {0} objects in the current container";
        private const string RunActionsFormat = "Run {0} actions";

        /// <summary>
        /// The logger is named with a fixed string; OnSharedCredentialsRemoved uses it to record
        /// failures that it swallows.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("SecurityPolicyFactory");

        private SecurityPolicyGroupSchemeItem groupSchemeItem;
        private bool isLoadPending;
        private Dictionary<string, string> entryValues;
        private paRepositoryRecord repositoryRecord;
        private PermissionCache decisionCache;
        private paConsoleEngine consoleEngine;
        private SynchronizedDictionary<string, SecurityPolicyGroupSchemeItem> groupSchemeItems;
        /// <summary>
        /// Built with StringComparer.OrdinalIgnoreCase, so an evaluator is found whatever the
        /// letter case of the entry id; the constructor mixes lowercase and uppercase ids.
        /// </summary>
        private SynchronizedDictionary<string, SecurityPolicyDefaultEvaluator> evaluators;
        private SynchronizedDictionary<string, string> lookupTable;
        private SynchronizedDictionary<string, string> valueCache;
        private SynchronizedDictionary<string, string> sessionValues;
        /// <summary>
        /// The three caches get a five-minute lifetime and the method that supplies a value for a
        /// key; ClearCache resets all of them.
        /// </summary>
        private readonly ICacheWithExpiration<string, IReadOnlyCollection<string>> emptyUpnRolesCache;
        private readonly ICacheWithExpiration<string, IReadOnlyCollection<string>> roleMembersCache;
        private readonly ICacheWithExpiration<DexUserIdentifiers, IReadOnlyCollection<string>> emailRolesCache;
        private bool viewDisabledFlag;
        private readonly IUserMembershipProvider membershipProvider;
        private bool finishedLoad;
        private bool evaluateDisabled;
        private bool isOwner;
        private bool rolesManager;
        private SecurityPoliciesUpdate policiesUpdate;
        private readonly ISharedCredentialsComponent sharedCredentialsComponent;
        private IReadOnlyDictionary<string, PermissionEntryModel> inheritedPermissionMap;
        private SecurityPolicyScheme scheme;
        /// <summary>
        /// A plain HashSet with the default comparer, so ids are matched case-sensitively; the
        /// public property hands out this same mutable set.
        /// </summary>
        private readonly HashSet<string> permissionEntriesToIgnore;
        private EventHandler<bool> enabledChanged;
        private EventHandler<SecurityPolicyChangedEventArgs> policyChanged;
        private EventHandler<SecurityPolicyChangedEventArgs> policyChangeNotified;
        private EventHandler<SBAInstructionEventArgs> sbaInstructionAdded;
        private EventHandler<SBAInstructionEventArgs> sbaInstructionRemoved;
        private EventHandler<SBAInstructionEventArgs> sbaInstructionRemovedHandler;
        private EventHandler<SBAInstructionEventArgs> credentialsInstructionAdded;
        private EventHandler<SBAInstructionEventArgs> credentialsInstructionRemoved;
        private EventHandler<SBAInstructionEventArgs> credentialsInstructionUpdated;
        private EventHandler securityPolicyRefreshed;
        private EventHandler rolesRefreshed;
        private EventHandler settingsRefreshed;
        private EventHandler<DisabledEntriesListChangedEventArgs> disabledEntriesChanged;
        private EventHandler<SecurityPolicyUpdatedRecordsEventArgs> policyRecordsUpdated;
        private EventHandler<SecurityRolesUpdatedEventArgs> rolesChanged;

        #region Singleton

        /// <summary>
        /// Created lazily by Instance, and the constructor is private, so this is the only way to
        /// get the factory.
        /// </summary>
        private static SecurityPolicyFactory instance = null;
        private static Object _SecurityPolicyFactoryManagerLock = new Object();
        private static Object initLock = new Object();
        public static SecurityPolicyFactory Instance
        {
            get
            {
                // Every read takes the lock, and the first read also runs the constructor inside
                // it. That first read therefore needs the services it resolves to be registered
                // already.
                lock (_SecurityPolicyFactoryManagerLock)
                {
                    if (instance == null)
                        instance = new SecurityPolicyFactory();

                    return instance;
                }
            }
        }

        /// <summary>
        /// Returns false when the repository tree has no root folder and otherwise defers to
        /// AllowSyncFolder on the root; it needs consoleEngine to be set.
        /// </summary>
        public bool SecurityPoliciesAllowBuiltInSync
        {
            get
            {
                var root = consoleEngine.RepositoryTree.GetRootFolder();
                if (root == null)
                {
                    return false;
                }

                return AllowSyncFolder(root);
            }
        }

        #endregion

        /// <summary>
        /// This and the component properties below read consoleEngine on every access, so they
        /// reflect the engine last given to SetConsoleEngine and fail before that call.
        /// </summary>
        private ISecurityPoliciesComponent SecurityPoliciesComponent
        {
            get => consoleEngine.SecurityPoliciesComponent;
        }

        public ISecurityRolesComponent SecurityRolesComponent
        {
            get => consoleEngine.SecurityRolesComponent;
        }

        public IOrganizationSettingsComponent OrganizationSettingsComponent 
        {
            get { return consoleEngine.OrganizationSettingsComponent; }
        }

        public CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites.IIndependentSitesHelper IndependentSitesHelper => consoleEngine.IndependentSitesHelper;

        /// <summary>
        /// This property an indication of the security policies UI has finish to load it self
        /// </summary>
        public bool FinishedLoad
        {
            get => finishedLoad;
            private set => finishedLoad = value;
        }

        public IReadOnlyDictionary<string, PermissionEntryModel> DefaultPermissions
        {
            get => SecurityPoliciesComponent.DefaultPermissions;
        }

        public bool IsViewDisabled
        {
            get => viewDisabledFlag;
            private set
            {
                // Assigning the current value does nothing, so repeated EvaluateViewDisabled calls
                // with the same result raise no change event.
                if (value == viewDisabledFlag) return;

                viewDisabledFlag = value;
                FireIsViewDisabledChangedEvent();
            }
        }

        public bool IsEvaluateDisable
        {
            get => evaluateDisabled;
            set => evaluateDisabled = value;
        }

        public bool IsOwner
        {
            get => isOwner;
            private set => isOwner = value;
        }

        public bool IsRolesManager
        {
            get => rolesManager;
            private set => rolesManager = value;
        }

        /// <summary>
        /// The SecurityPoliciesUpdate for the current folder
        /// </summary>
        public SecurityPoliciesUpdate SecurityPoliciesUpdate
        {
            get
            {
                // Once created, the update is kept and returned on every later read.
                if (policiesUpdate != null) return policiesUpdate;

                // No record means null is returned but not stored, so a later read after the
                // record is set will create the update.
                if (repositoryRecord == null) return null;

                policiesUpdate = SecurityPoliciesComponent.InitializeUpdateForItem(repositoryRecord.ObjectGuid);
                return policiesUpdate;
            }
        }

        public SecurityRolesState SecurityRolesState
        {
            get => SecurityRolesComponent.SecurityRolesState;
        }

        public global::ZalriVio.ConfigurationModels.Models.OrganizationSettings.SecuritySettingsModel SecuritySettingsModel
        {
            get => OrganizationSettingsComponent.OrganizationSettings.SecuritySettings;
        }

        /// <summary>
        /// Null until something assigns it through the private setter.
        /// </summary>
        public IReadOnlyDictionary<string, PermissionEntryModel> InheritedPermissions
        {
            get => inheritedPermissionMap;
            private set => inheritedPermissionMap = value;
        }

        public SecurityPolicyScheme Scheme
        {
            get => scheme;
            private set => scheme = value;
        }

        public HashSet<string> PermissionEntriesToIgnore => permissionEntriesToIgnore;

        #region Initialize

        private SecurityPolicyFactory()
        {
            entryValues = new System.Collections.Generic.Dictionary<string, string>();
            lookupTable = new SynchronizedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            evaluators = new SynchronizedDictionary<string, SecurityPolicyDefaultEvaluator>(StringComparer.OrdinalIgnoreCase);
            // Two of these ids share the MonitorComputerEvaluator type and three share
            // ScreenshotEvaluator, each id getting its own instance.
            evaluators["4f44d074-c109-4cb2-b186-2b3e60c87a2e"] = new MonitorComputerEvaluator();
            evaluators["B7186241-2A3B-43AF-B013-7E2B6933C7E7"] = new MonitorComputerEvaluator();
            evaluators["3960FD95-6436-49DA-BAE4-79BC98F16613"] = new ScreenshotEvaluator();
            evaluators["21851A02-5E4D-4BC6-94CA-BB741F279E5B"] = new ScreenshotEvaluator();
            evaluators["acc3e95f-cf34-4f75-a919-075b5a7e2f43"] = new ScreenshotEvaluator();
            groupSchemeItems = new SynchronizedDictionary<string, SecurityPolicyGroupSchemeItem>();
            valueCache = new SynchronizedDictionary<string, string>(); 
            decisionCache = new PermissionCache();
            sessionValues = new SynchronizedDictionary<string, string>();

            InitProcessEntriesData();
            InstructionFactory instructionFactory = InstructionFactory.CreateFactory();
            // Additions arrive through two events with different handlers: SBAInstructionAdded
            // goes to OnSbaInstructionAddedIfUsed and SharedSBAInstructionAdded goes to
            // OnSbaInstructionAdded.
            instructionFactory.SBAInstructionAdded += OnSbaInstructionAddedIfUsed;
            instructionFactory.SharedSBAInstructionAdded += OnSbaInstructionAdded;
            instructionFactory.SBAInstructionRemoved += OnSbaInstructionRemoved;
            instructionFactory.SBAInstructionUpdated += OnSbaInstructionUpdated;
            // These two ids are skipped as permission entries; the second is also the one
            // OnFolderTreeLoaded re-evaluates.
            permissionEntriesToIgnore = new HashSet<string>() { "AC3435BC-D8D1-4D48-9B84-C207702171D8", "634A17B6-28DF-440E-95B4-576D20EFE03F" };

            emptyUpnRolesCache = new MemoryCacheWithExpiration<string, IReadOnlyCollection<string>>(
              TimeSpan.FromMinutes(5), GetTokenGroupSids);
            roleMembersCache = new MemoryCacheWithExpiration<string, IReadOnlyCollection<string>>(
              TimeSpan.FromMinutes(5), GetUserRolesByUpnSafe);
            emailRolesCache = new MemoryCacheWithExpiration<DexUserIdentifiers, IReadOnlyCollection<string>>(
              TimeSpan.FromMinutes(5), GetUserRolesByIdentifiers);

            membershipProvider = ServiceDirector.GetService<IUserMembershipProvider>();

            // The component is used right away for subscriptions, so it must be registered with
            // ServiceDirector before the first Instance access.
            sharedCredentialsComponent = ServiceDirector.GetService<ISharedCredentialsComponent>();
            sharedCredentialsComponent.ObjectAdded += OnSharedCredentialsAdded;
            sharedCredentialsComponent.ObjectUpdated += OnSharedCredentialsUpdated;
            sharedCredentialsComponent.ObjectRemoved += OnSharedCredentialsRemoved;
        }

        private void OnSharedCredentialsAdded(object sender, ObjectAddedEventArgs<SharedCredentialsItemModel> e)
        {
            // Scheme must already be set, since it is dereferenced here. If the fixed id is
            // missing or is not a group item, the event is ignored.
            var policy = Scheme.GetItem("AEB51AD3-9591-4074-80B8-C5061EB3BE39") as SecurityPolicyGroupSchemeItem;
            if (policy == null)
            {
                return;
            }

            // Only a shared item leads to an instruction. A non-shared item makes
            // SyncSharedCredentialsEntry return false, so nothing is added and no event is raised.
            if (SyncSharedCredentialsEntry(policy, e.Object))
            {
                AddCredentialsInstruction2(e.Object);
            }
        }

        private void AddCredentialsInstruction2(SharedCredentialsItemModel sharedCredentials)
        {
            // The credentials key becomes the instruction ID, and the friendly name fills both
            // title and description.
            var instructionInfo = new InstructionInfo()
            {
                ID = sharedCredentials.Key,
                Title = sharedCredentials.FriendlyName,
                Description = sharedCredentials.FriendlyName,
                IsSharedCredentials = true
            };

            // The instruction is registered with the factory first, and only then are listeners
            // told through OnCredentialsInstructionAdded.
            var instruction = InstructionFactory.CreateFactory().AddCredentialsInstruction(instructionInfo);

            OnCredentialsInstructionAdded(instructionInfo);
        }

        private void OnSharedCredentialsRemoved(object sender, ObjectRemovedEventArgs<SharedCredentialsItemModel> e)
        {
            // The instruction is looked up by the credentials key and its info is passed to the
            // removed notification. Any exception from the lookup or the notification is logged
            // with the key and swallowed, so the component's event never throws back.
            try
            {
                var instruction = InstructionFactory.CreateFactory().GetInstruction(e.Object.Key);

                OnCredentialsInstructionRemoved(instruction.InstructionInfo);
            }
            catch (Exception ex)
            {
                log.Error($"Could not remove entry id: {e.Object.Key} | {ex}");
            }
        }

        private void OnSharedCredentialsUpdated(object sender, ObjectUpdatedEventArgs<SharedCredentialsItemModel> e)
        {
            // Shared to not shared counts as a removal of the old object. For example, with
            // IsShared true before and false after, only OnSharedCredentialsRemoved runs and the
            // scheme is not touched here.
            if (e.OldObject.IsShared)
            {
                if (!e.NewObject.IsShared)
                {
                    OnSharedCredentialsRemoved(sender, new ObjectRemovedEventArgs<SharedCredentialsItemModel>(e.OldObject));
                    return;
                }
            }
            
            var policy = Scheme.GetItem("AEB51AD3-9591-4074-80B8-C5061EB3BE39") as SecurityPolicyGroupSchemeItem;
            if (policy == null)
            {
                return;
            }

            // Not shared before and after: the sync returns false and nothing happens. Shared
            // before and after: the entry is replaced and the existing instruction is reported as
            // updated.
            if (SyncSharedCredentialsEntry(policy, e.NewObject))
            {
                // Not shared to shared: the entry is added by the sync above, then a new
                // instruction is created and announced instead of an update.
                if (!e.OldObject.IsShared)
                {
                    if (e.NewObject.IsShared)
                    {
                        AddCredentialsInstruction2(e.NewObject);
                        return;
                    }
                }
                // The lookup uses the old object's key, while the scheme entry was rebuilt from
                // the new object.
                var instruction = InstructionFactory.CreateFactory().GetInstruction(e.OldObject.Key);
                OnCredentialsInstructionUpdated(instruction.InstructionInfo);
            }
        }

        /// <summary>
        /// Returns false and leaves the group unchanged for non-shared items. Otherwise it removes
        /// any child with the same key before adding a fresh one, so calling it again for the same
        /// key replaces the entry rather than adding a second.
        /// </summary>
        private bool SyncSharedCredentialsEntry(SecurityPolicyGroupSchemeItem credentialsPolicySchemeItem, SharedCredentialsItemModel sharedCredentials)
        {
            if (!sharedCredentials.IsShared)
            {
                return false;
            }
            var existingPermissionItem = credentialsPolicySchemeItem.GetItem(sharedCredentials.Key);
            if (existingPermissionItem != null)
            {
                credentialsPolicySchemeItem.RemoveItem(existingPermissionItem);
            }

            var sp = CreateSharedCredentialsSchemeItem(sharedCredentials, credentialsPolicySchemeItem);
            credentialsPolicySchemeItem.AddItem(sp);
            return true;
        }

        /// <summary>
        /// Each shared credentials item becomes a Right entry under the group, keyed by the
        /// credentials key and enabled only for the CREDS entity type. AddMembers runs before the
        /// caller inserts the item into the group.
        /// </summary>
        private SecurityPolicySchemeItem CreateSharedCredentialsSchemeItem(SharedCredentialsItemModel sharedCredentials, SecurityPolicyGroupSchemeItem credentialsPolicySchemeItem)
        {
            var sp = new SecurityPolicySchemeItem
            {
                Name = sharedCredentials.FriendlyName,
                Title = sharedCredentials.FriendlyName,
                Id = sharedCredentials.Key,
                ParentId = credentialsPolicySchemeItem.Id,
                EntryType = global::ZalriVio.Common.Enums.PermissionEntryType.Right,
                Description = sharedCredentials.FriendlyName,
                EnableFor = EntityTypeSet.For(eEntityType.CREDS),
                IsCredentialsPermission = true
            };

            AddMembers(sp);
            return sp;
        }
        #endregion

        public void SetConsoleEngine(paConsoleEngine engine)
        {
            // The engine must be stored first, because the subscriptions below go through
            // properties that dereference consoleEngine.
            this.consoleEngine = engine;
            this.consoleEngine.PublicConfiguration.PublicConfigurationUnloaded += PaConsoleEngine_PublicConfigurationUnloaded;
            this.consoleEngine.ConfigurationManager.ConnectionStatusChanged += OnConnectionStatusChanged;
            this.consoleEngine.FolderTree.TreeLoaded += OnFolderTreeLoaded;
            this.SecurityPoliciesComponent.SecurityPoliciesUpdated += SecurityPoliciesComponent_SecurityPoliciesUpdated;
            this.SecurityPoliciesComponent.SecurityPoliciesActivated += SecurityPoliciesComponent_SecurityPoliciesActivated;
            this.SecurityRolesComponent.SecurityRolesUpdated += SecurityRolesComponent_SecurityRolesUpdated;
            this.OrganizationSettingsComponent.OrganizationSettingsUpdated += OrganizationSettingsComponent_OrganizationSettingsUpdated;
        }

        private void OnFolderTreeLoaded(object sender, EventArgs e)
        {
            // When the folder tree finishes loading, the SBA UI manager's Enabled flag is set from
            // the current manage-actions check. One node's permissions are then re-evaluated by
            // its fixed id.
            consoleEngine.UIManager.SBAUIMngr.Enabled = IsAllowManageScriptbasedActons();
            ReevaluateNodePermissions("634A17B6-28DF-440E-95B4-576D20EFE03F");
        }

        private void OnConnectionStatusChanged(object sender, CalnoRix.Configuration.Events.ConnectionStatusEventArgs e)
        {
            EvaluateViewDisabled();
        }

        public void EvaluateViewDisabled()
        {
            // The view is disabled whenever the configuration manager reports no shared
            // configuration by metadata; this runs again on every connection status change.
            IsViewDisabled = !consoleEngine.ConfigurationManager.HasSharedConfigurationByMetaData;
        }

        public void ClearCache()
        {
            // The two string-keyed caches share one type and are reset in a loop. The email cache
            // has a different key type and is reset on its own below.
            var cachesToClear = new List<ICacheWithExpiration<string, IReadOnlyCollection<string>>>
            {
                emptyUpnRolesCache,
                roleMembersCache
            };

            foreach (var cacheWithExpiration in cachesToClear)
            {
                cacheWithExpiration?.ResetCache();
            }

            emailRolesCache?.ResetCache();
            // The permission decision cache is cleared as well. Session values and the owner and
            // roles-manager flags are left to Unload.
            decisionCache?.ClearCache();
        }

        public void Unload()
        {
            // Clears caches and session values and drops the owner and roles-manager flags. Event
            // subscriptions, Scheme and the stored engine are left as they are.
            ClearCache();
            sessionValues?.Clear();
            IsOwner = false;
            IsRolesManager = false;
        }
    }
}
