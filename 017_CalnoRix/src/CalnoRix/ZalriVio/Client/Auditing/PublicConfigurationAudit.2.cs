/*
 * Audits one successful configuration save by walking the tree of update requests and building one
 * action audit log entry per auditable node. It then picks an auditer for each entry from the
 * destination, the element type or the reason, and sends all entries concurrently. The overall
 * result is false if any single entry fails. It also records the configuration version under a
 * lock in _auditVersions, shared with the rest of the class, so that version's audit can be
 * retried later.
 */
using Auditing;
using MasterService.Common;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Models;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Logging;
using CalnoRix.Core.Auditing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Auth.Data.Extensions;
using static ZalriVio.Auditing.CuAuditer;

namespace CalnoRix.ZalriVio.Client.Auditing
{
    public partial class PublicConfigurationAudit
    {
        #region Methods
        public async Task<bool> AuditAsync(IPublicConfiguration config, ChangedStateArgs<ConfigurationTransactionManager> changedState, SaveChangesResult result, CalnoRixAuditer is4Auditer, 
            CalnoRixAuditer OAuthAuditer, CalnoRixAuditer localAuditer, string reason = "", string activity = "", string destination = DestinationKind.InternalOnly)
        {
            // Nothing to audit counts as success, so a failed or missing save result, or no change
            // state, returns true without logging anything.
            if (result == null || !result.IsSucceeded || changedState is null)
                return true;

            // Callers may pass null for any auditer, and the matching default field is used
            // instead.
            is4Auditer ??= is4auditer;
            OAuthAuditer ??= oauthauditer;
            localAuditer ??= localauditer;

            var isSucceeded = true;
            var tasks = new List<Task<bool>>();

            // Every entry from this save shares one audit id, which is also the id stored in
            // _auditVersions below.
            var updateAuditId = Guid.NewGuid();
            var updateAuditIdString = updateAuditId.ToString();
            var versionNumber = config.VersionNumber.ToString();
            var tree = changedState.UpdateRequests.GetTree();
            var actionLogEntryDictionary = new Dictionary<string, ActionAuditLogEntry>();
            foreach (var node in tree.Nodes)
            {
                var set = node.Data;                
                var updateRequestSettings = node.Data.UncommitedDataInfo.AuditSettings;
                var updateType = node.Data.UpdateType;
                // A node is audited when its settings ask for it or when its instance is itself an
                // auditable configuration element.
                if (updateRequestSettings.IsShouldAudit || node.Data.UncommitedDataInfo.Instance is IConfigurationAuditElement)
                {
                    ActionAuditLogEntry log = null;
                    var elementOriginal = GetElementOriginal(set.UncommitedDataInfo);

                    var theAuditibleModifiedElement = FindConfig<IConfigurationAuditElement>(node.Data.UncommitedDataInfo);
                    var modifiedAuditibleElement = theAuditibleModifiedElement?.Instance as IConfigurationAuditElement;
                    // GetAuditLog starts from a null log, and a null result skips the node
                    // entirely.
                    log = GetAuditLog(config, updateAuditIdString, set, updateType, log, elementOriginal, modifiedAuditibleElement);
                    // When no auditable element is found, the node's own data info stands in for
                    // it in the delete log and the extension audit.
                    if (theAuditibleModifiedElement == null)
                        theAuditibleModifiedElement = set.UncommitedDataInfo;
                    if (log != null)
                    {
                        if (!string.IsNullOrEmpty(activity))
                            log.Activity = activity;
                        #region Audit Log
                        var isExtra = updateRequestSettings.IsExtra;
                        // Removals go through AddDeleteAuditLog, which may return a different log
                        // object that the extension audit then receives; other updates keep the
                        // same log.
                        if (updateType == UpdateRequestType.Remove)
                        {
                            log = AddDeleteAuditLog(OAuthAuditer, actionLogEntryDictionary, node, log, theAuditibleModifiedElement, updateType, isExtra);
                        }
                        else
                        {
                            AddNonDeleteAuditLog(OAuthAuditer, actionLogEntryDictionary, node, log, isExtra);
                        }
                        #endregion

                        // audit extension
                        AuditOauthUserAccessRequestAuditChanges(log, theAuditibleModifiedElement);
                    }                        
                }
            }

            // Select is lazy, so each async audit task starts only when AddRange enumerates the
            // query; entries with null values get no task.
            var auditTask = actionLogEntryDictionary.Where(_ => _.Value is not null).Select(async item =>
            {
                // IS4 is the default
                var finalAuditer = is4Auditer;

                // Because destination defaults to InternalOnly, the local auditer is used unless
                // the caller says otherwise. A non-empty destination other than BI or InternalOnly
                // keeps the IS4 auditer.
                if (!string.IsNullOrWhiteSpace(destination))
                {
                    if (destination == DestinationKind.BI)
                        finalAuditer = OAuthAuditer;
                    else if (destination == DestinationKind.InternalOnly)
                        finalAuditer = localAuditer;
                }
                else
                {
                    // With no destination, the element type recorded under the "ElementOriginal"
                    // argument decides the auditer. For example, a value containing
                    // "RoleDefinitionElement" selects the local auditer, and any unlisted type
                    // stays with IS4.
                    var element = item.Value?.ArgArray?.OfType<Tuple<string, string>>().FirstOrDefault(t => t.Item1 == "ElementOriginal")?.Item2;
                    if (element is not null)
                    {
                        if (element.Contains("MonitoredGroupElement", StringComparison.OrdinalIgnoreCase) || element.Contains("PrivateCloudDClusterElement", StringComparison.OrdinalIgnoreCase))
                            finalAuditer = OAuthAuditer;
                        else if (element.Contains("UserProfileElement", StringComparison.OrdinalIgnoreCase) || element.Contains("RoleDefinitionElement", StringComparison.OrdinalIgnoreCase))
                            finalAuditer = localAuditer;
                    }
                    else if (reason.Equals(AuditReason.SyncAdUsers, StringComparison.OrdinalIgnoreCase))
                        finalAuditer = OAuthAuditer;
                }

                // The choice made above is not final, because TryReassignAuditer can replace it
                // based on the configuration info.
                finalAuditer = TryReassignAuditer(config.ConfigInfo, finalAuditer, OAuthAuditer, localAuditer);
                return await AuditAsync(updateAuditIdString, versionNumber, item.Value, reason, finalAuditer, config.PublicConfig.InstanceInfo, false).ConfigureAwait(false);
            });
            tasks.AddRange(auditTask);

            // All entries are awaited even if some fail, and a single false result turns the
            // overall result false.
            var finalResult = await Task.WhenAll(tasks);
            if (finalResult.Contains(false))
            {
                // auditing has failed for some/all of the audit records.
                isSucceeded = false;
            }

            // The lock guards _auditVersions against concurrent saves. A version is added once,
            // with its audit id and entry count, whether or not sending succeeded, and only if
            // entries were built.
            lock (_syncRootAuditResponse)
            {
                if (actionLogEntryDictionary.Count > 0 && !_auditVersions.ContainsKey(versionNumber))
                {
                    // this will ensure that audit with this version are retried in case of failures
                    _auditVersions.Add(versionNumber, new Tuple<string, int>(updateAuditIdString, actionLogEntryDictionary.Count()));
                }
            }

            return isSucceeded;
        }
        #endregion
    }
}
