/*
 * Stages the unmatching, promotion and removal of association members on transactions shared
 * through transactionManager, and keeps the remote-match and feed bookkeeping in step with them.
 * Each interface method reserves the record it touches, checks the maps recordsToAssoications and
 * recordsMatchs, and fills in a response. It then appends CommitAction Do/Undo pairs instead of
 * changing state directly, and disposes the transaction when the response reports a failure. The
 * helpers remove matches under a lock on each record's match set, detach remote members while
 * adjusting per-node counters, and push filtered record feeds to other nodes through feedState.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using paCommon.Core.Logging;
using CalnoRix.ZalriVio.Common.Serialization;
using CalnoRix.ZalriVio.IndexNodes;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.CSharp.Extensions;
using CalnoRix.CSharp.Rendezvous;
using CalnoRix.Linq;
using CalnoRix.Vmac.Extentions;
using FolderTreeSync;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
	/// <summary>
	/// 關聯節點
	/// </summary>
	public partial class AssociationNode : DBObserver, IAssociationNode
	{
		/// <summary>
		/// 取消目標關聯記錄<strong>[m_id, s_association]</strong>
		/// </summary>
		/// <param name="info">The information.</param>
		UnregisterMatchResponse IAssociationNode.UnregisterMatch(MatchRegistrationReqeust info)
		{
			// NodeId is filled first so that error responses also name the replying node.
			UnregisterMatchResponse result = new UnregisterMatchResponse();
			result.NodeId = GetNodeId();
			ExternalMatchInfo match = info.MatchInfo;
			// The Do/Undo lambdas appended below are registered on this transaction; none of them
			// runs inside this method.
			AssociationTransaction transaction = transactionManager.GetOrCreate(info.TransactionInfo);

			{
				try
				{
					// Any exception from the reservation lands in the catch blocks below and is
					// turned into an error on the response.
					transaction.ReserveMember(info.MatchInfo.RecordId);
					AssociationIdInfo local_assoc;
					// An unknown record is reported as already deleted, with an association
					// rebuilt from the match fields alone.
					if (!this.recordsToAssoications.TryGetValue(match.RecordId, out local_assoc))
					{
						result.Association = new AssociationIdInfo(match.RecordId, match.Order, match.NodeId);
						result.Deleted = true;
						return result;
					}

					result.Association = local_assoc;
					// A record that has no match set returns success without staging anything.
					if (!this.recordsMatchs.TryGetValue(match.RecordId, out var all_matches))
						return result;
					bool last_match = false;
					// RemoveRemoteMatch locks the same set, so Contains and Count here see a
					// consistent state. last_match is decided before the removal is staged.
					lock (all_matches)
					{
						if (!all_matches.Contains(match))
							return result;
						last_match = all_matches.Count == 1;
					}
					// Undo re-registers the same match, reversing RemoveRemoteMatch.
					transaction.Append(CommitAction.New("RemoveMatch")
						 .Do(state =>
						 RemoveRemoteMatch(match)
				 ).Undo(state =>
				 {
					 RegisterMatch(match);
				 }));

					if (!last_match)
						return result;
					//This is the last match of the record, if current node is association on this match, we have to remove all feeds record that points local nodes 
					bool isOnwer = string.Compare(local_assoc.Id, match.RecordId,true) == 0;//该记录是否关联的属于与关联组的主记录(最原始的)
					result.LastMatch = true;
					result.IsAssociationOwner = isOnwer;
					if (isOnwer)
					{
						// Members are read from updatesBuffer, which falls back to recordsDB, and
						// each is reported with its node key as NodeId.
						var assoc_info = this.updatesBuffer.GetAssociation(local_assoc.Id, this.recordsDB).GetMembers();
						result.Members = assoc_info.Select(i => new AssociationIdInfo(i.message.id, i.message.order, i.Key)).ToArray();
						transaction.Append(CommitAction.New("RemoveMembersOfLonelyOwner")
							.Do(state =>
							{
								List<ZalriVioRecordData> removed = new List<ZalriVioRecordData>();
								// Do records every association member whose attendance update
								// returns data, so that Undo can rebuild exactly that set from
								// state[DB_RECORDS].
								state["recordId"] = local_assoc.Id;
								var assoc_records = recordsDB.GetRecord(AttendPropertyId,local_assoc.Id).Associations;
								foreach (var record_id in assoc_records)
								{
									var data = updatesBuffer.UpdateAssociation(record_id,AttendPropertyId,0);
									if (data != null)
										removed.Add(data);
								}
								extenralFeedsDBs.RemoveRecordsMatch(match);
								state[DB_RECORDS] = removed;//Store the removed record for any case  it could be undo
							})
							.Undo(state =>
							{
								List<ZalriVioRecordData> removed = state.Get<List<ZalriVioRecordData>>(DB_RECORDS);
								foreach (var record_id in removed.Select(r => r.RecordId))
								{
									// Only records whose association is re-added get their
									// attendance set back to 1.
									if (recordsDB.AddAssociation(record_id, local_assoc.Id))
									{
										updatesBuffer.UpdateAssociation(record_id,AttendPropertyId,1);
									}
								}
								extenralFeedsDBs.AddRecordsMatch(this, match);
							}));
					}
					else
					{
						// A non-owner reports only the matched record itself as affected.
						result.Members = new AssociationIdInfo[] { new AssociationIdInfo(match.RecordId, match.Order, match.NodeId) };
					}

				}
				catch (AssociationException e)
				{
					result.OnKnownError(e);
				}
				catch (Exception e)
				{
					result.OnError(e);
				}
			}

			// Errors recorded by OnKnownError or OnError dispose the shared transaction here,
			// before the response goes back.
			if(result.Failure)
				transaction.Dispose();

			return result;
		}

		private string GetNodeId()
		{
			// The local node id is fetched from nodeManager once and then cached in localNodeId.
			if (localNodeId == null)
				localNodeId = nodeManager.GetLocalNodeId();
			return this.localNodeId;
		}

		/// <summary>
		/// 提升記錄為主關聯
		/// </summary>
		/// <param name="info">The information.</param>
		/// <returns>AssociationBaseResponse.	</returns>
		AssociationBaseResponse IAssociationNode.PromoteMember(PromoteMemberRequest info)
		{
			AssociationBaseResponse result = new AssociationBaseResponse();
			AssociationTransaction transaction = transactionManager.GetOrCreate(info.TransactionInfo);
			AssociationIdInfo candi = info.Candidate;
			AssociationIdInfo[] members = info.Members;

			try
			{
				transaction.ReserveMember(candi.Id);

				AssociationIdInfo current;
				// The candidate must still be associated locally, and with the association the
				// caller saw; otherwise a known error is raised.
				if (!recordsToAssoications.TryGetValue(candi.Id, out current))
				{
					throw new AssociationException("Record was not found", StatusCode.RecordNotFound);
				}

				if (current.Id != info.CurrentAssoc.Id) {
					throw new AssociationException("Record association was changed during the transaction.", StatusCode.AssociationMissMatched);
				}

				transaction.Append(CommitAction.New("Promote")
					.Do(state => {
						// Do makes the candidate its own association id. Undo restores the
						// previous id and flags and sets attendance to 0.
						this.updatesBuffer.UpdateAssociationId(candi.Id, current.Id,info.CandidateAttendance);
						this.recordsDB.SetAssociation(candi.Id, candi.Flags, candi.Id);
					})
					.Undo(state =>
					{
						this.updatesBuffer.UpdateAssociationId(candi.Id, current.Id, 0);
						this.recordsDB.SetAssociation(candi.Id, current.Flags, current.Id);
					}));
			}
			catch (AssociationException e)
			{
				// A known error is written to the response only when the request carries members;
				// otherwise the result is not a failure and the transaction is kept.
				if (members != null && members.Length > 0)
					result.OnKnownError(e);
			}
			catch (Exception e)
			{
				result.OnError(e);
			}

			if(result.Failure)
				transaction.Dispose();

			return result;
		}



		RemoveMembersResponse IAssociationNode.RemoveMembers(RemoveMembersRequest info)
		{
			RemoveMembersResponse result = new RemoveMembersResponse();
			result.NodeId = GetNodeId();
			AssociationTransaction transaction = transactionManager.GetOrCreate(info.TransactionInfo);
			AssociationIdInfo msa = info.MSA;
			// ChangeMemberAssociations fills this set, and it is returned as DeletegedNodes
			// whether or not the call fails.
			HashSet<string> empty_assoc_nodes = new HashSet<string>();
			try
			{
				transaction.ReserveMember(msa.Id);
				if (info.Members != null)
				{
					{
						AssociationRecord phy_assoc = this.updatesBuffer.GetAssociation(msa.Id,this.recordsDB);
						if (info.Members == null)
							info.Members = new AssociationIdInfo[] { };

						if (phy_assoc != null)
						{
							AssociationIdInfo restored_msa = msa.Clone();
							// The flags start from the physical attendance with the removed
							// members' combined bits cleared. For example, 0b0111 with removed
							// bits 0b0010 gives 0b0101.
							restored_msa.Flags = phy_assoc.AttendanceFlag & ~AssociationExtensions.CombineBitFlags(info.Members);//Start by msa current attedance state

							// Remaining members are chosen by order value: any physical member
							// whose order appears in the request is left out.
							var remove_set = info.Members.Select(i => i.Order).ToHashSet();
							var current_members = phy_assoc.GetMembers().Where(m => !remove_set.Contains(m.message.order)).ToList();
							result.MSA = restored_msa;
							// The member associations change immediately, outside the staged
							// Do/Undo actions.
							ChangeMemberAssociations(current_members, transaction.TransactionInfo, restored_msa, msa, empty_assoc_nodes, out List<AssociationIdInfo> dontCareMembers);
							AssociationChanges changes = new AssociationChanges();
							{
								// Do drops each removed member's match and points the member at
								// restored_msa with attendance 0. Undo is empty.
								transaction.Append(CommitAction.New("RemoveMembers")
									.Do(state => {
										//Remove the members one by one and update their associations
										foreach (var member in info.Members)
										{
											this.RemoveRemoteMatch(new ExternalMatchInfo(member.Id,msa.Id));	
											recordsDB.SetAssociation(member.Id, 0, restored_msa.Id);
											this.updatesBuffer.UpdateAssociationId(member.Id, restored_msa.Id, 0);
										}

										// This query is deferred, so it runs after the loop above,
										// once RemoveRemoteMatch may already have dropped the
										// member's entry.
										IEnumerable<string> existMatches = info.Members.Where(i => this.recordsMatchs.ContainsKey(i.Id)).Select(i => i.Id);
										this.extenralFeedsDBs.RemoveRecordsMatch(existMatches);
									})
									.Undo(state => {
									}));
							}
						}
					}
				}
			}
			catch (AssociationException e)
			{
				result.OnKnownError(e);
			}
			catch (Exception e)
			{
				result.OnError(e);
			}
			result.DeletegedNodes =empty_assoc_nodes.ToArray();
			if (result.Failure)
				transaction.Dispose();
			return result;
		}

		/// <summary>
		/// Resolves the given members to records in the association and detaches the remote ones in
		/// a feed transaction. Unless skipMemberRemoval is set, it removes them from the
		/// association, then subtracts the counts from stats and returns them in result.
		/// </summary>
		private AssociationChanges RemoveAssociationMembers(string associationId, IEnumerable<AssociationIdInfo> members, AssociationChanges result, bool skipMemberRemoval = false)
		{
			AssociationIdInfo[] local_members, remote_members;
			SplitIdInfosByNode(members, out local_members, out remote_members);
			// With no members, or no association found, result is returned unchanged.
			if (local_members.Length + remote_members.Length == 0)
				return result;

			AssociationRecord association = this.updatesBuffer.GetAssociation(associationId, this.recordsDB);
			if (association == null)
				return result;
			result.Association = association;

			List<paRecord> local_records = local_members.Select(m => FindMember(association, m)).Where(r => r != null).ToList();
			result.LocalRecords = local_records;

			Tuple<AssociationIdInfo, paRecord>[] remote_items = remote_members.Select(m => GetRecordWithIdInfo(association, m)).Where(t => t.Item2 != null).ToArray();
			remote_members = remote_items.Select(t => t.Item1).ToArray();
			List<paRecord> remote_records = remote_items.Select(t => t.Item2).ToList();
			// This starts as the count of resolved remote records and is replaced by the removed
			// count when removal runs.
			int removed_count = remote_records.Count;
			result.RemoteRecords = remote_records;

			if (remote_records.Count > 0)
			{
				result.DetachedMembers = new List<AssociationIdInfo>();
				var feed_transaction = extenralFeedsDBs.CreateTransaction(DBTransactionType.None);
				remote_records.ForEach(r => DetachRecord(feed_transaction, r, result));
				feed_transaction.Commit();

				// Remote members on nodes A, A and B give {A:2, B:1}, so the incoming count drops
				// by 2 for A and by 1 for B.
				result.IncomingPerNode = remote_members.GroupBy(m => m.NodeId).ToDictionary(g => g.Key, g => g.Count());
				foreach (KeyValuePair<string, int> incoming in result.IncomingPerNode)
				{
					feedState.IncrementIncomming(incoming.Key, -incoming.Value);
				}
			}

			if (!skipMemberRemoval)
			{
				// Union removes duplicates, so a record found both locally and remotely is removed
				// only once.
				List<AssociationMemberInfo> removed = local_records.Union(remote_records).Select(r => RemoveMemberFromAssociation(association, r)).Where(m => m != null).ToList();
				removed_count = removed.Count;
				List<ZalriVioRecordData> updates = OnAssociationMemberRemoved(association, removed);
				updatesBuffer.UpdateRange(updates);
			}

			if (result.LocalRecords != null)
			{
				result.LocalRemovedCount = result.LocalRecords.Count;
				Interlocked.Add(ref stats.LocalMembers, -result.LocalRemovedCount);
			}

			if (removed_count > 0)
			{
				result.RemoteRemovedCount = removed_count;
				Interlocked.Add(ref stats.RemoteMembers, -result.RemoteRemovedCount);
			}

			return result;
		}

		/// <summary>
		/// Removes the external match information.
		/// </summary>
		/// <param name="info">The information.</param>
		/// <returns><c>true</c> if successful; otherwise, <c>false</c>.	</returns>
		private bool RemoveRemoteMatch(ExternalMatchInfo info)
		{
			try
			{
				// The link, when one exists, is told about the removal before the local match set
				// changes.
				if (links.TryGetValue(info.LinkId, out var link))
				{
					link.UpdateRemoteMatch(info, true);
				}

				if (!this.recordsMatchs.TryGetValue(info.RecordId, out var matches))
					return false;
				lock (matches)
				{
					bool removed = matches.Remove(info);
					// true is returned only when the set becomes empty and its map entry is
					// removed; removing one match from a larger set returns false.
					if (matches.Count == 0)
						return this.recordsMatchs.TryRemove(info.RecordId, out var _);
					return false;
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		private void FinalizeRecordUpdate(AssociationIdInfo msa, AssociationIdInfo member, AssociationIdInfo previous, CommitState state)
		{
			// When the previous association sat on another node, its outgoing count and feed
			// target are dropped, even if the record lookup below finds nothing.
			if (AssociationExtensions.HasDifferentNodeId(msa, previous))
			{
				feedState.IncrementOutgoing(previous.NodeId, -1);
				feedState.RemoveFeedTarget(previous.Id, msa.Id);
			}

			var r = recordsDB.GetRecord(msa.GetEntity(), msa.Id);

			if (r == null) return;

			state.Current.Debug($"Finalize - Update mask for record {r.ID} to {member.Flags}");
			var rd = new ZalriVioRecordData(r.EntityName, r.ID);

			SetAssociationProperties(r, rd, member.Flags, member.Id);

			// A member on another node gets a feed holding only the value properties classified as
			// AssociationFeed, and is cached as a feed target of msa.
			if (AssociationExtensions.HasDifferentNodeId(msa, member))
			{
				// 获得字段过滤delegate
				var fc = new Func<RecordProperty, bool>(sp =>
				{
					return sp.IsValueProperty() && sp.ContainsClassification(Classifications.AssociationFeed);
				});

				// 获得筛选出来的字段id
				var fields = r.Properties.Values.Where(fc).Select(sp => sp.ID);
				// 调用现有的get record data 方法获得过滤后的data
				var data = r.GetRecordData(fields);

				feedState.IncrementOutgoing(member.NodeId, 1);
				feedState.AppendFeed(member.NodeId, data);
				feedState.CacheFeedTarget(member.Id, msa);
			}

			// The new association properties go into updatesBuffer, not straight to recordsDB.
			updatesBuffer.UpdateRecord(rd);
		}
	}
}
