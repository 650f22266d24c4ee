/*
 * Holds one incident trigger's settings: its id, type, filter XML, table, scope folders, follow-up
 * actions and per-type settings objects. The default constructor builds a new enabled trigger. The
 * copy constructor builds a common skeleton whose Enabled and MinTimeBetweenIncidents hold the
 * values that MergeCommonConfigurationElement treats as unassigned. FillValidChangedField then
 * overlays a custom item onto that instance, member by member, through the same merge predicate.
 * The filter helpers parse Filter through FilterNodeDescriptor.FilterFromXml and read its atomic
 * nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.General;
using CalnoRix.ZalriVio.Schema.Expressions;
using CalnoRix.Collections;
using CalnoRix.Core.Auditing;
using CalnoRix.Reflection;



using System.Diagnostics.CodeAnalysis;

#pragma warning disable CS0108, CS0114

namespace CalnoRix.ZalriVio.Client
{
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    public class IncidentTriggerConfig : IKeyedItem, IConfigurationAuditElementWithType
    {
        #region ctor
        /// <summary>
        /// Sets up a new trigger with a fresh GUID key, the current UTC time, a five-minute gap
        /// between incidents and Enabled set to 1. Its scope holds a single included folder whose
        /// FolderGuid is Guid.Empty.
        /// </summary>
        public IncidentTriggerConfig()
        {
            CreationTime = DateTime.UtcNow;

            TriggerID = Guid.NewGuid().ToString();
            MinTimeBetweenIncidents = TimeSpan.FromMinutes(5);
            Enabled = 1; // True
            TriggerScopeIncludedFolders = new KeyedConfigurationCollection<TriggerScopeFolder>() { new TriggerScopeFolder() { FolderGuid = Guid.Empty.ToString() } };
        }

        /// <summary>
        /// Copies only the key, type, creation time and actions from configItem, and marks the copy
        /// as common. Every other member keeps its default, so TriggerScopeIncludedFolders and the
        /// settings objects stay null.
        /// </summary>
        public IncidentTriggerConfig(IncidentTriggerConfig configItem)
        {
            TriggerID = configItem.TriggerID;
            TriggerType = configItem.TriggerType;
            CreationTime = configItem.CreationTime;
            IsCommon = true;

            // Enabled -1 and a TimeSpan of long.MinValue ticks (equal to TimeSpan.MinValue) are
            // the values the MergeCommonConfigurationElement predicate reports as not set.
            Enabled = -1;
            MinTimeBetweenIncidents = new TimeSpan(long.MinValue);

            #region copy actions

            // Actions is a new collection even when configItem.Actions is null. Each action is a
            // fresh TriggerAction filled through Synchronize, so the copy does not hold
            // configItem's action instances.
            Actions = new KeyedConfigurationCollection<TriggerAction>();
            if (null != configItem.Actions)
            {
                foreach (var action in configItem.Actions.Values)
                {
                    var newAction = new TriggerAction();
                    newAction.Synchronize(action);
                    Actions.Add(newAction);
                }
            }

            #endregion
        }


        #endregion ctor


        /// <summary>
        /// This is the collection key; GetKey and ObjectGuid both return it.
        /// </summary>
        [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
        public string TriggerID { get; set; }

        [Obsolete("Please use properties 'TriggerScopeExcludedFolders' and 'TriggerScopeIncludedFolders' to control the scope of the trigger.")]
        [ConfigAttribute(IsShouldAudit = false)]
        [IncludeIntoTriggersExport]
        public bool IsVolatileFolder { get; set; }

        [ConfigAttribute(AuditOnUpdate = true, AuditName = "Trigger Name")]
        [IncludeIntoTriggersExport]
        public string TriggerName { get; set; }

        /// <summary>
        /// More info at <see cref="Client.TriggerType"/>
        /// </summary>
        [ConfigAttribute(AuditOnUpdate = true, AuditValTranslator = typeof(EnumValTranslator<eIncidentType>))]
        public int TriggerType { get; set; }

        /// <summary>
        /// More info at <see cref="Client.TriggerType"/>
        /// </summary>
        [IncludeIntoTriggersExport]
        public eIncidentType TriggerTypeEnum
        {
            // A plain cast with no range check, so a TriggerType with no named eIncidentType
            // member passes through unchanged.
            get { return (eIncidentType)TriggerType; }
            set { TriggerType = (int)value; }
        }

        public string SubType
        {
            // For an int with no named member, Enum.ToString yields the number as text, for
            // example "999".
            get { return (((eIncidentType)TriggerType).ToString()); }
        }

        #region trigger specific sertiings

        [ConfigElementAttribute]
        [IncludeIntoTriggersExport]
        public ComputerDownSettings ComputerDownProperties { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigElementAttribute]
        public SessionStateChangedSettings SessionStateChangedProperties { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigElementAttribute]
        public StressRecordTriggerSettings TriggerStressRecordSettings { get; set; }

        [ConfigElementAttribute]
        [IncludeIntoTriggersExport]
        public AdvancedTriggerSettings AdvancedTriggerSettings { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigElement(Category = "ScheduledTriggersSettings")]
        public ScheduleTriggerSettings TriggerScheduleSettings { get; set; }

        #endregion trigger specific sertiings

        public static string DummyFolderId
        {
            // A fixed placeholder id, used as the initial value of FolderID in both constructors.
            get { return "badf00d0-bad0-bad0-bad0-badf00dbad00"; }
        }

        [Obsolete("Please use properties 'TriggerScopeExcludedFolders' and 'TriggerScopeIncludedFolders' to control the scope of the trigger.")]
        [IncludeIntoTriggersExport]
        [ConfigAttribute(IsShouldAudit = false)]
        public string FolderID { get; set; } = DummyFolderId;


        [Obsolete("Please use properties 'TriggerScopeExcludedFolders' and 'TriggerScopeIncludedFolders' to control the scope of the trigger.")]
        [IncludeIntoTriggersExport]
        [ConfigAttribute(IsShouldAudit = false)]
        public short IncludeSubFolders { get; set; }

        [Obsolete("Please use properties 'TriggerScopeExcludedFolders' and 'TriggerScopeIncludedFolders' to control the scope of the trigger.", false)]
        [IncludeIntoTriggersExport]
        [ConfigElement(IsCollection = true, IsShouldAudit = false)]
        public KeyedConfigurationCollection<TriggerFolderAssignment> ScopeFolders { get; set; }


        /// <summary>
        /// List of included folders
        /// </summary>
        [ConfigElement(Category = "TriggerScopeFolders", IsCollection = true, AuditName = "Trigger Scope - Included Folders", AuditOnUpdate = true)]
        [IncludeIntoTriggersExport]
        public KeyedConfigurationCollection<TriggerScopeFolder> TriggerScopeIncludedFolders { get; set; }

        /// <summary>
        /// List of excluded folders
        /// </summary>
        [IncludeIntoTriggersExport]
        [ConfigElement(Category = "TriggerScopeFolders", IsCollection = true, AuditName = "Trigger Scope - Excluded Folders", AuditOnUpdate = true)]
        public KeyedConfigurationCollection<TriggerScopeFolder> TriggerScopeExcludedFolders { get; set; }


        [IncludeIntoTriggersExport]
        [ConfigAttribute]
        public string TableName
        {
            get;
            set;
        }

        [ConfigAttribute(IsShouldAudit = false)]
        public DateTime CreationTime { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(IsShouldAudit = false)]
        public DateTime LastModifiedTime { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        [IncludeIntoTriggersExport]
        public string Description { get; set; }

        [ConfigAttribute(AuditValTranslator = typeof(IFilterNodeDescriptorTranslator), AuditOnUpdate = true, AuditName = "Filter To", Category = "IncidentFilter")]
        [IncludeIntoTriggersExport]
        public string Filter { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditValTranslator = typeof(ITranslateEnabled))]
        public short Enabled { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigElement(IsCollection = true, AuditName = "FollowUpActions", AuditOnUpdate = true)]
        public KeyedConfigurationCollection<TriggerAction> Actions { get; set; }

        /// <summary>
        /// Time that has to pass before a condition is matched again after a trigger has been fired.
        /// </summary>
        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditName = "Duration")]
        public TimeSpan MinTimeBetweenIncidents { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditValTranslator = typeof(ScheduleNameTranslator), AuditName = "OperatingTimes Name")]
        public string IncidentScheduleID { get; set; }


        [ConfigAttribute(AuditValTranslator = typeof(TranslateSource), AuditName = "Source", AuditOnUpdate = true)]
        public bool IsCommon { get; set; }

        public bool IsScheduledTrigger
        {
            get { return TriggerTypeEnum == eIncidentType.Scheduled; }
        }

        public string ObjectType { get { return "Settings"; } }

        public static bool HasChanges(IncidentTriggerConfig mostRecentConfig, IncidentTriggerConfig refrenceConfig, out ApplicationPendingChangesInfo changes)
        {
            // The update list is built by ConfigurationAdapter from the two configs. The method
            // returns true exactly when that list is not empty, and the list is handed back
            // through changes either way.
            changes = ConfigurationAdapter<IncidentTriggerConfig>.GetElementUpdates(mostRecentConfig, refrenceConfig);
            return !changes.IsEmpty;
        }

        /// <summary>
        /// Returns list of columns that were used/might be used for that trigger filter.
        /// If there is not such filter - returns null.
        /// </summary>
        /// <returns></returns>
        public List<string> GetFilterProperties()
        {
            // A null result from parsing, or a null oAtomicNodes, makes this method return null
            // rather than an empty list.
            var rootNode = FilterNodeDescriptor.FilterFromXml(Filter);
            if (null == rootNode) return null;

            var atomicNodes = rootNode.oAtomicNodes;
            if (null == atomicNodes) return null;

            // Takes each atomic node's sAttribute without removing duplicates. A filter with two
            // conditions on the same column lists that column twice.
            var attributes = atomicNodes.Select(eachNode => eachNode.Value.sAttribute);
            if (null == attributes) return null;

            return attributes.ToList();
        }

        /// <summary>
        /// Returns filter values of the trigger if it matches to the parameter.
        /// Example: for Trigger of type: (Application = Excel) will return the value 'Excel'.
        /// For complex filter - will return a list of the all relevant values for that attribute.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetFilterPropertiesByAttribute(string attrib)
        {
            // Like GetFilterProperties, this returns null when the filter does not parse or has no
            // atomic nodes.
            var rootNode = FilterNodeDescriptor.FilterFromXml(Filter);
            if (null == rootNode) return null;

            var atomicNodes = rootNode.oAtomicNodes;
            if (null == atomicNodes) return null;

            // Matching uses string.Equals, which is ordinal and case-sensitive, so "Application"
            // does not match "application". Every node on the attribute adds its sComparableValue,
            // so (Application = Excel OR Application = Word) yields both values.
            var columnValues = atomicNodes.Where(eachNode => eachNode.Value.sAttribute.Equals(attrib)).Select(eachNode => eachNode.Value.sComparableValue);

            return columnValues.ToList();
        }

        public string GetKey()
        {
            return TriggerID;
        }

        public string ObjectGuid
        {
            get { return this.TriggerID; }
        }

        public string Type
        {
            get { return "Trigger"; }
        }

        public string ObjectPath
        {
            get { return String.Empty; }
        }

        public string sName
        {
            get { return this.TriggerName; }
        }

        public IncidentTriggerConfig Clone()
        {
            // The copy is made by ConfigManager.CloneElement rather than by either constructor.
            return ConfigManager.CloneElement<IncidentTriggerConfig>(this);
        }

        public void ChangeTableName(string tableName)
        {
            // Comparison ignores case, so renaming "Incidents" to "INCIDENTS" keeps the existing
            // filter.
            if (string.Equals(TableName, tableName, StringComparison.OrdinalIgnoreCase))
                return;

            TableName = tableName;
            // A new table clears Filter and, when present, AdvancedTriggerSettings.FromFilter, so
            // no filter built for the previous table stays attached.
            Filter = string.Empty; //reset the filter
            if (AdvancedTriggerSettings != null)
                AdvancedTriggerSettings.FromFilter = string.Empty;
        }

        /// <summary>
        /// Overlays customItem onto this common item: actions first, then top-level attributes,
        /// then each settings element, then the scope folders.
        /// </summary>
        public void FillValidChangedField(IncidentTriggerConfig customItem)//I169258
        {
            // copy actions 
            if (customItem.Actions != null)
            {
                if (Actions == null)
                {
                    // With no common actions, this takes customItem's collection object itself
                    // rather than a copy.
                    Actions = customItem.Actions;
                }
                else
                {
                    // Reconciles actions by TriggerActionID. If this holds A and B and the custom
                    // holds B and C, B is merged field by field, C is added and A is removed.
                    List<TriggerAction> toDelete = new List<TriggerAction>();
                    if (Actions == null)
                        return;
                    foreach (var action in Actions.Values)
                    {
                        TriggerAction customAction;
                        if (customItem.Actions.TryGetValue(action.TriggerActionID, out customAction))
                        {
                            //we have custom
                            action.FillValidChangedField(customAction);
                        }
                        else
                        {
                            //we dont have custom
                            toDelete.Add(action);
                        }
                    }
                    //We have change status for common.
                    foreach (var action in customItem.Actions.Values)
                    {
                        if (!Actions.ContainsKey(action.TriggerActionID))
                        {
                            // The custom action instance is inserted as it is, not copied.
                            Actions[action.TriggerActionID] = action;
                        }
                    }
                    // Removals run after the loop above so Actions is not changed while its Values
                    // are being enumerated.
                    foreach (var action in toDelete)
                    {
                        Actions.Remove(action.GetKey());
                    }
                }

            }

            // Applies the merge predicate to this object's own attributes, before the settings
            // elements are handled one by one.
            MergeCommonConfigurationElement(this, customItem);

            #region  ConfigurationElement defaults
            // Each settings element follows the same rule: a null common element takes
            // customItem's object by reference, and otherwise the two are merged member by member.
            // This also runs when customItem's element is null.
            if (ComputerDownProperties == null)
                this.ComputerDownProperties = customItem.ComputerDownProperties;
            else
                MergeCommonConfigurationElement(this.ComputerDownProperties, customItem.ComputerDownProperties);

            if (this.SessionStateChangedProperties == null)
                this.SessionStateChangedProperties = customItem.SessionStateChangedProperties;
            else
                MergeCommonConfigurationElement(this.SessionStateChangedProperties, customItem.SessionStateChangedProperties);

            if (this.TriggerScheduleSettings == null)
                this.TriggerScheduleSettings = customItem.TriggerScheduleSettings;
            else
                MergeCommonConfigurationElement(this.TriggerScheduleSettings, customItem.TriggerScheduleSettings);

            if (this.AdvancedTriggerSettings == null)
                this.AdvancedTriggerSettings = customItem.AdvancedTriggerSettings;
            else
                MergeCommonConfigurationElement(this.AdvancedTriggerSettings, customItem.AdvancedTriggerSettings);

            if (this.TriggerStressRecordSettings == null)
                this.TriggerStressRecordSettings = customItem.TriggerStressRecordSettings;
            else
                MergeCommonConfigurationElement(this.TriggerStressRecordSettings, customItem.TriggerStressRecordSettings);
            #endregion

            // Scope lists are replaced wholesale by customItem's, not merged.
            this.TriggerScopeIncludedFolders = customItem.TriggerScopeIncludedFolders;
            this.TriggerScopeExcludedFolders = customItem.TriggerScopeExcludedFolders;
            // Only when both lists end up null or empty is the default single Guid.Empty included
            // folder restored. An empty included list alongside a non-empty excluded list is left
            // as it is.
            if (TriggerScopeIncludedFolders == null || TriggerScopeIncludedFolders.Count == 0)
            {
                if (TriggerScopeExcludedFolders == null || TriggerScopeExcludedFolders.Count == 0)
                {
                    this.TriggerScopeIncludedFolders = new KeyedConfigurationCollection<TriggerScopeFolder>() { new TriggerScopeFolder() { FolderGuid = Guid.Empty.ToString() } };
                }
            }
        }

        /// <summary>
        /// Passes customItem, commonItem and a per-member predicate to
        /// ConfigManager.SyncElementAttributes. The predicate reports whether customItem's value
        /// counts as assigned.
        /// </summary>
        public static void MergeCommonConfigurationElement<T>(T commonItem, T customItem)
        {
            ConfigManager.SyncElementAttributes(customItem, commonItem, (customAttr, commonAttr, memberType) =>
            {
                // for reference types - nulls should be overridden
                if (!memberType.IsValueType)
                    return customAttr != null;

                // TimeSpan.MinValue is the unassigned marker, matching the value set by the copy
                // constructor.
                if (memberType == typeof(TimeSpan))
                    return ((TimeSpan)customAttr) != TimeSpan.MinValue;

                // DateTime.MinValue, the default for an unset DateTime, counts as unassigned.
                if (memberType == typeof(DateTime))
                    return ((DateTime)customAttr) != DateTime.MinValue;

                // extracting numeric value if assigned
                if (!global::CalnoRix.Configuration.Security.ObjectTypeResolver.IsNumeric(customAttr) || !(Convert.ToInt32(customAttr) == -1))
                    return true;
                // Reached only for a numeric value equal to -1, such as Enabled -1 from the copy
                // constructor. A value of 0 or 1 counts as assigned.
                return false;
            });
        }


        #region IGridItem Members

        public string GetDescriptionItem()
        {
            return TriggerName;
        }

        public ConfigurationItemIconType GetIconType()
        {
            return ConfigurationItemIconType.Trigger;
        }

        #endregion
    }
}
