using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.ZalriVio.Instructions;
using paClient.Core.Identities;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// The evaluation entry points of the factory, the role lookups, the disabled entries and the
    /// scheme upkeep of script actions.
    /// </summary>
    public partial class SecurityPolicyFactory
    {
        private readonly HashSet<string> disabledEntries = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Evaluates a right, a custom permission or an instruction id on the record with the
        /// evaluator kept for that id. Returns true when allowed; a denial throws
        /// EvaluationFailedException (an evaluator that maps denials to false returns false).
        /// When the instruction also names its rights entry, that right must pass as well.
        /// </summary>
        public bool EvaluateRightOrCustomPermission(ISecurableRecord record, string entryId, PrincipleContext user = null, string rightsEntriesId = null)
        {
            if (!GetEvaluator(entryId).Evaluate(SecurityPoliciesComponent, record, entryId, user))
            {
                return false;
            }

            if (string.IsNullOrEmpty(rightsEntriesId) || string.Equals(rightsEntriesId, entryId, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return GetEvaluator(rightsEntriesId).Evaluate(SecurityPoliciesComponent, record, rightsEntriesId, user);
        }

        /// <summary>
        /// Throws EvaluationFailedException when the entry is refused on the record or, with
        /// includeSubFolders, on any folder below it.
        /// </summary>
        private void EvaluateFromMonitor(ISecurableRecord record, string entryId, bool includeSubFolders)
        {
            EvaluateOrThrow(record, entryId);

            if (!includeSubFolders || !(record is paFolderRecord folder))
            {
                return;
            }

            foreach (var subFolder in folder.ExtractRecords(EntityTypeSet.For(eEntityType.Folder), true))
            {
                if (subFolder.SecurableRecord != null)
                {
                    EvaluateOrThrow(subFolder.SecurableRecord, entryId);
                }
            }
        }

        private void EvaluateOrThrow(ISecurableRecord record, string entryId)
        {
            if (!EvaluateRightOrCustomPermission(record, entryId))
            {
                throw new EvaluationFailedException("Entry " + entryId + " is not allowed.");
            }
        }

        /// <summary>
        /// An installed script action may run on the record when its evaluation passes.
        /// </summary>
        public bool CanBeExecutedByConsole(ISecurableRecord record, string sbaId)
        {
            try
            {
                return EvaluateRightOrCustomPermission(record, sbaId);
            }
            catch (EvaluationFailedException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                // An unknown or empty script action id cannot be evaluated, so it is refused.
                return false;
            }
        }

        /// <summary>
        /// Downloading a script action needs the download-and-share right on the root folder.
        /// </summary>
        public bool CanBeDownloadByConsole()
        {
            try
            {
                return EvaluateOnRoot(RightsEntriesIds.DownloadAndShareSBA);
            }
            catch (EvaluationFailedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Records whether the user is a local administrator on the record's machine and drops the
        /// decisions cached for that record, so they are evaluated again.
        /// </summary>
        public void SetIsLocalAdmin(ISecurableRecord record, bool isAdmin)
        {
            if (record == null)
            {
                return;
            }

            LocalAdminCache.Update(record, isAdmin);
            ClearRecordFromCache(record);
        }

        public void ClearRecordFromCache(ISecurableRecord record)
        {
            if (record != null)
            {
                decisionCache.RemoveOwnerDecisions(record.oGuid);
            }
        }

        /// <summary>
        /// Marks an entry as disabled for everyone (the screenshot modes the organization's
        /// restriction forbids). Decisions cached for it are dropped.
        /// </summary>
        public void AddDisabledEntry(string entryId)
        {
            bool added;
            lock (disabledEntries)
            {
                added = disabledEntries.Add(entryId);
            }

            if (added)
            {
                decisionCache.RemoveCachedEntry(entryId);
                disabledEntriesChanged?.Invoke(this, new DisabledEntriesListChangedEventArgs());
            }
        }

        public bool IsEntryDisabled(string entryId)
        {
            lock (disabledEntries)
            {
                return entryId != null && disabledEntries.Contains(entryId);
            }
        }

        /// <summary>
        /// The licence does not include the solve feature: its entries leave the scheme.
        /// </summary>
        public void RemoveSolveEntries()
        {
            RemoveSchemeEntries(RightsEntriesIds.UseSolve, RightsEntriesIds.ManageSolve);
        }

        /// <summary>
        /// The licence hides browser URLs and window titles: their settings entries leave the scheme.
        /// </summary>
        public void RemoveBrowserURLAndWindowsTitleEntries()
        {
            RemoveSchemeEntries(RightsEntriesIds.ManageBrowserURLSettings, RightsEntriesIds.ManageActiveWinodwTitleSettings);
        }

        private void RemoveSchemeEntries(params string[] entryIds)
        {
            foreach (var entryId in entryIds)
            {
                Scheme?.RemoveItem(entryId);
                decisionCache.RemoveCachedEntry(entryId);
            }
        }

        /// <summary>
        /// The title of an entry: from the instruction lookup, else from the scheme. An unknown id
        /// is returned as it is.
        /// </summary>
        public string GetEntryName(string entryId)
        {
            if (string.IsNullOrEmpty(entryId))
            {
                return entryId;
            }

            if (lookupTable.TryGetValue(entryId, out var name) && !string.IsNullOrEmpty(name))
            {
                return name;
            }

            var item = Scheme?.GetItem(entryId);
            return item?.Title ?? item?.Name ?? entryId;
        }

        /// <summary>
        /// Any configuration update may change policies or roles, so cached decisions are dropped.
        /// </summary>
        public void OnConfigurationUpdate(ConfigurationUpdateEventsArgs e)
        {
            if (e != null && e.ElementUpdates.Count > 0)
            {
                decisionCache.ClearCache();
            }
        }

        /// <summary>
        /// Roles of a user of the local node's domain: the roles whose members hold the user's SID
        /// or one of its global and universal group SIDs.
        /// </summary>
        public string[] GetUserRolesViaLocalNode(string upn)
        {
            var filter = new RoleFilter { RoleNames = GetTokenGroupsGlobalAndUniversal(upn).Select(sid => sid.ToString()).ToList() };
            return SecurityRolesState.GetRolesState().Values.Where(filter.MatchesRole).Select(role => role.RoleId).ToArray();
        }

        /// <summary>
        /// Roles that list the user's e-mail among their members. No e-mail gives no roles.
        /// </summary>
        public string[] GetUserRolesViaEmail(DexUserIdentifiers dexUserIdentifiers)
        {
            if (string.IsNullOrEmpty(dexUserIdentifiers?.Email))
            {
                return new string[0];
            }

            var filter = new RoleFilter { RoleNames = new[] { dexUserIdentifiers.Email } };
            return SecurityRolesState.GetRolesState().Values.Where(filter.MatchesRole).Select(role => role.RoleId).ToArray();
        }

        /// <summary>
        /// The user's SID and group SIDs from its Windows token: the console's user when no UPN is
        /// given. A failure for the console's user gives no SIDs (so no roles); a failure for a
        /// named UPN is thrown to the caller.
        /// </summary>
        private IEnumerable<SecurityIdentifier> GetTokenGroupsGlobalAndUniversal(string upn = null)
        {
            try
            {
                using (var identity = string.IsNullOrEmpty(upn) ? WindowsIdentity.GetCurrent() : new WindowsIdentity(upn))
                {
                    return UserTokens.GetTokenSids(identity);
                }
            }
            catch (Exception ex) when (string.IsNullOrEmpty(upn))
            {
                log.Error($"event_name=GetTokenGroupsFailed {ex}");
                return new List<SecurityIdentifier>();
            }
        }

        /// <summary>
        /// Keeps the instruction's title for GetEntryName.
        /// </summary>
        private void UpdateSecurityInfo(Instruction instruction)
        {
            lookupTable[instruction.ID] = instruction.Title;
        }

        /// <summary>
        /// Adds the group "Script Actions\n" (n the numeric entity type) to the scheme.
        /// </summary>
        private SecurityPolicyGroupSchemeItem AddGroupLevel(eEntityType entityType)
        {
            var group = new SecurityPolicyGroupSchemeItem
            {
                Id = "Script Actions\\" + ((long)entityType).ToString(),
                Name = "Script Actions",
                Title = string.Format(RunActionsFormat, entityType),
                Description = string.Format(ContainerActionsDescriptionFormat, entityType),
                EntityType = entityType,
                EnableFor = EntityTypeSet.For(entityType),
                EntryType = PermissionEntryType.Right
            };

            Scheme.AddItem(group);
            return group;
        }

        /// <summary>
        /// Adds a script action's entry under the group of its entity type, creating the group
        /// when missing. An action already in the scheme is left to UpdateSbaSecurityItem.
        /// Failures are logged.
        /// </summary>
        private void AddSBAEntryInSchema(string id, eEntityType entityType)
        {
            try
            {
                var factory = InstructionFactory.CreateFactory();
                var instruction = factory.GetInstruction(id);
                if (instruction == null || Scheme == null || Scheme.GetItem(id) != null)
                {
                    return;
                }

                var group = Scheme.GetItem("Script Actions\\" + ((long)entityType).ToString()) as SecurityPolicyGroupSchemeItem ?? AddGroupLevel(entityType);
                ApplySbaItemData(id, factory, instruction, group, new SecurityPolicySchemeItem { Id = id });

                OnSbaInstructionAdded(instruction.InstructionInfo);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Error while add SBA security item {0}.\r\n{1}", id, ex);
            }
        }

        /// <summary>
        /// Takes a script action's entry out of the scheme, and its group when left empty.
        /// </summary>
        private void RemoveSBAEntryFromSchema(string id, eEntityType entityType)
        {
            if (Scheme == null)
            {
                return;
            }

            Scheme.RemoveItem(id);
            var group = Scheme.GetItem("Script Actions\\" + ((long)entityType).ToString()) as SecurityPolicyGroupSchemeItem;
            if (group != null && group.ChildrenCount == 0)
            {
                Scheme.RemoveItem(group.Id);
            }

            lookupTable.Remove(id);
            decisionCache.RemoveCachedEntry(id);
        }

        /// <summary>
        /// Drops the decisions cached for the entry, so its next check is evaluated again.
        /// </summary>
        private void ReevaluateNodePermissions(string entryId)
        {
            decisionCache.RemoveCachedEntry(entryId);
        }

        private void PaConsoleEngine_PublicConfigurationUnloaded(object sender, ConfigurationEventArgs<PublicConfiguration> e)
        {
            Unload();
        }

        private void SecurityPoliciesComponent_SecurityPoliciesUpdated(object sender, SecurityPoliciesUpdatedEventArgs e)
        {
            decisionCache.ClearCache();
        }

        private void SecurityPoliciesComponent_SecurityPoliciesActivated(object sender, EventArgs e)
        {
            decisionCache.ClearCache();
        }

        /// <summary>
        /// Role members changed: the cached role lists and decisions are stale.
        /// </summary>
        private void SecurityRolesComponent_SecurityRolesUpdated(object sender, SecurityRolesUpdatedEventArgs e)
        {
            ClearCache();
        }

        private void OrganizationSettingsComponent_OrganizationSettingsUpdated(object sender, OrganizationSettingsUpdatedEventArgs e)
        {
            decisionCache.ClearCache();
        }

        /// <summary>
        /// The user's identity tokens changed: the cached role lists and decisions are stale.
        /// </summary>
        private void OnTokensChanged(object sender, Tokens e)
        {
            ClearCache();
        }
    }
}
