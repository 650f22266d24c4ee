/*
 * Holds one incident trigger's configuration as a mutable value object and gives it value
 * equality. The constructor copies every argument into a settable property. It replaces null
 * folder and action collections with empty lists, so a freshly built instance never exposes null
 * there. GetKey exposes the trigger id as the model's key. Equals compares every instance
 * property, treating the folder and action collections as unordered by sorting both sides first.
 * The typed Equals routes through the object overload so both paths agree, and GetHashCode folds
 * the same properties into one integer.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.Incidents;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.ConfigurationModels.Models.Triggers
{
    public class IncidentTriggerModel : ICoreKeyedModel, IEquatable<IncidentTriggerModel>
    {
        /// <summary>
        /// Scalar and settings arguments are stored as given, including null settings objects; only
        /// the three collections get an empty default. Collections are assigned by reference, so
        /// later changes to a caller's list show through this model.
        /// </summary>
        public IncidentTriggerModel(string triggerId, string triggerName, eIncidentType triggerType, ComputerDownSettingsModel computerDownProperties, SessionStateChangedSettingsModel sessionStateChangedProperties, StressRecordTriggerSettingsModel triggerStressRecordSettings, AdvancedTriggerSettingsModel advancedTriggerSettings, ScheduleTriggerSettingsModel triggerScheduleSettings, IReadOnlyCollection<TriggerScopeFolderModel> triggerScopeIncludedFolders, IReadOnlyCollection<TriggerScopeFolderModel> triggerScopeExcludedFolders, string tableName, DateTime creationTime, DateTime lastModifiedTime, string description, string filter, bool enabled, IReadOnlyCollection<TriggerActionModel> actions, TimeSpan minTimeBetweenIncidents, string incidentScheduleId, bool isCommon)
        {
            TriggerId = triggerId;
            TriggerName = triggerName;
            TriggerType = triggerType;
            ComputerDownProperties = computerDownProperties;
            SessionStateChangedProperties = sessionStateChangedProperties;
            TriggerStressRecordSettings = triggerStressRecordSettings;
            AdvancedTriggerSettings = advancedTriggerSettings;
            TriggerScheduleSettings = triggerScheduleSettings;
            TriggerScopeIncludedFolders = triggerScopeIncludedFolders ?? new List<TriggerScopeFolderModel>();
            TriggerScopeExcludedFolders = triggerScopeExcludedFolders ?? new List<TriggerScopeFolderModel>();
            TableName = tableName;
            CreationTime = creationTime;
            LastModifiedTime = lastModifiedTime;
            Description = description;
            Filter = filter;
            Enabled = enabled;
            Actions = actions ?? new List<TriggerActionModel>();
            MinTimeBetweenIncidents = minTimeBetweenIncidents;
            IncidentScheduleId = incidentScheduleId;
            IsCommon = isCommon;
        }

        /// <summary>
        /// Being static, this value belongs to the type rather than to an instance and takes no
        /// part in Equals or GetHashCode.
        /// </summary>
        public static int ConfigurationVersion { get; } = 9;
        public string TriggerId { get; set; }

        public string TriggerName { get; set; }

        public eIncidentType TriggerType { get; set; }

        public ComputerDownSettingsModel ComputerDownProperties { get; set; }


        public SessionStateChangedSettingsModel SessionStateChangedProperties { get; set; }

        public StressRecordTriggerSettingsModel TriggerStressRecordSettings { get; set; }

        public AdvancedTriggerSettingsModel AdvancedTriggerSettings { get; set; }

        public ScheduleTriggerSettingsModel TriggerScheduleSettings { get; set; }

        /// <summary>
        /// Can still be set to null after construction; Equals treats a null collection the same as
        /// an empty one.
        /// </summary>
        public IReadOnlyCollection<TriggerScopeFolderModel> TriggerScopeIncludedFolders { get; set; }

        public IReadOnlyCollection<TriggerScopeFolderModel> TriggerScopeExcludedFolders { get; set; }

        public string TableName { get; set; }

        /// <summary>
        /// Equality here uses DateTime ==, which compares ticks only, so equal ticks with a
        /// different Kind still match.
        /// </summary>
        public DateTime CreationTime { get; set; }

        public DateTime LastModifiedTime { get; set; }

        public string Description { get; set; }

        public string Filter { get; set; }

        public bool Enabled { get; set; }

        public IReadOnlyCollection<TriggerActionModel> Actions { get; set; }

        /// <summary>This is the "cooldown" interval</summary>
        public TimeSpan MinTimeBetweenIncidents { get; set; }

        public string IncidentScheduleId { get; set; }

        public bool IsCommon { get; set; }

        /// <summary>
        /// Satisfies ICoreKeyedModel with TriggerId alone, so two triggers with the same id share a
        /// key even when Equals reports them as different.
        /// </summary>
        public string GetKey()
        {
            return TriggerId;
        }

        public override bool Equals(object obj)
        {
            // Anything that is not an IncidentTriggerModel, including null, falls through to the
            // final return false.
            if (obj is IncidentTriggerModel trigger)
            {
                // Every instance property is compared, timestamps included, so two otherwise
                // identical triggers saved at different times are unequal. Folder lists are sorted
                // by FolderGuid and actions by TriggerActionId before SequenceEqual. For example,
                // actions [B, A] and [A, B] match, provided each sorted pair's own Equals agrees.
                // Strings use ordinal ==, so case differences count.
                if (TriggerId == trigger.TriggerId
                    && TriggerName == trigger.TriggerName
                    && TriggerType == trigger.TriggerType
                    && EqualityComparer<ComputerDownSettingsModel>.Default.Equals(ComputerDownProperties, trigger.ComputerDownProperties)
                    && EqualityComparer<SessionStateChangedSettingsModel>.Default.Equals(SessionStateChangedProperties, trigger.SessionStateChangedProperties)
                    && EqualityComparer<StressRecordTriggerSettingsModel>.Default.Equals(TriggerStressRecordSettings, trigger.TriggerStressRecordSettings)
                    && EqualityComparer<AdvancedTriggerSettingsModel>.Default.Equals(AdvancedTriggerSettings, trigger.AdvancedTriggerSettings)
                    && EqualityComparer<ScheduleTriggerSettingsModel>.Default.Equals(TriggerScheduleSettings, trigger.TriggerScheduleSettings)
                    && (TriggerScopeIncludedFolders?.OrderBy(x => x.FolderGuid) ?? Enumerable.Empty<TriggerScopeFolderModel>())
                        .SequenceEqual((trigger.TriggerScopeIncludedFolders?.OrderBy(x => x.FolderGuid) ?? Enumerable.Empty<TriggerScopeFolderModel>()))
                    && (TriggerScopeExcludedFolders?.OrderBy(x => x.FolderGuid) ?? Enumerable.Empty<TriggerScopeFolderModel>())
                        .SequenceEqual((trigger.TriggerScopeExcludedFolders?.OrderBy(x => x.FolderGuid) ?? Enumerable.Empty<TriggerScopeFolderModel>()))
                    && TableName == trigger.TableName
                    && CreationTime == trigger.CreationTime
                    && LastModifiedTime == trigger.LastModifiedTime
                    && Description == trigger.Description
                    && Filter == trigger.Filter
                    && Enabled == trigger.Enabled
                    && (Actions?.OrderBy(x => x.TriggerActionId) ?? Enumerable.Empty<TriggerActionModel>())
                        .SequenceEqual((trigger.Actions?.OrderBy(x => x.TriggerActionId) ?? Enumerable.Empty<TriggerActionModel>()))
                    && MinTimeBetweenIncidents.Equals(trigger.MinTimeBetweenIncidents)
                    && IncidentScheduleId == trigger.IncidentScheduleId
                    && IsCommon == trigger.IsCommon)
                {
                    return true;
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Starts from a fixed seed and, for each property, multiplies the running value by a
            // constant before adding that property's hash. In an unchecked context the arithmetic
            // wraps instead of throwing. EqualityComparer.Default returns 0 for a null member, so
            // null settings or strings are safe to hash.
            var hashCode = -206813287;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TriggerId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TriggerName);
            hashCode = hashCode * -1521134295 + TriggerType.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<ComputerDownSettingsModel>.Default.GetHashCode(ComputerDownProperties);
            hashCode = hashCode * -1521134295 + EqualityComparer<SessionStateChangedSettingsModel>.Default.GetHashCode(SessionStateChangedProperties);
            hashCode = hashCode * -1521134295 + EqualityComparer<StressRecordTriggerSettingsModel>.Default.GetHashCode(TriggerStressRecordSettings);
            hashCode = hashCode * -1521134295 + EqualityComparer<AdvancedTriggerSettingsModel>.Default.GetHashCode(AdvancedTriggerSettings);
            hashCode = hashCode * -1521134295 + EqualityComparer<ScheduleTriggerSettingsModel>.Default.GetHashCode(TriggerScheduleSettings);
            hashCode = hashCode * -1521134295 + EqualityComparer<IReadOnlyCollection<TriggerScopeFolderModel>>.Default.GetHashCode(TriggerScopeIncludedFolders);
            hashCode = hashCode * -1521134295 + EqualityComparer<IReadOnlyCollection<TriggerScopeFolderModel>>.Default.GetHashCode(TriggerScopeExcludedFolders);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TableName);
            hashCode = hashCode * -1521134295 + CreationTime.GetHashCode();
            hashCode = hashCode * -1521134295 + LastModifiedTime.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Filter);
            hashCode = hashCode * -1521134295 + Enabled.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<IReadOnlyCollection<TriggerActionModel>>.Default.GetHashCode(Actions);
            hashCode = hashCode * -1521134295 + MinTimeBetweenIncidents.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(IncidentScheduleId);
            hashCode = hashCode * -1521134295 + IsCommon.GetHashCode();
            return hashCode;
        }

        public bool Equals(IncidentTriggerModel other)
        {
            // Casting to object sends the call to the override above, so a null argument returns
            // false instead of throwing.
            return Equals((object)other);
        }
    }
}
