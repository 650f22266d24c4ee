/*
 * Builds the audit configuration that records how an incident trigger model is written up when it
 * is created or edited. The constructor only wraps a resolver in lazy translator lookups.
 * BuildIncidentTriggerAudit then chains flat named properties and a series of appender lambdas
 * onto an AuditDetailsBuilderConfig. Each appender asks ChangeDetector to compare one section of
 * the edited model with the original, and adds one labelled entry only when that section changed.
 * The private Build helpers turn folders, actions and action properties into nested dictionaries,
 * using the same lazy translators to make values human-readable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Auditing.Interfaces;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.Triggers;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using ZalriVio.Common.Enums;
using TimeUnits = ZalriVio.Common.Enums.TimeUnits;
using CalnoRix.Common;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Incidents;
using DayOfWeek = System.DayOfWeek;

namespace FolderTreeSync
{
    /// <summary>
    /// Holds one resolver and a set of lazily resolved translators. It exposes a single
    /// configuration factory whose lambdas read those translators when the audit builder runs them.
    /// </summary>
    internal class IncidentTriggerAuditConfig
    {
        /// <summary>
        /// Kept so the lazy factories below can call it later. Each factory reads this field when
        /// it runs, not when it is created.
        /// </summary>
        private ZalriVio.Auditing.Interfaces.ITranslatorResolver translatorResolver;
        /// <summary>
        /// Each translator field wraps its lookup in Lazy, so the resolver is asked for it only the
        /// first time an appender or helper reads .Value. With the default Lazy mode, the resolved
        /// object, or an exception thrown by the factory, is cached for the life of this instance.
        /// </summary>
        private readonly Lazy<CalnoRix.Core.Auditing.EnumValTranslator<CalnoRix.ZalriVio.Incidents.eComputerDownFlags>> computerDownFlagsEnumTranslator;
        private readonly Lazy<CalnoRix.Core.Auditing.EnumValTranslator<CalnoRix.ZalriVio.e_SessionState>> sessionStateTranslator;
        private readonly Lazy<CalnoRix.Core.Auditing.IEntityTypeTranslator> entityTypeTranslator;
        private readonly Lazy<CalnoRix.Core.Auditing.EnumValTranslator<CalnoRix.Common.eRecordSeverityLevel>> recordSeverityLevelTranslator;
        private readonly Lazy<CalnoRix.Core.Auditing.IFilterNodeDescriptorTranslator> filterNodeDescriptorTranslator;
        private readonly Lazy<CalnoRix.Core.Auditing.EnumValTranslator<ZalriVio.Common.Enums.TimeUnits>> timeUnitsTranslator;
        private readonly Lazy<CalnoRix.Core.Auditing.EnumDescriptionTranslator<ZalriVio.Common.Enums.SchedulerType>> schedulerTypeTranslator;
        private readonly Lazy<CalnoRix.Core.Auditing.EnumValTranslator<CalnoRix.ZalriVio.Incidents.eIncidentTaskType>> actionTypeTranslator;
        private readonly Lazy<CalnoRix.Core.Auditing.EnumValTranslator<DayOfWeek>> dayOfWeekTranslator;
        private readonly Lazy<CalnoRix.Core.Auditing.IFolderPathTranslator> folderPathTranslator;
        private readonly Lazy<CalnoRix.Core.Auditing.IFollowUpActionTranslator> followUpActionTranslator;
        private readonly Lazy<CalnoRix.Core.Auditing.ITemplateIdTranslator> templateIdTranslator;

        /// <summary>
        /// Nothing is resolved here; the constructor only stores the resolver and builds the twelve
        /// deferred lookups. A missing translator therefore shows up only when an audit section
        /// that uses it is first formatted. Because each factory casts the resolved object to the
        /// requested type, a resolver returning a different type produces an InvalidCastException
        /// at that moment, not at construction.
        /// </summary>
        public IncidentTriggerAuditConfig(
            ITranslatorResolver resolver
        )
        {
            translatorResolver = resolver;
            computerDownFlagsEnumTranslator = new Lazy<EnumValTranslator<eComputerDownFlags>>(() => (EnumValTranslator<eComputerDownFlags>)translatorResolver.Resolve(typeof(EnumValTranslator<eComputerDownFlags>)));
            sessionStateTranslator = new Lazy<EnumValTranslator<e_SessionState>>(() => (EnumValTranslator<e_SessionState>)translatorResolver.Resolve(typeof(EnumValTranslator<e_SessionState>)));
            entityTypeTranslator = new Lazy<IEntityTypeTranslator>(() => (IEntityTypeTranslator)translatorResolver.Resolve(typeof(IEntityTypeTranslator)));
            recordSeverityLevelTranslator = new Lazy<EnumValTranslator<eRecordSeverityLevel>>(() => (EnumValTranslator<eRecordSeverityLevel>)translatorResolver.Resolve(typeof(EnumValTranslator<eRecordSeverityLevel>)));
            filterNodeDescriptorTranslator = new Lazy<IFilterNodeDescriptorTranslator>(() => (IFilterNodeDescriptorTranslator)translatorResolver.Resolve(typeof(IFilterNodeDescriptorTranslator)));
            timeUnitsTranslator = new Lazy<EnumValTranslator<TimeUnits>>(() => (EnumValTranslator<TimeUnits>)translatorResolver.Resolve(typeof(EnumValTranslator<TimeUnits>)));
            schedulerTypeTranslator = new Lazy<EnumDescriptionTranslator<SchedulerType>>(() => (EnumDescriptionTranslator<SchedulerType>)translatorResolver.Resolve(typeof(EnumDescriptionTranslator<SchedulerType>)));
            actionTypeTranslator = new Lazy<EnumValTranslator<eIncidentTaskType>>(() => (EnumValTranslator<eIncidentTaskType>)translatorResolver.Resolve(typeof(EnumValTranslator<eIncidentTaskType>)));
            dayOfWeekTranslator = new Lazy<EnumValTranslator<DayOfWeek>>(() => (EnumValTranslator<DayOfWeek>)translatorResolver.Resolve(typeof(EnumValTranslator<DayOfWeek>)));
            folderPathTranslator = new Lazy<IFolderPathTranslator>(() => (IFolderPathTranslator)translatorResolver.Resolve(typeof(IFolderPathTranslator)));
            followUpActionTranslator = new Lazy<IFollowUpActionTranslator>(() => (IFollowUpActionTranslator)translatorResolver.Resolve(typeof(IFollowUpActionTranslator)));
            templateIdTranslator = new Lazy<ITemplateIdTranslator>(() => (ITemplateIdTranslator)translatorResolver.Resolve(typeof(ITemplateIdTranslator)));
        }

        /// <summary>
        /// These private properties return the Lazy wrappers themselves, so every use site still
        /// reads .Value to trigger or reuse the resolution.
        /// </summary>
        private Lazy<EnumValTranslator<eComputerDownFlags>> ComputerDownFlagsEnumTranslator => computerDownFlagsEnumTranslator;
        private Lazy<EnumValTranslator<e_SessionState>> SessionStateTranslator => sessionStateTranslator;
        private Lazy<IEntityTypeTranslator> EntityTypeTranslator => entityTypeTranslator;
        private Lazy<EnumValTranslator<eRecordSeverityLevel>> RecordSeverityLevelTranslator => recordSeverityLevelTranslator;
        private Lazy<IFilterNodeDescriptorTranslator> FilterNodeDescriptorTranslator => filterNodeDescriptorTranslator;
        private Lazy<EnumValTranslator<TimeUnits>> TimeUnitsTranslator => timeUnitsTranslator;
        private Lazy<EnumDescriptionTranslator<SchedulerType>> SchedulerTypeTranslator => schedulerTypeTranslator;
        private Lazy<EnumValTranslator<eIncidentTaskType>> ActionTypeTranslator => actionTypeTranslator;
        private Lazy<EnumValTranslator<DayOfWeek>> DayOfWeekTranslator => dayOfWeekTranslator;
        private Lazy<IFolderPathTranslator> FolderPathTranslator => folderPathTranslator;
        private Lazy<IFollowUpActionTranslator> FollowUpActionTranslator => followUpActionTranslator;
        private Lazy<ITemplateIdTranslator> TemplateIdTranslator => templateIdTranslator;

        /// <summary>
        /// Returns a new configuration on each call, but all of them share this instance's lazy
        /// translators. The lambdas capture this, so the instance must stay usable for as long as
        /// the configuration is used.
        /// </summary>
        public AuditDetailsBuilderConfig<IncidentTriggerModel> BuildIncidentTriggerAudit()
        {
            // The default audit properties are cleared first, so only the entries listed here
            // appear. TriggerId serves both as the object guid and as the shown "Trigger Id". The
            // generic overloads name a translator type and a value type, for example Enabled
            // passes through ITranslateEnabled and IsCommon is shown as "Source" through
            // TranslateSource. The overloads without type arguments record the raw value. Each
            // appender added afterwards contributes its own nested section.
            return new AuditDetailsBuilderConfig<IncidentTriggerModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Trigger")
                .WithObjectGuidProperty(x => x.TriggerId)
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(x => x.TriggerId, "Trigger Id")
                .WithCustomAuditProperty(x => x.TriggerName, "Trigger Name")
                .WithCustomAuditProperty(x => x.TableName, "Table Name")
                .WithCustomAuditProperty<ITranslateEnabled, bool>(x => x.Enabled, "Enabled")
                .WithCustomAuditProperty<EnumValTranslator<eIncidentType>, eIncidentType>(x => x.TriggerType, "Trigger Type")
                .WithCustomAuditProperty(x => x.MinTimeBetweenIncidents, "Duration")
                .WithCustomAuditProperty<ScheduleNameTranslator, string>(x => x.IncidentScheduleId, "OperatingTimes Name")
                .WithCustomAuditProperty<TranslateSource, bool>(x => x.IsCommon, "Source")
                .WithCustomAuditDetailsAppender((IncidentTriggerModel incidentTriggerModel, IncidentTriggerModel incidentTriggerModelOriginal, out bool hasChanges) =>
                {
                    // Each appender starts from an empty dictionary. For an unchanged section it
                    // returns that empty dictionary, so nothing is added for it.
                    var details = new Dictionary<string, object>();
                    // The last argument is null, so the Filter section uses ChangeDetector's own
                    // comparison. The formatter receives both the new and the original section
                    // value, and the filter translator is given the original as context for
                    // building its text.
                    var value = ChangeDetector.CompareValues(
                        incidentTriggerModel,
                        incidentTriggerModelOriginal,
                        x => x.Filter,
                        (x, original) => FilterNodeDescriptorTranslator.Value.GetVal(x, original),
                        out hasChanges,
                        null);
                    // hasChanges is assigned through the out argument of CompareValues. The same
                    // flag flows back to the builder through this lambda's out parameter, so one
                    // call decides both the entry and the reported change.
                    if (hasChanges)
                    {
                        details.Add("Filter To", value);
                    }

                    return details;
                })
                .WithCustomAuditDetailsAppender((IncidentTriggerModel incidentTriggerModel, IncidentTriggerModel incidentTriggerModelOriginal, out bool hasChanges) =>
                {
                    var details = new Dictionary<string, object>();
                    // For computer-down settings the reason is translated through the flags
                    // translator and the minimum duration is recorded unchanged. Both are grouped
                    // under one key, so a change to either field reports the whole section.
                    var value = ChangeDetector.CompareValues(
                        incidentTriggerModel,
                        incidentTriggerModelOriginal,
                        x => x.ComputerDownProperties,
                        (x, original) => new Dictionary<string, object>
                        {
                            { "Reason", ComputerDownFlagsEnumTranslator.Value.GetVal(x.Reason) },
                            { "Minimum duration", x.TriggerMdt },
                        },
                        out hasChanges,
                        null);
                    if (hasChanges)
                    {
                        details.Add("Computer Down Properties", value);
                    }

                    return details;
                })
                .WithCustomAuditDetailsAppender((IncidentTriggerModel incidentTriggerModel, IncidentTriggerModel incidentTriggerModelOriginal, out bool hasChanges) =>
                {
                    var details = new Dictionary<string, object>();
                    // Both session states go through the same session-state translator, so "From
                    // State" and "To State" are worded consistently. TriggerMdt is kept raw.
                    var value = ChangeDetector.CompareValues(
                        incidentTriggerModel,
                        incidentTriggerModelOriginal,
                        x => x.SessionStateChangedProperties,
                        (x, original) => new Dictionary<string, object>
                        {
                            { "From State", SessionStateTranslator.Value.GetVal(x.FromState) },
                            { "To State", SessionStateTranslator.Value.GetVal(x.ToState) },
                            { "Minimum duration", x.TriggerMdt },
                        },
                        out hasChanges,
                        null);
                    if (hasChanges)
                    {
                        details.Add("Session State Changed Properties", value);
                    }

                    return details;
                })
                .WithCustomAuditDetailsAppender((IncidentTriggerModel incidentTriggerModel, IncidentTriggerModel incidentTriggerModelOriginal, out bool hasChanges) =>
                {
                    var details = new Dictionary<string, object>();
                    // The stress section combines two translators: severity level for the stress
                    // level and the entity type translator for the record type. The duration is
                    // left as stored.
                    var value = ChangeDetector.CompareValues(
                        incidentTriggerModel,
                        incidentTriggerModelOriginal,
                        x => x.TriggerStressRecordSettings,
                        (x, original) => new Dictionary<string, object>
                        {
                            { "Trigger Stress Level", RecordSeverityLevelTranslator.Value.GetVal(x.TriggerStressLevel) },
                            { "Minimum duration", x.TriggerStressMdt },
                            { "Trigger Record Type", EntityTypeTranslator.Value.GetVal(x.TriggerStressRecordType) },
                        },
                        out hasChanges,
                        null);
                    if (hasChanges)
                    {
                        details.Add("Trigger Stress Record Settings", value);
                    }

                    return details;
                })
                .WithCustomAuditDetailsAppender((IncidentTriggerModel incidentTriggerModel, IncidentTriggerModel incidentTriggerModelOriginal, out bool hasChanges) =>
                {
                    var details = new Dictionary<string, object>();
                    // Here the original section value is passed to the filter translator for
                    // FromFilter, as with the top-level Filter. TimeUnits shares the same lazily
                    // resolved translator used by the schedule section.
                    var value = ChangeDetector.CompareValues(
                        incidentTriggerModel,
                        incidentTriggerModelOriginal,
                        x => x.AdvancedTriggerSettings,
                        (x, original) => new Dictionary<string, object>
                        {
                            { "Trigger Record Type", EntityTypeTranslator.Value.GetVal(x.TriggerStressRecordType) },
                            { "Minimum duration", x.TriggerStressMdt },
                            { "Filter From", FilterNodeDescriptorTranslator.Value.GetVal(x.FromFilter, original) },
                            { "Include Items w/o Initial State", x.IncludeComputers },
                            { "Time Units", TimeUnitsTranslator.Value.GetVal(x.TimeUnits) },
                        },
                        out hasChanges,
                        null);
                    if (hasChanges)
                    {
                        details.Add("Advanced Trigger Settings", value);
                    }

                    return details;
                })
                .WithCustomAuditDetailsAppender((IncidentTriggerModel incidentTriggerModel, IncidentTriggerModel incidentTriggerModelOriginal, out bool hasChanges) =>
                {
                    var details = new Dictionary<string, object>();
                    // WeeklyDays uses ?. so a null list stays null instead of throwing. Select is
                    // deferred, so each day is translated only when the audit output enumerates
                    // it. The monthly and week fields are recorded raw, without translation.
                    var value = ChangeDetector.CompareValues(
                        incidentTriggerModel,
                        incidentTriggerModelOriginal,
                        x => x.TriggerScheduleSettings,
                        (x, original) => new Dictionary<string, object>
                        {
                            { "Schedule Type", SchedulerTypeTranslator.Value.GetVal(x.ScheduleType) },
                            { "Time Units", TimeUnitsTranslator.Value.GetVal(x.TimeUnits) },
                            { "Minimum duration", x.TriggerStressMdt },
                            { "Trigger Record Type", EntityTypeTranslator.Value.GetVal(x.TriggerRecordType) },
                            { "Start Time", x.StartTime },
                            { "End Time", x.EndTime },
                            { "Interval", x.Interval },
                            {
                                "Weekly Days",
                                x.WeeklyDays?.Select(day => DayOfWeekTranslator.Value.GetVal(day.Day))
                            },
                            { "Monthly By", x.MonthlyBy },
                            { "Monthly Days", x.MonthlyDays },
                            { "Weeks", x.Weeks },
                            { "Months", x.Months },
                        },
                        out hasChanges,
                        null);
                    if (hasChanges)
                    {
                        details.Add("Trigger Schedule Settings", value);
                    }

                    return details;
                })
                .WithCustomAuditDetailsAppender((IncidentTriggerModel incidentTriggerModel, IncidentTriggerModel incidentTriggerModelOriginal, out bool hasChanges) =>
                {
                    var details = new Dictionary<string, object>();
                    // Folder lists use a custom equality predicate instead of the default
                    // comparison. Items are matched by FolderGuid, so only the identity set and
                    // per-item differences reported by CollectionComparer decide whether the
                    // section changed.
                    var value = ChangeDetector.CompareValues(
                        incidentTriggerModel,
                        incidentTriggerModelOriginal,
                        x => x.TriggerScopeIncludedFolders,
                        (x, original) => x?.Select(item => BuildFolderDetails(item)),
                        out hasChanges,
                        (x, incidentTriggerModelOriginalValue) =>
                        {
                            // A value that is null, or not an IReadOnlyCollection, is treated as
                            // an empty list. For example, if the original had no folders and the
                            // edit adds two, the empty original is compared with two items, the
                            // comparer returns non-empty results, and the predicate yields false.
                            var xItems = x as IReadOnlyCollection<TriggerScopeFolderModel> ?? new List<TriggerScopeFolderModel>();
                            var diff = CollectionComparer<TriggerScopeFolderModel>.CompareCollections(
                                (incidentTriggerModelOriginalValue as IReadOnlyCollection<TriggerScopeFolderModel> ??
                                 new List<TriggerScopeFolderModel>()).ToList(),
                                xItems.ToList(),
                                triggerScopeFolderModel => triggerScopeFolderModel.FolderGuid);
                            // Returns true only when all three result collections from
                            // CompareCollections are empty. The predicate therefore answers
                            // "equal", and false means the section changed.
                            return !diff.Item1.Any() &&
                                   !diff.Item2.Any() &&
                                   !diff.Item3.Any();
                        });
                    if (hasChanges)
                    {
                        details.Add("Trigger Scope - Included Folders", value);
                    }

                    return details;
                })
                .WithCustomAuditDetailsAppender((IncidentTriggerModel incidentTriggerModel, IncidentTriggerModel incidentTriggerModelOriginal, out bool hasChanges) =>
                {
                    var details = new Dictionary<string, object>();
                    var value = ChangeDetector.CompareValues(
                        incidentTriggerModel,
                        incidentTriggerModelOriginal,
                        x => x.TriggerScopeExcludedFolders,
                        (x, original) => x?.Select(item => BuildFolderDetails(item)),
                        out hasChanges,
                        (x, incidentTriggerModelOriginalValue) =>
                        {
                            // Same normalisation and FolderGuid matching as the included folders.
                            // Only the source property and the output label differ.
                            var xItems = x as IReadOnlyCollection<TriggerScopeFolderModel> ?? new List<TriggerScopeFolderModel>();
                            var diff = CollectionComparer<TriggerScopeFolderModel>.CompareCollections(
                                (incidentTriggerModelOriginalValue as IReadOnlyCollection<TriggerScopeFolderModel> ??
                                 new List<TriggerScopeFolderModel>()).ToList(),
                                xItems.ToList(),
                                triggerScopeFolderModel => triggerScopeFolderModel.FolderGuid);
                            return !diff.Item1.Any() &&
                                   !diff.Item2.Any() &&
                                   !diff.Item3.Any();
                        });
                    if (hasChanges)
                    {
                        details.Add("Trigger Scope - Excluded Folders", value);
                    }

                    return details;
                })
                .WithCustomAuditDetailsAppender((IncidentTriggerModel incidentTriggerModel, IncidentTriggerModel incidentTriggerModelOriginal, out bool hasChanges) =>
                {
                    var details = new Dictionary<string, object>();
                    // The formatter returns null explicitly for a null action list; otherwise each
                    // action is expanded through BuildActionDetails when the deferred sequence is
                    // enumerated.
                    var value = ChangeDetector.CompareValues(
                        incidentTriggerModel,
                        incidentTriggerModelOriginal,
                        x => x.Actions,
                        (x, original) => x == null ? null : x.Select(a => BuildActionDetails(a)),
                        out hasChanges,
                        (x, incidentTriggerModelOriginalValue) =>
                        {
                            var xItems = x as IReadOnlyCollection<TriggerActionModel> ?? new List<TriggerActionModel>();
                            // Both sides are normalised to empty lists before comparison, so a
                            // null list on either side counts as having no actions. Actions are
                            // matched by TriggerActionId.
                            var originalItems = incidentTriggerModelOriginalValue as IReadOnlyCollection<TriggerActionModel> ?? new List<TriggerActionModel>();
                            var diff = CollectionComparer<TriggerActionModel>.CompareCollections(
                                originalItems.ToList(),
                                xItems.ToList(),
                                triggerActionModel => triggerActionModel.TriggerActionId);
                            return !diff.Item1.Any() &&
                                   !diff.Item2.Any() &&
                                   !diff.Item3.Any();
                        });
                    if (hasChanges)
                    {
                        details.Add("Actions", value);
                    }

                    return details;
                });
        }

        /// <summary>
        /// Produces a one-entry dictionary whose "Folder" value is a readable path, or null if the
        /// translator yields nothing.
        /// </summary>
        private Dictionary<string, object> BuildFolderDetails(TriggerScopeFolderModel item)
        {
            // The parent path is looked up even when the relative path is empty. The ?. before
            // ToString keeps a null translation as null instead of throwing.
            var parentPath = FolderPathTranslator.Value.GetVal(item.ParentGuidForVolatileFolder)?.ToString();
            var relativePath = item.RelativePathForVolatileFolder;

            string folder;
            // Both parts must be non-empty to be combined. For example, a parent path "Root\Site"
            // and a relative path "Logs" produce "Root\Site\Logs". If either part is missing, the
            // FolderGuid's own path is used instead.
            if (!string.IsNullOrEmpty(parentPath) && !string.IsNullOrEmpty(relativePath))
            {
                folder = string.Join("\\", parentPath, relativePath);
            }
            else
            {
                // If no volatility, then take the entire path
                folder = FolderPathTranslator.Value.GetVal(item.FolderGuid)?.ToString();
            }

            return new Dictionary<string, object>
            {
                { "Folder", folder }
            };
        }

        /// <summary>
        /// Builds the nested description of one action. The "Resend Behavior" dictionary is always
        /// present, with null Interval and Max Repetitions when ResendBehavior is null. "Action
        /// Properties" is null when Properties is null and is otherwise a deferred sequence.
        /// </summary>
        private object BuildActionDetails(TriggerActionModel a)
        {
            // "Template Name" is translated from TemplateId on every call, even when no template
            // is set, so the template translator decides what an empty id looks like.
            return new Dictionary<string, object>
            {
                { "Action Type", ActionTypeTranslator.Value.GetVal(a.TriggerActionType) },
                { "Action Properties", a.Properties?.Select(p => BuildActionPropertyDetails(p)) },
                {
                    "Resend Behavior", new Dictionary<string, object>
                    {
                        { "Interval", a.ResendBehavior?.Interval },
                        { "Max Repetitions", a.ResendBehavior?.MaxRepetitions },
                    }
                },
                { "Template Name", TemplateIdTranslator.Value.GetVal(a.TemplateId) },
            };
        }

        /// <summary>
        /// Describes a single action property, giving its translated value and its raw name.
        /// </summary>
        private Dictionary<string, object> BuildActionPropertyDetails(TriggerActionPropertyModel p)
        {
            // A TriggerActionProperty is filled from the core property model. It is then passed
            // with the raw value to the follow-up action translator, which receives the whole
            // property as context rather than the value alone.
            TriggerActionProperty action = new TriggerActionProperty();
            action.FillFromCoreModel(p);

            // A new dictionary is built per property, so the entries for the properties of one
            // action are independent objects.
            return new Dictionary<string, object>
            {
                { "Value", FollowUpActionTranslator.Value.GetVal(p.Value, action) },
                { "Name", p.Name },
            };
        }
    }
}
