using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// The member's place in the cluster. It starts standalone. A master claim, from the master
    /// service, a peer or an offline poll of the coordinators, moves it through a transition to
    /// coordinator when the claim names this member, or to worker when the claimed master accepts
    /// it. A failed move leaves it standalone under that claim and is tried again after a delay
    /// that depends on why it failed.
    /// </summary>
    public class MonitorStateMachine : ClusterComponent, IMonitorStateMachine, IClusterControllerComponent, IRemoteObservableFactory
    {
        private static readonly ILog _log = LogManager.GetLogger("ClusterMonitor");

        private readonly object _sync = new object();
        private readonly TransitionFailDelayIntervals _delays = new TransitionFailDelayIntervals();
        private IClusterController _controller;
        private MembershipState _state = new MembershipState(null, MembershipType.None);
        private DateTime _stateEnteredUtc = DateTime.UtcNow;
        private bool _isStarted;
        private int _offlinePending;

        public MembershipState MembershipState
        {
            get { return _state; }
        }

        private MonitorCluster Cluster
        {
            get { return _controller.Cluster; }
        }

        private IClusterMasterListener MasterListener
        {
            get { return _controller.Behaviors.Find<IClusterMasterListener>(); }
        }

        public void Initialize(IClusterController controller, ISystem system)
        {
            _controller = controller;
        }

        public override void Start()
        {
            lock (_sync)
            {
                _isStarted = true;
            }
            _controller.Behaviors.EnterCluster(eNodePosition.Standalone);
        }

        public override void Stop()
        {
            MembershipState previous;
            lock (_sync)
            {
                _isStarted = false;
                previous = SetState(new MembershipState(_state.Claim, MembershipType.None));
            }
            LeavePosition(previous);
        }

        public bool AssertPosition(MembershipType position)
        {
            int stateId;
            return AssertPosition(position, out stateId);
        }

        public bool AssertPosition(MembershipType position, out int stateId)
        {
            var state = _state;
            stateId = state.ID;
            return (state.Position & position) == position;
        }

        public MasterClaim GetMasterPerception()
        {
            return _state.Claim;
        }

        public void AcceptMasterClaim(MasterClaim claim)
        {
            if (claim == null)
            {
                return;
            }
            if (_state.Claim.HasDispute(claim))
            {
                Join(claim);
                return;
            }
            ConfirmClaim(claim);
        }

        public void ChallengeMasterPerception(MasterClaim claim)
        {
            if (claim == null)
            {
                return;
            }
            var state = _state;
            if (!state.HasDispute(claim))
            {
                ConfirmClaim(claim);
                return;
            }
            if (claim.IsBetterThan(state))
            {
                _log.Info($"Master perception {state.Claim?.MasterId} is replaced by {claim.MasterId}");
                MasterListener?.MarkMasterPerceptionChallenged();
                Join(claim);
            }
        }

        public void VerifyMaster(MasterClaim claim)
        {
            AcceptMasterClaim(claim);
        }

        /// <summary>
        /// Once the period is over, the master service is asked again; if it still has no answer,
        /// the coordinators vote on the master and the voted claim is challenged against ours.
        /// </summary>
        public void EnterOfflineMode(TimeSpan period)
        {
            if (Interlocked.Exchange(ref _offlinePending, 1) == 1)
            {
                return;
            }
            Task.Delay(period).ContinueWith(_ =>
            {
                try
                {
                    var listener = MasterListener;
                    var claim = listener?.TryOnlineClaimValidation();
                    if (claim != null)
                    {
                        AcceptMasterClaim(claim);
                        return;
                    }
                    ChallengeMasterPerception(listener?.ConductOfflinePole());
                }
                catch (Exception e)
                {
                    _log.Error("Offline master poll failed", e);
                }
                finally
                {
                    Interlocked.Exchange(ref _offlinePending, 0);
                }
            });
        }

        public void DetachFromCluster(DetachReason reason, int stateId = -1)
        {
            MembershipState previous;
            lock (_sync)
            {
                if ((stateId != -1 && stateId != _state.ID) || (_state.Position & MembershipType.ClusterAware) == 0)
                {
                    return;
                }
                previous = SetState(new MembershipState(_state.Claim, MembershipType.None));
            }
            _log.Warn($"Leaving cluster position {previous.Position} under master {previous.Claim?.MasterId}: {reason}");
            LeavePosition(previous);

            var listener = MasterListener;
            listener?.ResetMasterPerception();
            if (reason == DetachReason.TemplateDemoted)
            {
                // This member may no longer coordinate, so the master role goes to another one.
                listener?.WaiveMasterRole();
                return;
            }
            RetryLater(reason == DetachReason.UnreachableCoordinator ? _delays.Unknown : _delays.InvalidState, () =>
            {
                ChallengeMasterPerception(MasterListener?.TryOnlineClaimValidation() ?? MasterListener?.ConductOfflinePole());
                ConfirmClaim(_state.Claim);
            });
        }

        public Task ValidateIndependentSiteSettingsAsync(MasterClaim claim)
        {
            return Task.Run(() =>
            {
                var listener = MasterListener;
                if (claim != null && listener != null && listener.GetAndValidateISModeSettings(claim.IsIndependentSiteMode))
                {
                    listener.MarkMasterPerceptionChallenged();
                }
            });
        }

        public bool InvalidateStateAndClaim(MasterClaim claim, MembershipType position, out StateMismatchReason mismatch)
        {
            var state = _state;
            mismatch = StateMismatchReason.None;
            if (state is TransitionState)
            {
                mismatch |= StateMismatchReason.InvalidatingPerception;
            }
            if ((state.Position & position) != position)
            {
                mismatch |= StateMismatchReason.Position;
            }
            if (state.Claim.HasDispute(claim))
            {
                mismatch |= StateMismatchReason.Master;
                if (state.Claim != null && claim != null && state.Claim.HasDisputeOnClusterMode(claim))
                {
                    mismatch |= StateMismatchReason.IndependentSitesSettings;
                }
                if (claim.IsBetterThan(state))
                {
                    // The given claim wins: this member moves to it, so for now it is in transition.
                    mismatch |= StateMismatchReason.InvalidatingPerception;
                    Task.Run(() => ChallengeMasterPerception(claim));
                }
                else
                {
                    mismatch |= StateMismatchReason.ClaimEvidenceIsObsolete;
                }
            }
            return mismatch == StateMismatchReason.None;
        }

        public bool AllowRoleActivation(MasterClaim claim, out StateMismatchReason dispute, out MembershipState membership)
        {
            membership = _state;
            return InvalidateStateAndClaim(claim, MembershipType.ClusterMember, out dispute);
        }

        public bool IsReplicationValid(ReplicationStatus status)
        {
            return status != null && status.LastPulledTime >= _stateEnteredUtc;
        }

        public void CreateRemoteObservable(string nodeId, ResourceDescriptor resource, Action<ObservableClient> onCreated, Func<bool> isValid)
        {
            Task.Run(() =>
            {
                try
                {
                    var node = Cluster.GetNode(nodeId);
                    if (node == null || !isValid())
                    {
                        return;
                    }
                    var client = node.CreateObservable(resource);
                    if (isValid())
                    {
                        onCreated(client);
                    }
                }
                catch (Exception e)
                {
                    _log.Error($"Failed to create remote observable of {resource.ResourceName} on {nodeId}", e);
                }
            });
        }

        /// <summary>
        /// The claim agrees with ours: it may carry newer times, and a member not yet placed under
        /// it joins now.
        /// </summary>
        private void ConfirmClaim(MasterClaim claim)
        {
            var state = _state;
            if (state.Claim == null || claim == null)
            {
                return;
            }
            state.Claim.EnhanceClaim(claim);
            if ((state.Position & MembershipType.ClusterAware) == 0)
            {
                Join(state.Claim);
            }
        }

        private void Join(MasterClaim claim)
        {
            MembershipState previous;
            TransitionState transition;
            lock (_sync)
            {
                var pending = _state as TransitionState;
                if (!_isStarted || (pending != null && !pending.Claim.HasDispute(claim)))
                {
                    return;
                }
                transition = new TransitionState(claim);
                previous = SetState(transition);
            }
            LeavePosition(previous);
            Cluster.InStateChanges = true;
            Task.Run(() => CompleteTransition(transition));
        }

        private void CompleteTransition(TransitionState transition)
        {
            var claim = transition.Claim;
            try
            {
                MembershipState target;
                if (Cluster.IsLeader(claim))
                {
                    target = new MembershipState(claim, MembershipType.Coordinator) { LeaderBaseAddress = Cluster.LocalNode.BaseAddress };
                }
                else
                {
                    var leaderAddress = _controller.FindComponent<IMonitorsConfigurationListener>()?.ReadMonitorBaseAddress(claim.MasterId);
                    if (string.IsNullOrEmpty(leaderAddress))
                    {
                        throw new InteractionFailureException(InteractionFailReason.NotInConfiguration);
                    }
                    target = new MembershipState(claim, MembershipType.Worker) { LeaderBaseAddress = leaderAddress };
                    _controller.FindComponent<IClusterJoinProvider>().AttachToCluster(target, transition);
                }

                lock (_sync)
                {
                    if (_state != transition)
                    {
                        // A newer claim took over while this one was joining.
                        transition.Rollback();
                        return;
                    }
                    SetState(target);
                }
                transition.Exit();
                EnterPosition(target);
                transition.CompleteActivation();
            }
            catch (Exception e)
            {
                _log.Error($"Failed to take a position under master {claim?.MasterId}", e);
                transition.Rollback();
                MembershipState failed;
                lock (_sync)
                {
                    if (_state != transition)
                    {
                        return;
                    }
                    failed = new MembershipState(claim, MembershipType.None);
                    SetState(failed);
                }
                transition.Exit();
                Cluster.InStateChanges = false;

                var interaction = e as InteractionFailureException;
                if (interaction?.Perception != null)
                {
                    ChallengeMasterPerception(interaction.Perception);
                }
                RetryLater(GetRetryDelay(interaction), () =>
                {
                    if (_state == failed)
                    {
                        Join(claim);
                    }
                });
            }
        }

        private void EnterPosition(MembershipState state)
        {
            var cluster = Cluster;
            if (state.IsLeader())
            {
                RegisterLocalNodeAsCoordinator(cluster);
            }
            cluster.SetCoordinator(state.Claim.MasterId);
            cluster.InStateChanges = false;

            _controller.FindComponent<IStateReplicationManager>()?.AttachToCoordinator(state, this);
            foreach (var component in _controller.Components)
            {
                try
                {
                    component.ChangeMembershipState(state);
                }
                catch (Exception e)
                {
                    _log.Error($"{component.GetType().Name} failed to enter position {state.Position}", e);
                }
            }
            _controller.Behaviors.ExitCluster();
            _controller.Behaviors.EnterCluster(state.IsLeader() ? eNodePosition.ActiveCoordinator : eNodePosition.Worker);
            state.Activate();
            _log.Info($"Entered cluster position {state.Position} under master {state.Claim.MasterId}");

            if (state.IsLeader())
            {
                // Monitors that have not found a master yet learn of this one.
                _controller.FindComponent<IClusterJoinProvider>()?.ChallengeClusterWithMasterClaim(state.Claim);
            }
        }

        /// <summary>
        /// The coordinator lists itself among the nodes it serves, as it does a node that joins.
        /// </summary>
        private static void RegisterLocalNodeAsCoordinator(MonitorCluster cluster)
        {
            var coordinatorDb = cluster.DBCatalog["Coordinator"];
            var localData = cluster.LocalNode.NodeRecord.GetRecordData();
            localData.AddOrUpdateProperty("Status", eNodeState.Ready);
            localData.AddOrUpdateProperty("LastSeen", DateTime.UtcNow);
            if (coordinatorDb.GetRecord("Nodes", localData.RecordId) == null)
            {
                coordinatorDb.AddRecord(coordinatorDb.CreateRecord(coordinatorDb.CreateCreationParams(localData)));
            }
            else
            {
                coordinatorDb.UpdateRecord(localData);
            }
        }

        private void LeavePosition(MembershipState previous)
        {
            (previous as TransitionState)?.Rollback();
            previous.Exit();
            if ((previous.Position & MembershipType.ClusterMember) != MembershipType.ClusterMember)
            {
                return;
            }
            _controller.FindComponent<IStateReplicationManager>()?.DetachFromCoordinator();
            _controller.Behaviors.ExitCluster();
            Cluster.SetCoordinator(null);
            if (_isStarted)
            {
                _controller.Behaviors.EnterCluster(eNodePosition.Standalone);
            }
        }

        private MembershipState SetState(MembershipState state)
        {
            var previous = _state;
            _state = state;
            _stateEnteredUtc = DateTime.UtcNow;
            return previous;
        }

        private int GetRetryDelay(InteractionFailureException interaction)
        {
            switch (interaction?.ErrorCode)
            {
                case InteractionFailReason.ServingNodeInTransition:
                case InteractionFailReason.IndependentSitesNodeInTransition:
                    return _delays.TimeingIssue;
                case InteractionFailReason.NotInConfiguration:
                case InteractionFailReason.GivenClaimIsObsolete:
                case InteractionFailReason.NotInCorrectState:
                case InteractionFailReason.NodeNotRegistered:
                case InteractionFailReason.IndependentSitesGivenClaimObsolete:
                    return _delays.InvalidState;
                default:
                    return _delays.Unknown;
            }
        }

        private void RetryLater(int seconds, Action retry)
        {
            Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(_ =>
            {
                try
                {
                    if (_isStarted)
                    {
                        retry();
                    }
                }
                catch (Exception e)
                {
                    _log.Error("Cluster position retry failed", e);
                }
            });
        }
    }
}
