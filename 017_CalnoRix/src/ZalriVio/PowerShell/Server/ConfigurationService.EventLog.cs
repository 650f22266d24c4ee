/*
 * Reads, removes and updates event log monitoring rules kept in the one settings object on the
 * console engine's configuration manager. The two changing methods follow the same steps. They
 * check the request, read the current settings object, and build a new rule list and new
 * collection settings, while the existing ones are left as they are. They then submit the rebuilt
 * model, wait for the post-submit verification and write an audit entry. The helpers convert
 * between the contract shapes (plain ID arrays and EventIdRange with Start/End) and the domain
 * filter model (EventIdRangeModel built from Start/End and read back as From/To).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using ZalriVio.PowerShell.Common.Contract.EventLog;
using ZalriVio.PowerShell.Common.Contract.EventLog.Data;
using CalnoRix.ZalriVio.CoreComponents;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// Event log monitoring rule CRUD implementation.
    /// </summary>
    public partial class ConfigurationService
    {
        /// <summary>
        /// Converts nullable contract event-filter arrays to a domain filter.
        /// Returns <c>null</c> only when both ID and Range inputs are null or empty.
        /// </summary>
        private static EventFilterModel BuildEventFilter(int[] eventIds, EventIdRange[] ranges)
        {
            // Null and empty inputs count the same. For example, eventIds = [] with ranges = null
            // returns null, so the rule ends up with no filter rather than an empty one.
            if ((eventIds == null || eventIds.Length == 0) && (ranges == null || ranges.Length == 0))
            {
                return null;
            }

            // If only one side is given, the other becomes an empty read-only collection. For
            // example, eventIds [4624] with ranges null gives SpecificIds {4624} and empty Ranges.
            // Order and duplicates are kept as given.
            IReadOnlyCollection<int> specificIds = eventIds != null ? eventIds.ToList().AsReadOnly() : Array.Empty<int>();
            // Each contract range maps Start and End straight into the model constructor, and no
            // check between the two is made here.
            IReadOnlyCollection<EventIdRangeModel> rangeCollection = ranges != null
                ? ranges.Select(r => new EventIdRangeModel(r.Start, r.End)).ToList().AsReadOnly()
                : Array.Empty<EventIdRangeModel>();

            return new EventFilterModel(specificIds, rangeCollection);
        }

        #region Event Log Rule CRUD

        /// <summary>
        /// Gets all configured event log monitoring rules for an organization.
        /// </summary>
        public GetEventLogRulesResponse GetEventLogRules(GetEventLogRulesRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            // OrgId is validated, but the rules below come from the single settings component and
            // are not filtered by it.
            if (request.OrgId == Guid.Empty)
            {
                throw new ArgumentException("OrgId is required and cannot be empty.", "OrgId");
            }

            // The component's Object may be null, and the null-conditional read turns a missing
            // settings object into an empty result rather than an exception.
            var collectionSettings = consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent.Object?.CollectionSettings;

            if (collectionSettings?.Rules == null || collectionSettings.Rules.Count == 0)
            {
                // Callers always get an array, never a null Rules value.
                return new GetEventLogRulesResponse { Rules = Array.Empty<EventLogRuleOutput>() };
            }

            // Every stored rule is returned, disabled ones included, in stored order.
            var rules = collectionSettings.Rules
                .Select(r => ToRuleOutput(r))
                .ToArray();

            return new GetEventLogRulesResponse { Rules = rules };
        }

        /// <summary>
        /// Removes an event log monitoring rule from the shared config blob.
        /// </summary>
        public RemoveEventLogRuleResponse RemoveEventLogRule(RemoveEventLogRuleRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (request.OrgId == Guid.Empty)
            {
                throw new ArgumentException("OrgId is required and cannot be empty.", "OrgId");
            }
            // Whitespace-only IDs are rejected. Later comparisons use ==, so rule IDs match
            // ordinally and case-sensitively.
            if (string.IsNullOrWhiteSpace(request.RuleId))
            {
                throw new ArgumentException("RuleId is required and cannot be empty.", "RuleId");
            }

            // The lookup and the rebuilt rule list both come from this single read of the settings
            // object.
            var currentModel = consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent.Object;
            var collectionSettings = currentModel?.CollectionSettings;

            // A missing or empty rule list raises the same KeyNotFoundException as an unknown ID,
            // so callers see one error for both cases.
            if (collectionSettings?.Rules == null || collectionSettings.Rules.Count == 0)
            {
                throw new KeyNotFoundException("Event log rule with ID '" + request.RuleId + "' was not found.");
            }

            // FirstOrDefault keeps one matching rule for the audit and the response, while the
            // Where below drops every rule that has this ID.
            var ruleToRemove = collectionSettings.Rules.FirstOrDefault(r => r.Id == request.RuleId);
            if (ruleToRemove == null)
            {
                throw new KeyNotFoundException("Event log rule with ID '" + request.RuleId + "' was not found.");
            }

            // Only the rule list changes. Schema version, the enabled flag and MaxRulesPerAgent
            // are copied across unchanged.
            var updatedRules = collectionSettings.Rules.Where(r => r.Id != request.RuleId).ToList();
            var updatedCollectionSettings = new EventLogCollectionSettingsModel(
                collectionSettings.SchemaVersion,
                collectionSettings.IsEnabled,
                updatedRules,
                collectionSettings.MaxRulesPerAgent);
            // The current model is passed with the new collection settings, and the result is
            // submitted synchronously by blocking on the returned task.
            var updatedModel = BuildAgentEventLogSettings(currentModel, updatedCollectionSettings);

            ((ISingleObjectComponent<AgentEventLogSettingsModel>)consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent)
                .SubmitChanges(updatedModel, null, true).GetAwaiter().GetResult();

            // The predicate describes the state expected after the submit: no rule with the
            // removed ID remains. The string labels this check.
            WaitForPostSubmitObjectVerification(
                m => !m.CollectionSettings.Rules.Any(r => r.Id == request.RuleId),
                "rule_removed rule_id=" + request.RuleId);

            // The audit records the removed rule's stored values. A null provider and an empty or
            // null level list are both written as "All".
            LogEventLogRuleOperationAudit(
                "Remove Event Log Monitoring Rule",
                ruleToRemove.Name,
                ruleToRemove.Id,
                request.OrgId,
                new Dictionary<string, string>
                {
                    { "Rule Name", ruleToRemove.Name },
                    { "Rule ID", ruleToRemove.Id },
                    { "Log Name", ruleToRemove.LogName },
                    { "Provider Name", ruleToRemove.ProviderName ?? "All" },
                    { "Enabled", ruleToRemove.IsEnabled.ToString() },
                    { "Event Ids", FormatIncludeEventFilterForAudit(ruleToRemove.Events) },
                    { "Event Id Ranges", FormatIncludeRangesForAudit(ruleToRemove.Events) },
                    { "Exclude Event Ids", FormatIncludeEventFilterForAudit(ruleToRemove.ExcludeEvents) },
                    { "Exclude Event Id Ranges", FormatIncludeRangesForAudit(ruleToRemove.ExcludeEvents) },
                    { "Levels", ruleToRemove.LogLevels != null && ruleToRemove.LogLevels.Count > 0
                        ? string.Join(", ", ruleToRemove.LogLevels.Select(l => l.ToString()))
                        : "All" }
                });

            // The response echoes the removed rule's ID and name taken from the snapshot, not from
            // the request.
            return new RemoveEventLogRuleResponse
            {
                RuleId = ruleToRemove.Id,
                Name = ruleToRemove.Name
            };
        }

        /// <summary>
        /// Updates an existing event log monitoring rule in place.
        /// </summary>
        public UpdateEventLogRuleResponse UpdateEventLogRule(UpdateEventLogRuleRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (request.OrgId == Guid.Empty)
            {
                throw new ArgumentException("OrgId is required and cannot be empty.", "OrgId");
            }
            if (string.IsNullOrWhiteSpace(request.RuleId))
            {
                throw new ArgumentException("RuleId is required and cannot be empty.", "RuleId");
            }

            var currentModel = consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent.Object;
            var collectionSettings = currentModel?.CollectionSettings;

            if (collectionSettings?.Rules == null || collectionSettings.Rules.Count == 0)
            {
                throw new KeyNotFoundException("Event log rule with ID '" + request.RuleId + "' was not found.");
            }

            var existingRule = collectionSettings.Rules.FirstOrDefault(r => r.Id == request.RuleId);
            if (existingRule == null)
            {
                throw new KeyNotFoundException("Event log rule with ID '" + request.RuleId + "' was not found.");
            }

            // Name uniqueness ignores case. Renaming "Logon" to "LOGON" skips the check, while
            // taking a name held by a different rule throws. The rule itself is left out by its
            // Id.
            if (request.Name != null && !string.Equals(request.Name, existingRule.Name, StringComparison.OrdinalIgnoreCase))
            {
                if (collectionSettings.Rules.Any(r => r.Id != request.RuleId && string.Equals(r.Name, request.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new ArgumentException("An event log rule with name '" + request.Name + "' already exists.");
                }
            }

            // A null request field means "keep the existing value", so this method cannot set a
            // field such as ProviderName back to null.
            var effectiveName = request.Name ?? existingRule.Name;
            var effectiveLogName = request.LogName ?? existingRule.LogName;
            var effectiveProviderName = request.ProviderName ?? existingRule.ProviderName;
            var effectiveEnabled = request.Enabled ?? existingRule.IsEnabled;
            // A non-null Levels array replaces the whole level list, an empty array included.
            var effectiveLevels = request.Levels != null ? ToEventLogLevels(request.Levels) : existingRule.LogLevels;

            // Build the new filter if either side is supplied; otherwise reuse the existing filter unchanged.
            EventFilterModel effectiveEvents;
            if (request.EventIds == null && request.EventIdRanges == null)
            {
                effectiveEvents = existingRule.Events;
            }
            else
            {
                // The side that was not supplied is taken from the existing filter and converted
                // back to contract form. For example, existing ids [1,2] and range 10–20, with a
                // request of EventIds [5] and ranges null, gives ids [5] and range 10–20. Empty
                // arrays on both sides make BuildEventFilter return null, which clears the filter.
                var ids = request.EventIds ?? (existingRule.Events?.SpecificIds != null ? existingRule.Events.SpecificIds.ToArray() : Array.Empty<int>());
                var ranges = request.EventIdRanges ?? (existingRule.Events?.Ranges != null ? existingRule.Events.Ranges.Select(r => new EventIdRange { Start = r.From, End = r.To }).ToArray() : Array.Empty<EventIdRange>());
                effectiveEvents = BuildEventFilter(ids, ranges);
            }

            EventFilterModel effectiveExcludeEvents;
            // The exclude filter follows the same merge: untouched when both exclude inputs are
            // null, otherwise rebuilt from the request and the existing values.
            if (request.ExcludeEventIds == null && request.ExcludeEventIdRanges == null)
            {
                effectiveExcludeEvents = existingRule.ExcludeEvents;
            }
            else
            {
                var ids = request.ExcludeEventIds ?? (existingRule.ExcludeEvents?.SpecificIds != null ? existingRule.ExcludeEvents.SpecificIds.ToArray() : Array.Empty<int>());
                var ranges = request.ExcludeEventIdRanges ?? (existingRule.ExcludeEvents?.Ranges != null ? existingRule.ExcludeEvents.Ranges.Select(r => new EventIdRange { Start = r.From, End = r.To }).ToArray() : Array.Empty<EventIdRange>());
                effectiveExcludeEvents = BuildEventFilter(ids, ranges);
            }

            // The merged filters are checked, so a partial update that conflicts with the retained
            // half is caught too. This happens before anything is submitted.
            ValidateNoOverlaps(effectiveEvents, "include");
            ValidateNoOverlaps(effectiveExcludeEvents, "exclude");

            // Id, CreatedDate and CreatedBy are carried over from the existing rule, and the
            // modification time is taken in UTC.
            var updatedRuleModel = new EventLogCollectionRuleModel(
                existingRule.Id,
                effectiveName,
                effectiveEnabled,
                effectiveLogName,
                effectiveProviderName,
                effectiveLevels,
                effectiveEvents,
                effectiveExcludeEvents,
                null,
                existingRule.CreatedDate,
                existingRule.CreatedBy,
                DateTime.UtcNow);

            // Information events always require an event-id filter because of their high volume.
            if (effectiveLevels != null && effectiveLevels.Contains(ZalriVio.Common.Enums.EventLogLevel.Information))
            {
                // Only the include filter counts here. Levels may come from the existing rule, so
                // removing the include IDs from a rule that already has Information also throws,
                // and an exclude filter alone does not satisfy the check.
                bool hasEventIndexFilter = (effectiveEvents?.SpecificIds != null && effectiveEvents.SpecificIds.Count > 0)
                    || (effectiveEvents?.Ranges != null && effectiveEvents.Ranges.Count > 0);
                if (!hasEventIndexFilter)
                {
                    throw new ArgumentException(
                        "Information level (4) requires an Event Id filter (-EventIds or -EventIdRanges). "
                        + "Collecting all Information events is not supported due to high volume.");
                }
            }

            // The matching rule is replaced in place, so list order and every other rule stay as
            // they were.
            var updatedRules = collectionSettings.Rules
                .Select(r => r.Id == request.RuleId ? updatedRuleModel : r)
                .ToList();
            var updatedCollectionSettings = new EventLogCollectionSettingsModel(
                collectionSettings.SchemaVersion,
                collectionSettings.IsEnabled,
                updatedRules,
                collectionSettings.MaxRulesPerAgent);
            var updatedModel = BuildAgentEventLogSettings(currentModel, updatedCollectionSettings);

            ((ISingleObjectComponent<AgentEventLogSettingsModel>)consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent)
                .SubmitChanges(updatedModel, null, true).GetAwaiter().GetResult();

            // Verification only checks that a rule with this ID still exists, not that the new
            // values appear.
            WaitForPostSubmitObjectVerification(
                m => m.CollectionSettings.Rules
                    .Any(r => r.Id == existingRule.Id),
                "rule_updated rule_id=" + existingRule.Id);

            // The audit lists the effective values after merging, not only the changed fields, and
            // each filter is written as a single entry through FormatEventFilterForAudit.
            LogEventLogRuleOperationAudit(
                "Update Event Log Monitoring Rule",
                effectiveName,
                existingRule.Id,
                request.OrgId,
                new Dictionary<string, string>
                {
                    { "Rule Name", effectiveName },
                    { "Log Name", effectiveLogName },
                    { "Provider Name", effectiveProviderName ?? "All" },
                    { "Enabled", effectiveEnabled.ToString() },
                    { "Event Ids", FormatEventFilterForAudit(effectiveEvents) },
                    { "Exclude Event Ids", FormatEventFilterForAudit(effectiveExcludeEvents) },
                    { "Levels", effectiveLevels != null && effectiveLevels.Count > 0
                        ? string.Join(", ", effectiveLevels.Select(l => l.ToString()))
                        : "All" }
                });

            // UpdatedRule is built from the in-memory model that was submitted, not read back from
            // the component.
            return new UpdateEventLogRuleResponse
            {
                RuleId = existingRule.Id,
                Name = effectiveName,
                LogName = effectiveLogName,
                Enabled = effectiveEnabled,
                UpdatedRule = ToRuleOutput(updatedRuleModel)
            };
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Converts the domain rule model to the client-facing output record.
        /// </summary>
        private static EventLogRuleOutput ToRuleOutput(EventLogCollectionRuleModel model)
        {
            // Include and exclude filters are split into separate ID and range arrays. Missing
            // filters come out as empty arrays, so clients never see null for them.
            return new EventLogRuleOutput
            {
                RuleId = model.Id,
                Name = model.Name,
                LogName = model.LogName,
                ProviderName = model.ProviderName,
                EventIds = GetEventIds(model.Events),
                EventIdRanges = GetEventIdRanges(model.Events),
                ExcludeEventIds = GetEventIds(model.ExcludeEvents),
                ExcludeEventIdRanges = GetEventIdRanges(model.ExcludeEvents),
                Levels = MapLogLevelsToStrings(model.LogLevels),
                IsEnabled = model.IsEnabled
            };
        }

        /// <summary>
        /// Extracts the specific event IDs from the event filter model, never returning null.
        /// </summary>
        private static int[] GetEventIds(EventFilterModel eventFilter)
        {
            // A null filter, null IDs and an empty collection all give an empty array.
            if (eventFilter?.SpecificIds == null || eventFilter.SpecificIds.Count == 0)
            {
                return Array.Empty<int>();
            }

            return eventFilter.SpecificIds.ToArray();
        }

        /// <summary>
        /// Extracts the event ID ranges from the event filter model, never returning null.
        /// </summary>
        private static EventIdRange[] GetEventIdRanges(EventFilterModel eventFilter)
        {
            if (eventFilter?.Ranges == null || eventFilter.Ranges.Count == 0)
            {
                return Array.Empty<EventIdRange>();
            }

            // From/To map back to Start/End, reversing the conversion done in BuildEventFilter.
            // For example, From 4624 and To 4634 become Start 4624 and End 4634.
            return eventFilter.Ranges.Select(r => new EventIdRange { Start = r.From, End = r.To }).ToArray();
        }

        #endregion
    }
}
