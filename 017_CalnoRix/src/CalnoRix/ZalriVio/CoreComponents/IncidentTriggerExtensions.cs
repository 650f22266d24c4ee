using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.Triggers;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// This class contains the conversion methods between the "legacy" ZalriVio models and their core counterparts.
    /// </summary>
    public static class IncidentTriggerExtensions
    {
        #region Legacy --> Modern

        /// <summary>
        /// Returns a collection of core incident trigger models with the data of <paramref name="legacyModels"/>.
        /// </summary>
        /// <param name="legacyModels">The legacy models.</param>
        public static IReadOnlyCollection<IncidentTriggerModel> ToCoreModels(this IEnumerable<IncidentTriggerConfig> legacyModels) => legacyModels?.Select(ToCoreModel).ToList();

        /// <summary>
        /// Returns a core incident trigger model with the data of <paramref name="legacyModel"/>.
        /// </summary>
        /// <param name="legacyModel">The legacy model.</param>
        public static IncidentTriggerModel ToCoreModel(this IncidentTriggerConfig legacyModel)
        {
            // A null input gives null rather than an empty model. ToCoreModels likewise returns
            // null for a null sequence and keeps null entries as nulls.
            if (legacyModel == null)
            {
                return null;
            }

            // Only an Enabled value of exactly 1 counts as enabled. Any other short value becomes
            // false. FillFromCoreModel writes back only 1 or 0, so a round trip turns other values
            // into 0.
            return new IncidentTriggerModel(
                legacyModel.TriggerID,
                legacyModel.TriggerName,
                legacyModel.TriggerTypeEnum,
                legacyModel.ComputerDownProperties.ToCoreModel(),
                legacyModel.SessionStateChangedProperties.ToCoreModel(),
                legacyModel.TriggerStressRecordSettings.ToCoreModel(),
                legacyModel.AdvancedTriggerSettings.ToCoreModel(),
                legacyModel.TriggerScheduleSettings.ToCoreModel(),
                legacyModel.TriggerScopeIncludedFolders.ToCoreModel(),
                legacyModel.TriggerScopeExcludedFolders.ToCoreModel(),
                legacyModel.TableName,
                legacyModel.CreationTime,
                legacyModel.LastModifiedTime,
                legacyModel.Description,
                legacyModel.Filter,
                legacyModel.Enabled == 1,
                legacyModel.Actions.ToCoreModel(),
                legacyModel.MinTimeBetweenIncidents,
                legacyModel.IncidentScheduleID,
                legacyModel.IsCommon);
        }

        /// <summary>
        /// The nested settings may be absent, so null maps to null here and in the next three
        /// converters.
        /// </summary>
        private static ComputerDownSettingsModel ToCoreModel(this ComputerDownSettings legacyModel) => legacyModel == null ? null : new ComputerDownSettingsModel(legacyModel.ReasonEnum, legacyModel.TriggerMDT);
        private static SessionStateChangedSettingsModel ToCoreModel(this SessionStateChangedSettings legacyModel) => legacyModel == null ? null : new SessionStateChangedSettingsModel(legacyModel.FromSateEnum, legacyModel.ToStateEnum, legacyModel.TriggerMDT);
        private static StressRecordTriggerSettingsModel ToCoreModel(this StressRecordTriggerSettings legacyModel) => legacyModel == null ? null : new StressRecordTriggerSettingsModel(legacyModel.TriggerStressLevelEnum, legacyModel.TriggerStressMDT, legacyModel.TriggerStressRecordTypeEnum);
        private static AdvancedTriggerSettingsModel ToCoreModel(this AdvancedTriggerSettings legacyModel) => legacyModel == null ? null : new AdvancedTriggerSettingsModel(legacyModel.TriggerStressRecordTypeEnum, legacyModel.TriggerStressMDT, legacyModel.FromFilter, legacyModel.IncludeComputers, (global::ZalriVio.Common.Enums.TimeUnits)legacyModel.TimeUnitsEnum);

        /// <summary>
        /// Returns a core schedule trigger settings model with the data of <paramref name="legacyModel"/>.
        /// </summary>
        /// <param name="legacyModel">The legacy model.</param>
        public static ScheduleTriggerSettingsModel ToCoreModel(this ScheduleTriggerSettings legacyModel)
        {
            if (legacyModel == null)
            {
                return null;
            }

            return new ScheduleTriggerSettingsModel(
                legacyModel.ScheduleTypeEnum,
                (global::ZalriVio.Common.Enums.TimeUnits)legacyModel.TimeUnitsEnum,
                legacyModel.TriggerStressMDT,
                legacyModel.TriggerRecordTypeEnum,
                legacyModel.StartTime,
                legacyModel.EndTime,
                legacyModel.Interval,
                legacyModel.WeeklyDays.ToCoreModel(),
                legacyModel.monthlyBy,
                (global::ZalriVio.Common.Enums.eDateInternalFlags)legacyModel.MonthlyDaysEnum,
                legacyModel.WeeksEnum,
                legacyModel.MonthsEnum);
        }

        /// <summary>
        /// A null collection gives null, not an empty array, so callers must handle null for scope
        /// folders.
        /// </summary>
        private static IReadOnlyCollection<TriggerScopeFolderModel> ToCoreModel(this CalnoRix.Configuration.KeyedConfigurationCollection<TriggerScopeFolder> collection) => collection?.Values.Select(ToCoreModel).ToArray();
        /// <summary>
        /// There is no null check here. A null folder among the collection's Values throws a
        /// NullReferenceException instead of being skipped.
        /// </summary>
        private static TriggerScopeFolderModel ToCoreModel(this TriggerScopeFolder legacyModel) => new TriggerScopeFolderModel(legacyModel.FolderGuid, legacyModel.ParentGuidForVolatileFolder, legacyModel.RelativePathForVolatileFolder);
        /// <summary>
        /// A null actions collection gives null, not an empty collection.
        /// </summary>
        private static IReadOnlyCollection<TriggerActionModel> ToCoreModel(this CalnoRix.Configuration.KeyedConfigurationCollection<TriggerAction> collection) => collection?.Values.Select(ToCoreModel).ToArray();
        /// <summary>
        /// Guid.Parse throws if TriggerActionID is null or not a GUID string, so one malformed
        /// action makes the whole trigger fail to convert. Only a Disable value of exactly 1
        /// becomes true. Any other short, such as 2, maps to not disabled.
        /// </summary>
        private static TriggerActionModel ToCoreModel(this TriggerAction legacyModel) => new TriggerActionModel(legacyModel.Name, legacyModel.FriendlyName, System.Guid.Parse(legacyModel.TriggerActionID), legacyModel.TriggerActionTypeEnum, legacyModel.Disable == 1, legacyModel.IsCommon, legacyModel.Properties.ToCoreModel(), legacyModel.ResendBehavior.ToCoreModel(), legacyModel.IsAddObjectNameToSubject, legacyModel.IsAddTriggerNameToSubject, legacyModel.TemplateId);
        private static IReadOnlyCollection<ScheduledDayModel> ToCoreModel(this CalnoRix.Configuration.KeyedConfigurationCollection<ScheduledDay> collection) => collection?.Values.Select(ToCoreModel).ToArray();
        /// <summary>
        /// There is no null check here, so a null entry among the weekly days throws.
        /// </summary>
        private static ScheduledDayModel ToCoreModel(this ScheduledDay legacyModel) => new ScheduledDayModel(legacyModel.Day);
        private static IReadOnlyCollection<TriggerActionPropertyModel> ToCoreModel(this CalnoRix.Configuration.KeyedConfigurationCollection<TriggerActionProperty> collection) => collection?.Values.Select(ToCoreModel).ToArray();
        /// <summary>
        /// There is no null check here, so a null property entry throws.
        /// </summary>
        private static TriggerActionPropertyModel ToCoreModel(this TriggerActionProperty legacyModel) => new TriggerActionPropertyModel(legacyModel.Value, legacyModel.Name);
        /// <summary>
        /// Null resend behavior maps to null, and the interval and repetition count are copied
        /// unchanged.
        /// </summary>
        private static TriggerActionResendBehaviorModel ToCoreModel(this TriggerActionResendBehavior legacyModel) => legacyModel == null ? null : new TriggerActionResendBehaviorModel(legacyModel.Interval, legacyModel.MaxRepettions);

        #endregion

        #region Modern --> Legacy

        /// <summary>
        /// Creates a new legacy incident trigger config instance with the data of <paramref name="coreModel"/>.
        /// </summary>
        /// <param name="coreModel">The core model.</param>
        public static IncidentTriggerConfig CreateLegacyModel(this IncidentTriggerModel coreModel)
        {
            // This starts from a fresh config. Any null sub-settings are created by the
            // initializers in FillFromCoreModel, and collections are built by the merges.
            var model = new IncidentTriggerConfig();
            model.FillFromCoreModel(coreModel);

            return model;
        }

        /// <summary>
        /// Fills <paramref name="legacyModel"/> with the data of <paramref name="coreModel"/>.
        /// </summary>
        /// <param name="legacyModel">The legacy model to fill.</param>
        /// <param name="coreModel">The core model.</param>
        public static void FillFromCoreModel(this IncidentTriggerConfig legacyModel, IncidentTriggerModel coreModel)
        {
            // A null target is ignored quietly. A null coreModel is not checked, so with a
            // non-null target it throws a NullReferenceException on the first assignment below.
            if (legacyModel == null)
            {
                return;
            }

            legacyModel.TriggerID = coreModel.TriggerId;
            legacyModel.TriggerName = coreModel.TriggerName;
            legacyModel.TriggerTypeEnum = coreModel.TriggerType;
            // If the core sub-model is null, the existing legacy sub-object is left as it was, not
            // cleared. If the legacy sub-object is null, the lambda stores a new instance on the
            // parent before its fields are filled. Because it is the same reference, the values
            // filled afterwards show up on the parent.
            legacyModel.ComputerDownProperties.FillFromCoreModel(coreModel.ComputerDownProperties, x => legacyModel.ComputerDownProperties = x);
            legacyModel.SessionStateChangedProperties.FillFromCoreModel(coreModel.SessionStateChangedProperties, x => legacyModel.SessionStateChangedProperties = x);
            legacyModel.TriggerStressRecordSettings.FillFromCoreModel(coreModel.TriggerStressRecordSettings, x => legacyModel.TriggerStressRecordSettings = x);
            legacyModel.AdvancedTriggerSettings.FillFromCoreModel(coreModel.AdvancedTriggerSettings, x => legacyModel.AdvancedTriggerSettings = x);
            legacyModel.TriggerScheduleSettings.FillFromCoreModel(coreModel.TriggerScheduleSettings, x => legacyModel.TriggerScheduleSettings = x);
            // Folders are matched by FolderGuid, so a legacy entry with the same key is updated in
            // place through the callback. ToDictionary throws an ArgumentException if two core
            // folders share a FolderGuid.
            legacyModel.TriggerScopeIncludedFolders = ChangesetMerger.SyncFromDictionary(legacyModel.TriggerScopeIncludedFolders, coreModel.TriggerScopeIncludedFolders?.ToDictionary(static x => x.FolderGuid, static x => x), static (l, _, value) => l.FillFromCoreModel(value));
            legacyModel.TriggerScopeExcludedFolders = ChangesetMerger.SyncFromDictionary(legacyModel.TriggerScopeExcludedFolders, coreModel.TriggerScopeExcludedFolders?.ToDictionary(static x => x.FolderGuid, static x => x), static (l, _, value) => l.FillFromCoreModel(value));
            legacyModel.TableName = coreModel.TableName;
            legacyModel.CreationTime = coreModel.CreationTime;
            legacyModel.LastModifiedTime = coreModel.LastModifiedTime;
            legacyModel.Description = coreModel.Description;
            legacyModel.Filter = coreModel.Filter;
            // This stores 1 or 0 so that the legacy-to-core conversion, which tests for == 1,
            // reads the value back the same way.
            legacyModel.Enabled = (short)(coreModel.Enabled ? 1 : 0);
            // Actions are keyed by TriggerActionId.ToString(), the same text written to
            // TriggerActionID below. Duplicate action IDs in the core model make ToDictionary
            // throw.
            legacyModel.Actions = ChangesetMerger.SyncFromDictionary(legacyModel.Actions, coreModel.Actions?.ToDictionary(static x => x.TriggerActionId.ToString(), static x => x), static (l, _, value) => l.FillFromCoreModel(value));
            legacyModel.MinTimeBetweenIncidents = coreModel.MinTimeBetweenIncidents;
            legacyModel.IncidentScheduleID = coreModel.IncidentScheduleId;
            legacyModel.IsCommon = coreModel.IsCommon;
        }

        /// <summary>
        /// Fills <paramref name="legacyModel"/> with the data of <paramref name="coreModel"/>; if the legacy model is null, then a new one will be created using <paramref name="initializer"/>.
        /// </summary>
        /// <param name="legacyModel">An optional legacy model to fill.</param>
        /// <param name="coreModel">The core model.</param>
        /// <param name="initializer">An action that will be invoked to initialize the legacy model.</param>
        public static void FillFromCoreModel(this ComputerDownSettings legacyModel, ComputerDownSettingsModel coreModel, System.Action<ComputerDownSettings> initializer)
        {
            // A null core model means "no change". The existing legacy settings are kept rather
            // than removed, so a trigger cannot drop these settings through this path.
            if (coreModel == null)
            {
                return;
            }

            // Reassigning the parameter changes only the local variable. The parent sees the new
            // instance only because the initializer attaches it. Without that call the filled
            // object would be lost.
            if (legacyModel == null)
            {
                legacyModel = new ComputerDownSettings();
                initializer(legacyModel);
            }

            legacyModel.ReasonEnum = coreModel.Reason;
            legacyModel.TriggerMDT = coreModel.TriggerMdt;
        }

        /// <summary>
        /// Fills <paramref name="legacyModel"/> with the data of <paramref name="coreModel"/>; if the legacy model is null, then a new one will be created using <paramref name="initializer"/>.
        /// </summary>
        /// <param name="legacyModel">An optional legacy model to fill.</param>
        /// <param name="coreModel">The core model.</param>
        /// <param name="initializer">An action that will be invoked to initialize the legacy model.</param>
        public static void FillFromCoreModel(this SessionStateChangedSettings legacyModel, SessionStateChangedSettingsModel coreModel, System.Action<SessionStateChangedSettings> initializer)
        {
            if (coreModel == null)
            {
                return;
            }

            if (legacyModel == null)
            {
                legacyModel = new SessionStateChangedSettings();
                initializer(legacyModel);
            }

            legacyModel.FromSateEnum = coreModel.FromState;
            legacyModel.ToStateEnum = coreModel.ToState;
            legacyModel.TriggerMDT = coreModel.TriggerMdt;
        }

        /// <summary>
        /// Fills <paramref name="legacyModel"/> with the data of <paramref name="coreModel"/>; if the legacy model is null, then a new one will be created using <paramref name="initializer"/>.
        /// </summary>
        /// <param name="legacyModel">An optional legacy model to fill.</param>
        /// <param name="coreModel">The core model.</param>
        /// <param name="initializer">An action that will be invoked to initialize the legacy model.</param>
        public static void FillFromCoreModel(this StressRecordTriggerSettings legacyModel, StressRecordTriggerSettingsModel coreModel, System.Action<StressRecordTriggerSettings> initializer)
        {
            if (coreModel == null)
            {
                return;
            }

            if (legacyModel == null)
            {
                legacyModel = new StressRecordTriggerSettings();
                initializer(legacyModel);
            }

            legacyModel.TriggerStressMDT = coreModel.TriggerStressMdt;
            legacyModel.TriggerStressRecordTypeEnum = coreModel.TriggerStressRecordType;
            legacyModel.TriggerStressLevelEnum = coreModel.TriggerStressLevel;
        }

        /// <summary>
        /// Fills <paramref name="legacyModel"/> with the data of <paramref name="coreModel"/>; if the legacy model is null, then a new one will be created using <paramref name="initializer"/>.
        /// </summary>
        /// <param name="legacyModel">An optional legacy model to fill.</param>
        /// <param name="coreModel">The core model.</param>
        /// <param name="initializer">An action that will be invoked to initialize the legacy model.</param>
        public static void FillFromCoreModel(this AdvancedTriggerSettings legacyModel, AdvancedTriggerSettingsModel coreModel, System.Action<AdvancedTriggerSettings> initializer)
        {
            if (coreModel == null)
            {
                return;
            }

            if (legacyModel == null)
            {
                legacyModel = new AdvancedTriggerSettings();
                initializer(legacyModel);
            }

            legacyModel.TriggerStressMDT = coreModel.TriggerStressMdt;
            legacyModel.TriggerStressRecordTypeEnum = coreModel.TriggerStressRecordType;
            legacyModel.FromFilter = coreModel.FromFilter;
            legacyModel.IncludeComputers = coreModel.IncludeComputers;
            legacyModel.TimeUnitsEnum = (TimeUnits)coreModel.TimeUnits;
        }

        /// <summary>
        /// Fills <paramref name="legacyModel"/> with the data of <paramref name="coreModel"/>; if the legacy model is null, then a new one will be created using <paramref name="initializer"/>.
        /// </summary>
        /// <param name="legacyModel">An optional legacy model to fill.</param>
        /// <param name="coreModel">The core model.</param>
        /// <param name="initializer">An action that will be invoked to initialize the legacy model.</param>
        public static void FillFromCoreModel(this ScheduleTriggerSettings legacyModel, ScheduleTriggerSettingsModel coreModel, System.Action<ScheduleTriggerSettings> initializer)
        {
            // A null core schedule keeps the existing legacy schedule, including its weekly days.
            if (coreModel == null)
            {
                return;
            }

            if (legacyModel == null)
            {
                legacyModel = new ScheduleTriggerSettings();
                initializer(legacyModel);
            }

            legacyModel.ScheduleTypeEnum = coreModel.ScheduleType;
            legacyModel.TimeUnitsEnum = (TimeUnits)coreModel.TimeUnits;
            legacyModel.TriggerStressMDT = coreModel.TriggerStressMdt;
            legacyModel.TriggerRecordTypeEnum = coreModel.TriggerRecordType;
            legacyModel.StartTime = coreModel.StartTime;
            legacyModel.EndTime = coreModel.EndTime;
            legacyModel.Interval = coreModel.Interval;
            // Weekly days are keyed by the day's ToString(), so the same day listed twice in the
            // core model throws an ArgumentException from ToDictionary.
            legacyModel.WeeklyDays = ChangesetMerger.SyncFromDictionary(legacyModel.WeeklyDays, coreModel.WeeklyDays?.ToDictionary(static x => x.Day.ToString(), static x => x), static (l, _, value) => l.FillFromCoreModel(value));
            legacyModel.monthlyBy = coreModel.MonthlyBy;
            legacyModel.MonthlyDaysEnum = (eDateInternalFlags)coreModel.MonthlyDays;
            legacyModel.WeeksEnum = coreModel.Weeks;
            legacyModel.MonthsEnum = coreModel.Months;
        }

        /// <summary>
        /// Fills <paramref name="legacyModel"/> with the data of <paramref name="coreModel"/>.
        /// </summary>
        /// <param name="legacyModel">The legacy model to fill.</param>
        /// <param name="coreModel">The core model.</param>
        public static void FillFromCoreModel(this TriggerScopeFolder legacyModel, TriggerScopeFolderModel coreModel)
        {
            // A null core model leaves the folder unchanged. The legacy folder itself is not
            // null-checked and must be non-null.
            if (coreModel == null)
            {
                return;
            }

            legacyModel.FolderGuid = coreModel.FolderGuid;
            legacyModel.ParentGuidForVolatileFolder = coreModel.ParentGuidForVolatileFolder;
            legacyModel.RelativePathForVolatileFolder = coreModel.RelativePathForVolatileFolder;
        }

        /// <summary>
        /// Fills <paramref name="legacyModel"/> with the data of <paramref name="coreModel"/>.
        /// </summary>
        /// <param name="legacyModel">The legacy model to fill.</param>
        /// <param name="coreModel">The core model.</param>
        public static void FillFromCoreModel(this TriggerAction legacyModel, TriggerActionModel coreModel)
        {
            // A null core model leaves the action unchanged. The legacy action must be non-null,
            // or the first assignment throws.
            if (coreModel == null)
            {
                return;
            }

            legacyModel.Name = coreModel.Name;
            legacyModel.FriendlyName = coreModel.FriendlyName;
            // This must use the same string form as the dictionary key built for the parent's
            // Actions merge, so that the key and the stored ID agree.
            legacyModel.TriggerActionID = coreModel.TriggerActionId.ToString();
            legacyModel.TriggerActionTypeEnum = coreModel.TriggerActionType;
            // This uses the same 1/0 encoding that the reverse conversion reads with Disable == 1.
            legacyModel.Disable = (short)(coreModel.Disable ? 1 : 0);
            legacyModel.IsCommon = coreModel.IsCommon;
            // Properties are keyed by Name, so two core properties with the same name throw from
            // ToDictionary. A null Name throws a NullReferenceException from ToString().
            legacyModel.Properties = ChangesetMerger.SyncFromDictionary(legacyModel.Properties, coreModel.Properties?.ToDictionary(static x => x.Name.ToString(), static x => x), static (l, _, value) => l.FillFromCoreModel(value));
            // A null core resend behavior keeps any existing legacy resend behavior unchanged.
            legacyModel.ResendBehavior.FillFromCoreModel(coreModel.ResendBehavior, x => legacyModel.ResendBehavior = x);
            legacyModel.IsAddObjectNameToSubject = coreModel.IsAddObjectNameToSubject;
            legacyModel.IsAddTriggerNameToSubject = coreModel.IsAddTriggerNameToSubject;
            legacyModel.TemplateId = coreModel.TemplateId;
        }

        /// <summary>
        /// Fills <paramref name="legacyModel"/> with the data of <paramref name="coreModel"/>; if the legacy model is null, then a new one will be created using <paramref name="initializer"/>.
        /// </summary>
        /// <param name="legacyModel">An optional legacy model to fill.</param>
        /// <param name="coreModel">The core model.</param>
        /// <param name="initializer">An action that will be invoked to initialize the legacy model.</param>
        public static void FillFromCoreModel(this TriggerActionResendBehavior legacyModel, TriggerActionResendBehaviorModel coreModel, System.Action<TriggerActionResendBehavior> initializer)
        {
            if (coreModel == null)
            {
                return;
            }

            if (legacyModel == null)
            {
                legacyModel = new TriggerActionResendBehavior();
                initializer(legacyModel);
            }

            legacyModel.Interval = coreModel.Interval;
            legacyModel.MaxRepettions = coreModel.MaxRepetitions;
        }

        /// <summary>
        /// Fills <paramref name="legacyModel"/> with the data of <paramref name="coreModel"/>.
        /// </summary>
        /// <param name="legacyModel">The legacy model to fill.</param>
        /// <param name="coreModel">The core model.</param>
        public static void FillFromCoreModel(this TriggerActionProperty legacyModel, TriggerActionPropertyModel coreModel)
        {
            // A null core model leaves the property unchanged. The legacy property is assumed to
            // be non-null.
            if (coreModel == null)
            {
                return;
            }

            legacyModel.Name = coreModel.Name;
            legacyModel.Value = coreModel.Value;
        }

        /// <summary>
        /// Fills <paramref name="legacyModel"/> with the data of <paramref name="coreModel"/>.
        /// </summary>
        /// <param name="legacyModel">The legacy model to fill.</param>
        /// <param name="coreModel">The core model.</param>
        public static void FillFromCoreModel(this ScheduledDay legacyModel, ScheduledDayModel coreModel)
        {
            // A null core model leaves the day unchanged. The legacy day is assumed to be
            // non-null.
            if (coreModel == null)
            {
                return;
            }

            legacyModel.Day = coreModel.Day;
        }

        #endregion
    }
}
