/*
 * Sends a periodic heartbeat from this node to the cluster coordinator and reacts to the outcome.
 * A repeating job, started on cluster entry, calls ReportStatus. When the state machine confirms
 * membership, ReportStatus builds a request with the master claim, usage and role mask and sends
 * it either on a timed background task or synchronously. A successful reply clears the timeout
 * count and cancels any grace period. Each failure is logged, routed by its reason to a perception
 * check, a site-settings check or a detach, and starts a grace timer that detaches the node unless
 * a later success stops it or the claims are in dispute. Every run ends by challenging the state
 * machine with the master listener's cached claim.
 */
using FolderTreeSync;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.Inbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using CalnoRix.Threading;
using CalnoRix.Threading.Declarations;
using CalnoRix.Threading.Jobs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Caching;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterBehaviors
{
    public class ReportNodesStatusBehavior : ClusterBehavior
    {
        private ActionJob _job;
        private IMonitorStateMachine _stateMachine;
        private IClusterController _controller;
        private IOutboundAgentServerStatusProvider _outboundAgentServerStatusProvider;
        private IAdvancedSettingsComponent _advancedSettingsComponent;
        private bool _inReportStatusMethod = false;
        /// <summary>
        /// Counts heartbeat timeouts since the last successful reply and is reset only on success,
        /// so the sixth timeout in a row (more than _elastParameter) switches sending to
        /// synchronous.
        /// </summary>
        private int _executionsAfterTimeout = 0;
        private const int _elastParameter = 5;
        private CancellationTokenSource _graceTokenSource;
        private bool _inGracePeriod = false;
        /// <summary>
        /// Grace period length in seconds (123) between a failed heartbeat and the possible detach.
        /// </summary>
        private int _totalCallWaitBeforeGivingUp = 3 * 41;
        /// <summary>
        /// Seconds before the first heartbeat and between repeats; the constructor overwrites the
        /// default with intervalInSec.
        /// </summary>
        private int gracePeriodSec = 3;
        /// <summary>
        /// Cached wait limit for async heartbeats; _operationTimeout refreshes it from advanced
        /// settings.
        /// </summary>
        private TimeSpan _heartbeatOperationTimeout = TimeSpan.FromSeconds(15);
        /// <summary>
        /// Until this UTC time heartbeats are sent synchronously; MinValue lets async sending run
        /// from the start.
        /// </summary>
        DateTime _blockAsyncHearbeats = DateTime.MinValue;
        private readonly ILog _logger = LogManager.GetLogger("ClusterMonitor");
        /// <summary>
        /// Guards _inReportStatusMethod so that overlapping job runs skip instead of sending twice.
        /// </summary>
        private readonly object _lockReportStatus = new object();
        /// <summary>
        /// Guards _inGracePeriod and _graceTokenSource, which are shared by the heartbeat path and
        /// the grace timer task.
        /// </summary>
        private readonly object _lockInGracePeriod = new object();

        public ReportNodesStatusBehavior(IClusterController clusterController, int intervalInSec = 3)
        {
            gracePeriodSec = intervalInSec;
            _controller = clusterController;
            diagnostics = ServiceDirector.TryGetService<IStatsController>();
        }

        protected override eNodePosition GetSupportedBehaviorPositions()
        {
            return eNodePosition.Worker | eNodePosition.ActiveCoordinator | eNodePosition.Standalone;
        }
        protected override string GetBehaviorName()
        {
            return "NodeHeartbit";
        }

        protected override void OnInitializeComponents(IClusterController controller)
        {
            _stateMachine = controller.FindComponent<IMonitorStateMachine>();
        }

        /// <summary>
        /// Resolved in OnStart; its GetProgress supplies the TotalUsage of each request.
        /// </summary>
        IProgressReporter severService;
        protected override void OnStart()
        {
            severService = ServiceDirector.GetService<IProgressReporter>();
            _outboundAgentServerStatusProvider = ServiceDirector.GetService<IOutboundAgentServerStatusProvider>();
            _advancedSettingsComponent = ServiceDirector.GetService<IAdvancedSettingsComponent>();
        }

        /// <summary>
        /// Uses the advanced-settings value only when it is positive and caches it; null or
        /// non-positive values (the nullable comparison is then false) keep the last value,
        /// initially 15 seconds. Example: a setting of 30 replaces 15 with 30, and a later setting
        /// of 0 keeps 30.
        /// </summary>
        private TimeSpan _operationTimeout
        {
            get
            {
                var newValue = _advancedSettingsComponent?.Object?.HeartbeatOperationTimeoutSec;
                if (newValue > 0 && _heartbeatOperationTimeout.TotalSeconds != newValue)
                {
                    _heartbeatOperationTimeout = TimeSpan.FromSeconds(newValue.Value);
                }

                return _heartbeatOperationTimeout;
            }
        }

        protected override void OnEnterCluster()
        {
            _job = behaviorRunspace.Create(ReportStatus, null);
            // The job first runs ReportStatus after gracePeriodSec seconds and then repeats at
            // that interval; with the default 3, runs fall at 3 s, 6 s, 9 s and so on.
            _job.StartIn(TimeSpan.FromSeconds(gracePeriodSec)).RepeatExecution(TimeSpan.FromSeconds(gracePeriodSec));
            _job.Suspend();
            var handle = _job.BeginCore();
            _job.Resume();
        }
        protected override void OnStop()
        {
            _job.Abort(10000);
            // Also cancels a pending grace timer, so the timer cannot detach the node after the
            // behavior has stopped.
            StopGracePeriod();
        }

        protected override bool RegisterStats()
        {
            return true;
        }

        public int GetActiveRoleMask()
        {
            return _controller.RoleManager.GetRoleActivator().GetActiveRoleMask();
        }

        /// <summary>
        /// True once the block time has passed, so despite its name it selects the async, timed
        /// path; it is false during the ten minutes after repeated timeouts.
        /// </summary>
        bool mergeTakesPlace => _blockAsyncHearbeats < DateTime.UtcNow;

        public void ReportStatus()
        {
            // Only one run may proceed at a time; a run that arrives while another is still in
            // progress returns at once without sending.
            lock (_lockReportStatus)
            {
                if (_inReportStatusMethod)
                {
                    return;
                }
                _inReportStatusMethod = true;
            }

            ClusterNode coordinator = null;
            try
            {
                MasterClaim givenPerception = _stateMachine.GetMasterPerception();
                int localNodeID;
                // The heartbeat is sent only while the node is a cluster member; ValidateMaster
                // below runs either way.
                if (_stateMachine.AssertPosition(MembershipType.ClusterMember, out localNodeID))
                {
                    IncrementExecutions();
                    coordinator = cluster.Coordinator;
                    var simpleManagerOnlineCheckStopWatch = new Stopwatch();
                    try
                    {
                        var request = new HeartbeatRequest
                        {
                            NodeId = cluster.LocalNode.ID,
                            Claim = givenPerception,
                            TotalUsage = severService.GetProgress(),
                            OutboundAgentServerIsRunning = _outboundAgentServerStatusProvider.ServerStatus == OutboundServerStatus.Running,
                        };

                        var proxy = coordinator.GetOrCreateClient<IClusterNodesManager>(
                            "NodesManager",
                            true);

                        request.ActiveRoleMask = _controller.RoleManager.GetRoleActivator().GetActiveRoleMask();
                        simpleManagerOnlineCheckStopWatch.Start();

                        NodeMgrResponse resp;
                        var isAsync = mergeTakesPlace;

                        if (isAsync)
                        {
                            using (var cts = new CancellationTokenSource())
                            {
                                _logger.Debug("Sending async  hearbeat");
                                // Runs the call on the thread pool so that the wait can be bounded
                                // by a delay task racing against it.
                                var call = Task.Run(() => proxy.Proxy.ReportHeartbeat(request), cts.Token);

                                var timeout = Task.Delay(_operationTimeout, cts.Token);

                                // If the delay finishes first, the token cancels the delay and the
                                // TimeoutException goes to the timeout handler below; the call
                                // task is not awaited any further.
                                if (Task.WhenAny(call, timeout).GetAwaiter().GetResult() == timeout)
                                {
                                    cts.Cancel();
                                    // The message reads _heartbeatOperationTimeout, which the
                                    // getter has just refreshed, so it matches the wait that was
                                    // used.
                                    throw new TimeoutException($"Heartbeat call to coordinator {coordinator?.BaseAddress} did not complete within {_heartbeatOperationTimeout}.");
                                }

                                resp = call.GetAwaiter().GetResult();
                            }
                        }
                        else
                        {
                            _logger.Debug("Sending sync hearbeat");
                            resp = proxy.Proxy.ReportHeartbeat(request);

                        }

                        // A false success flag is turned into an InteractionFailureException
                        // below, so every rejection reason goes through the reason switch.
                        var result = resp.Successs;

                        simpleManagerOnlineCheckStopWatch.Stop();

                        if (result)
                        {
                            // Success is the only path that resets the timeout count and ends a
                            // grace period, which prevents the grace timer's detach.
                            _executionsAfterTimeout = 0;
                            StopGracePeriod();
                        }
                        else
                        {
                            // FailReason is cast to the enum; values not listed in the switch fall
                            // to the default branch.
                            throw new InteractionFailureException((InteractionFailReason)resp.FailReason);
                        }
                    }
                    catch (InteractionFailureException ie)
                    {
                        switch (ie.ErrorCode)
                        {
                            // Every branch calls ReportStatusFailure, so even these mismatch cases
                            // start the grace timer.
                            case InteractionFailReason.IndependentSitesGivenClaimObsolete:
                            case InteractionFailReason.IndependentSitesNodeInTransition:
                                ReportStatusFailure("Independent Sites settings mismatch", givenPerception, coordinator, ie);
                                CheckIndependentConfig(coordinator);
                                break;
                            case InteractionFailReason.GivenClaimIsObsolete:
                            case InteractionFailReason.ServingNodeInTransition:
                            case InteractionFailReason.NotInCorrectState:
                                ReportStatusFailure("Obsolete master perception", givenPerception, coordinator, ie);
                                CheckMasterAgainstCoordinator(coordinator);
                                break;
                            case InteractionFailReason.NodeNotRegistered:
                                ReportStatusFailure("Node thrown", givenPerception, coordinator, ie);
                                diagnostics?.ReportEvent("NodeThrown", "ClusterMember", cluster.LocalNode?.BaseAddress, new Tuple<string, object>("Coordinator", coordinator.BaseAddress));
                                // Detaches using the node ID that AssertPosition returned above.
                                _stateMachine.DetachFromCluster(DetachReason.ExplicitRejection, localNodeID);
                                break;
                            case InteractionFailReason.NotInConfiguration:
                            default:
                                ReportStatusFailure("Unknown", givenPerception, coordinator, ie);
                                break;
                        }
                    }
                    catch (TimeoutException te)
                    {
                        _executionsAfterTimeout++;
                        // Example: five timeouts leave the count at 5 with async still on; the
                        // sixth makes it 6, which is greater than 5, so the next ten minutes run
                        // synchronously. Because the count is not reset here, the first timeout
                        // after the block expires (count 7) blocks again immediately.
                        if (_executionsAfterTimeout > _elastParameter)
                        {
                            _blockAsyncHearbeats = DateTime.UtcNow.AddMinutes(10);
                            _logger.Error($"We received {_executionsAfterTimeout} out of {_elastParameter} swith to synchronuous call to avoid thread starvation");
                            diagnostics?.ReportEvent("TwoManyHearbeatsTimeout", "ClusterMember", cluster.LocalNode?.BaseAddress, new Tuple<string, object>("Coordinator", coordinator.BaseAddress));
                        }
                        ReportStatusFailure("HearBeatTimeout", givenPerception, coordinator, te);
                    }
                    catch (Exception e)
                    {
                        ReportStatusFailure("Unknown", givenPerception, coordinator, e);
                    }
                }
                // Runs on every pass, member or not; any exception it throws is caught by the
                // outer handler.
                ValidateMaster();
            }
            catch (Exception e)
            {
                _logger.Error("error on report status to coordinator", e);
            }
            // The flag is cleared after the outer catch, so a run that threw does not block later
            // runs.
            lock (_lockReportStatus)
            {
                _inReportStatusMethod = false;
            }
        }

        private void CheckMasterAgainstCoordinator(ClusterNode coordinator)
        {
            // Asks the coordinator for its own master perception through the member-node service
            // and lets the state machine challenge its local view with it.
            MasterClaim givenPerception = coordinator.GetOrCreateClient<IMemberNodeService>("MemberNodeService", false).Proxy.GetMasterPerception();
            _stateMachine.ChallengeMasterPerception(givenPerception);
        }

        private void CheckIndependentConfig(ClusterNode coordinator)
        {
            // Same coordinator query as above, but the claim is handed to the independent-site
            // settings validation instead.
            MasterClaim givenPerception = coordinator.GetOrCreateClient<IMemberNodeService>("MemberNodeService", false).Proxy.GetMasterPerception();
            _stateMachine.ValidateIndependentSiteSettingsAsync(givenPerception);
        }

        /// <summary>
        /// Records the error with the master ID, coordinator ID, address and reason, counts it, and
        /// starts the grace period; a null claim or coordinator gives null entries.
        /// </summary>
        private void ReportStatusFailure(string reason, MasterClaim claim, ClusterNode coordinator, Exception e)
        {
            var sb = new Dictionary<string, object>();
            sb["master"] = claim?.MasterId;
            sb["coordinatorId"] = coordinator?.ID;
            sb["address"] = coordinator?.BaseAddress;
            sb["reason"] = reason;
            diagnostics.ReportError("HeartbitError", "ClusterMember", null, e, sb.Select(p => Tuple.Create(p.Key, p.Value)).ToArray());
            _logger.Error("Failed to report status to coordinator", e);
            IncrementErrors();
            ForceSyncGracePeriod(claim);
        }

        private void ForceSyncGracePeriod(MasterClaim givenPerception)
        {
            // Created before the lock and discarded if a grace period is already running, so the
            // first failure's timer keeps its deadline and later failures do not extend it.
            var graceTokenSource = new CancellationTokenSource();
            var token = graceTokenSource.Token;
            lock (_lockInGracePeriod)
            {
                if (_inGracePeriod)
                {
                    return;
                }
                _inGracePeriod = true;
                _graceTokenSource = graceTokenSource;
            }
            var task = Task.Run(async () =>
            {
                try
                {
                    // A cancellation from StopGracePeriod makes the delay throw; the exception is
                    // swallowed and the token check below ends the task.
                    await Task.Delay(TimeSpan.FromSeconds(_totalCallWaitBeforeGivingUp), token);
                }
                catch (Exception) { }
                lock (_lockInGracePeriod)
                {
                    // Checked under the same lock that StopGracePeriod takes, so a success
                    // arriving after the delay but before this point still prevents the detach.
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    var ourView = _stateMachine.GetMasterPerception();
                    // When the claim captured at failure disputes the current view, the node
                    // stays. The return leaves _inGracePeriod set, so no new timer starts until a
                    // successful heartbeat calls StopGracePeriod.
                    if (givenPerception.HasDispute(ourView))
                    {
                        return;
                    }
                    // After detaching, StopGracePeriod clears the flag; re-entering the lock
                    // already held here is allowed because C# locks are reentrant.
                    _stateMachine.DetachFromCluster(DetachReason.UnreachableCoordinator);
                    StopGracePeriod();
                }
            });
        }

        /// <summary>
        /// Does nothing when no grace period is active; otherwise it cancels the running timer's
        /// token and installs a fresh source.
        /// </summary>
        public void StopGracePeriod()
        {
            lock (_lockInGracePeriod)
            {
                if (!_inGracePeriod)
                {
                    return;
                }
                _inGracePeriod = false;
                _graceTokenSource.Cancel();
                _graceTokenSource = new CancellationTokenSource();
            }
        }

        public void ValidateMaster(DateTime? currentTime = null)
        {
            // Takes the claim from the IClusterMasterListener behavior's cache rather than from
            // the coordinator.
            var givenPerception = _controller.Behaviors.Find<IClusterMasterListener>().GetCachedClaim();
            _stateMachine.ChallengeMasterPerception(givenPerception);
        }

        protected override void OnExitCluster()
        {
            // Leaving the cluster tears down the same way as stopping: the job is aborted and the
            // grace timer is cancelled.
            OnStop();
        }
    }
}
