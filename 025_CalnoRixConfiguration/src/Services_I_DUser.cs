/*
 * Supports checking and publishing configurations. UniqueRestrictionsTracker keeps elements
 * grouped by restriction id and reports elements whose unique keys collide. TypeCodeHelper turns a
 * value or a type into an ObjectTypeCode. PublishContext carries the state of one publish: pairs
 * of LDS and configuration elements are queued with QueueElement, then drained by
 * UpdatePendingElements or ImportPendingElements. Both phases add to CompletedSteps, and the
 * percentage is pushed to the LDS instance whenever it moves by more than two points. Progress is
 * only reported once CalculateTotalSteps has set a non-zero TotalSteps.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Security;
using CalnoRix.Configuration.Services;
using CalnoRix.Configuration.Services.LDS;


namespace CalnoRix.Configuration
{
    /// <summary>
    /// Indexes configuration elements by the ids of the restrictions they carry, with one
    /// RestrictionElements bucket per id, and checks each restriction for elements that share a
    /// unique key.
    /// </summary>
    class UniqueRestrictionsTracker
    {
        Dictionary<string, RestrictionElements> m_restrictions = new Dictionary<string, RestrictionElements>();

        public UniqueRestrictionsTracker()
        {

        }
        /// <summary>
        /// Registers the element under every restriction it reports, creating a bucket the first
        /// time an id is seen. Adding an element whose ElementID is already present replaces the
        /// stored one.
        /// </summary>
        public void AddElement(ConfigurationElementInfo element)
        {
            foreach (RestrictionInfo restriction in element.GetRestrictions())
            {
                RestrictionElements elements;
                if (!this.m_restrictions.TryGetValue(restriction.RestrictionId, out elements))
                {
                    elements = new RestrictionElements();
                    this.m_restrictions[restriction.RestrictionId] = elements;
                }
                elements.AddElement(element);
            }
        }
        /// <summary>
        /// Restriction ids with no bucket are ignored. A bucket that becomes empty is removed, so
        /// ContainsRestriction and GetRestrictionIds only report restrictions that still have
        /// elements.
        /// </summary>
        public void RemoveElement(ConfigurationElementInfo element)
        {
            foreach (RestrictionInfo restriction in element.GetRestrictions())
            {
                RestrictionElements elements;
                if (this.m_restrictions.TryGetValue(restriction.RestrictionId, out elements))
                {
                    elements.RemoveElement(element);
                    if (elements.Count == 0)
                    {
                        this.m_restrictions.Remove(restriction.RestrictionId);
                    }
                }
            }
        }
        /// <summary>
        /// True only while at least one registered element carries this restriction.
        /// </summary>
        public bool ContainsRestriction(string restrictionId)
        {
            return this.m_restrictions.ContainsKey(restrictionId);
        }
        /// <summary>
        /// Returns a new list, so callers can change it without touching the tracker.
        /// </summary>
        public List<string> GetRestrictionIds()
        {
            List<string> result = new List<string>();
            result.AddRange(m_restrictions.Keys);
            return result;
        }
        /// <summary>
        /// Groups every unique entry of the restriction's elements by Key. A key seen a second time
        /// is recorded in duplicateKeys together with the restriction of its latest entry, and only
        /// those keys become conflicts. For example, entries with keys K, L, K lead to one
        /// AddConflicts call holding the two K entries. An unknown restriction id gives an empty
        /// collection.
        /// </summary>
        public ConfigurationConflictsCollection GetConflicts(string restrictionId)
        {
            ConfigurationConflictsCollection conflicts = new ConfigurationConflictsCollection();
            RestrictionElements elements;
            Dictionary<string, List<UniqueElementEntry>> entriesByKey = new Dictionary<string, List<UniqueElementEntry>>();
            Dictionary<string, RestrictionInfo> duplicateKeys = new Dictionary<string, RestrictionInfo>();
            if (this.m_restrictions.TryGetValue(restrictionId, out elements))
            {
                foreach (ConfigurationElementInfo elementInfo in elements.Values)
                {
                    foreach (UniqueElementEntry entry in elementInfo.GetUniqueEntries(restrictionId))
                    {
                        List<UniqueElementEntry> entries;
                        // Keys are compared with the dictionary's default string comparer, so the
                        // match is case-sensitive.
                        if (entriesByKey.TryGetValue(entry.Key, out entries))
                        {
                            duplicateKeys[entry.Key] = entry.Restriction;
                        }
                        else
                        {
                            entries = new List<UniqueElementEntry>();
                            entriesByKey[entry.Key] = entries;
                        }
                        entries.Add(entry);
                    }
                }
                foreach (string key in duplicateKeys.Keys)
                {
                    AddConflicts(conflicts, entriesByKey[key], duplicateKeys[key]);
                }
            }
            return conflicts;
        }
        /// <summary>
        /// All entries passed here share one key. With ConfParent scope, entries clash only under
        /// the same parent: they are grouped by lower-cased parent path, and each group of two or
        /// more becomes a conflict. For example, three entries under parents P, P and Q give one
        /// conflict with two elements. In any other scope, all entries form a single conflict.
        /// </summary>
        void AddConflicts(ConfigurationConflictsCollection conflicts, List<UniqueElementEntry> entries, RestrictionInfo restriction)
        {
            if (entries.Count < 2)
            {
                return;
            }
            if (restriction.Scope == ConfigurationRestrictionScope.ConfParent)
            {
                Dictionary<string, ElementsUniqueConfict> conflictsByParent = new Dictionary<string, ElementsUniqueConfict>();
                foreach (UniqueElementEntry entry in entries)
                {
                    string parentPath = ConfigurationPath.GetParentPath(entry.Path).ToLower();
                    ElementsUniqueConfict conflict;
                    if (!conflictsByParent.TryGetValue(parentPath, out conflict))
                    {
                        conflict = new ElementsUniqueConfict();
                        conflict.RestrictionId = restriction.RestrictionId;
                        conflictsByParent[parentPath] = conflict;
                    }
                    conflict.Add(entry.ElementInfo);
                }
                foreach (ElementsUniqueConfict conflict in conflictsByParent.Values)
                {
                    // A parent holding a single entry has no clash and is dropped.
                    if (conflict.Count > 1)
                    {
                        conflicts.Add(conflict);
                    }
                }
            }
            else
            {
                ElementsUniqueConfict conflict = new ElementsUniqueConfict();
                conflict.RestrictionId = restriction.RestrictionId;
                foreach (UniqueElementEntry entry in entries)
                {
                    conflict.Add(entry.ElementInfo);
                }
                conflicts.Add(conflict);
            }
        }
        internal void Clear()
        {
            m_restrictions.Clear();
        }
    }
    /// <summary>
    /// Keyed by ElementID, so a bucket holds each element once however often it is added.
    /// </summary>
    class RestrictionElements : Dictionary<string, ConfigurationElementInfo>
    {
        public RestrictionElements()
        {

        }
        internal void AddElement(ConfigurationElementInfo element)
        {
            this[element.ElementID] = element;
        }
        internal void RemoveElement(ConfigurationElementInfo element)
        {
            Remove(element.ElementID);
        }
    }
    static class TypeCodeHelper
    {
        public static ObjectTypeCode GetTypeCode(object value)
        {
            // A null value has no type to inspect and maps to None.
            if (value == null)
            {
                return ObjectTypeCode.None;
            }
            return TypeCodeHelper.GetTypeCode(value.GetType());
        }
        /// <summary>
        /// Compares the type's GUID, as a string, against fixed values, and each code here is
        /// reached from two GUID strings. A type matching none of them is reported as Enum if it is
        /// an enum and as Object otherwise.
        /// </summary>
        public static ObjectTypeCode GetTypeCode(Type type)
        {
            switch (type.GUID.ToString())
            {
                case "ca2bcdb4-3a7e-33e8-80ed-d32475adef33":
                case "b2a3e5a7-ce89-37cf-9fa4-0af9b47d9438":
                    return ObjectTypeCode.SByte;
                case "ff009338-fe36-30b1-9904-644530b6f8c0":
                case "9b957340-adba-3234-91ea-46a5c9bff530":
                    return ObjectTypeCode.Byte;
                case "0f0928b7-11dd-31dd-a0d5-bb008ae887bf":
                case "44ca261f-d294-34ec-8d36-24ada30930fe":
                    return ObjectTypeCode.UInt16;
                case "dc49d823-557c-3086-8697-4f15e74ea774":
                case "4f854e40-af6d-3d30-860a-e9722c85e9a3":
                    return ObjectTypeCode.UInt32;
                case "8e1b1976-e815-3680-b5ea-34cf68f04c87":
                case "ad1cecf5-5fad-3ecf-ad89-2febd6521fa9":
                    return ObjectTypeCode.Int64;
                case "431862bf-96f8-3261-9d34-c4271ff2a60f":
                case "62ad7d6b-52cc-3ed4-a20d-1a32ef6bf1da":
                    return ObjectTypeCode.UInt64;
                case "28801cff-ef8d-3b45-b78e-4b87897f23b7":
                case "206daf34-5ba5-3504-8a19-d57699561886":
                    return ObjectTypeCode.Int16;
                case "bf6391d7-4c57-3a00-9c4b-e40608e6a569":
                case "a310fadd-7c33-377c-9d6b-599b0317d7f2":
                    return ObjectTypeCode.Int32;
                case "401196d3-224c-3754-83ad-29f469a5c780":
                case "23d4a35b-c997-3401-8372-736025b17744":
                    return ObjectTypeCode.Single;
                case "417612bf-54b0-31ef-94b9-a5e51c141776":
                case "0f4f147f-4369-3388-8e4b-71e20c96f9ad":
                    return ObjectTypeCode.Double;
                case "bcc5aba5-bb73-3e84-a5ae-23ef4ac207c8":
                case "c3008e12-9b16-36ec-b731-73257f25be7a":
                    return ObjectTypeCode.Boolean;
                case "1d1f396c-078e-3ada-bb5d-1b7b3530cc2b":
                case "296afbff-1b0b-3ff5-9d6c-4e7e599f8b57":
                    return ObjectTypeCode.String;
                case "2164d317-a7cb-3ed8-8741-674b34e53c95":
                case "c48bfdf5-a271-384b-bf13-bd21d931c1bf":
                    return ObjectTypeCode.DateTime;
                case "872278cc-d02e-34fe-a1be-c655f1106fc4":
                case "94942670-4acf-3572-92d1-0916cd777e00":
                    return ObjectTypeCode.TimeSpan;
                case "83b61503-3029-33d3-b63e-fc7e0a71e94e":
                case "6ee96102-3657-3d66-867a-26b63aaaaf78":
                    return ObjectTypeCode.Char16;
                default:
                    if (type.IsEnum)
                    {
                        return ObjectTypeCode.Enum;
                    }
                    return ObjectTypeCode.Object;
            }
        }
        /// <summary>
        /// True for the integer, floating-point and String codes. Boolean, DateTime, TimeSpan,
        /// Char16, Enum, Object and a null value (None) give false.
        /// </summary>
        public static bool IsNumericOrString(object value)
        {
            switch (TypeCodeHelper.GetTypeCode(value))
            {
                case ObjectTypeCode.Int16:
                case ObjectTypeCode.Int32:
                case ObjectTypeCode.Single:
                case ObjectTypeCode.Double:
                case ObjectTypeCode.String:
                case ObjectTypeCode.SByte:
                case ObjectTypeCode.Byte:
                case ObjectTypeCode.UInt16:
                case ObjectTypeCode.UInt32:
                case ObjectTypeCode.Int64:
                case ObjectTypeCode.UInt64:
                    return true;
                default:
                    return false;
            }
        }
    }
    /// <summary>
    /// Holds the state of one publish: the configuration being published, the target product and
    /// instance, the progress record, and the element pairs waiting to be written. Each element
    /// counts as one step when queued and one more when it is updated or imported, which is why
    /// CalculateTotalSteps doubles the subtree size.
    /// </summary>
    class PublishContext
    {
        ConfigurationBaseObject m_config;
        LDSProductElement m_product;
        AsyncActionInfo m_asyncProgress;
        LDSInstance m_instance;
        int m_requestId;
        string m_checksum;
        int m_newVersion;
        public int TotalSteps;
        public int CompletedSteps;
        public Dictionary<LDSConfigElement, ConfigurationElement> Elements = new Dictionary<LDSConfigElement, ConfigurationElement>();
        /// <summary>
        /// A stack, so pending pairs are written in the reverse of the order they were queued.
        /// </summary>
        Stack<KeyValuePair<LDSConfigElement, ConfigurationElement>> m_pending = new Stack<KeyValuePair<LDSConfigElement, ConfigurationElement>>();

        public PublishContext()
        {

        }
        public ConfigurationBaseObject Config
        {
            get
            {
                return m_config;
            }
            set
            {
                m_config = value;
            }
        }
        public LDSProductElement oProduct
        {
            get
            {
                return m_product;
            }
            set
            {
                m_product = value;
            }
        }
        public AsyncActionInfo AsyncProgress
        {
            get
            {
                return m_asyncProgress;
            }
            set
            {
                m_asyncProgress = value;
            }
        }
        public LDSInstance Instance
        {
            get
            {
                return m_instance;
            }
            set
            {
                m_instance = value;
            }
        }
        public int RequestId
        {
            get
            {
                return m_requestId;
            }
            set
            {
                m_requestId = value;
            }
        }
        public string Checksum
        {
            get
            {
                return m_checksum;
            }
            set
            {
                m_checksum = value;
            }
        }
        /// <summary>
        /// Counts the queuing itself as one completed step and commits progress to the instance if
        /// the percentage has moved enough.
        /// </summary>
        public void QueueElement(LDSConfigElement ldsElement, ConfigurationElement element)
        {
            m_pending.Push(new KeyValuePair<LDSConfigElement, ConfigurationElement>(ldsElement, element));
            CompletedSteps++;
            if (UpdateProgress())
            {
                CommitProgress();
            }
        }
        /// <summary>
        /// Does nothing when no instance is set; otherwise copies the current percentage into the
        /// instance and saves it.
        /// </summary>
        void CommitProgress()
        {
            if (Instance == null)
            {
                return;
            }
            Instance.PublishProgress = AsyncProgress.Progress;
            Instance.CommitChanges();
        }
        public int iNewVersion
        {
            get
            {
                return m_newVersion;
            }
            set
            {
                m_newVersion = value;
            }
        }
        /// <summary>
        /// Computes the integer percentage of completed steps and stores it only when it differs
        /// from the stored value by more than 2, returning whether it did. For example, 7 of 200
        /// steps gives 3, which replaces a stored 0, while 5 of 200 gives 2 and is ignored. A
        /// TotalSteps of zero returns false before any division. AsyncProgress must be set whenever
        /// TotalSteps is not zero.
        /// </summary>
        public bool UpdateProgress()
        {
            if (TotalSteps == 0)
            {
                return false;
            }
            int progress = CompletedSteps * 100 / TotalSteps;
            if (Math.Abs(progress - AsyncProgress.Progress) > 2)
            {
                AsyncProgress.Progress = progress;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Config must be set before this is called. Without a root element TotalSteps stays 0,
        /// which keeps UpdateProgress from ever reporting.
        /// </summary>
        public void CalculateTotalSteps()
        {
            TotalSteps = 0;
            if (Config.RootElement != null)
            {
                TotalSteps = Config.RootElement.CountSubTreeSize() * 2;
            }
        }
        /// <summary>
        /// Empties the stack, writing each pair through Update. The LDS element is disposed after
        /// use even if the update throws. A failure is only logged, and the step still counts, so
        /// CompletedSteps still reaches the total.
        /// </summary>
        internal void UpdatePendingElements()
        {
            while (m_pending.Count > 0)
            {
                KeyValuePair<LDSConfigElement, ConfigurationElement> pair = m_pending.Pop();
                using (LDSConfigElement ldsElement = pair.Key)
                {
                    ConfigurationElement element = pair.Value;
                    try
                    {
                        ldsElement.Update(element);
                    }
                    catch (Exception ex)
                    {
                        ConfigurationLDSServiceProvider.Logger.Error($"Error updating element {element.Path}", ex);
                    }
                }
                CompletedSteps++;
                if (UpdateProgress())
                {
                    CommitProgress();
                }
            }
        }
        /// <summary>
        /// Runs the same loop as UpdatePendingElements but writes each pair through Import;
        /// failures are logged and do not stop the loop.
        /// </summary>
        internal void ImportPendingElements()
        {
            while (m_pending.Count > 0)
            {
                KeyValuePair<LDSConfigElement, ConfigurationElement> pair = m_pending.Pop();
                using (LDSConfigElement ldsElement = pair.Key)
                {
                    ConfigurationElement element = pair.Value;
                    try
                    {
                        ldsElement.Import(element);
                    }
                    catch (Exception ex)
                    {
                        ConfigurationLDSServiceProvider.Logger.Error($"Error updating element {element.Path}", ex);
                    }
                }
                CompletedSteps++;
                if (UpdateProgress())
                {
                    CommitProgress();
                }
            }
        }
    }
}
