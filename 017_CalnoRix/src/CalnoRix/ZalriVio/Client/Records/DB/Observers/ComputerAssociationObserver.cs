/*
 * Keeps the computer view's association records in step with the records linked to a computer. For
 * the Computers-to-VMs link the observer puts a MAC-address join in place of the base
 * AssociationObserver's join. Whenever an association is created, modified or loses its owner or a
 * member, it adds an association count for the owning computer to the outgoing list. When an
 * association is created or modified, it also adds a Status for each linked VM, XenDesktop or AWS
 * record and a ManagedComputerID back-link. The nested join keeps two maps under one lock and
 * raises its events only after the lock is released.
 */
namespace CalnoRix.ZalriVio.Client.Records.DB.Observers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections;
    using System.Reflection;
    using CalnoRix.ZalriVio.Schema;
    using paFileNamesData = paCommon.Core.paFileNamesData;
    using paCommon.Core;
    using CalnoRix.ZalriVio.Client.Records.Hypervisors;
    using CalnoRix.ZalriVio.Pipeline;
    using System.Security.Cryptography;
    using System.Runtime.Remoting;
    using ZalriVio.ServiceDiscovery.Common;
    using CalnoRix.ZalriVio;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Client.LocalUsers;
    using CalnoRix.ZalriVio.UI.AD;
    using CalnoRix.ZalriVio.Client.Records.AWS;
    using CalnoRix.ZalriVio.Client.Records.XenDesktop;

    public class ComputerAssociationObserver : AssociationObserver
    {
        public ComputerAssociationObserver(IRecordsDB recordsDB) : base("ComputerView", recordsDB)
        {
        }

        /// <summary>
        /// Only a descriptor whose Table1 is Computers and Table2 is VMs gets the MAC-address join;
        /// every other pair, including the reverse order, falls through to the base factory.
        /// </summary>
        protected override IAssoicationJoin CreateAssociationJoin(NamedAssoicationJoinDescriptor linkDescriptor)
        {
            if (linkDescriptor.Table1 == "Computers")
            {
                if (linkDescriptor.Table2 == "VMs")
                {
                    return new VMComputerAssociationJoin(linkDescriptor);
                }
            }

            return base.CreateAssociationJoin(linkDescriptor);
        }

        /// <summary>
        /// Starts from the base class's changed records, then appends count and status entries and
        /// collapses the list to one entry per record ID, so each record is sent only once.
        /// </summary>
        protected override List<ZalriVioRecordData> OnAssociationCreatedOrModified(AssociationRecord association, List<AssociationMemberInfo> members)
        {
            var result = base.OnAssociationCreatedOrModified(association, members);

            updateComputerAssociationsCount(result, association);

            var awsComputer = association.GetMember("AwsComputer") as paAwsComputerResourceRecord;
            var awsWorkspace = association.GetMember("AwsWorkspace") as paAwsWorkspaceRecord;
            var vm = association.GetMember("VMs") as paVirtualMachineRecord;
            var vda = association.GetMember("XD_VDA") as paXDVDARecord;
            var brokers = association.GetMember("XD_Brokers") as paXDBrokerRecord;

            var computer = association.GetMember("Computers");
            // Any Computers member marks every linked extension machine as Managed; without one,
            // each record's own pending-install check picks the status.
            bool isCUManaged = computer != null;

            updateRecordStatus(result, vm, isCUManaged);
            updateRecordStatus(result, brokers, isCUManaged);
            updateRecordStatus(result, vda, isCUManaged);
            updateRecordStatus(result, awsComputer, isCUManaged);
            updateRecordStatus(result, awsWorkspace, isCUManaged);

            // Dictionary for unique entries in the Computer view.
            // This will help to send each entry only once after an update and avoid duplicates
            var recordsData = result.GroupBy(x => x.RecordId).ToDictionary(g => g.Key, g => g.FirstOrDefault());

            // Back-links are written only when a computer is present together with at least one of
            // the VM, VDA or broker records; AWS records are linked only under that same
            // condition.
            if (computer != null && (vm != null || vda != null || brokers != null))
            {
                var updatedRecords = new List<paRecord>();
                if (vm != null)
                {
                    updatedRecords.Add(vm);
                }
                if (vda != null)
                {
                    updatedRecords.Add(vda);
                }
                if (brokers != null)
                {
                    updatedRecords.Add(brokers);
                }
                if (awsComputer != null)
                {
                    updatedRecords.Add(awsComputer);
                }
                if (awsWorkspace != null)
                {
                    updatedRecords.Add(awsWorkspace);
                }

                // Runs after the grouping, so the ManagedComputerID is written into the single
                // surviving entry for each ID rather than into a duplicate.
                AddMacAddressLinks(recordsData, computer, updatedRecords);
            }

            return recordsData.Values.ToList();
        }

        /// <summary>
        /// Each linked record gets a ManagedComputerID property set to the computer's ID, so the
        /// view can tie the machine back to its managing computer.
        /// </summary>
        private void AddMacAddressLinks(Dictionary<string, ZalriVioRecordData> recordsData, paRecord computer, IEnumerable<paRecord> updatedRecords)
        {
            foreach (var updatedRecord in updatedRecords)
            {
                // Creating a new record to avoid duplicates with id of the updated computer.
                if (!recordsData.TryGetValue(updatedRecord.ID, out ZalriVioRecordData record)) 
                {
                    // The new entry is stored in the dictionary as well, so a second record with
                    // the same ID reuses it instead of adding a duplicate.
                    record = new ZalriVioRecordData(updatedRecord.EntityName, updatedRecord.ID);
                    recordsData[updatedRecord.ID] = record;
                }

                record.AddOrUpdateProperty("ManagedComputerID", computer.ID);
            }
        }

        /// <summary>
        /// Only the owning computer's association count is refreshed here; member statuses are left
        /// unchanged.
        /// </summary>
        protected override List<ZalriVioRecordData> OnOwnerRemovedFromAssociation(AssociationRecord association, List<AssociationMemberInfo> members)
        {
            var result = base.OnOwnerRemovedFromAssociation(association, members);

            updateComputerAssociationsCount(result, association);
            
            return result;
        }

        /// <summary>
        /// Recomputes the count from the members that remain after the removal.
        /// </summary>
        protected override List<ZalriVioRecordData> OnAssociationMemberRemoved(AssociationRecord association, List<AssociationMemberInfo> members)
        {
            var result = base.OnAssociationMemberRemoved(association, members);

            updateComputerAssociationsCount(result, association);

            return result;
        }

        /// <summary>
        /// Does nothing unless the association is owned by a Computers record; otherwise it reuses
        /// or appends the owner's entry in result, so the caller's list is changed in place.
        /// </summary>
        private void updateComputerAssociationsCount(List<ZalriVioRecordData> result, AssociationRecord association)
        {
            if (association.Owner.EntityName == "Computers")
            {
                var computer = result.Where(x => x.RecordId == association.Owner.ID).FirstOrDefault();
                if (computer == null)
                {
                    computer = new ZalriVioRecordData(association.Owner.EntityName, association.Owner.ID);
                    result.Add(computer);
                }

                // The count is the full member list from GetMembers, not just the members passed
                // to the hook.
                var count = association.GetMembers().Count;
                computer.AddOrUpdateProperty("AssociationsCount", count);
            }
        }

        /// <summary>
        /// Null records are skipped, so callers can pass each optional member without checking it
        /// first.
        /// </summary>
        private static void updateRecordStatus(List<ZalriVioRecordData> result, IExtensionMachine record, bool isCUManaged)
        {
            if (record == null)
            {
                return;
            }

            VMStatus status;

            if (isCUManaged)
            {
                status = VMStatus.Managed;
            }
            else if (record.IsPendingInstallStatus())
            { 
                status = VMStatus.PendingInstall; 
            }
            else
            {
                status = VMStatus.Unamanged;
            }

            // An entry is emitted only on a real change, and the record object's Status is set
            // before that. A second call with the same state therefore adds nothing.
            if (record.Status != status)
            { 
                record.Status = status;
                // The casts in the caller mean every record reaching this point is also a
                // paRecord, which supplies the entity name and ID.
                var recordData = record as paRecord;
                ZalriVioRecordData cpRecordData = new ZalriVioRecordData(recordData.EntityName, recordData.ID);
                cpRecordData.AddOrUpdateProperty("Status", record.GetStatusString());
                result.Add(cpRecordData);
            }
        }

        /// <summary>
        /// Pairs Computers and VMs records that report a shared MAC address in their configured
        /// link properties.
        /// </summary>
        private class VMComputerAssociationJoin : IAssoicationJoin
        {
            private NamedAssoicationJoinDescriptor m_joinDescriptor;
            private EventHandler<MatchChangedEventArgs> m_recordsMatchCreated;
            private EventHandler<MatchChangedEventArgs> m_recordsMatchBroken;
            /// <summary>
            /// For each MAC, holds the match of records that currently report it.
            /// </summary>
            private Dictionary<MacAddress, AssociationMatch> m_associations = new Dictionary<MacAddress, AssociationMatch>();
            /// <summary>
            /// For each record ID, holds the MACs last read from it, so an update can be diffed
            /// against them and a removal knows which matches to leave.
            /// </summary>
            private Dictionary<string, HashSet<MacAddress>> m_ids2Macs = new Dictionary<string, HashSet<MacAddress>>();
            /// <summary>
            /// Maps a table name to the property that holds its MAC list; an unmapped table yields
            /// no MACs.
            /// </summary>
            private Dictionary<string, string> m_mapping = new Dictionary<string, string>();
            private AssociationMatch m_match = new AssociationMatch();
            /// <summary>
            /// Guards both maps, because AddOrUpdate and Remove both change them.
            /// </summary>
            private object m_lock = new object();

            /// <summary>
            /// If both tables had the same name, Property2 would overwrite Property1 in the
            /// mapping.
            /// </summary>
            public VMComputerAssociationJoin(NamedAssoicationJoinDescriptor joinDescriptor)
            {
                m_joinDescriptor = joinDescriptor;
                m_mapping[joinDescriptor.Table1] = joinDescriptor.Property1;
                m_mapping[joinDescriptor.Table2] = joinDescriptor.Property2;
            }

            /// <summary>
            /// Diffs the record's new MACs against those stored for its ID. For example, old {A,B}
            /// and new {B,C} give add {C} and remove {A}. Created events are raised before broken
            /// ones.
            /// </summary>
            public void AddOrUpdate(paRecord record)
            {
                var createdAssociation = new List<MatchChangedEventArgs>();
                var brokenAssociation = new List<MatchChangedEventArgs>();
                lock (m_lock)
                {
                    var existingMacsToAdd = GetMacAddresses(record);
                    // When the MAC set is unchanged the method returns before raising any event.
                    if (m_ids2Macs.ContainsKey(record.ID))
                    {
                        var existingMacsToRemove = m_ids2Macs[record.ID];
                        m_ids2Macs[record.ID] = existingMacsToAdd;

                        // Both diffs are built before the stored set is replaced, and each is
                        // taken from the other set, so neither depends on the dictionary's new
                        // value.
                        var remove = existingMacsToRemove.Where(mac1 => !existingMacsToAdd.Contains(mac1)).ToHashSet();
                        var add = existingMacsToAdd.Where(mac1 => !existingMacsToRemove.Contains(mac1)).ToHashSet();

                        if (remove.Count == 0 && add.Count == 0)
                            return;

                        addNewMacAddresses(record, add, createdAssociation);
                        removeExistingMacAddresses(record, remove, brokenAssociation, createdAssociation);
                    }
                    else
                    {
                        m_ids2Macs[record.ID] = existingMacsToAdd;
                        addNewMacAddresses(record, existingMacsToAdd, createdAssociation);
                    }
                }

                // Handlers run outside the lock and see only the clones gathered while the lock
                // was held.
                if (m_recordsMatchCreated != null)
                {
                    foreach (MatchChangedEventArgs ev in createdAssociation)
                    {
                        m_recordsMatchCreated(this, ev);
                    }
                }

                if (m_recordsMatchBroken != null)
                {
                    foreach (MatchChangedEventArgs ev in brokenAssociation)
                    {
                        m_recordsMatchBroken(this, ev);
                    }
                }
            }

            /// <summary>
            /// Joining an existing match raises a created event carrying a clone, so later changes
            /// to the live match do not reach the event.
            /// </summary>
            private void addNewMacAddresses(paRecord record, HashSet<MacAddress> macAddresses, List<MatchChangedEventArgs> addedAssosiations)
            {
                foreach (var mac in macAddresses)
                {
                    AssociationMatch match;
                    if (m_associations.TryGetValue(mac, out match))
                    {
                        if (match.Add(record))
                        {
                            addedAssosiations.Add(new MatchChangedEventArgs(match.Clone(), m_joinDescriptor, record));
                        }
                    }
                    else
                    {
                        // The first record seen with a MAC starts a one-member match and raises no
                        // event.
                        match = new AssociationMatch();
                        match.Add(record);
                        m_associations[mac] = match;
                    }
                }
            }

            /// <summary>
            /// Leaves each listed MAC's match. When Remove succeeds, it may report a broken pairing
            /// and may re-add the record returned through break1. MACs with no match are ignored.
            /// </summary>
            private void removeExistingMacAddresses(paRecord record, HashSet<MacAddress> macAddresses, List<MatchChangedEventArgs> removedAssosiations, List<MatchChangedEventArgs> addedAssosiations)
            {
                foreach (var mac in macAddresses)
                {
                    AssociationMatch match;
                    if (m_associations.TryGetValue(mac, out match))
                    {
                        paRecord break1;
                        // The snapshot is taken before removal, so the broken event lists the
                        // members as they were while this record still belonged.
                        var removedMatch = match.Clone();
                        if (match.Remove(record, out break1))
                        {
                            // A broken event is raised only while other members remain. A match
                            // that ends empty with no break1 record is dropped from the map.
                            if (match.Count > 0)
                            {
                                removedAssosiations.Add(new MatchChangedEventArgs(removedMatch.Clone(), m_joinDescriptor, record));
                            }
                            else
                            {
                                if (break1 == null)
                                {
                                    // Match is empty
                                    m_associations.Remove(mac);
                                }
                            }

                            // The record returned by Remove is added back to the same match, and a
                            // created event names it whenever that Add reports a change.
                            if (match.Add(break1))
                            {
                                addedAssosiations.Add(new MatchChangedEventArgs(match.Clone(), m_joinDescriptor, break1));
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Reads the mapped property as text and splits it on CR, LF and semicolons, dropping
            /// empty pieces. For example, "x;y\r\n" yields "x" and "y". Each piece is converted to
            /// a MacAddress, and empty results are skipped, so duplicates collapse in the set.
            /// </summary>
            private HashSet<MacAddress> GetMacAddresses(paRecord record)
            {
                var strResult = string.Empty;
                var linkProperty = GetLinkProperty(record.EntityName);
                // With no mapped property the text stays empty, and the record yields an empty
                // set.
                if (!string.IsNullOrEmpty(linkProperty))
                {                    
                    strResult = Convert.ToString(record.GetPropertyValue(linkProperty));
                }

                var mac = strResult.Split(new char[] { '\r', '\n', ';' }, StringSplitOptions.RemoveEmptyEntries);
                HashSet<MacAddress> result = new HashSet<MacAddress>();
                foreach (var s in mac)
                {
                    var m = (MacAddress)s;
                    if (!m.IsEmpty)
                    {
                        result.Add(m);
                    }
                }
                
                return result;
            }

            public event EventHandler<MatchChangedEventArgs> RecordsMatchCreated
            {
                add { m_recordsMatchCreated += value; }
                remove { m_recordsMatchCreated -= value; }
            }
            public event EventHandler<MatchChangedEventArgs> RecordsMatchBroken
            {
                add { m_recordsMatchBroken += value; }
                remove { m_recordsMatchBroken -= value; }
            }

            /// <summary>
            /// Returns null for a table that is not one of the descriptor's two tables.
            /// </summary>
            public string GetLinkProperty(string table)
            {
                string result;
                m_mapping.TryGetValue(table, out result);
                return result;
            }

            /// <summary>
            /// Removes the record from every match it belonged to and forgets its MACs. Broken
            /// events are raised before created ones, the reverse of AddOrUpdate.
            /// </summary>
            public void Remove(paRecord record)
            {
                var brokenAssociation = new List<MatchChangedEventArgs>();
                var createdAssociation = new List<MatchChangedEventArgs>();
                lock (m_lock)
                {
                    // A record never seen by AddOrUpdate, or already removed, is ignored without
                    // raising events.
                    if (!m_ids2Macs.ContainsKey(record.ID))
                    {
                        return;
                    }

                    var macs = m_ids2Macs[record.ID];
                    removeExistingMacAddresses(record, macs, brokenAssociation, createdAssociation);
                    m_ids2Macs.Remove(record.ID);
                }

                // As in AddOrUpdate, handlers are called only after the lock is released.
                if (m_recordsMatchBroken != null)
                {
                    foreach (MatchChangedEventArgs ev in brokenAssociation)
                    {
                        m_recordsMatchBroken(this, ev);
                    }
                }

                if (m_recordsMatchCreated != null)
                {
                    foreach (MatchChangedEventArgs ev in createdAssociation)
                    {
                        m_recordsMatchCreated(this, ev);
                    }
                }
            }

            public NamedAssoicationJoinDescriptor JoinDescriptor
            {
                get { return m_joinDescriptor; }
            }
        }
    }
}
