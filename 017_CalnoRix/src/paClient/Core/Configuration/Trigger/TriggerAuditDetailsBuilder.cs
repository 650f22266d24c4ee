/*
 * Builds the audit configuration for incident triggers. It lists which top-level trigger
 * properties are recorded and under what display names, and it registers appender callbacks that
 * each describe one nested section of a before/after trigger pair. Each appender gives
 * `GetDifference` a projection of its section and a formatter, and adds one labeled entry only
 * when `GetDifference` sets `include`. Collection sections also give `GetDifference` an equality
 * check keyed by an id. The translators that turn enum values, ids and guids into readable text
 * are fetched from the injected resolver lazily and shared by all appenders of one builder
 * instance.
 */
using ZalriVio.Auditing.Interfaces;
using ZalriVio.Auditing.Models;
using ZalriVio.Common.Enums;
using TimeUnits = ZalriVio.Common.Enums.TimeUnits;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.Configuration.Common.Client;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.Common;
using CalnoRix.Core.Auditing;
using System.Collections.Generic;
using System.Linq;
using System;
using CalnoRix.ZalriVio.Client;

namespace paClient.Core.Configuration.Trigger
{

    internal class TriggerAuditDetailsBuilder
    {
        private readonly ITranslatorResolver translatorResolver;
        /// <summary>
        /// Each `Lazy` field wraps a resolver lookup followed by an explicit cast, so the lookup
        /// runs only on first `.Value` access. A returned object of another type makes that access
        /// throw `InvalidCastException`.
        /// </summary>
        private Lazy<EnumValTranslator<eComputerDownFlags>> ComputerDownFlagsEnumTranslator;
        private Lazy<EnumValTranslator<e_SessionState>> SessionStateTranslator;
        private Lazy<IEntityTypeTranslator> EntityTypeTranslator;
        private Lazy<EnumValTranslator<eRecordSeverityLevel>> RecordSeverityLevelTranslator;
        private Lazy<IFilterNodeDescriptorTranslator> FilterNodeDescriptorTranslator;
        private Lazy<EnumValTranslator<TimeUnits>> TimeUnitsTranslator;
        private Lazy<EnumDescriptionTranslator<SchedulerType>> SchedulerTypeTranslator;
        private Lazy<EnumValTranslator<eIncidentTaskType>> ActionTypeTranslator;
        private Lazy<EnumValTranslator<DayOfWeek>> DayOfWeekTranslator;
        private Lazy<IFolderPathTranslator> FolderPathTranslator;
        private Lazy<IFollowUpActionTranslator> FollowUpActionTranslator;
        private Lazy<ITemplateIdTranslator> TemplateIdTranslator;

        public TriggerAuditDetailsBuilder(ITranslatorResolver translatorResolver)
        {
            this.translatorResolver = translatorResolver;
            // A `Lazy<T>` built from only a factory uses the thread-safe execution mode, so each
            // translator is resolved at most once even under concurrent audits. An exception
            // thrown by the factory is cached and rethrown on every later `.Value` access.
            ComputerDownFlagsEnumTranslator = new Lazy<EnumValTranslator<eComputerDownFlags>>(() => (EnumValTranslator<eComputerDownFlags>)translatorResolver.Resolve(typeof(EnumValTranslator<eComputerDownFlags>)));
            SessionStateTranslator = new Lazy<EnumValTranslator<e_SessionState>>(() => (EnumValTranslator<e_SessionState>)translatorResolver.Resolve(typeof(EnumValTranslator<e_SessionState>)));
            EntityTypeTranslator = new Lazy<IEntityTypeTranslator>(() => (IEntityTypeTranslator)translatorResolver.Resolve(typeof(IEntityTypeTranslator)));
            RecordSeverityLevelTranslator = new Lazy<EnumValTranslator<eRecordSeverityLevel>>(() => (EnumValTranslator<eRecordSeverityLevel>)translatorResolver.Resolve(typeof(EnumValTranslator<eRecordSeverityLevel>)));
            FilterNodeDescriptorTranslator = new Lazy<IFilterNodeDescriptorTranslator>(() => (IFilterNodeDescriptorTranslator)translatorResolver.Resolve(typeof(IFilterNodeDescriptorTranslator)));
            TimeUnitsTranslator = new Lazy<EnumValTranslator<TimeUnits>>(() => (EnumValTranslator<TimeUnits>)translatorResolver.Resolve(typeof(EnumValTranslator<TimeUnits>)));
            SchedulerTypeTranslator = new Lazy<EnumDescriptionTranslator<SchedulerType>>(() => (EnumDescriptionTranslator<SchedulerType>)translatorResolver.Resolve(typeof(EnumDescriptionTranslator<SchedulerType>)));
            ActionTypeTranslator = new Lazy<EnumValTranslator<eIncidentTaskType>>(() => (EnumValTranslator<eIncidentTaskType>)translatorResolver.Resolve(typeof(EnumValTranslator<eIncidentTaskType>)));
            DayOfWeekTranslator = new Lazy<EnumValTranslator<DayOfWeek>>(() => (EnumValTranslator<DayOfWeek>)translatorResolver.Resolve(typeof(EnumValTranslator<DayOfWeek>)));
            FolderPathTranslator = new Lazy<IFolderPathTranslator>(() => (IFolderPathTranslator)translatorResolver.Resolve(typeof(IFolderPathTranslator)));
            FollowUpActionTranslator = new Lazy<IFollowUpActionTranslator>(() => (IFollowUpActionTranslator)translatorResolver.Resolve(typeof(IFollowUpActionTranslator)));
            TemplateIdTranslator = new Lazy<ITemplateIdTranslator>(() => (ITemplateIdTranslator)translatorResolver.Resolve(typeof(ITemplateIdTranslator)));
        }


        /// <summary>
        /// Every call returns a new config object. The appender method groups bind to this
        /// instance, so all configs from one builder share the same lazily resolved translators.
        /// </summary>
        public AuditDetailsBuilderConfig<IncidentTriggerModel> GetTriggerAuditDetailsConfig()
        {
            // `TriggerId` is used twice here: as the object guid and as an audited property. Calls
            // that give two generic arguments name the translator type and the value type used for
            // display; calls with none record the projected value as it is.
            return new AuditDetailsBuilderConfig<IncidentTriggerModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Trigger")
                .WithObjectGuidProperty(x => x.TriggerId)
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(x => x.TriggerId, displayName: "Trigger Id")
                .WithCustomAuditProperty(x => x.TriggerName, displayName: "Trigger Name")
                .WithCustomAuditProperty(x => x.TableName, displayName: "Table Name")
                .WithCustomAuditProperty<ITranslateEnabled, bool>(x => x.Enabled, displayName: "Enabled")
                .WithCustomAuditProperty<EnumValTranslator<CalnoRix.ZalriVio.Incidents.eIncidentType>, CalnoRix.ZalriVio.Incidents.eIncidentType>(x=>x.TriggerType, displayName: "Trigger Type")
                .WithCustomAuditProperty(x => x.MinTimeBetweenIncidents, displayName: "Duration")
                .WithCustomAuditProperty<ScheduleNameTranslator, string>(x => x.IncidentScheduleId, displayName: "OperatingTimes Name")
                .WithCustomAuditProperty<TranslateSource, bool>(x => x.IsCommon, displayName: "Source")
                .WithCustomAuditDetailsAppender(Filter)
                .WithCustomAuditDetailsAppender(ComputerDownProperties)
                .WithCustomAuditDetailsAppender(SessionStateChangedProperties)
                .WithCustomAuditDetailsAppender(TriggerStressRecordSettings)
                .WithCustomAuditDetailsAppender(AdvancedTriggerSettings)
                .WithCustomAuditDetailsAppender(TriggerScheduleSettings)
                .WithCustomAuditDetailsAppender(Folders)
                .WithCustomAuditDetailsAppender(ExcludedFolders)
                .WithCustomAuditDetailsAppender(Actions);
        }

        /// <summary>
        /// Emits the trigger filter under "Filter To" when `GetDifference` reports a change, and
        /// returns an empty dictionary otherwise. `include` is always assigned by `GetDifference`
        /// before it is read.
        /// </summary>
        private IDictionary<string, object> Filter(IncidentTriggerModel before, IncidentTriggerModel after, out bool include)
        {
            var values = new Dictionary<string, object>();

            // The formatter forwards the second argument `p` to the filter translator. Among the
            // other appenders, only the advanced-settings formatter also uses `p`.
            var filterValue = before.GetDifference(after,
                x => x.Filter,
                (filter, p) => FilterNodeDescriptorTranslator.Value.GetVal(filter, p),
                out include);

            if (include)
            {
                values.Add("Filter To", filterValue);
            }
            return values;
        }

        /// <summary>
        /// Audits the computer-down section as one nested dictionary under "Computer Down
        /// Properties", built by `GetComputerDownPropsAuditDetails` from the projected section.
        /// </summary>
        private IDictionary<string, object> ComputerDownProperties(IncidentTriggerModel before, IncidentTriggerModel after, out bool include)
        {
            var values = new Dictionary<string, object>();

            var computerDownProps = before.GetDifference(after,
                x => x.ComputerDownProperties,
                (computerDownPropsAudited, p) => GetComputerDownPropsAuditDetails(computerDownPropsAudited),
                out include);
            if (include)
            {
                values.Add("Computer Down Properties", computerDownProps);
            }
            return values;
        }

        /// <summary>
        /// `Reason` goes through the flags translator; `TriggerMdt` is recorded untranslated as
        /// "Minimum duration".
        /// </summary>
        private Dictionary<string, object> GetComputerDownPropsAuditDetails(ComputerDownSettingsModel computerDownPropsAudited)
        {
            return new Dictionary<string, object>
            {
                ["Reason"] = ComputerDownFlagsEnumTranslator.Value.GetVal(computerDownPropsAudited.Reason),
                ["Minimum duration"] = computerDownPropsAudited.TriggerMdt
            };
        }

        /// <summary>
        /// Same pattern as `ComputerDownProperties`, applied to the session-state-changed section.
        /// </summary>
        private IDictionary<string, object> SessionStateChangedProperties(IncidentTriggerModel before, IncidentTriggerModel after, out bool include)
        {
            var values = new Dictionary<string, object>();

            var sessionStateChangedProps = before.GetDifference(after,
                x => x.SessionStateChangedProperties,
                (sessionStateChangedPropsAudited, p) => GetSessionStateAuditDetails(sessionStateChangedPropsAudited),
                out include);
            if (include)
            {
                values.Add("Session State Changed Properties", sessionStateChangedProps);
            }
            return values;
        }

        /// <summary>
        /// Both the "From State" and "To State" values go through the same session-state
        /// translator, so they display in the same form.
        /// </summary>
        private Dictionary<string, object> GetSessionStateAuditDetails(SessionStateChangedSettingsModel sessionStateChangedPropsAudited)
        {
            return new Dictionary<string, object>
            {
                ["From State"] = SessionStateTranslator.Value.GetVal(sessionStateChangedPropsAudited.FromState),
                ["To State"] = SessionStateTranslator.Value.GetVal(sessionStateChangedPropsAudited.ToState),
                ["Minimum duration"] = sessionStateChangedPropsAudited.TriggerMdt
            };
        }

        /// <summary>
        /// Audits the stress-record section under "Trigger Stress Record Settings" when
        /// `GetDifference` reports a change.
        /// </summary>
        private IDictionary<string, object> TriggerStressRecordSettings(IncidentTriggerModel before, IncidentTriggerModel after, out bool include)
        {
            var values = new Dictionary<string, object>();

            var stressSettings = before.GetDifference(after,
                x => x.TriggerStressRecordSettings,
                (stressSettingsAudited, p) => GetTriggerStressSettingsAuditDetails(stressSettingsAudited),
                out include);
            if (include)
            {
                values.Add("Trigger Stress Record Settings", stressSettings);
            }
            return values;
        }

        /// <summary>
        /// Severity level and record type are translated, and `TriggerStressMdt` is recorded raw.
        /// The declared return type is `object`, although the value is a dictionary like the other
        /// section builders produce.
        /// </summary>
        private object GetTriggerStressSettingsAuditDetails(StressRecordTriggerSettingsModel stressSettingsAudited)
        {
            return new Dictionary<string, object>
            {
                ["Trigger Stress Level"] = RecordSeverityLevelTranslator.Value.GetVal(stressSettingsAudited.TriggerStressLevel),
                ["Minimum duration"] = stressSettingsAudited.TriggerStressMdt,
                ["Trigger Record Type"] = EntityTypeTranslator.Value.GetVal(stressSettingsAudited.TriggerStressRecordType),
            };
        }

        /// <summary>
        /// Audits the advanced section. Unlike the other nested formatters, this one passes the
        /// `GetDifference` argument `p` through to `GetAdvancedSettingsAuditDetails`.
        /// </summary>
        private IDictionary<string, object> AdvancedTriggerSettings(IncidentTriggerModel before, IncidentTriggerModel after, out bool include)
        {
            var values = new Dictionary<string, object>();

            var advancedSettings = before.GetDifference(after,
                x => x.AdvancedTriggerSettings,
                (advancedSettingsAudited, p) => GetAdvancedSettingsAuditDetails(advancedSettingsAudited, p),
                out include);
            if (include)
            {
                values.Add("Advanced Trigger Settings", advancedSettings);
            }
            return values;
        }

        /// <summary>
        /// `p` is used only for the "Filter From" translation, matching how `Filter` translates the
        /// main filter. Record type and time units go through their translators, while the duration
        /// and `IncludeComputers` are recorded raw.
        /// </summary>
        private Dictionary<string, object> GetAdvancedSettingsAuditDetails(AdvancedTriggerSettingsModel advancedSettingsAudited, object p)
        {
            return new Dictionary<string, object>
            {
                ["Trigger Record Type"] = EntityTypeTranslator.Value.GetVal(advancedSettingsAudited.TriggerStressRecordType),
                ["Minimum duration"] = advancedSettingsAudited.TriggerStressMdt,
                ["Filter From"] = FilterNodeDescriptorTranslator.Value.GetVal(advancedSettingsAudited.FromFilter, p),
                ["Include Items w/o Initial State"] = advancedSettingsAudited.IncludeComputers,
                ["Time Units"] = TimeUnitsTranslator.Value.GetVal(advancedSettingsAudited.TimeUnits),
            };
        }

        /// <summary>
        /// Audits the schedule section under "Trigger Schedule Settings" when `GetDifference`
        /// reports a change.
        /// </summary>
        private IDictionary<string, object> TriggerScheduleSettings(IncidentTriggerModel before, IncidentTriggerModel after, out bool include)
        {
            var values = new Dictionary<string, object>();

            var scheduleSettings = before.GetDifference(after,
                x => x.TriggerScheduleSettings,
                (scheduleSettingsAudited, p) => GetScheduleSettingsAuditDetails(scheduleSettingsAudited),
                out include);
            if (include)
            {
                values.Add("Trigger Schedule Settings", scheduleSettings);
            }
            return values;
        }

        /// <summary>
        /// Only schedule type, time units, record type and weekly days are translated; times,
        /// interval and the monthly, week and month fields are stored as they come.
        /// </summary>
        private Dictionary<string, object> GetScheduleSettingsAuditDetails(ScheduleTriggerSettingsModel scheduleSettingsAudited)
        {
            return new Dictionary<string, object>
            {
                ["Schedule Type"] = SchedulerTypeTranslator.Value.GetVal(scheduleSettingsAudited.ScheduleType),
                ["Time Units"] = TimeUnitsTranslator.Value.GetVal(scheduleSettingsAudited.TimeUnits),
                ["Minimum duration"] = scheduleSettingsAudited.TriggerStressMdt,
                ["Trigger Record Type"] = EntityTypeTranslator.Value.GetVal(scheduleSettingsAudited.TriggerRecordType),
                ["Start Time"] = scheduleSettingsAudited.StartTime,
                ["End Time"] = scheduleSettingsAudited.EndTime,
                ["Interval"] = scheduleSettingsAudited.Interval,
                ["Weekly Days"] = scheduleSettingsAudited.WeeklyDays?.Select(x => DayOfWeekTranslator.Value.GetVal(x.Day)),
                ["Monthly By"] = scheduleSettingsAudited.MonthlyBy,
                ["Monthly Days"] = scheduleSettingsAudited.MonthlyDays,
                ["Weeks"] = scheduleSettingsAudited.Weeks,
                ["Months"] = scheduleSettingsAudited.Months,
            };
        }

        /// <summary>
        /// Audits included scope folders. The extra lambda replaces the default change test with
        /// `CheckIfEqual`, keyed on `FolderGuid`.
        /// </summary>
        private IDictionary<string, object> Folders(IncidentTriggerModel before, IncidentTriggerModel after, out bool include)
        {
            var values = new Dictionary<string, object>();

            var folders = before.GetDifference(after,
                x => x.TriggerScopeIncludedFolders,
                (triggersFolders, p) => GetFolders(triggersFolders),
                out include,
                (b, a) => CheckIfEqual<TriggerScopeFolderModel>(b, a, folder => folder.FolderGuid));
            if (include)
            {
                values.Add("Trigger Scope - Included Folders", folders);
            }
            return values;
        }

        /// <summary>
        /// Same as `Folders`, but for excluded scope folders and their own label.
        /// </summary>
        private IDictionary<string, object> ExcludedFolders(IncidentTriggerModel before, IncidentTriggerModel after, out bool include)
        {
            var values = new Dictionary<string, object>();

            var folders = before.GetDifference(after,
                x => x.TriggerScopeExcludedFolders,
                (triggersFolders, p) => GetFolders(triggersFolders),
                out include,
                (b, a) => CheckIfEqual<TriggerScopeFolderModel>(b, a, folder => folder.FolderGuid));
            if (include)
            {
                values.Add("Trigger Scope - Excluded Folders", folders);
            }
            return values;
        }

        /// <summary>
        /// A null collection yields null. Otherwise the result is a deferred sequence, so
        /// `GetFolder` and its path lookups run only when the sequence is enumerated.
        /// </summary>
        private object GetFolders(IReadOnlyCollection<TriggerScopeFolderModel> triggersFolders)
        {
            return triggersFolders?.Select(folder => GetFolder(folder));
        }

        private Dictionary<string, object> GetFolder(TriggerScopeFolderModel folder)
        {
            // The `?.ToString()` turns a null translator result into a null string instead of
            // throwing.
            var folderString = FolderPathTranslator.Value.GetVal(folder.ParentGuidForVolatileFolder)?.ToString();
            var subFolderString = folder.RelativePathForVolatileFolder;
            // A volatile folder path is preferred whenever both parts are non-empty. For example,
            // parent text "Root\Servers" and relative path "Web" give "Root\Servers\Web". If
            // either part is empty, the path comes from translating `FolderGuid` instead.
            var result = !folderString.IsNullOrEmpty() && !subFolderString.IsNullOrEmpty() ? string.Join("\\", folderString, subFolderString) : FolderPathTranslator.Value.GetVal(folder.FolderGuid)?.ToString();
            return new Dictionary<string, object>
            {
                ["Folder"] = result
            };
        }

        /// <summary>
        /// Audits the action list, formatting each action with `GetTriggerActions`. Change
        /// detection goes through `CheckIfEqual`, keyed on `TriggerActionId`. A null action list
        /// gives a null entry.
        /// </summary>
        private IDictionary<string, object> Actions(IncidentTriggerModel before, IncidentTriggerModel after, out bool include)
        {
            var values = new Dictionary<string, object>();

            var actions = before.GetDifference(after,
                x => x.Actions,
                (triggerActions, p) => triggerActions?.Select(action => GetTriggerActions(action)),
                out include,
                (b, a) => CheckIfEqual<TriggerActionModel>(b, a, action => action.TriggerActionId));
            if (include)
            {
                values.Add("Actions", actions);
            }
            return values;
        }

        /// <summary>
        /// Treats two collection values as equal when `CompareCollections` returns no items in any
        /// of its three result sets.
        /// </summary>
        private static bool CheckIfEqual<T>(object before, object after, Func<T, object> keySelector)
        {
            // The `as` cast yields null both for null input and for any object that is not an
            // `IReadOnlyCollection<T>`. Either case falls back to an empty list, so a null
            // collection and an empty one reach the comparer as the same empty input.
            var beforeItems = before as IReadOnlyCollection<T> ?? new List<T>();
            var afterItems = after as IReadOnlyCollection<T> ?? new List<T>();
            // The after list is passed first and the before list second. `ToList` gives the
            // comparer concrete lists even when the inputs are other read-only collection types.
            var comparison = CollectionComparer<T>.CompareCollections(afterItems.ToList(), beforeItems.ToList(), keySelector);
            return !comparison.Item1.Any() && !comparison.Item2.Any() && !comparison.Item3.Any();
        }

        /// <summary>
        /// Builds one action's audit entry from its type, properties, resend behavior and template.
        /// The translated type and template name come from their lazy translators.
        /// </summary>
        private object GetTriggerActions(TriggerActionModel action)
        {
            var result = new Dictionary<string, object>
            {
                ["Action Type"] = ActionTypeTranslator.Value.GetVal(action.TriggerActionType),
                ["Action Properties"] = action.Properties?.Select(propertyDef =>
                {
                    // A fresh `TriggerActionProperty` is created for each property, so the context
                    // filled from one property never carries over to the next.
                    TriggerActionProperty coreActionProperties = new TriggerActionProperty();
                    coreActionProperties.FillFromCoreModel(propertyDef);
                    return new Dictionary<string, object>
                    {
                        ["Value"] = FollowUpActionTranslator.Value.GetVal(propertyDef.Value, coreActionProperties),
                        ["Name"] = propertyDef.Name
                    };
                }),
                ["Resend Behavior"] = new Dictionary<string, object>
                {
                    ["Interval"] = action.ResendBehavior?.Interval,
                    ["Max Repetitions"] = action.ResendBehavior?.MaxRepetitions
                },
                ["Template Name"] = TemplateIdTranslator.Value.GetVal(action.TemplateId)
            };
            // The result can hold deferred sequences, so property translation happens later,
            // whenever the audit output is enumerated.
            return result;
        }
    }
}
