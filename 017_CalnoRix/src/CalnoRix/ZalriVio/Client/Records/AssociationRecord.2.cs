/*
 * Keeps an association as a fixed array of member records, one slot per table, plus a bit flag
 * that marks which slots are filled. The constructor sorts the descriptor's members by Priority to
 * set each table's slot, puts the owner in its slot and sets the owner's bit. AddMember and
 * RemoveMember change a slot and its bit under m_syncObject, and the getters read the slots under
 * the same lock. Property lookups on the association go through the proxy's events to the owner
 * and then to later members, and most record-level answers come from the owner. Auxiliary
 * overrides are reference-counted cached owner values, kept under a separate lock on their
 * dictionary. A generic collection of records keyed by ObjectId and a typed reader of host record
 * properties follow the class.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;
using CalnoRix.Collections;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.BaseClasses;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// This class is an object oriented representation of an Association, an AssociationRecord is linked with
    /// the records that share the same association.
    /// </summary>
    public class AssociationRecord : paRecord
    {
        #region ctor

        public AssociationRecord(AssoicationCreationParams p) : base(p)
        {
            m_syncObject = new object();
            m_auxiliaryOverrides = new Dictionary<string, TNW>();
            AssociationDescriptor = p.Descriptor;
            // A member's position in this priority-sorted array is its query order, and that order
            // is used as its slot index and as its bit position in the attendance flag.
            NamedAssociationMemeber[] orderedMembers = AssociationDescriptor.Memebers.OrderBy(m=> m.Priority).ToArray(); //create ordered presentation of memebers
            m_tablesInQueryOrder = new Dictionary<string, int>(); //create a list of tables and order
            m_queryResult = new paRecord[orderedMembers.Length];
            m_localNodes = new string[orderedMembers.Length];
            for (int i = 0; i < orderedMembers.Length; i++)
                m_tablesInQueryOrder[orderedMembers[i].Table] = i;

            // place the owner at its order
            OwnerOrder = m_tablesInQueryOrder[p.AssoicationOwner.EntityName];
            m_queryResult[OwnerOrder] = p.AssoicationOwner;
            if (p.AssoicationOwner is IHoldAssociationRecord owner)
            {
                owner.AssociationRecord = this;
            }
            // The flag starts with only the owner's bit set. For example, an owner at order 1
            // gives 1 << 1 = 2.
            m_fixedFlagCondition = 1 << OwnerOrder;

            // Associations can hold virtual fields in which case their values are directly stored in them.
            // They're being added directly to the properties container
            if (AssociationDescriptor.AssociationLevelVirtualFields != null)
            {
                // The cast expects Properties to be a PropertyCollectionProxy such as the one
                // CreateProperties builds. Fields added to OwnProperties hold their own values
                // instead of being resolved from member records.
                PropertyCollectionProxy propertyProxy = (PropertyCollectionProxy) Properties;
                foreach (var field in AssociationDescriptor.AssociationLevelVirtualFields)
                {
                    propertyProxy.OwnProperties[field.Name] = field.Adapter.CreateProperty(field);
                }

                propertyProxy.CreateDefualtValues(new RecordCacheCreationContext(this));
            }
        }

		#endregion ctor

		/// <summary>
		/// Entry for one auxiliary override: the property name, how many callers asked for it, and
		/// the value cached for the owner. A new entry starts at a count of 1.
		/// </summary>
		private class TNW
        {
            public string Name;
            public int RefCount;
            public object Value;

            public TNW(string name)
            {
                Name = name;
                RefCount = 1;
            }
        }

        #region  fields

        private static readonly ILog Logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Records.AssociationRecord");

        /// <summary>
        /// One slot per member table, indexed by query order. An empty slot is null.
        /// </summary>
        private paRecord[] m_queryResult;
        /// <summary>
        /// Node id for each slot, parallel to m_queryResult. Members added without a node id take
        /// the owner's entry.
        /// </summary>
        private string[] m_localNodes;
        private readonly object m_syncObject;
        private Dictionary<string, TNW> m_auxiliaryOverrides;

        /// <summary>
        /// Holds the bit pattern of the members that are currently present, marked by their table query order.
        /// It is exposed through <seealso cref="AttendanceFlag"/>.
        /// </summary>
        int m_fixedFlagCondition;
        NamedAssociationDescriptor m_descriptor;
        Dictionary<string,int> m_tablesInQueryOrder;
        int m_ownerOrder;

        #endregion fields


        /// <summary>
        /// Owner is read from its slot without taking the lock.
        /// </summary>
        public paRecord Owner => m_queryResult[OwnerOrder];

        /// <summary>
        /// Gets the descriptor of the association.
        /// </summary>
        public NamedAssociationDescriptor AssociationDescriptor
        {
            get { return m_descriptor; }
            private set { m_descriptor = value; }
        }

        public string AssociationName => AssociationDescriptor.Name;

        /// <summary>
        /// Gets the order of the owner of the association in the association query.
        /// this is like a sort of an internal identify of the association owner.
        /// </summary>
        public int OwnerOrder
        {
            get { return m_ownerOrder; }
            private set { m_ownerOrder = value; }
        }

        /// <summary>
        /// Returns null when the owner slot is empty.
        /// </summary>
        public override ISecurableRecord SecurableRecord => Owner?.SecurableRecord;

        /// <summary>
        /// Gets the flags of the tables in the associaion. A flag is a bit pattern marked in accordance
        /// to the table query order.
        /// </summary>
        public int AttendanceFlag => m_fixedFlagCondition;

        /// <summary>
        /// Returns null when the record's entity name is not a member table. A record whose table
        /// slot is already filled replaces the previous record in that slot.
        /// </summary>
        public AssociationMemberInfo AddMember(paRecord record , string nodeId = null)
        {
            lock (m_syncObject)
            {
                int recordIndex;
                if (!m_tablesInQueryOrder.TryGetValue(record.EntityName, out recordIndex))
                { //this should never happened, if it did happen unexpected
                    // this member is not part of the association!?
                    return null;
                }

                // add member at the right place
                m_queryResult[recordIndex] = record;
                // The owner's node id is used only if SetLocalNode was called before this member
                // is added. Setting it later does not change members that are already stored.
                m_localNodes[recordIndex] = nodeId ?? m_localNodes[OwnerOrder];

                // The returned info carries the flag from before this member's bit is set. For
                // example, with flag 2 and a member at index 3, the info gets 2 and the field then
                // becomes 2 | 8 = 10.
                AssociationMemberInfo output = new AssociationMemberInfo(record, recordIndex, this.m_fixedFlagCondition, nodeId);

                // update the atandance flag
                m_fixedFlagCondition |= (1 << recordIndex);

                return output;
            }
        }

        /// <summary>
        /// Gathers the distinct folder paths of all present members. If anything throws, the error
        /// is logged and the paths collected so far are returned.
        /// </summary>
        public override IEnumerable<string> GetFolderPaths()
        {
            HashSet<string> folderPaths = new HashSet<string>();
            try
            {
                var members = GetAllRecords();
                var memberDescriptions = AssociationDescriptor.Memebers;
                foreach (var member in members)
                {
                    var memberRecord = member.Record;
                    if (member.Index == OwnerOrder)
                    {
                        // The owner gives all of its own folder paths. Other members give one
                        // path, read from the property named by their descriptor entry's
                        // FolderPathField.
                        folderPaths.AddMany(member.Record.GetFolderPaths());
                    }
                    else
                    {
                        string folderPathKeyName = memberDescriptions[member.Index]?.FolderPathField;
                        if (!string.IsNullOrEmpty(folderPathKeyName) &&
                            memberRecord.Properties.ContainsKey(folderPathKeyName))
                        {
                            string folderPath = memberRecord.Properties[folderPathKeyName]?.Value?.ToString();
                            if (!string.IsNullOrEmpty(folderPath))
                            {
                                folderPaths.Add(folderPath);
                            }
                        }
                    }
					
                }
            }
            catch (Exception e)
            {
                Logger.Error($"Failed to get list of folder paths from all records due to: {e}");
            }
			

            return folderPaths;
        }

        /// <summary>
        /// A member is removed only when its slot holds a record with the same ID (compared with
        /// ==, so case-sensitive). The returned info carries the flag from before the bit is
        /// cleared, and m_localNodes keeps the old node id.
        /// </summary>
        public AssociationMemberInfo RemoveMember(paRecord record)
        {
            lock (m_syncObject)
            {
                int recordIndex;
                if (!m_tablesInQueryOrder.TryGetValue(record.EntityName, out recordIndex) ||
                    m_queryResult[recordIndex] == null) 
                { //this should never happened, if it did happen unexpected
                    // this member is not part of the association!?
                    return null; 
                }

                paRecord assoicationRecord = m_queryResult[recordIndex];
                
                if (assoicationRecord == null)
                    return null;

                if (assoicationRecord.ID == record.ID)
                {
                    AssociationMemberInfo output = new AssociationMemberInfo(m_queryResult[recordIndex], recordIndex, m_fixedFlagCondition, m_localNodes[recordIndex]);
                    m_queryResult[recordIndex] = null;

                    // Clears only this slot's bit. For example, with flag 10 and index 3, the
                    // result is 10 & ~8 = 2.
                    m_fixedFlagCondition &= ~(1 << recordIndex);

                    return output;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns only the filled slots after the owner's position, so the owner and any slots
        /// before it are left out.
        /// </summary>
        public List<AssociationMemberInfo> GetMembers() {
            lock (m_syncObject)
            {
                List <AssociationMemberInfo> output = new List<AssociationMemberInfo>();

                for (int i = OwnerOrder + 1; i < m_queryResult.Length; i++)
                {
                    paRecord recordListItem = m_queryResult[i];
                    if (recordListItem != null)
                        output.Add(new AssociationMemberInfo(recordListItem, i, m_fixedFlagCondition, m_localNodes[i]));
                }

                return output;
            }
        }

        /// <summary>
        /// Like GetMembers but starts at the owner's slot, so the owner comes first when present.
        /// Slots ordered before the owner are never returned.
        /// </summary>
        public List<AssociationMemberInfo> GetAllRecords()
        {
            lock (m_syncObject)
            {
                List<AssociationMemberInfo> output = new List<AssociationMemberInfo>();

                for (int i = OwnerOrder; i < m_queryResult.Length; i++)
                {
                    paRecord recordListItem = m_queryResult[i];
                    if (recordListItem != null)
                        output.Add(new AssociationMemberInfo(recordListItem, i, m_fixedFlagCondition, m_localNodes[i]));
                }

                return output;
            }
        }

        /// <summary>
        /// For a known table, returns an info even when the slot is empty, and its record is then
        /// null. Returns null only for an unknown table.
        /// </summary>
        public AssociationMemberInfo GetMemberInfo(string table)
        {
            lock (m_syncObject)
            {
                int recordIndex;
                if (!m_tablesInQueryOrder.TryGetValue(table, out recordIndex))
                    return null;

                return new AssociationMemberInfo(m_queryResult[recordIndex], recordIndex, m_fixedFlagCondition, m_localNodes[recordIndex]);
            }
        }

        public AssociationMemberInfo GetOwnerInfo()
        {
            lock (m_syncObject)
            {
                return new AssociationMemberInfo(m_queryResult[OwnerOrder], OwnerOrder, m_fixedFlagCondition, m_localNodes[OwnerOrder]);
            }
        }

        public paRecord GetMember(string table)
        {
            lock (m_syncObject)
            {
                int recordIndex;
                if (!m_tablesInQueryOrder.TryGetValue(table, out recordIndex))
                    return null;

                return m_queryResult[recordIndex];
            }
        }

        /// <summary>
        /// Returns the live slot array itself, so callers see later changes and can read it without
        /// the lock.
        /// </summary>
        public paRecord[] Records => m_queryResult;


        /// <summary>
        /// The ID check ignores case, unlike RemoveMember, and a mismatch returns null.
        /// </summary>
        public paRecord GetMember(string table, string id)
        {
            var member = GetMember(table);
            if (member != null)
            {
                if (String.Compare(member.ID, id, true) != 0)
                {
                    member = null;
                }
            }

            return member;
        }

        /// <summary>
        /// The proxy asks this record through events to resolve single properties and list the
        /// available ones.
        /// </summary>
        protected override RecordPropertyCollection CreateProperties() {
			var properties = new PropertyCollectionProxy();
			properties.QueryProperty += QueyAssocationProperty;
			properties.QueryAllProperties += QueryAllProperties;
			return properties;
		}

		private void QueryAllProperties(object sender, QueryPropertyEventArgs e)
		{
			// Returns without handling when the event fires while m_queryResult is still unset.
			if (m_queryResult == null)
				return; 

	            // Only the owner's property names are listed, even though single lookups also
	            // search other members.
	            e.AvailableProperties = Owner.Properties.Keys.ToList();
	            e.Handled = true;
		}

	    private void QueyAssocationProperty(object sender, QueryPropertyEventArgs e)
		{
			if (m_queryResult == null)
				return; //no results, cannot query it

	            RecordProperty curProperty;
	            // The first filled slot from the owner onward that has the key wins, so the
	            // owner's property hides a member property with the same name.
	            for (int i = OwnerOrder; i < m_queryResult.Length; i++)
	            {
	                paRecord curRecord = m_queryResult[i];
	                if (curRecord != null && curRecord.Properties.TryGetValue(e.Key, out curProperty))
	                {
	                    e.Property = curProperty;
	                    e.Handled = true;

	                    return;
	                }
	            }
		}

        public override IPartitionAbleRecord PartitionAbleRecord => Owner?.PartitionAbleRecord;

        public override string Identity
        {
            get
            {
                lock (m_syncObject)
                {
                    return Owner?.Identity;
                }
            }
        }

        public override eEntityType EntityType
        {
            get
            {
                lock (m_syncObject)
                {
                    // Falls back to enum value 0 when there is no owner.
                    return (eEntityType)(Owner?.EntityType ?? 0);
                }
            }
        }

        public override string sFolderPath
        {
            get { return Owner?.sFolderPath; }
            // The setter discards the value, so the folder path always follows the owner.
            set { }
        }

        public void SetLocalNode(string localNodeId)
        {
            // Sets the owner's node id without the member lock.
            m_localNodes[OwnerOrder] = localNodeId;
        }


        /// <summary>
        /// Builds a new update context and a result for this record from the old values carried in
        /// e's results, one entry per key.
        /// </summary>
        internal UpdateRecordEventArgs ApplyUpdateResults(UpdateRecordEventArgs e)
        {
            RecordUpdateResult updateFacts = new RecordUpdateResult(this);

            using (RecordPropertyUpdateContext updateContext = CreateUpdateContext())
            {
                foreach (var t in e.Results.GetOldValues())
                {
                    updateContext.HashTable[t.Key] = t.Value;
                    updateFacts.AddUpdatedProperty(t.Key, t.Value);
                }

                return new UpdateRecordEventArgs(updateContext, updateFacts);
            }
        }

        /// <summary>
        /// The override dictionary itself is the lock object for all override members, separate
        /// from m_syncObject.
        /// </summary>
        public bool HasAuxiliaryOverrides
        {
            get
            {
                lock (m_auxiliaryOverrides)
                {
                    return m_auxiliaryOverrides.Count > 0;
                }
            }
        }


        /// <summary>
        /// Reference-counts each name. Only the first request for a name takes a snapshot of the
        /// owner's current value, and later requests just raise the count.
        /// </summary>
        internal void AddAuxliaryOverrides(IEnumerable<string> names)
        {
            lock (m_auxiliaryOverrides)
            {
                TNW overrider;
                foreach (var overrideName in names)
                {
                    if (m_auxiliaryOverrides.TryGetValue(overrideName, out overrider))
                    {
                        overrider.RefCount++;
                    }
                    else
                    {
                        overrider = new TNW(overrideName);
                        m_auxiliaryOverrides[overrideName] = overrider;
                        // The owner must have this property. The snapshot is taken when the
                        // override is created and is then kept up to date only by
                        // ApplyAuxliaryOverrides.
                        var p = Owner.Properties[overrideName];
                        overrider.Value = Owner.Properties[overrideName].Value;
                        if (p.MetaData.IsCounter)
                        {
                            CalnoRix.ZalriVio.Performance.PerfData perfData = overrider.Value as PerfData;
                            if (perfData != null)
                            {
                                // For counter properties, a new PerfData holding just LastValue
                                // and Tag is cached instead of the owner's own PerfData object.
                                PerfData pmx = new PerfData(1);
                                pmx.LastValue = perfData.LastValue;
                                pmx.Tag = perfData.Tag;
                                overrider.Value = pmx;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each call cancels one matching add. The entry is dropped when its count reaches zero,
        /// and unknown names are ignored.
        /// </summary>
        internal void RemoveAuxliaryOverrides(IEnumerable<string> names)
        {
            lock (m_auxiliaryOverrides)
            {
                TNW overrider;
                foreach (var overrideName in names)
                {
                    if (m_auxiliaryOverrides.TryGetValue(overrideName, out overrider))
                    {
                        overrider.RefCount--;
                        if (overrider.RefCount == 0)
                        {
                            m_auxiliaryOverrides.Remove(overrideName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves incoming values for overridden names out of the update and into the cached
        /// entries, so those properties are no longer in updateContext after this call.
        /// </summary>
        internal void ApplyAuxliaryOverrides(ZalriVioRecordData updateContext)
        {
            lock (m_auxiliaryOverrides)
            {
                foreach (var overrider in m_auxiliaryOverrides.Values)
                {
                    if (updateContext.Properties.ContainsProperty(overrider.Name))
                    {
                        PropertyUpdate update = updateContext.Properties[overrider.Name];
                        overrider.Value = update.Value;
                        updateContext.Properties.RemovePropertyUpdate(overrider.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Walks members from the owner onward and returns the value of the first one whose options
        /// hold a flag for this property and whose ShouldFeed accepts it. itemsOptions must have an
        /// entry for every index returned by GetAllRecords. Returns null when no member matches.
        /// </summary>
        internal object GetOverrideValue(string propertyName, AssociationItemOptions[] itemsOptions)
        {
            // The member lock is released before the override lock is taken below, so the two
            // locks are never held together here.
            var members = GetAllRecords();

            foreach( var member in members)
            {
                int flag;
                if ((itemsOptions[member.Index].FieldsConditionalUpdateFlags.TryGetValue(propertyName, out flag)) && member.ShouldFeed(flag))
                {
                    //we do not want to query for the owner, we take the cached value. From our experience
                    //the values of the items are changing frequently, but the values of the association owner
                    // are from low to no change. In addition if the master is down, we usually have the latest value
                    // from the agent
                    if (member.Index == OwnerOrder)
                    {
                        lock (m_auxiliaryOverrides)
                        {
                            TNW val;
                            // The owner's value comes from the override cache, and it is null when
                            // no override was added for this name.
                            return m_auxiliaryOverrides.TryGetValue(propertyName, out val) ? val.Value : null;
                        }
                    }
                    else
                    {
                        // Other members give their live property value.
                        return member.Record.Properties[propertyName].Value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Delegates to the owner, so an empty owner slot throws NullReferenceException.
        /// </summary>
        public override Guid GetInformationSourceId()
        {
            return Owner.GetInformationSourceId();
        }

        public override void WriteActionParameters(paAction Action, Instruction oInstruction)
        {
            Owner.WriteActionParameters(Action, oInstruction);
        }

    } //end of class AssociationRecord
}

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Thread-safe set of records keyed by ObjectId. Adding a record with an existing ObjectId
    /// replaces the stored one, and Records exposes the live dictionary.
    /// </summary>
    public class paRecordCollection<T> where T:paRecord
    {
        public paRecordCollection()
        {
            m_Records = new ConcurrentDictionary<int, T>();
        }

        private ConcurrentDictionary<int, T> m_Records;

        public ConcurrentDictionary<int, T> Records
        {
            get { return m_Records; }
        }

        public void Add(T record)
        {
            Records[record.ObjectId] = record;
        }

        public void Remove(T record)
        {
            T temp;
            // Removing a record that is not present does nothing.
            Records.TryRemove(record.ObjectId, out temp);
        }

        public bool Contains(T item)
        {
            // A null item gives false. Only the ObjectId is compared, not the stored instance.
            return item != null && Records.ContainsKey(item.ObjectId);
        }

        public void Clear()
        {
            Records.Clear();
        }

        public int Count
        {
            get { return Records.Count; }
        }
    }

    public class paRecordCollection : paRecordCollection<paRecord>
    {
    }

    /// <summary>
    /// Typed read-only view over a host record's properties, each read by its property name.
    /// </summary>
    public class paHostRecordData : RecordData
    {
        public paHostRecordData(paHostRecord record) : base(record){}
        public string Name => GetStringProperty(@"Name");
        public string HFolderId => GetStringProperty(@"hVirtualParent");
        /// <summary>
        /// True for any nonzero counter value.
        /// </summary>
        public bool MaintenanceMode => GetCounterValue(@"MaintenanceMode") != 0;
        public string ObjectKey => GetStringProperty(@"ObjectKey");
        /// <summary>
        /// The counter value is cast to int.
        /// </summary>
        public int UnmanagedVMCount => (int)GetCounterValue(@"UnmanagedVMCount");
    }
}
