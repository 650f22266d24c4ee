/*
 * Service front end that checks, through the monitor state machine, whether an activation
 * request's master claim may be honoured before handing it to IRoleActivator. When refusal comes
 * only from the node being mid-transition with no master dispute, it answers with the pending
 * status and registers a callback that re-checks and activates when the transition ends, notifying
 * the master node's RolesService only if the transition failed. Other refusals become an
 * InteractionFailureException and a Declined response carrying the current master perception and
 * error code. Deactivation is passed straight to the activator.
 */
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Stats;
using System;
using System.ServiceModel;

namespace ZalriVio.ClusterMonitor
{
    [ServiceBehavior(UseSynchronizationContext = false,
    InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class RoleActivatorService : IRoleActivatorService
    {
        private static readonly ILog Logger = LogManager.GetLogger("RoleActivatorService");
        private IRoleActivator m_activator;
        private IClusterController m_clusterController;
        private IMonitorStateMachine m_stateMachine;

        public RoleActivatorService(
            IMonitorStateMachine stateMachine,
            IRoleActivator activator, IClusterController controller)
        {
            m_activator = activator;
            m_stateMachine = stateMachine;
            m_clusterController = controller;
        }

        public ActivateRoleResponse ActivateRole(ActivateRoleRequest request)
        {
            var claim = request.MasterClaim;
            try
            {
                if (m_stateMachine.AllowRoleActivation(claim, out var dispute, out var membeship))
                {
                    return m_activator.ActivateRole(request);
                }
                else
                {
                    if (!dispute.HasMasterDispute())
                    {
                        if (dispute.IsInTransition())
                        {
                            // This object is shared with the callback, which fills in the final
                            // status once the transition completes.
                            var status = new ReportRoleActivationStatusRequest(request);
                            status.Status = eRoleStatus.Pending;
                            ((TransitionState)membeship).OnTransitionComplated((success) =>
                                {
                                    // Re-evaluated after the transition, overwriting the captured
                                    // dispute and membership variables.
                                    if (!m_stateMachine.AllowRoleActivation(claim,
                                    out dispute, out membeship))
                                    {
                                        status.Status = eRoleStatus.Removed;
                                    }
                                    else
                                    {
                                        var response = m_activator.ActivateRole(request);
                                        status.Status = response.Status;
                                    }

                                    // Success is not reported from here; only a failed transition
                                    // sends the final status to the claiming master.
                                    if (!success)
                                    {
                                        //Always send failure notification.
                                        OnReportRoleActivationStatus(status, claim.MasterId);
                                    }
                                });

                            // The value read here is Pending unless the callback has already run
                            // and replaced it.
                            return new ActivateRoleResponse()
                            {
                                Status = status.Status
                            };
                        }
                    }

                    // Reached for a master dispute or any refusal that is not a transition.
                    throw dispute.CreateInteractionException();
                }
            }
            catch (InteractionFailureException ex)
            {
                StatsController.GetController()?.ReportError("ActiveRoleFailed", "RoleActivator",
                      "failed to activate role " + request.Role.ToString());
                return new ActivateRoleResponse()
                {
                    Status = eRoleStatus.Declined,
                    Claim = m_stateMachine.GetMasterPerception(),
                    ErrorCode = (int)ex.ErrorCode,
                };
            }
            catch
            {
                // Any other exception gives a bare Declined with no claim or error code.
                return new ActivateRoleResponse()
                {
                    Status = eRoleStatus.Declined,
                };
            }
        }

        /// <summary>
        /// Does nothing when the master node is not known to the cluster; otherwise calls
        /// ReportRoleActivationStatus on that node's "RolesService" endpoint.
        /// </summary>
        void OnReportRoleActivationStatus(ReportRoleActivationStatusRequest request, string targetNodeId)
        {
            var targetNode = m_clusterController.Cluster.Nodes.GetNode(targetNodeId);
            if (targetNode == null) return;

            targetNode.CreateClient<IRoleManagerService>("RolesService")
                .Proxy.ReportRoleActivationStatus(request);
        }

        public DeActivateRoleResponse DeActivateRole(DeActivateRoleRequest request)
        {
            return m_activator.DeActivateRole(request);
        }
    }
}
