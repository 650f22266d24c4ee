/*
 * Turns index match events into multi-node association transactions for one named association,
 * with every remote call going through the association manager. Creating a link registers the
 * match on each involved node, then merges, realigns attendance flags, or demotes the
 * lower-ordered association under the other. Breaking a link unregisters the matches and then
 * promotes surviving members or feeds to a new owner. Each path gathers the ids of participating
 * nodes in one HashSet, which goes to a prepare/commit/finalize sequence. On any exception the
 * same set is rolled back instead, and the exception is rethrown. Particular branches also
 * increment counters on the TransactionInfo.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using ZalriVio.ClusterMonitor.Shared;
using ZalriVio.ClusterMonitor.Shared.DataStructure;

using FolderTreeSync;

using log4net;

using paCommon.Core;

using CalnoRix.ZalriVio.Schema;


namespace CalnoRix.ZalriVio.Client.Records.Associations.Links
{
	public class LinkActivator
	{
		/// <summary>
		/// Static, so shared by every instance; used by the exception callback and the
		/// attendance-flag mismatch path.
		/// </summary>
		private static readonly ILog _logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Records.Associations.LinkActivator");

		private IAssociationNodeManager m_associationManager;
		private NamedAssociationDescriptor m_association;
		/// <summary>
		/// Taken only by CommitAssociation, so commits from one activator run one at a time;
		/// rollbacks and other activators do not wait on it.
		/// </summary>
		private object m_lock;

		/// <summary>
		/// Holds the manager and association for the activator's lifetime; every node lookup below
		/// pairs a node id with this association.
		/// </summary>
		public LinkActivator(IAssociationNodeManager manager, NamedAssociationDescriptor association)
		{
			this.m_associationManager = manager;
			this.m_association = association;
			this.m_lock = new object();
		}

		/// <summary>
		/// The lookup used for most node calls; the two lookups in BreakLink that must tolerate a
		/// vanished node use GetAssociationNodeOrNull instead.
		/// </summary>
		private IAssociationNode GetAssociationNode(string nodeId)
		{
			return this.m_associationManager.GetAssociationNode(nodeId, this.m_association);
		}

		/// <summary>
		/// The match message array is built before the switch, so it is built even for update types
		/// other than create and break, which are then ignored.
		/// </summary>
		public void ProcessEvent(IndexMatchEvent match,TransactionInfo transactionId) {
		    ExternalMatchInfo[] message = match.CreateMatchMessage();

            switch (match.UpdateType)
            {
                case IndexMatchEvent.UpdateCreate:
                    CreateLink(message, transactionId);
                    break;
                case IndexMatchEvent.UpdateBreak:
                    BreakLink(message, match.OwnerMembers, transactionId);
                    break;
                default:
                    break;
            }
        }

		/// <summary>
		/// Unregisters the match on every node in parallel, then picks a branch from the responses:
		/// commit directly, promote root feeds, stop on disagreeing associations, or use a
		/// best-effort fallback promotion. Each branch ends in CommitAssociation, or in a rollback
		/// and rethrow on an exception.
		/// </summary>
		public void BreakLink(ExternalMatchInfo[] messages, AssociationIdInfo[] ownerMembers, TransactionInfo transactionId)
		{
		    // Despite its name, this collects every node id that took part, and the whole set is
		    // committed or rolled back together.
		    HashSet<string> deletedNodes = new HashSet<string>();
		    LogTransactions(transactionId, "BreakLink", "start", messages);
		    try
		    {
				// Each tuple pairs the input message (Item1) with that node's unregister response
				// (Item2).
				var responses = messages.ParallelSelectTuples(
					(message) => 
					{
                        UnregisterMatchResponse response = this.GetAssociationNode(message.NodeId).UnregisterMatch(new MatchRegistrationReqeust()
						{
							TransactionInfo = transactionId,
							MatchInfo = message
						});

                        return response;
					});

		        var otherResponses = responses.Select(res=>res.Item2).ToArray();
                // Only successful responses contribute node ids, so failed nodes are left out of
                // commit and rollback.
                deletedNodes.AddMany(otherResponses.SelectSuccessfulNodeIds());

		        // Node-not-found responses are kept out of ExamineResponses here and are unioned
		        // back below after conversion by ToUnregisterResponses, so a missing node still
		        // counts as a candidate.
		        var deleted = otherResponses.ExcludeNodeNotFound().ToArray();
                deleted.ExamineResponses();

		        var lastMatchCandidates = deleted
		                                           .Union(responses.Where(res => res.Item2.IsNodeNotFoundError()).ToUnregisterResponses());

		        // Associations whose unregister reported Deleted; the non-deleted responses in
		        // allLastMatchCandidates are the survivors that can own or promote.
		        var members = lastMatchCandidates.Where(ce => ce.Deleted)
		                                         .Select(ce => ce.Association).ToArray();

                var allLastMatchCandidates = lastMatchCandidates
		                                                .Where(ce => !ce.Deleted)
		                                                .ToArray();

		        if (members.Length > 0)
		        {
                    // When both sides report deletion there is nothing left to promote; Depth is
                    // incremented and the collected nodes are committed.
                    if (members.Length == 2)
                    {
                        // we have 2 deteletions we will skip checking promoting.
                        transactionId.Depth += 1;
                        CommitAssociation(transactionId, deletedNodes);
		                return;
		            }

                    // Among the deleted associations, the one with the lowest Order is the
                    // promotion candidate; it is compared with the association of the first
                    // surviving response.
                    var nextOwnerShouldBepromoted = members.OrderBy(c => c.Order).First();
		            var owner = allLastMatchCandidates.FirstOrDefault()?.Association;
                    
                    // The ids are compared case-insensitively; a match means the candidate is the
                    // root of the surviving owner, and Score is incremented.
                    if (string.Compare(nextOwnerShouldBepromoted.Id, owner.Id ?? string.Empty, true) == 0)
                    {
                        // this is a ROOT.
		                transactionId.Score += 1;

                        // With no owner members supplied, the first member of the first survivor
                        // is used alone only if the owner's flags equal the combined bit flags of
                        // that member and the candidate. Otherwise Threshold is incremented and
                        // the whole local site is asked for the candidate's feeds.
                        if (ownerMembers == null || ownerMembers.Length == 0)
                        {
                            // I don;t understand why we sometimes do not prvides owner flags but for now handle it

                            var om = allLastMatchCandidates.FirstOrDefault()?.Members?.FirstOrDefault();

                            if (om != null && owner.Flags == new[] { nextOwnerShouldBepromoted, om }.CombineBitFlags())
                            {
                                ownerMembers = new[] {om};
                            }
                            else
                            {
                                transactionId.Threshold += 1;
                                ownerMembers = GetAllExistingMembers(nextOwnerShouldBepromoted);
                            }
                        }

                        // The root path promotes the feeds and commits, skipping the general path
                        // below.
                        ChangeAssociationForRootFeeds(transactionId, deletedNodes, nextOwnerShouldBepromoted, 
                            ownerMembers, allLastMatchCandidates.FirstOrDefault());

                        CommitAssociation(transactionId, deletedNodes);
                        return;
                    }
                    else
                    {
                        // Not a root: Generation is incremented and control falls through to the
                        // general promotion path.
                        transactionId.Generation += 1;
                    }
		        }

                var memberIds = allLastMatchCandidates
                    .Select(res => res.Association).ToArray();
		        // The first surviving association is the reference, used for the id check below
		        // and as lpm in the fallback.
		        var reference = memberIds.First();

                // If the first and last survivors point at different association ids, Revision is
                // incremented and the work so far is committed without promotion.
                if (memberIds.Last().Id != reference.Id)
                {
                    transactionId.Revision += 1;
                    CommitAssociation(transactionId, deletedNodes);
                    return;
                }

		        // A surviving response that marks itself as the association owner supplies both
		        // the owner and the members for the root-feed promotion.
		        UnregisterMatchResponse unregisterResponse = allLastMatchCandidates.FirstOrDefault(e => e.IsAssociationOwner);
                if (unregisterResponse != null)
                {
                    var associationIdInfo = unregisterResponse.Association;
                    var matchIdInfos = unregisterResponse.Members;

                    ChangeAssociationForRootFeeds(transactionId, deletedNodes, associationIdInfo,
                        matchIdInfos, allLastMatchCandidates.FirstOrDefault());
                }
                else
                {
                    // if we come here it means a problem but we will try to promote as best we can instead of hanbling
                    var fallbackMembers = allLastMatchCandidates
                        .Where(ce => ce.LastMatch && ce.Members != null).SelectMany(c => c.Members)
                        .ToArray();

                    // The fallback runs only if there are members to remove or promote; otherwise
                    // it goes straight to commit.
                    if (fallbackMembers.Length != 0 || members.Length != 0)
                    {
		                var lpm = reference.Clone();
			            // A null-tolerant lookup: if the reference node is gone, Slot is
			            // incremented and the collected nodes are committed without promoting.
			            var node = AssociationNodeExtensions.GetAssociationNodeOrNull(this.m_associationManager, lpm.NodeId, this.m_association);

                        if (node == null)
                        {
                            transactionId.Slot += 1;
                            CommitAssociation(transactionId, deletedNodes);
                            return;
                        }

                        // Only members ordered after the reference are removed from it. Example:
                        // lpm Order 3 with candidate members of Order 1, 4 and 5 removes 4 and 5.
                        var leftMembers = fallbackMembers.Union(members)
                            .Where(m => m.Order > lpm.Order)
                            .ToArray();

		                if (leftMembers.Length > 0)
		                {
                            var removemembersResponse = node.RemoveMembers(new RemoveMembersRequest(transactionId, lpm, leftMembers));

		                    if (removemembersResponse.DeletegedNodes != null)
		                    {
		                        deletedNodes.AddMany(removemembersResponse.DeletegedNodes);
		                    }

		                    // The reference node joins the participants only when a removal was
		                    // actually sent to it.
		                    deletedNodes.Add(lpm.NodeId);
		                    removemembersResponse.ExamineResponse();
		                }

                        // run over members and promote them, some may have a sync issue and thus no association node found
                        foreach (var member in fallbackMembers)
                        {
		                    // Members whose node cannot be found are skipped rather than failing
		                    // the transaction.
		                    var memberNode = AssociationNodeExtensions.GetAssociationNodeOrNull(this.m_associationManager, member.NodeId, this.m_association);

		                    if (memberNode != null)
		                    {
		                        var ownerInfo = member.Clone();
		                        // Each promoted member becomes an owner whose flags hold only its
		                        // own bit, with the reference association as the previous owner.
		                        ownerInfo.Flags = member.ToBitFlag();
		                        var promoteMemberResponse = memberNode.PromoteMember(new PromoteMemberRequest(transactionId, ownerInfo, reference, null));

		                        deletedNodes.Add(member.NodeId);
		                        promoteMemberResponse.ExamineResponse();
                            }
                        }
		            }
			    }

                CommitAssociation(transactionId, deletedNodes);
		    }
			catch(Exception ex)
            {
			    // The error is logged with the record ids and the exception text before the
			    // rollback, so the log shows the failure even if the rollback also throws.
			    LogTransactions(transactionId, "BreakLink", "error", messages, ex);
                RecordExceptionCallBack(transactionId, ex);

                // Only the nodes gathered up to the failure are rolled back; throw then rethrows
                // the original exception with its stack intact.
                RollbackAssociation(transactionId, deletedNodes);
			    throw;
		    }

		}

        /// <summary>
        /// Queries every cluster node in the local site (site ids compared case-insensitively) in
        /// parallel for feeds owned by the given association. Results go into a ConcurrentBag
        /// because the callbacks run concurrently, so the order of the returned array is not
        /// defined.
        /// </summary>
        private AssociationIdInfo[] GetAllExistingMembers(AssociationIdInfo nextOwnerShouldBePromoted)
        {
            var localSite = m_associationManager.Cluster.LocalNode.SiteId;
            var localSiteNodes = m_associationManager.Cluster.Nodes.ToArray()
                .Where(e =>
                    string.Equals(e.SiteId, localSite, StringComparison.InvariantCultureIgnoreCase)).ToArray();

            var bag = new ConcurrentBag<AssociationIdInfo>();
            localSiteNodes.ParallelForEach(e =>
            {
                var feedsForRemoteOwner = this.GetAssociationNode(e.ID)
                    .GetFeedsForRemoteOwner(nextOwnerShouldBePromoted);
                feedsForRemoteOwner.ForEach(bag.Add);
            }, false);

            return bag.ToArray();
        }

        /// <summary>
        /// Sends BeginPromote to each feed's node in parallel, passing the new owner. Feeds whose
        /// response has Flags equal to zero are re-rooted. An empty or null feed list does nothing.
        /// </summary>
        private void ChangeAssociationForRootFeeds(TransactionInfo transactionId, HashSet<string> deletedNodes,
            AssociationIdInfo owner, AssociationIdInfo[] feeds, UnregisterMatchResponse unregisterResponse = null)
        {
                    if (feeds == null || feeds.Length == 0)
                    {
                        return;
                    }

                    var rootfeeds = feeds
               .ParallelSelectTuples(cad => this.GetAssociationNode(cad.NodeId)
                        .BeginPromote(new ChangeAssociationRequest(transactionId, cad, null, owner)));

                    var rootfeedResponses = rootfeeds
                        .Where(res => !res.Item2.IsNodeNotFoundError())
                        .Select(res => res.Item2);
                    // Node-not-found responses are filtered out first, so vanished feeds neither
                    // join the participants nor reach ExamineResponses.
                    deletedNodes.AddMany(rootfeedResponses.SelectSuccessfulNodeIds());
                    rootfeedResponses.ExamineResponses();

                    var changeRootfeeds = rootfeeds
                        .Where(res => !res.Item2.IsNodeNotFoundError() && res.Item2.Flags == 0)
                        .Select(res => res.Item1)
                        .ToArray();

                    // If no feed answered with zero flags, nothing is re-rooted.
                    if (changeRootfeeds.Length == 0)
                    {
                        return;
                    }

                    // order RootFeeds accoding to their order.
                    // loop over them and call ChangeAssociation - first element is new root.
                    changeRootfeeds = changeRootfeeds.OrderBy(c => c.Order).ToArray();

                    // Example: re-rooted feeds with Order 7, 2 and 5 make the Order 2 feed the new
                    // root, whose flags combine all three feeds' bits; feeds 5 and 7 become its
                    // children.
                    AssociationIdInfo rootIdInfo = changeRootfeeds[0].Clone();
                    rootIdInfo.Flags = changeRootfeeds.CombineBitFlags();

                    // Those remaining RootFeeds become the new children 
                    var remainingRootfeeds = changeRootfeeds.Skip(1).ToArray();
                    if (remainingRootfeeds.Length != 0)
                    {
                        // The remaining feeds are moved under the new root in parallel; their
                        // successful node ids join the participants.
                        var remainingChange = remainingRootfeeds.ParallelSelectTuples(cad =>
                                this.GetAssociationNode(cad.NodeId)
                                    .ChangeAssociation(new ChangeAssociationRequest(transactionId, cad, rootIdInfo, owner)))
                            .Select(res => res.Item2);

                        deletedNodes.AddMany(remainingChange.SelectSuccessfulNodeIds());
                        remainingChange.ExamineResponses();
                    }

                    // The new root is promoted last, after its children were re-pointed, with
                    // those children passed as its members.
                    var nodeRootIdInfo = this.GetAssociationNode(rootIdInfo.NodeId);
                    PromoteMemberRequest promoteRequest = new PromoteMemberRequest(transactionId,
                        rootIdInfo,
                        owner,
                        remainingRootfeeds);
                    nodeRootIdInfo.PromoteMember(promoteRequest)
                        .ExamineResponse();
        }


        private void LogTransactions(TransactionInfo transactionId, string name, string stage, string[] messages,
            string description = null)
        {
            // A null id list is sent as an empty array, so the manager always receives an array.
            this.m_associationManager.LogTransactionExecution(transactionId.TransactionId, name, stage, messages ?? new string[0],
                description);
        }

        /// <summary>
        /// Logs the record id of each message. For an AggregateException the inner messages are
        /// joined with ';' (inner messages "a" and "b" give "a;b"); with no exception the
        /// description is null.
        /// </summary>
        private void LogTransactions(TransactionInfo transactionId, string name, string stage,
            ExternalMatchInfo[] messages, Exception ex = null)
        {
            string msg = null;
            if (ex is AggregateException)
            {
                msg = string.Join(";", ((AggregateException)ex).InnerExceptions.Select(e => e.Message));
            }
            else
            {
                msg = ex?.Message;
            }

            this.m_associationManager.LogTransactionExecution(transactionId.TransactionId, name, stage,
                messages.Select(m => m.RecordId).ToArray(), msg);
        }

        /// <summary>
        /// Registers the match on every involved node in parallel, then branches on the association
        /// ids returned: one shared id means merge or flag realignment, different ids mean
        /// demotion. It ends in a commit, or a rollback and rethrow.
        /// </summary>
        public void CreateLink(ExternalMatchInfo[] messages,TransactionInfo transactionId) {
            HashSet<string> deletedNodes = new HashSet<string>();
		    LogTransactions(transactionId, "CreateLink", "start", messages);

		    try {

		       // ToList forces the parallel registration to run once, since the responses are
		       // enumerated several times below.
		       var responses = messages.ParallelSelectTuples((message) => {
		            return this.GetAssociationNode(message.NodeId).RegisterMatch(new MatchRegistrationReqeust() {
                        TransactionInfo = transactionId,
                        MatchInfo = message
                    });
		       }).ToList();
		        
		       var matches = responses.Select(res=>res.Item2).ToList();
               // Only nodes whose registration succeeded join the participants before the
               // responses are examined.
               deletedNodes.AddMany(matches.SelectSuccessfulNodeIds());
                matches.ExamineResponses();
		        
		        var associationsInfo = matches.Select(m => m.Assoication);
		        //We have two elements in associationsInfo - the owner and the match node. They need to the the same assocation id. 
		        var associationsIds = associationsInfo.Select(c => c.Id);

                // A single distinct id means both records already share one association.
                if (associationsIds.GroupBy(a => a).Count() == 1)
                {
                    //The two assoication Ids are the same. We can create an association.
                    if (associationsInfo.GroupBy(c => c.NodeId).Count() > 1)
                    {
                        // The shared association is reported from more than one node, so the nodes
                        // are merged.
                        MergeSameAssociation(transactionId, deletedNodes, responses);
                    }
                    else
                    {
                        // Example for HasFlags: with combined mask 0b0011, an association whose
                        // flags are 0b0111 passes, but one whose flags are 0b0101 lacks bit 0b0010
                        // and triggers the flag realignment.
                        var flagMask = responses.Select(res => res.Item1).CombineMatchFlags();
                        if (associationsInfo.Where(e => !HasFlags(e.Flags, flagMask)).ToList().Any())
                        {
                            AttendanceShiftToZero(transactionId, deletedNodes, responses, associationsInfo);
                        }
                    }

                    CommitAssociation(transactionId, deletedNodes);
                    return;
                }

                //We have two associations - we need to link the smaller to the bigger.

                var ordered = associationsInfo.OrderBy(c => c.Order);
                // After ordering by Order, the lowest is the owner (MSA) and the highest is
                // demoted into it (LSA); the request goes to the demoted association's node.
                var owner = ordered.First();
                var member = ordered.Last();
                
                //Make the child the member of the parent association.
                DemoteAssociationRequest demoteRequest = new DemoteAssociationRequest()
                {
		                    TransactionInfo = transactionId, LSA = member, MSA = owner
		            };
		    
		            DemoteAssociationResponse demoteResponse = this.GetAssociationNode(member.NodeId).DemoteAssociation(demoteRequest);
		    
                    // Every node the demotion reports as participating joins the commit set before
                    // the response is examined.
                    deletedNodes.AddMany(demoteResponse.GetParticipatingNodes());
                    demoteResponse.ExamineResponse();

                CommitAssociation(transactionId, deletedNodes);
            }
            catch (Exception ex)
            {
                LogTransactions(transactionId, "CreateLink", "error", messages, ex);
                // matchCreate is true here, so the abort log lines show match_create=True for
                // create failures.
                RecordExceptionCallBack(transactionId, ex, true);
                RollbackAssociation(transactionId, deletedNodes);
                throw;
            }
		}

        /// <summary>
        /// True only when every bit of mask is set in flags; a mask of zero is always satisfied.
        /// </summary>
        private static bool HasFlags(int flags, int mask)
        {
            return (flags & mask) == mask;
        }

        /// <summary>
        /// Only logs: an AggregateException is unwrapped recursively so each inner exception is
        /// logged on its own. NodeNotFound is silent, an already-registered match logs at debug,
        /// state and flag mismatches at info, delivery failures and node-down at warn, and commit
        /// failures, unmapped codes and non-association exceptions at error.
        /// </summary>
        private void RecordExceptionCallBack(TransactionInfo transactionId , Exception ex, bool matchCreate=false) {
		        if (ex is AggregateException) {
		            foreach (var exception in ((AggregateException) ex).InnerExceptions) {
                        RecordExceptionCallBack(transactionId, exception, matchCreate);
		            }
		            
		            return;
		        }

			if (ex is AssociationException) {
                switch (((AssociationException) ex).ErrorCode) {
                    case AssociationErrorCode.NodeNotFound:
                    {
                        break;
                    }

                    case AssociationErrorCode.MatchAlreadyRegistered:
                    {

                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug($"transaction_abort=RecordDeletedOnCreate exception='{ex.Message}' match_create={matchCreate}");
                        }
                        break;
                    }

                    case AssociationErrorCode.StateAttendanceFlagMismatch:
                    case AssociationErrorCode.InvalidState:
                    {
                        if (_logger.IsInfoEnabled)
                        {
                            _logger.Info($"transaction_abort=invalid_state transId={transactionId.TransactionId} desc='External changes affeced to flow' excption='{ex.Message}' match_create={matchCreate}");
                        }
                        break;
                    }
                    
                    case AssociationErrorCode.DeliveryFailed :
                    {   
                        if (_logger.IsWarnEnabled)
                        {
                            _logger.Warn($"transaction_abort=send_request transId={transactionId.TransactionId} desc='Failed to communicate with node' excption='{ex.Message}' trans_attempts={transactionId.Attempts} match_create={matchCreate}");
                        }
                        break;
                    }

                    case AssociationErrorCode.NodeDown :
                    {
                        if (_logger.IsWarnEnabled)
                        {
                            _logger.Warn($"transaction_abort=node_down transId={transactionId.TransactionId} desc='node is not recognized' exception='{ex.Message}' trans_attempts={transactionId.Attempts} match_create={matchCreate}");
                        }
                        break;
                    }

                    case AssociationErrorCode.TransactionCommitFailed :
                    {
                        if (_logger.IsErrorEnabled)
                        {
                            _logger.Error($"transaction_abort=commit_error transId={transactionId.TransactionId} trans_attempts={transactionId.Attempts} match_create={matchCreate} {ex.Message}");
                        }
                        break;
                    }

                    default:
                    {
                        if (_logger.IsErrorEnabled)
                        {
                            _logger.Error($"transaction_abort=unknown_error transId={transactionId.TransactionId} desc='unmapped error code' exception='{ex.Message}' trans_attempts={transactionId.Attempts} match_create={matchCreate}");
                        }
                        break;
                    }
                }
			}
			else {

                if (_logger.IsErrorEnabled)
                {
                    _logger.Error($"transaction_abort=unknown_exception transId={transactionId.TransactionId} exception='{ex.Message}' trans_attempts={transactionId.Attempts} match_create={matchCreate}");
                }
			}
		}

		/// <summary>
		/// Asks each registration's node for the member owner of its association in parallel.
		/// Merging happens only when exactly one result has Flags of zero or more; the registration
		/// on a different node is then merged into that owner. With no owner or several owners
		/// nothing is merged, and the caller still commits.
		/// </summary>
		private void MergeSameAssociation(TransactionInfo transactionId, HashSet<string> deletedNodes, List<Tuple<ExternalMatchInfo, MatchRegistrationReponse>> registrationResponses)
		{
			var memberOwners = registrationResponses
				.Select(res => res.Item2.Assoication)
				.ParallelSelectTuplesLenient(a => GetMemberOwner(a), false)
				.Select(res => res.Item2);

			var owners = memberOwners.Where(o => o.Flags >= 0).ToArray();

			if (owners.Length == 1)
			{
				var ownerAssociation = owners[0];
				var other = registrationResponses
					.Where(res => res.Item2.Assoication.NodeId != ownerAssociation.NodeId)
					.FirstOrDefault();

				if (other != null)
				{
					AssociationInfo(transactionId, deletedNodes, ownerAssociation, other);
				}
			}
		}

		/// <summary>
		/// Logs the mismatch, then takes as owner the registration whose record id equals its
		/// association id. Any registration with a different record id is merged into it. If there
		/// is no owner or no member, only an error is logged and the caller still commits.
		/// </summary>
		private void AttendanceShiftToZero(TransactionInfo transactionId, HashSet<string> deletedNodes, List<Tuple<ExternalMatchInfo, MatchRegistrationReponse>> registrationResponses, IEnumerable<AssociationIdInfo> associationsInfo)
		{
			var registrations = string.Join(";", registrationResponses.Select(c => $"[recordId={c.Item1?.RecordId} nodeId={c.Item1?.NodeId} assocId={c.Item2?.Assoication?.Id} flags={c.Item2?.Assoication?.Flags}]"));

			if (_logger.IsWarnEnabled)
			{
				_logger.Warn($"eventName=AttendanceFlagMismatchDetected transId={transactionId.TransactionId} registrations={registrations}");
			}

			// try to get the owner side
			var owner = registrationResponses.Where(c => c.Item1.RecordId == c.Item2.Assoication.Id).FirstOrDefault();

			if (owner?.Item1 != null && owner.Item2?.Assoication != null)
				{
				var member = registrationResponses.Where(c => c.Item1.RecordId != owner.Item1.RecordId)
						.FirstOrDefault();
				
				if (member != null)
						{
					if (_logger.IsInfoEnabled)
					{
						_logger.Info($"eventName=AssociationMergeStarted transId={transactionId.TransactionId} ownerId={owner.Item2.Assoication.Id} memberId={member.Item1.RecordId} ownerMask={owner.Item2.Assoication.Flags} memberMask={member.Item2?.Assoication?.Flags}");
							}

					AssociationInfo(transactionId, deletedNodes, owner.Item2.Assoication, member);
					return;
						}

				if (_logger.IsErrorEnabled)
				{
					_logger.Error($"eventName=AssociationMergeNoMember transId={transactionId.TransactionId} ownerId={owner.Item2.Assoication.Id}  registrations={registrations}");
					}
					return;
			}

			if (_logger.IsErrorEnabled)
			{
				_logger.Error($"eventName=AssociationMergeNoOwner transId={transactionId.TransactionId} associationCount={associationsInfo.Count()} registrations={registrations}");
				}
			}


		/// <summary>
		/// Merges one registered record into the owner association in three calls that must stay in
		/// order: BeginMerge on the owner's node, ChangeAssociation on the member's node from its
		/// old association to the owner, then EndMerge on the owner's node.
		/// </summary>
		private void AssociationInfo(TransactionInfo transactionId, HashSet<string> deletedNodes, AssociationIdInfo owner, Tuple<ExternalMatchInfo, MatchRegistrationReponse> message)
		{
			// assuming there are only 2 nodes to connect.

			var member = new AssociationIdInfo(message.Item1.RecordId, message.Item1.Order, message.Item1.NodeId);

			// The new member's flags hold only its own bit.
			member.Flags = member.ToBitFlag();

			var node =this.GetAssociationNode(owner.NodeId);

					BeginMergeResponse mergeResponse = node.BeginMerge(new BeginMergeRequest
					{
				MSA = owner, LSA = member, TransactionInfo = transactionId
					});

			if (mergeResponse.DeletegedNodes != null)
			{
				deletedNodes.AddMany(mergeResponse.DeletegedNodes);
			}
			mergeResponse.ExamineResponse();
			// The owner's node is added after the response is examined, and the participants the
			// merge reports are added before it.
			deletedNodes.Add(owner.NodeId);

			// should refresh the owner
			owner = mergeResponse.MSA;

			this.GetAssociationNode(member.NodeId)
						.ChangeAssociation(new ChangeAssociationRequest(transactionId,
							member,
							owner,
					message.Item2.Assoication))
						.ExamineResponse();

					EndMergeRequest endMergeRequest = new EndMergeRequest()
					{
						TransactionInfo = transactionId, MSA = owner, Members = new[] {member}
					};

            node.EndMerge(endMergeRequest)
			   .ExamineResponse();
		}

		#region Support functions

		private AssociationIdInfo GetMemberOwner(AssociationIdInfo association)
		{
			// Resolved on the node that holds the given association.
			return this.GetAssociationNode(association.NodeId).GetMemberOwner(association);
		}

		#region Commit

		/// <summary>
		/// This procedure finalizes the transaction by preparing, committing and finalizing it on all participating nodes.
		/// </summary>
		/// <param name="transactionId"></param>
		/// <param name="participants"></param>
		private void CommitAssociation(TransactionInfo transactionId, IEnumerable<string> participants) {
		    // Runs prepare, then commit, then finalize on all participants. Each phase runs in
		    // parallel across nodes, and the prepare and commit results are examined before the
		    // next phase starts. Finalize results are not examined. An empty participant set makes
		    // every phase a no-op apart from logging.
		    lock (m_lock) {
		        AssociationBaseRequest commitRequest = new AssociationBaseRequest
		        {
		            TransactionInfo = transactionId
		        };
			    IAssociationNode[] nodes = participants.Select(p => GetAssociationNode(p)).ToArray();

                LogTransactions(transactionId, "Commit", "prepare", participants.ToArray());
                nodes.ParallelSelect((n) => n.PrepareCommitTransaction(commitRequest)).ExamineResponses();

                LogTransactions(transactionId, "Commit", "exe", participants.ToArray());
                nodes.ParallelSelect((n) => n.CommitTransaction(commitRequest)).ExamineResponses();

				LogTransactions(transactionId, "Commit", "finalize", participants.ToArray());
                nodes.ParallelForEach((n) => n.FinalizeTransaction(commitRequest), false);

		    }
		}

		#endregion

		#region Rollback

		/// <summary>
		/// The purpose of this function is to rollback previous actions on the nodes affected by the transaction.
		/// This procedure is called in case a failure occured during the creation/update of links.
		/// </summary>
		/// <param name="transactionId"></param>
		/// <param name="participants"></param>
		private void RollbackAssociation(TransactionInfo transactionId, IEnumerable<string> participants) {
		    // Rank is incremented so the rollback is visible on the transaction. Rollback is sent
		    // to every participant in parallel without taking m_lock, and node-not-found responses
		    // are dropped so vanished nodes are not examined.
		    transactionId.Rank += 1;
            LogTransactions(transactionId, "Rollback", null, participants.ToArray());

            participants.ParallelSelectTuples(node =>
                this.GetAssociationNode(node).RollbackTransaction(new AssociationBaseRequest() {TransactionInfo = transactionId} ))
                         .Select(res => res.Item2)
                         .ExcludeNodeNotFound()
                         .ExamineResponses();

		}

		#endregion

		#endregion
	}
}
