/*
 * Implements the operations an association node exposes to its peers: registering matches, merging
 * one association into another (demote), moving members between associations, and the
 * prepare/commit/rollback/finalize steps of a transaction. Each changing operation gets or creates
 * the transaction for the request's TransactionInfo, reserves the record id, and appends
 * CommitAction Do/Undo pairs instead of changing records at once; the commit-phase methods later
 * run or reverse those actions and flush updatesBuffer into recordsDB. Errors are caught into the
 * response, AssociationException through OnKnownError and anything else through OnError, and a
 * failed response disposes its transaction. A demote calls BeginMerge on the node that owns the
 * MSA, then ChangeAssociation on member nodes in parallel, then EndMerge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.Records.Associations {
	public partial class AssociationNode : DBObserver, IAssociationNode {
		/// <summary>
		/// Passed to nodeManager whenever a peer node is resolved, so lookups stay within this
		/// named association.
		/// </summary>
		public NamedAssociationDescriptor NamedAssoication { get; private set; }

		/// <summary>
		/// Queues commit and rollback of the match, then returns the record's current association;
		/// the record lookup runs after the action is appended, so a missing record still fails the
		/// response and disposes the transaction with the queued action.
		/// </summary>
		MatchRegistrationReponse IAssociationNode.RegisterMatch(MatchRegistrationReqeust request) {
			MatchRegistrationReponse response = new MatchRegistrationReponse {NodeId = GetNodeId()};
			var matchInfo = request.MatchInfo;
			var tran	  = transactionManager.GetOrCreate(request.TransactionInfo);

			try {
				tran.ReserveMember(matchInfo.RecordId);

				tran.Append(CommitAction.New("RegisterMatch")
									    .Do(state => DoICommitMatch(matchInfo))
									    .Undo(state => DoIRollbackMatch(matchInfo)));

				if (!this.recordsToAssoications.TryGetValue(matchInfo.RecordId, out var assoc))
					throw new AssociationException($"Record {matchInfo.RecordId} was not found when registering match", FailReason.RecordNotFound, matchInfo.RecordId);

				response.Assoication = assoc;
			}
			catch (AssociationException errFault) {
				response.OnKnownError(errFault);
			}
			catch (System.Exception err) {
				response.OnError(err);
			}

			// Only failed transactions are disposed here; successful ones stay in
			// transactionManager so the later prepare, commit or rollback requests can find them
			// with Get.
			if (response.Failure)
				tran.Dispose();

			return response;
		}

		AssociationBaseResponse IAssociationNode.PrepareCommitTransaction(AssociationBaseRequest request) {
			var response = new AssociationBaseResponse();
			// With no transaction for this request, the response is returned without NodeId and
			// without an error.
			var tran = (AssociationTransaction) null;

			tran = transactionManager.Get(request.TransactionInfo);

			if (tran == null)
				return response;

			// LinkOrder sets how many AssociationException failures are retried. With LinkOrder 2:
			// first failure gives 1 and retries, second gives 0 and records the error but the loop
			// condition still holds, third gives -1, records the error again and ends, so three
			// attempts in all; with 0 there is one attempt.
			var concurrentCount = tran.TransactionInfo.LinkOrder;
			

			while (concurrentCount >= 0)
			{
			    try
			    {
			        response.NodeId = GetNodeId();
			        

			        tran.AcquireCriticalSection();

			        return response;
			       
			    }

			    catch (AssociationException errFault)
			    {
			        concurrentCount--;
			        if (concurrentCount > 0)
			            continue;

			        response.OnKnownError(errFault);
			    }
			    catch (System.Exception err) {
			        response.OnError(err);
			        // Any other exception stops retrying at once.
			        break;
			    }
            }

			return response;
		}

		AssociationBaseResponse IAssociationNode.CommitTransaction(AssociationBaseRequest request) {
			var response = new AssociationBaseResponse();
			var tran = (AssociationTransaction) null;


			try {
				
				// NodeId is set before the lookup, so even an unknown transaction returns this
				// node's id with no error.
				response.NodeId = GetNodeId();
				tran = transactionManager.Get(request.TransactionInfo);

				if (tran == null)
					return response;

				tran.CommitActions();
				// The buffered record updates are written to recordsDB only after every queued Do
				// action has run without throwing.
				updatesBuffer.Commit(recordsDB);
				
			} catch (AssociationException errFault) {
				response.OnKnownError(errFault);
			} catch (System.Exception err) {
				// When a commit action is recorded as failed, the error is rewritten as a
				// CommitFailure naming the failed action and the actions run in the Do and Undo
				// phases, e.g. Failed=Demote committed='Demote-RemoveMembers' rollback='...'.
				if (tran != null && tran.CommitState.Failed != null) {
					var failed = tran.CommitState.Failed.Name;
					var committed = String.Join(", ", tran.CommitState.GetActionLogByExecutionPhase(ExecutionPhase.Do).Select(l => l.Name));
					var rollback  = String.Join(", ", tran.CommitState.GetActionLogByExecutionPhase(ExecutionPhase.Undo).Select(l => l.Name));
					var reason    = new AssociationException($"Failed={failed} committed='{committed}' rollback='{rollback}' exception='{sxEventLog.GetExceptionDescription(err, true)}'", FailReason.CommitFailure);
					response.OnKnownError(reason);
				} else {
					response.OnError(err);
				}
			}

			return response;
		}

		AssociationBaseResponse IAssociationNode.RollbackTransaction(AssociationBaseRequest request) {
			var response = new AssociationBaseResponse();
			response.NodeId = GetNodeId();

			try {
				var tran = transactionManager.Get(request.TransactionInfo);

				// An unknown transaction makes rollback a no-op that still reports success.
				tran?.Rollback();

			} catch (AssociationException errFault) {
				response.OnKnownError(errFault);
			} catch (System.Exception err) {
				response.OnError(err);
			}

			return response;
		}

		GatherFeedsResposne IAssociationNode.GatherFeeds(GatherFeedsRequest request) {
			return new GatherFeedsResposne() {
				Buffer = feedState.GetNodeUpdates(request.RequestingNode, Int32.MaxValue).ToArray()
			};
		}

		AssociationIdInfo[] IAssociationNode.GetFeedsForRemoteOwner(AssociationIdInfo remoteInfo) {
			// A null remote id is looked up as an empty string.
			return feedState.GetFeedingMembers(remoteInfo.Id ?? string.Empty);
		}

		void IAssociationNode.FinalizeTransaction(AssociationBaseRequest request) {
			log.DebugFormat("Entered IAssociationNode.FinalizeTransaction - request is {0}", request != null ? request.TransactionInfo.TransactionId : "NULL");
			var tran = transactionManager.Get(request.TransactionInfo);
			// Finalizing and flushing updatesBuffer happen only when the transaction is still
			// known to this node.
			if (tran != null) {
				tran.FinalizeTransaction();
				updatesBuffer.Commit(recordsDB);
			}
		}

		/// <summary>
		/// Runs on the node holding the LSA record and drives the merge across nodes; cross-node
		/// calls happen now, while local record changes are only queued in the transaction.
		/// </summary>
		DemoteAssociationResponse IAssociationNode.DemoteAssociation(DemoteAssociationRequest request) {
			var response = new DemoteAssociationResponse {NodeId = GetNodeId()};
			var tran = transactionManager.GetOrCreate(request.TransactionInfo);
			var msa = request.MSA;
			var lsa = request.LSA;
			// Collects ids of nodes already dealt with: nodes reported by BeginMerge, the MSA's
			// node, and member nodes whose ChangeAssociation succeeded; it is copied to the
			// response in finally so partial progress is reported even on failure.
			var exludedNodes = new HashSet<string>();

			try {
				tran.ReserveMember(lsa.Id);

				if (!recordsToAssoications.TryGetValue(lsa.Id, out var foundLda))
					throw new AssociationException($"LSA record with id {lsa.Id} was not found.", FailReason.RecordDoesNotExist);

				// You can never use this api to move a node to a different assoication, this is a program error 
				// in upper level code
				if (String.Compare(foundLda.Id, lsa.Id, true) != 0)
					throw new AssociationException($"Record with id {lsa.Id} belongs to a different assoication - {foundLda.Id} on node {foundLda.NodeId}", FailReason.WrongAssociationDetected);

				var assoc = updatesBuffer.GetAssociation(lsa.Id, recordsDB);

				if (assoc == null)
					throw new AssociationException($"Association record for LDS with id {lsa.Id} was not found.", FailReason.WrongAssociationDetected);
				// The LSA flags are sent to the MSA node, which ORs them into the MSA flags in
				// BeginMerge.
				lsa.Flags = assoc.AttendanceFlag;

				var beginMergeRequest = new BeginMergeRequest {
					MSA = msa,
					LSA = lsa,
					TransactionInfo = tran.TransactionInfo
				};
				
				var node = nodeManager.GetAssociationNode(msa.NodeId, this.NamedAssoication);
				
				var beginMergeResponse = node.BeginMerge(beginMergeRequest);

				// These ids are recorded before the response is examined, so they are kept even if
				// examining the response throws.
				if (beginMergeResponse.DeletegedNodes != null)
					exludedNodes.AddMany(beginMergeResponse.DeletegedNodes);

				beginMergeResponse.ExamineResponse();

				// The MSA returned by BeginMerge carries the combined flags and is used for the
				// rest of the demote.
				msa = beginMergeResponse.MSA;

				exludedNodes.Add(beginMergeRequest.MSA.NodeId);

				var members   = assoc.GetAllRecords() ;
				
				// Keeps the MSA of every member except the LSA record itself.
				var msasToKeep = members
								 .Where(m => m.Member.RecordId != lsa.Id)
								 .Select(m => m.MSA)
								 .ToList();
				

				var changes = new AssociationChanges();

				// Do and Undo share one AssociationChanges instance.
				tran.Append(CommitAction.New("Demote-RemoveMembers")
										.Do(state => this.RemoveMembers(recordsDB, assoc, msasToKeep, changes))
										.Undo(state => this.FallbackMemebers(changes)));

				// Sends ChangeAssociation to every member whose node can be resolved; the returned
				// members are the ones passed on to EndMerge.
				var msadToRemove		  = this.ChangeMemberAssociations(members, tran.TransactionInfo, msa, lsa, exludedNodes, out var localNodesToKeep);
	
				
				var endMergeRequest = new EndMergeRequest  {
										  TransactionInfo = tran.TransactionInfo,
										  MSA = msa,
										  Members = msadToRemove
									  };

				node.EndMerge(endMergeRequest).ExamineResponse();

				// Queued after EndMerge so that, at commit, the demote step runs after the removal
				// step appended above.
				tran.Append(CommitAction.New("Demote")
										.Do(state => this.FinalizeDemote(recordsDB, assoc, lsa))
										.Undo(state => this.RevertFinalizeDemote(recordsDB, lsa)));

			} catch (AssociationException errFault)
			{
				response.OnKnownError(errFault);
			} catch (System.Exception err) {
				response.OnError(err);
			} finally {
				response.DeletegedNodes = exludedNodes.ToArray();
			}

			if (response.Failure)
				tran.Dispose();

			return response;
		}

		/// <summary>
		/// Clones each member's MSA, asks every reachable member node in parallel to move its
		/// member to msa, and returns the members that were sent. Members whose node nodeManager
		/// cannot resolve go to localNodesToKeep. Example: members on nodes A, B and C with C
		/// unresolved: A and B receive ChangeAssociation, C's member is in localNodesToKeep, and
		/// A's and B's members are returned. Successful node ids are added to excludedNodes before
		/// responses are examined, so they are kept even if that throws.
		/// </summary>
		AssociationIdInfo[] ChangeMemberAssociations(List<AssociationMemberInfo> foundRdtAssoc, TransactionInfo tranInfo, AssociationIdInfo msa, AssociationIdInfo lsa, HashSet<string> excludedNodes, out List<AssociationIdInfo> localNodesToKeep) {
			var members             = foundRdtAssoc.Select(m => m.MSA.Clone()).ToArray();
			var nodes               = new List<(AssociationIdInfo Member, IAssociationNode Node)>();

			localNodesToKeep = new List<AssociationIdInfo>();

			foreach (var member in members) {
				var memberNode = nodeManager.GetAssociationNodeOrNull(member.NodeId, this.NamedAssoication);

				if (memberNode != null)
					nodes.Add((member, memberNode));
				else
					localNodesToKeep.Add(member);
			}

			var removed = nodes.ParallelSelect(i => i.Node.ChangeAssociation(new ChangeAssociationRequest {
									 MSA = msa,
									 Member = i.Member,
									 CurrentAssoc = lsa,
									 TransactionInfo = tranInfo,
									 Demote = true,
									 ForceRemoval = true
							 }))
							.ToList();

			excludedNodes.AddMany(removed.SelectSuccessfulNodeIds());
			removed.ExamineResponses();

			return nodes.Select(i => i.Member).ToArray();
		}

		/// <summary>
		/// Runs on the node owning the MSA: checks and reserves the MSA record, combines flags with
		/// the LSA's, and moves its own reachable members.
		/// </summary>
		BeginMergeResponse IAssociationNode.BeginMerge(BeginMergeRequest request) {
			var response = new BeginMergeResponse {NodeId = GetNodeId()};
			var tran    = transactionManager.GetOrCreate(request.TransactionInfo);
			var msa     = request.MSA;
			var deleted = new HashSet<string>();

			try {
				tran.ReserveMember(msa.Id);
                
				if (!this.recordsToAssoications.TryGetValue(msa.Id, out var associstation))
					throw new AssociationException($"MSA record with id {msa.Id} was not found.", FailReason.RecordDoesNotExist);

				// You can never use this api to move a node to a different assoication, this is a program error 
				// in upper level code
				if (String.Compare(associstation.Id, msa.Id, true) != 0)
					throw new AssociationException($"Record with id {msa.Id} belongs to a different assoication - {associstation.Id} on node {associstation.NodeId}", FailReason.WrongAssociationDetected);

				var msaRecord = updatesBuffer.GetAssociation(msa.Id, recordsDB);

				if (msaRecord == null)
					throw new AssociationException($"MSA record with id {msa.Id} was not found.", FailReason.WrongAssociationDetected);

				// The OR keeps every attendance bit of both sides, e.g. 0b0011 | 0b0100 gives
				// 0b0111.
				msa.Flags = msaRecord.AttendanceFlag | request.LSA.Flags;
				response.MSA = msa;

				var        rdtMembers = msaRecord.GetMembers();

				// msa is given as both the target and the current association.
				this.ChangeMemberAssociations(rdtMembers, tran.TransactionInfo, msa, msa, deleted, out var localNodesToKeep);

				if (localNodesToKeep.Count > 0) {
					// & binds tighter than |, so the unreachable members' bits are cleared first
					// and the LSA bits added after: attendance 0b0111, local 0b0100, LSA 0b1000
					// gives 0b0011 | 0b1000 = 0b1011.
					msa.Flags = msaRecord.AttendanceFlag & ~localNodesToKeep.CombineBitFlags() | request.LSA.Flags;
					var changes = new AssociationChanges();
					tran.Append(CommitAction.New("RemoveUnreachableMembers")
											.Do(state => this.FinalizeMerge(recordsDB, msa, localNodesToKeep.ToArray(), changes))
											.Undo(state => this.FallbackFinalizeMerge(recordsDB, localNodesToKeep.ToArray(), changes)));
				}

			} catch (AssociationException errFault)
			{
				response.OnKnownError(errFault);
			} catch (System.Exception err) {
				response.OnError(err);
			}

			// Set outside try, so deleted node ids are returned on success and on failure.
			response.DeletegedNodes = deleted.ToArray();

			if (response.Failure)
				tran.Dispose();

			return response;
		}

		/// <summary>
		/// Moves one member from CurrentAssoc to the MSA association. The early returns for a
		/// missing or already moved record queue nothing and are not failures, so the transaction
		/// is kept.
		/// </summary>
		ChangeAssociationResponse IAssociationNode.ChangeAssociation(ChangeAssociationRequest request) {
			var response = new ChangeAssociationResponse {NodeId = GetNodeId()};

			var msa = response.MSA = request.MSA;
			var tran = transactionManager.GetOrCreate(request.TransactionInfo);

			try {
				var member = request.Member;

				tran.ReserveMember(member.Id);

				if (!this.recordsToAssoications.TryGetValue(member.Id, out var memberAssoc)) {
					response.Deleted = true;
					return response;
				}

				// we don't need to execute the command if other command already moved this node to the desired assoication
				if (memberAssoc.Id != request.CurrentAssoc.Id) {
					response.NotRelevant = true;
					return response;
				}

				// Undo restores the association captured before the change, not the one in the
				// request.
				tran.Append(CommitAction.New("ChangeAssociation")
										.Do(state => this.UpdateNodeAssoication(recordsDB, msa, member))
										.Undo(state => this.UpdateNodeAssoication(recordsDB, memberAssoc, member)));

				// Registered through OnComplete with only a Do step, unlike the Append actions
				// which carry an Undo.
				tran.OnComplete(CommitAction.New("FinalizeChangeAssociation").Do(state => this.NotifyAssociationChanged(recordsDB, memberAssoc, msa, member)));

			} catch (AssociationException errFault) {
				response.OnKnownError(errFault);
			} catch (System.Exception err) {
				response.OnError(err);
			}

			if (response.Failure)
				tran.Dispose();

			return response;
		}

		/// <summary>
		/// Performs only the reservation and the same Deleted and NotRelevant checks as
		/// ChangeAssociation; no action is queued.
		/// </summary>
		ChangeAssociationResponse IAssociationNode.BeginPromote(ChangeAssociationRequest request) {
			var response = new ChangeAssociationResponse {NodeId = GetNodeId()};
			var tran    = transactionManager.GetOrCreate(request.TransactionInfo);

			try {
				var member = request.Member;

				tran.ReserveMember(member.Id);

				if (!this.recordsToAssoications.TryGetValue(member.Id, out var memberAssoc)) {
					response.Deleted = true;
					return response;
				}
						

				// we don't need to execute the command if other command already moved this node to the desired assoication
				if (memberAssoc.Id != request.CurrentAssoc.Id) {
					response.NotRelevant = true;
					return response;
				}

			} catch (AssociationException errFault) {
				response.OnKnownError(errFault);
			} catch (System.Exception err) {
				response.OnError(err);
			}

			if (response.Failure)
				tran.Dispose();

			return response;
		}

		AssociationBaseResponse IAssociationNode.EndMerge(EndMergeRequest request) {
			var response = new AssociationBaseResponse {NodeId = GetNodeId()};
			var tran = transactionManager.Get(request.TransactionInfo);
			var msa = request.MSA;

			try {
				// Unlike the other merge steps, EndMerge needs the transaction already created by
				// earlier calls and fails if it is missing.
				if (tran == null)
					throw new AssociationException("Ongoing transaction object was not found.", FailReason.WrongAssociationDetected);

				// With no Members nothing is queued and the call succeeds.
				if (request.Members != null) {
					 var association = msa;
					 var changes = new AssociationChanges();
					 
					tran.Append(CommitAction.New("EndMerge")
											.Do(state => this.FinalizeMerge(updatesBuffer, nodeManager, recordsDB, request.TransactionInfo, association, request.Members, changes))
											.Undo(state => this.FallbackFinalizeMerge(updatesBuffer, nodeManager, recordsDB, request.TransactionInfo, association, request.Members, changes)));
				}
			} catch (AssociationException errFault)
			{
				response.OnKnownError(errFault);
			} catch (System.Exception err) {
				response.OnError(err);
			}

			// The null check is needed because a missing transaction is itself a failure here.
			if (response.Failure && tran != null)
				tran.Dispose();

			return response;
		}

		/// <summary>
		/// Known members return their stored association; an unknown member returns a clone of the
		/// request with Flags set to -1, leaving the caller's object unchanged.
		/// </summary>
		AssociationIdInfo IAssociationNode.GetMemberOwner(AssociationIdInfo member) {
			if (!recordsToAssoications.TryGetValue(member.Id, out var memberAssoc)) {
				memberAssoc = member.Clone();
				memberAssoc.Flags = -1;
			}

			return memberAssoc;
		}
		
		private void AddRecordMatch(ExternalMatchInfo match) {
			try {
				HashSet<ExternalMatchInfo> externalMatchs = recordsMatchs.GetOrAdd(match.RecordId, (k) => new HashSet<ExternalMatchInfo>());
				
				// The set for a record id may be shared between callers, and HashSet is not
				// thread-safe, so adds are made under its lock.
				lock (externalMatchs) {
					var added = externalMatchs.Add(match);
				}

				// Only a link already known under the match's LinkId is told about the match;
				// otherwise the match is just stored.
				if (this.links.TryGetValue(match.LinkId, out var link))
                    link.UpdateRemoteMatch(match, false);
                
			} catch(Exception)
            {
				throw;
            }
		}
	}
}
