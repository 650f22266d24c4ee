/*
 * Treats one owner record and its related records from other tables as a single record with one
 * slot per member table, ranked by each member's Priority. A bitmask records which slots are
 * filled. AddMember and RemoveMember change slots and mask under m_lock, and the query methods
 * return AssociationMemberInfo snapshots that carry the mask as it stood at that moment. Property
 * lookups go through a proxy collection that searches the slots from the owner onward, while
 * identity, security, folder path and entity type come from the owner. A separate
 * reference-counted map keeps owner field values that other associations feed in, for
 * ResolveFieldValue to return.
 */
using log4net;
using paCommon.lib.Data.Records.Associations;
using paCommon.WebSockets.DBEvents;
using paCore.Snapshot;
using raToC.Proxy.drivers.UIDriver;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Conditions;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Server;
using CalnoRix.ZalriVio.Client.Records.BaseClasses;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Performance;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using protoc = ZalriVioRemoting.MasterService.ProtoClasses;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class AssociationRecord : paRecord
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Bit i is set while slot i holds a record; the constructor sets the owner's bit first.
        /// </summary>
        int m_AssociationMask = 0;
        /// <summary>
        /// Maps a member table name to its slot, which is its rank after sorting by Priority.
        /// </summary>
        private Dictionary<string, int> m_tablesAssociationIndex;
        paRecord[] m_AssociatedRecords;
        /// <summary>
        /// Node id per slot; a member added without a node id takes whatever the owner slot holds
        /// at that time.
        /// </summary>
        string[] m_AssociationLocalNodes;
        NamedAssociationDescriptor m_AssociationDescriptor = null;
        /// <summary>
        /// Stays -1 until the constructor finds the owner's table in the index.
        /// </summary>
        int m_OwnerRecord = -1;

        /// <summary>
        /// Guards the slots and the mask; m_Aux is locked on itself instead.
        /// </summary>
        private object        m_lock = new object();
        // Remember the extras implciclty fed to the record from other associations.
        private class ReferenceCountedValue
        {
            public string Key;
            public object Value;
            public int ReferenceCount;
            
            public ReferenceCountedValue( string key)
            {
                Key = key;
                ReferenceCount = 1;
            }
        }
        /// <summary>
        /// Keyed by field id; holds the value that ResolveFieldValue returns when the owner is the
        /// feeding member.
        /// </summary>
        private Dictionary<string, ReferenceCountedValue> m_Aux = new Dictionary<string, ReferenceCountedValue>();

        public AssociationRecord(AssoicationCreationParams p) : base(p)
        {
            AssociationDescriptor = p.Descriptor;
            // OrderBy is stable, so members with equal Priority keep descriptor order; e.g. tables
            // A, B, C with priorities 3, 1, 2 get slots B=0, C=1, A=2.
            var sortedAssociationMembers = AssociationDescriptor.Memebers.OrderBy(f => f.Priority);
            m_tablesAssociationIndex = new Dictionary<string, int>();
            m_AssociatedRecords = new paRecord[sortedAssociationMembers.Count()];
            m_AssociationLocalNodes = new string[sortedAssociationMembers.Count()];
            int index= 0;

            foreach (var itr in sortedAssociationMembers)
            {
                // If a table name appears twice, the later slot index replaces the earlier one in
                // the map.
                m_tablesAssociationIndex[itr.Table] = index;
                index++;
            }
            // The indexer throws if the owner's entity name is not among the member tables.
            OwnerOrder = m_tablesAssociationIndex[p.AssoicationOwner.EntityName];
            paRecord aRecord = p.AssoicationOwner;
            m_AssociatedRecords[OwnerOrder] = aRecord;
            if (aRecord is IHoldAssociationRecord b)
            {
                b.AssociationRecord = this;
            }
            // With the owner at slot 2 the mask starts at 4 (binary 100).
            m_AssociationMask = 1 << OwnerOrder;

            // Add the association level properites to the record properites
            if (AssociationDescriptor.AssociationLevelVirtualFields != null)
            {
                // The cast holds because CreateProperties below returns a PropertyCollectionProxy.
                var pr = (PropertyCollectionProxy)Properties;
                foreach (var vf in AssociationDescriptor.AssociationLevelVirtualFields)
                {
                    pr.OwnProperties[vf.Name] = vf.Adapter.CreateProperty(vf);
                }
                // Defaults are created only after every virtual field has been added, so they
                // receive defaults too.
                pr.CreateDefualtValues(new RecordCacheCreationContext(this));
            }
        }

        public paRecord Owner { get { return m_AssociatedRecords[OwnerOrder]; } }

        public NamedAssociationDescriptor AssociationDescriptor { get => m_AssociationDescriptor; private set => m_AssociationDescriptor = value; }
        public string AssociationName { get { return AssociationDescriptor.Name; } }
        public int OwnerOrder { get => m_OwnerRecord; private set => m_OwnerRecord = value; }
        public override ISecurableRecord SecurableRecord
        {
            get
            {
                var owner = Owner;
                if (owner == null) return null;
                return owner.SecurableRecord; // securtiy on collection is delegated to the owner of the association.
            }
        }

        public int AttendanceFlag => m_AssociationMask;

        /// <summary>
        /// Returns null for a table outside the association, and replaces any record already in the
        /// slot. The returned info carries the mask from before the new bit is set: with mask 4,
        /// adding at slot 0 gives info mask 4 and leaves mask 5. Its NodeId is the argument as
        /// passed, even when null.
        /// </summary>
        public AssociationMemberInfo AddMember(paRecord record, string nodeId = null)
        {
            lock (m_lock)
            {
                if (!m_tablesAssociationIndex.TryGetValue(record.EntityName, out int index))
                {
                    return null;
                }
                m_AssociatedRecords[index] = record;
                m_AssociationLocalNodes[index] = nodeId == null? m_AssociationLocalNodes[OwnerOrder] : nodeId;
                var info = new AssociationMemberInfo(record, index, m_AssociationMask, nodeId);
                m_AssociationMask |= (1 << index);
                return info;
            }
        }

        /// <summary>
        /// Go thruogh all the association records and get folder paths
        /// </summary>
        /// <returns>Distinct collection of folder paths with data</returns>
        public override IEnumerable<string> GetFolderPaths()
        {
            // A set, so a path shared by several members is returned once.
            var folders=new HashSet<string>();

            try
            {
                List<AssociationMemberInfo> allMembers = GetAllRecords();

                var  folderDesc = this.AssociationDescriptor;
                var m = folderDesc.Memebers;

                foreach (var info in allMembers)
                {
                    var rec = info.Record;
                    var index = info.Index;

                    // if in owner I take it from cached property
                    if (index == this.OwnerOrder)
                    {
                        folders.AddMany(info.Record.GetFolderPaths());
                    }
                    else
                    {
                        var keyName = m[info.Index]?.FolderPathPropertyKeyName;
                        if (!string.IsNullOrEmpty(keyName) && rec.Properties.ContainsKey(keyName))
                        {
                            var path = rec.Properties[keyName]?.Value?.ToString();
                            if (!string.IsNullOrEmpty(path))
                            {
                                folders.Add(path);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                log.Error($"Failed to get list of folder paths from all records due to: {exc}");
            }

            return folders;
        }

        /// <summary>
        /// Clears the slot only when it holds a record with the same ID, compared exactly. The
        /// returned info keeps the mask from before the bit is cleared. Removing the owner itself
        /// leaves Owner null.
        /// </summary>
        public AssociationMemberInfo RemoveMember(paRecord record)
        {
            lock (m_lock)
            {
                if (!m_tablesAssociationIndex.TryGetValue(record.EntityName, out int index))
                {
                    return null;
                }
                var ownerAtIndex=m_AssociatedRecords[index];
                if (ownerAtIndex == null) return null;

                if(ownerAtIndex.ID == record.ID)
                {
                    var info = new AssociationMemberInfo(m_AssociatedRecords[index], index, m_AssociationMask, m_AssociationLocalNodes[index]);
                    m_AssociatedRecords[index] = null;
                    m_AssociationMask &= ~(1 << index);
                    return info;
                }
                return null;
            }
        }

        /// <summary>
        /// Starts after the owner, so the owner and any slot ranked before it are never returned.
        /// </summary>
        public List<AssociationMemberInfo> GetMembers()
        {
            lock (m_lock)
            {
                List<AssociationMemberInfo> members = new List<AssociationMemberInfo>();
                for (int i = OwnerOrder + 1; i < m_AssociatedRecords.Length; i++)
                {
                    var rec = m_AssociatedRecords[i];
                    if (rec != null)
                    {
                        members.Add(new AssociationMemberInfo(rec, i, m_AssociationMask, m_AssociationLocalNodes[i]));
                    }
                }
                return members;
            }
        }


        /// <summary>
        /// Same as GetMembers but includes the owner slot; slots ranked before the owner are still
        /// skipped.
        /// </summary>
        public List<AssociationMemberInfo> GetAllRecords()
        {
            lock (m_lock)
            {
                List<AssociationMemberInfo> members = new List<AssociationMemberInfo>();
                for (int i = OwnerOrder; i < m_AssociatedRecords.Length; i++)
                {
                    var rec = m_AssociatedRecords[i];
                    if (rec != null)
                    {
                        members.Add(new AssociationMemberInfo(rec, i, m_AssociationMask, m_AssociationLocalNodes[i]));
                    }
                }
                return members;
            }
        }

        /// <summary>
        /// Returns an info even for an empty slot, in which case its Record is null.
        /// </summary>
        public AssociationMemberInfo GetMemberInfo(string table)
        {
            lock (m_lock)
            {
                if (!m_tablesAssociationIndex.TryGetValue(table, out int index))
                {
                    return null;
                }
                return new AssociationMemberInfo(m_AssociatedRecords[index], index, m_AssociationMask, m_AssociationLocalNodes[index]);
            }
        }

        public AssociationMemberInfo GetOwnerInfo()
        {
            lock (m_lock)
            {
                return new AssociationMemberInfo(m_AssociatedRecords[OwnerOrder], OwnerOrder, m_AssociationMask, m_AssociationLocalNodes[OwnerOrder]);
            }
        }

        public paRecord GetMember(string table)
        {
            lock (m_lock)
            {
                if (!m_tablesAssociationIndex.TryGetValue(table, out int index))
                {
                    return null;
                }
                return m_AssociatedRecords[index];
            }
        }

        /// <summary>
        /// Exposes the live array without taking m_lock.
        /// </summary>
        public paRecord[] Records => m_AssociatedRecords;

        /// <summary>
        /// Unlike RemoveMember, the ID match here ignores case.
        /// </summary>
        public paRecord GetMember(string table, string id)
        {
            paRecord rec = GetMember(table);
            if (rec != null)
            {
                if (string.Compare(rec.ID, id, true) != 0)
                {
                    rec = null;
                }
            }
            return rec;
        }

        protected override RecordPropertyCollection CreateProperties()
        {
            var pc = new PropertyCollectionProxy();
            pc.QueryProperty += QueryPropeperty;
            pc.QueryAllProperties += QueryAllProperties;
            return pc;
        }

        /// <summary>
        /// Lists only the owner's keys, although single lookups can also resolve keys found only on
        /// later members.
        /// </summary>
        private void QueryAllProperties(object sender, QueryPropertyEventArgs e)
        {
            if(m_AssociatedRecords == null)
            {
                return;
            }
            e.AvailableProperties = Owner.Properties.Keys.ToList();
            e.Handled = true;
        }

        private void QueryPropeperty(object sender, QueryPropertyEventArgs e)
        {
            // Leaves the event unhandled while the slot array is not yet allocated.
            if (m_AssociatedRecords == null) return;

            // The first slot that has the key wins, so the owner's property shadows the same key
            // on later members.
            for (int i = OwnerOrder; i < m_AssociatedRecords.Length; i++)
            {
                var rec = m_AssociatedRecords[i];
                if (rec != null)
                {
                    RecordProperty prop;
                    if (rec.Properties.TryGetValue(e.Key, out prop))
                    {
                        e.Property = prop;
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        public override IPartitionAbleRecord PartitionAbleRecord => Owner?.PartitionAbleRecord;
        public override string Identity
        {
            get
            {
                lock (m_lock)
                {
                    return Owner?.Identity;
                }
            }
        }
        public override eEntityType EntityType
        {
            get
            {
                lock (m_lock)
                {
                    // Yields 0 when the owner slot is empty.
                    return Owner?.EntityType ?? 0;
                }
            }
        }
        public override string sFolderPath 
        { 
            get
            {
                var owner = Owner;
                if (owner == null) return null;
                return owner.sFolderPath;
            }
            set
            {
                // can not be set like this ..
            } 
        }

        /// <summary>
        /// Not locked. Members added later without a node id copy this value; earlier ones keep
        /// theirs.
        /// </summary>
        public void SetLocalNode(string localNodeId)
        {
            m_AssociationLocalNodes[OwnerOrder] = localNodeId;
        }

        /// <summary>
        /// Copies every updated property into a fresh update context and result; the returned args
        /// are built before the using block disposes the context.
        /// </summary>
        internal UpdateRecordEventArgs ApplyUpdate(UpdateRecordEventArgs e)
        {
            var cacheResult   = new RecordUpdateResult(this);
            using (var ctx = CreateUpdateContext())
            {
                foreach (var itr in e.Results.UpdatedProperties)
                {
                    ctx.HashTable[itr.Key] = itr.Value;
                    cacheResult.AddUpdatedProperty(itr.Key, itr.Value);
                }
                return new UpdateRecordEventArgs(ctx, cacheResult);
            }
        }

        /// <summary>
        /// If true implict updates have been feed to this record via the association media.
        /// </summary>
        public bool HasAuxiliaryOverrides
        {
            get
            {
                lock (m_Aux)
                {
                    return m_Aux.Count > 0;
                }
            }
        }

        /// <summary>
        /// The first add of a field takes a copy of the owner's current value; later adds only
        /// raise the count and keep the stored value. A counter's PerfData is replaced by a new
        /// PerfData(1) that carries over LastValue and Tag.
        /// </summary>
        internal void AddAuxiliaryOverrides(IEnumerable<string> fieldIds)
        {
            lock (m_Aux)
            {
                foreach (var itr in fieldIds)
                {
                    if (m_Aux.TryGetValue(itr, out ReferenceCountedValue auxData))
                    {
                        auxData.ReferenceCount++;
                        continue;
                    }
                    auxData = new ReferenceCountedValue(itr);
                    m_Aux[itr] = auxData;
                    var prop=Owner.Properties[itr];
                    auxData.Value = Owner.Properties[itr].Value;
                    if (prop.MetaData.IsCounter)
                    {
                        if(auxData.Value is PerfData pd)
                        {
                            PerfData d = new PerfData(1);
                            d.LastValue = pd.LastValue;
                            d.Tag = pd.Tag;
                            auxData.Value = d;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unknown ids are ignored. A field added twice and removed once stays, with count 1.
        /// </summary>
        internal void RemoveAuxiliaryOverrides(IEnumerable<string> fieldIds)
        {
            lock (m_Aux)
            {
                foreach (var itr in fieldIds)
                {
                    if (m_Aux.TryGetValue(itr, out ReferenceCountedValue auxData))
                    {
                        auxData.ReferenceCount--;
                        if (auxData.ReferenceCount == 0)
                        {
                            var bRemoved = m_Aux.Remove(itr);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Each tracked field in the update moves its value into m_Aux and is removed from the
        /// update, so it does not reach the record's own properties. Untracked fields pass through
        /// unchanged.
        /// </summary>
        internal void ApplyAuxiliaryOverrides(CalnoRix.ZalriVio.Schema.ZalriVioRecordData data)
        {

            lock (m_Aux)
            {
                foreach (var itr in m_Aux.Values)
                {
                    // if there is an updatge value we have no choice but have a local copy.
                    if (data.Properties.ContainsProperty(itr.Key))
                    {
                        var up = data.Properties[itr.Key];
                        itr.Value = up.Value;
                        data.Properties.RemovePropertyUpdate(itr.Key);
                    }
                }
            }
        }
        /// <summary>
        /// Walks the filled slots from the owner onward. It feeds from the first member whose flags
        /// for the key are all set in its mask snapshot, e.g. flags 5 against mask 7 gives
        /// 7&amp;5=5 and feeds, while against mask 6 it gives 4 and is skipped. The owner feeds
        /// from m_Aux, or null when the field is not tracked; other members return their live
        /// property value. Null when none qualifies.
        /// </summary>
        internal object ResolveFieldValue(string propertyKey, AssociationItemOptions[] members)
        {
            var members2=GetAllRecords();
            foreach (var itr in members2)
            {
                if (members[itr.Index].FieldsConditionalUpdateFlags.TryGetValue(propertyKey, out int flags))
                {
                    if (itr.ShouldFeed(flags))
                    {
                        if(itr.Index == OwnerOrder)
                        {
                            lock (m_Aux)
                            {
                                if (!m_Aux.TryGetValue(propertyKey, out ReferenceCountedValue auxData))
                                {
                                    return null;
                                }
                                return auxData.Value;
                            }
                        }
                        return itr.Record.Properties[propertyKey].Value;
                    }
                }
            }
            return null;
        }

        public override Guid GetInformationSourceId()
        {
            return Owner.GetInformationSourceId();
        }

        public override void WriteActionParameters(Instructions.paAction Action, Instructions.Instruction oInstruction)
        {
            Owner.WriteActionParameters(Action, oInstruction);
        }
    }
}
