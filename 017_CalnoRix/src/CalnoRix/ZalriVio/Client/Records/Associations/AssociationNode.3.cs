using ZalriVio.Configuration.Contracts;
using FolderTreeSync;
using ProtosMessages;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records.Associations.Requests;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.DB.Collections;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.DB.Observers;
using CalnoRix.ZalriVio.ZalriVioServices;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Abstractions;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.UMPrivateCloud.Collections;
using CalnoRix.UMPrivateCloud.Lib;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CalnoRix.ZalriVio.Client.Records.Hypervisors.Visitors;
using CalnoRix.Configuration;
namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    public partial class AssociationNode : DBObserver, IAssociationNode
    {
        /// <summary>
        /// Remove association members from an association.
        /// </summary>
        /// <param name="changes">Members that were added to the association</param>
        private void CommitRemovedMembers(AssociationChanges changes)
        {
            // Reverses what BuildAssociationChanges or SyncAssociationMembers applied: index
            // entries, remote records, incoming counts per node and member statistics are all
            // subtracted.
            var association = changes.Association;
            // Missing lists count as empty, so a change set holding only local or only remote
            // members still goes through.
            var localMembers = changes.LocalRecords ?? new List<paRecord>();
            var remoteMembers = changes.RemoteRecords ?? new List<paRecord>();
            var tr = extenralFeedsDBs.CreateTransaction(DBTransactionType.None);
            remoteMembers.ForEach(record =>
            {
                // The index entry goes first, so lookups made while the transaction is open no
                // longer map this remote record to the association.
                recordsToAssoications.TryRemove(record.ID, out _);
                tr.RemoveRecord(record);
            });

            //union locals and remotes
            var allMembersInfo = localMembers.Union(remoteMembers)
                .Select(member => new AssociationMemberInfo(member, association.GetMembers().FirstOrDefault(m => m.RecordId == member.ID)?.NodeId ?? member.GetProperty("tag")?.GetValue() as string))
                .Where(m => m.NodeId != null).ToList();

            // Receives both local and remote members, so every node that held a member gets its
            // update.
            List<ZalriVioRecordData> result = OnAssociationMemberRemoved(association, allMembersInfo);
            updatesBuffer.UpdateRange(result);

            if (changes.IncomingPerNode != null)
            {
                foreach (var nodeId in changes.IncomingPerNode)
                {
                    // Negated counts undo the increments made when the members were added, e.g.
                    // {A: 2} lowers A's incoming count by 2.
                    feedState.IncrementIncomming(nodeId.Key, -nodeId.Value);
                }
            }
            // Uses the counts stored on the change set, not the list sizes, so this balances the
            // amounts that were added to the statistics.
            Interlocked.Add(ref stats.LocalMembers, -changes.LocalMembersCount);
            Interlocked.Add(ref stats.RemoteMembers, -changes.RemoteMembersCount);
            // The removals in the transaction take effect only here, after the index, buffer and
            // counters have already been changed.
            tr.Commit();
        }

        /// <summary>
        /// Re-creates the foreign records of the specified changes on the external feed and updates the association.
        /// </summary>
        /// <param name="changes">Members of the association</param>
        private void SyncAssociationMembers(AssociationChanges changes)
        {
            var association = changes.Association;
            var remoteRecords = changes.RemoteRecords ?? new List<paRecord>();
            List<ZalriVioRecordData> result;

            if (remoteRecords.Count > 0)
            {
                var tr = extenralFeedsDBs.CreateTransaction(DBTransactionType.None);
                // Re-creating a remote record that already exists on the external feed must not
                // fail the whole transaction.
                tr.IgnoreNewAdditionsIfExist = true;
                AssociationIdInfo recordIdInfo = new AssociationIdInfo()
                {
                    Id = association.ID,
                    NodeId = GetNodeId(),
                    Order = association.OwnerOrder,
                    Flags = association.AttendanceFlag
                };

                // With no member IDs, every remote record is skipped below, and only the
                // association update and the counters are applied.
                if (changes.MemberIds == null)
                {
                    changes.MemberIds = new List<AssociationIdInfo>();
                }

                Dictionary<string, AssociationIdInfo> updateRecordsInAssoication = changes.MemberIds.ToDictionary(r => r.Id);

                List<paRecord> addedRecords = new List<paRecord>();
                foreach (var record in remoteRecords)
                {
                    var schemaData = record.GetRecordData();
                    var creationParams = extenralFeedsDBs.CreateCreationParams(schemaData);
                    // The external record is created before the filter check, so records that are
                    // not listed in MemberIds are built and then left out.
                    paRecord extRecord = extenralFeedsDBs.CreateRecord(creationParams);
                    if (!updateRecordsInAssoication.ContainsKey(record.ID))
                    {
                        continue;
                    }

                    // Every remote record points back to this association through the same info
                    // instance, which carries the local node, owner order and attendance flag.
                    recordsToAssoications.AddOrUpdate(extRecord.ID, k => recordIdInfo, (k, v) => recordIdInfo);
                    addedRecords.Add(extRecord);
                    tr.AddRecord(extRecord, false);
                }

                tr.Commit();

                // Notifications are sent only after commit, so handlers see the records already
                // stored.
                addedRecords.ForEach(r => OnAssociationRecordAdded(association.ID, r));
            }

            // Runs even when there are no remote records, so local-only changes still refresh the
            // association.
            result = OnAssociationCreatedOrModified(association, association.GetMembers(), false);
            updatesBuffer.UpdateRange(result);

            if (changes.IncomingPerNode != null)
            {
                foreach (var nodeId in changes.IncomingPerNode)
                {
                    feedState.IncrementIncomming(nodeId.Key, nodeId.Value);
                }
            }

            // Counts are taken from the change set as built earlier, not recounted from the
            // records written here.
            Interlocked.Add(ref stats.LocalMembers, changes.LocalMembersCount);
            Interlocked.Add(ref stats.RemoteMembers, changes.RemoteMembersCount);
        }

        /// <summary>
        /// Update (create only) association to fit a group with the specified members.
        /// </summary>
        /// <param name="associationId">Association ID</param>
        /// <param name="members">members with node ID</param>
        /// <param name="changes">Receives the members that were added</param>
        /// <returns>The specified changes</returns>
        private AssociationChanges BuildAssociationChanges(string associationId, IEnumerable<AssociationIdInfo> members,
            AssociationChanges changes)
        {
            SplitIdInfosByNode(members, out var local, out var remote);
            var association = updatesBuffer.GetAssociation(associationId, recordsDB);
            if (association == null)
            {
                // An unknown association leaves the change set untouched; callers get back the
                // same object with Association still unset.
                return changes;
            }

            changes.Association = association;
            List<ZalriVioRecordData> result;

            if (local.Length + remote.Length > 0)
            {
                var localRecords = local.Select(m => recordsDB.GetRecord(m.Id))
                    .Where(r => r != null).ToList();
                changes.LocalRecords = localRecords;
                localRecords.ForEach(r => OnAssociationRecordAdded(association.ID, r));

                if (remote.Length != 0)
                {
                    var tr = extenralFeedsDBs.CreateTransaction(DBTransactionType.None);
                    // Repeated builds for the same members must not fail on records that already
                    // exist.
                    tr.IgnoreNewAdditionsIfExist = true;
                    List<Tuple<paRecord, string>> recordsWithNodes = new List<Tuple<paRecord, string>>();
                    AssociationIdInfo recordIdInfo = new AssociationIdInfo()
                    {
                        Id = association.ID,
                        NodeId = GetNodeId(),
                        Order = association.OwnerOrder,
                        Flags = association.AttendanceFlag
                    };

                    foreach (var member in remote)
                    {
                        // The record type is derived from each member's Order, so members of
                        // different types can share one association.
                        var schemaData = new ZalriVioRecordData(GetletTypeFromCollectId(member.Order), member.Id);
                        var creationParams = extenralFeedsDBs.CreateCreationParams(schemaData);
                        paRecord extRecord = extenralFeedsDBs.CreateRecord(creationParams);
                        recordsWithNodes.Add(Tuple.Create(extRecord, member.NodeId));
                        recordsToAssoications.AddOrUpdate(extRecord.ID, k => recordIdInfo, (k, v) => recordIdInfo);
                        tr.AddRecord(extRecord, false);
                    }

                    tr.Commit();

                    recordsWithNodes.ForEach(t => OnAssociationRecordAdded(association.ID, t.Item1, t.Item2));
                    changes.RemoteRecords = recordsWithNodes.Select(t => t.Item1).ToList();
                    // Counts remote members per node, e.g. nodes A, A, B give {A: 2, B: 1};
                    // CommitRemovedMembers later subtracts exactly these values.
                    changes.IncomingPerNode = remote.GroupBy(m => m.NodeId).ToDictionary(g => g.Key, g => g.Count());

                    foreach (var nodeId in changes.IncomingPerNode)
                    {
                        feedState.IncrementIncomming(nodeId.Key, nodeId.Value);
                    }
                }
            }

            result = OnAssociationCreatedOrModified(association, association.GetMembers(), true);
            updatesBuffer.UpdateRange(result);

            // The stored counts are set only when the lists exist, so a later removal subtracts
            // zero for a side that was never filled.
            if (changes.LocalRecords != null)
            {
                changes.LocalMembersCount = changes.LocalRecords.Count;
                Interlocked.Add(ref stats.LocalMembers, changes.LocalRecords.Count);
            }

            if (changes.RemoteRecords != null)
            {
                changes.RemoteMembersCount = changes.RemoteRecords.Count;
                Interlocked.Add(ref stats.RemoteMembers, changes.RemoteRecords.Count);
            }

            return changes;
        }

        /// <summary>
        /// Promote foreign association record that will now represent a group (it's MSA will be REcords.DB etc...)
        /// </summary>
        /// <param name="localMember">Local member</param>
        /// <param name="extMember">External member to be promoted</param>
        /// <param name="allMembers">All members (that will include the promoted and demoted (localMember)</param>
        /// <param name="context"></param>
        /// <exception cref="AssociationException">Race condition detected, promotion can be retried maybe later.</exception>
        private void PromoteMember2(AssociationIdInfo localMember, AssociationIdInfo extMember, IEnumerable<AssociationIdInfo> allMembers, CommitState context)
        {
            // The lookup happens outside the lock; the null check inside the lock makes a missing
            // record a silent no-op with nothing written to the context.
            string recordType = GetletTypeFromCollectId(localMember.Order);
            paRecord record = recordsDB.GetRecord(recordType, localMember.Id);

            lock (lockObject)
            {
                if (record == null)
                {
                    return;
                }

                //switch localMembers list, we need to do it before associtaion state change, so parallel requests will not be able (in theory) to find the member.
                if (!recordsToAssoications.TryUpdate(localMember.Id, localMember, extMember))
                {
                    // TryUpdate succeeds only while the index still maps the local member to
                    // localMember, so a concurrent change aborts the promotion with code 4 before
                    // the association is created.
                    throw new AssociationException("Member association was changed during the transaction", 4, null);
                }
                //Create Group
                var association = CreateAssoicationRecord(record);
                updatesBuffer.AddAssoication(association, "promote");
                // Each step stores its result in the context before the next one runs, so
                // UndoPromoteMember can reverse exactly what got done if a later step fails.
                context.Set("createdAssociation", association);
                //creating temp group members list
                AssociationChanges tempAssociationMember = new AssociationChanges();
                context.Set("promoteMembersChange", tempAssociationMember);
                BuildAssociationChanges(association.ID, allMembers, tempAssociationMember);
                if (AssociationExtensions.HasDifferentNodeId(localMember, extMember))
                {
                    context.Set("MSA-node", extMember.NodeId);
                    //statistics
                    feedState.IncrementOutgoing(extMember.NodeId, -1);
                    feedState.RemoveFeedTarget(extMember.Id, localMember.Id);
                }
            }
        }

        private void UndoPromoteMember(AssociationIdInfo localMember, AssociationIdInfo extMember, CommitState context)
        {
            // Undo runs in reverse order: members first, then the index, then the association,
            // then the feed state.
            var tempMemebersChanged = context.Get<AssociationChanges>("promoteMembersChange", null);
            if (tempMemebersChanged != null)
            {
                CommitRemovedMembers(tempMemebersChanged);
            }

            // Restoring the index fails if someone changed it after the promotion; the association
            // is still removed, and the mismatch is only logged.
            var wasUpdated = recordsToAssoications.TryUpdate(localMember.Id, extMember, localMember);
            var createdAssociation = context.Get<AssociationRecord>("createdAssociation", null);
            if (createdAssociation != null)
            {
                updatesBuffer.RemoveAssoication(createdAssociation.ID);
                if (!wasUpdated)
                {
                    log.Warn("Undo promote for " + localMember.Id + " and removing association, while index was changed");
                }
            }
            var msaNode = context.Get<string>("MSA-node", null);
            if (!string.IsNullOrEmpty(msaNode))
            {
                feedState.IncrementOutgoing(msaNode, -1);
                feedState.CacheFeedTarget(extMember.Id, localMember);
            }
        }

        /// <summary>
        /// Removes the specified association, "sending" remove event for remote nodes. Should be caled with known union only.
        /// </summary>
        /// <param name="association">The association</param>
        /// <param name="isRemoteRemove">Whether the owner is removed by a remote node</param>
        private void RemoveAssociationRecord(AssociationRecord association, bool isRemoteRemove=false)
        {
            // For a remote removal the owner-removed updates are buffered before the association
            // is removed, so members are told while it still exists.
            if (!isRemoteRemove)
            {
                updatesBuffer.RemoveAssoication(association.ID);
            }
            else
            {
                var member = association.GetMembers();
                var result = OnOwnerRemovedFromAssociation(association, member);
                updatesBuffer.UpdateRange(result);
                updatesBuffer.RemoveAssoication(association.ID);
            }
        }

        /// <summary>
        /// Split members into local and remote
        /// </summary>
        /// <param name="members">members to split</param>
        /// <param name="local">local members</param>
        /// <param name="remote">remote members</param>
        private void SplitIdInfosByNode(IEnumerable<AssociationIdInfo> members, out AssociationIdInfo[] local, out AssociationIdInfo[] remote)
        {
            if (members == null)
            {
                // Both outputs share one empty array, so callers must not write to them.
                local = remote = emptyIdInfos;
                return;
            }
            var localNodeId = GetNodeId();
            var stringComparer = StringComparer.OrdinalIgnoreCase;
            // Node IDs are compared without regard to case; a member with a null NodeId never
            // equals the local ID and ends up in remote.
            local = members.Where(m => stringComparer.Compare(m.NodeId, localNodeId) == 0).ToArray();
            remote = members.Where(m => stringComparer.Compare(m.NodeId, localNodeId) != 0).ToArray();
        }

        private void SetAssociationProperties(paRecord record, ZalriVioRecordData data, int mask, string CUCompMachineId)
        {
            //is association mask used?
            if (record.Properties.ContainsKey("AssociationMask"))
            {
                data.AddOrUpdateProperty("AssociationMask", mask);
            }

            if (record.EntityName == "Computers")
            {
                // Bit 0 is left out of the count; e.g. mask 11 (binary 1011) shifts to 101 and
                // gives AssociationsCount 2.
                int m = mask >> 1;
                int count = 0;
                // Parse m as bitarray
                while (m != 0)
                {
                    count += m & 1;
                    m >>= 1;
                }

                data.AddOrUpdateProperty("AssociationsCount", count);
            }

            UpdateMachineStatus(record, data, mask, CUCompMachineId);

        }

        private void UpdateMachineStatus(paRecord record, ZalriVioRecordData data, int mask, string CUCompMachineId)
        {
            if (record is IExtensionMachine machine)
            {
                var prevStatus = machine.Status;

                // Entities with no table links resolve the status against an empty set.
                var others = tableLinks.TryGetValue(record.EntityName, out HashSet<ILocalAssociationIndex> links)
                    ? links
                    : Enumerable.Empty<ILocalAssociationIndex>();

                var current = VmStatusResolver.ResolveVmStatus(mask, machine, record, others,
                    nodeManager.ComputersComponent, nodeManager.AgentSettingsComponent, DateTime.UtcNow);

                // ManagedComputerID is written only for Managed; for other statuses the property
                // is left as it was.
                if (current == VMStatus.Managed)
                {
                    data.AddOrUpdateProperty("ManagedComputerID", CUCompMachineId);
                }

                machine.Status = current;
                data.AddOrUpdateProperty("Status", machine.GetStatusString());

                // Status is always written, but the event is logged only when the status changes.
                if (current != prevStatus)
                {
                    string name = record.GetPropertyValue("sName") as string;

                    log.Info(
                        $"event_name=VMStatusChanged record_id={record.ID} table={record.EntityName} name={name} old_status={prevStatus} new_status={current} mask={mask}");
                }
            }
        }
    }
}
