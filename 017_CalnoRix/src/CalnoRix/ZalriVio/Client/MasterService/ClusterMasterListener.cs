/*
 * Connects the master-identifier service to the local monitor state machine, both taken from the
 * cluster controller and constructor arguments. Subscription to the master events waits until the
 * controller raises Started, and OnStop detaches them again. A master change becomes a MasterClaim
 * through buildClaim and goes to AcceptMasterClaim. An offline notice puts the state machine into
 * a two-minute offline mode, and a verification passes the cached claim to VerifyMaster. Callers
 * can also pull a claim on demand, either by querying the master service or by polling local
 * coordinators. The node only asks to take the master role when the master service starts and the
 * local template has the coordinator role.
 */
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using System;
using System.Linq;
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Client.Common.DataContracts;
using CalnoRix.ZalriVio.Client.Interfaces;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using IClusterNodesManager = ZalriVio.ClusterMonitor.Shared.Interfaces.IClusterNodesManager;
using IRoleManager = ZalriVio.ClusterMonitor.IRoleManager;
using log4net;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Common;
using ZalriVio.ClusterMonitor.Exceptions;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    /// <summary>
    /// Operations for driving master tracking; the implementation below forwards each one to the
    /// master-identifier service or builds its result from that service's descriptors.
    /// </summary>
    public interface IClusterMasterListener
    {
        void WaiveMasterRole();
        /// <summary>
        /// Returns null when no master is identified, as buildClaim decides; an offline notation
        /// never comes back from this path.
        /// </summary>
        MasterClaim TryOnlineClaimValidation();
        /// <summary>
        /// Returns the first successful claim reported by a local coordinator, or null when none
        /// succeeds.
        /// </summary>
        MasterClaim ConductOfflinePole();

        /// <summary>
        /// verify that on-prem settings (given by a coordinator claim) are aligned (generally should do).
        /// create a request for sync is not.
        /// </summary>
        bool GetAndValidateISModeSettings(bool givenClaimISMode);
        void ResetMasterPerception();
        void MarkMasterPerceptionChallenged();
    }

    /// <summary>
    /// Registered as a cluster behavior that is active on worker, active-coordinator and standalone
    /// nodes.
    /// </summary>
    public class ClusterMasterListener : ClusterMonitor.NodesManager.ClusterBehavior, IClusterMasterListener
    {
        private IPublicConfiguration _publicConfig;
        private IMonitorStateMachine _stateMachine;
        private IClusterController _clusterController;
        private IClusterMasterService _masterIdentifier;
        private IIndependentSitesHelper _independentSitesHelper;
        private double _offlineModeSeconds = TimeSpan.FromMinutes(2).TotalSeconds;
        private object _syncRoot = new object();
        private ILog _log = LogManager.GetLogger("ClusterMonitor");
        private string _lastMasterId = string.Empty;

        public ClusterMasterListener(IClusterMasterService masterIdentifier,
                                     IClusterController clusterController,
                                     IPublicConfiguration publicConfig,
                                     IIndependentSitesHelper independentSitesHelper)
        {
            _masterIdentifier = masterIdentifier;
            _clusterController = clusterController;
            _publicConfig = publicConfig;
            // Resolved once here; every event handler below calls into it without a null check.
            _stateMachine = clusterController.FindComponent<IMonitorStateMachine>();
            // Master events are only subscribed once the controller has started, in
            // onControllerStarted.
            clusterController.Started += onControllerStarted;

            _independentSitesHelper = independentSitesHelper;
        }

        protected override eNodePosition GetSupportedBehaviorPositions()
        {
            return eNodePosition.Worker | eNodePosition.ActiveCoordinator | eNodePosition.Standalone;
        }

        protected override string GetBehaviorName()
        {
            return "MasterToLeader";
        }

        private void onControllerStarted(object sender, EventArgs e)
        {
            _masterIdentifier.MasterServiceStarted +=
               onMasterServiceStarted;

            _masterIdentifier.MasterChanged +=
                onMasterChanged;

            _masterIdentifier.MasterIsOffline +=
                onMasterIdentifierOffline;

            _masterIdentifier.MasterVerified +=
                onMasterVerified;
        }

        // user-side activated
        public void WaiveMasterRole()
        {
            // dont set _masterIdentifier.TakeMaster = false; bc this state is persistent.
            _masterIdentifier.NotifierCheckout();
        }

        /// <summary>
        /// The handlers are detached before the role is given up, so no later master event reaches
        /// the state machine through this listener.
        /// </summary>
        protected override void OnStop()
        {
            _masterIdentifier.MasterChanged -=
                onMasterChanged;

            _masterIdentifier.MasterServiceStarted -=
            onMasterServiceStarted;

            _masterIdentifier.MasterIsOffline -=
                 onMasterIdentifierOffline;

            _masterIdentifier.MasterVerified -=
                   onMasterVerified;

             // Unlike WaiveMasterRole, stopping also clears the persistent TakeMaster flag and
             // then checks out.
             _masterIdentifier.TakeMaster = false;
             _masterIdentifier.NotifierCheckout();
        }

        protected override void OnEnterCluster()
        {
        }

        protected override void OnExitCluster()
        {
        }

        void onMasterServiceStarted(object sender, EventArgs e)
        {
            toLeaderIfAbleToBe();
        }

        /// <summary>
        /// A descriptor that is null, an offline notation or has an empty MonitorId gives a null
        /// claim, and that change is dropped without reaching the state machine.
        /// </summary>
        private void onMasterChanged(object sender, MasterChangedEventArgs args)
        {
            var masterDescriptor = args.Master;
            var claim = buildClaim(masterDescriptor);
            if (claim != null)
                _stateMachine.AcceptMasterClaim(claim);
        }

       
        public MasterClaim TryOnlineClaimValidation()
        {
            // This is an active call to the master service, unlike GetCachedClaim, which only
            // reads the last known descriptor.
            var master = _masterIdentifier.QueryMasterStatus();
            var claim = buildClaim(master);

            // cannot ever get offline notation via validation.
            return claim;
        }

        /// <summary>
        /// if on-prem internal state differ from master's indication
        /// an update should be dispatched (this is not scope here)
        /// </summary>
        public bool GetAndValidateISModeSettings(bool givenClaimISMode)
        {
            // Example: console mode true, internal state true and claim false returns true,
            // meaning the claim is out of line. Console true with internal false triggers a
            // refresh and returns false whatever the claim says.
            var consoleIsMode = _independentSitesHelper.IsIndependentSiteMode;
            var internalState = _masterIdentifier.IsSitesModeInternalState;

            if (consoleIsMode == internalState)
            {
                _log.Debug($"GetAndValidateISModeSettings - cluster mode is already aligned internally, mode={consoleIsMode}");
                if (consoleIsMode != givenClaimISMode)
                {
                    _log.Debug($"GetAndValidateISModeSettings - cluster mode is not aligned to given claim");
                    return true;
                }

                return false;
            }


            // Console and internal state disagree here, so a refresh is requested and no verdict
            // about the claim is given.
            _masterIdentifier.RefreshClusterMode();

            return false;
        }

        /// <summary>
        /// Iterate over local coordinators (only) and tell them they should offline-polling for master.
        /// </summary>
        public MasterClaim ConductOfflinePole()
        {
            // Stays null and is returned when every coordinator fails or there are none.
            var claim = default(MasterClaim);
            var coords = _clusterController.FindComponent<IMonitorsConfigurationListener>();
            var roleManager = _clusterController.FindComponent<IRoleManager>();
            var templateActivator = roleManager.TemplateActivator;
            // A lazy query that only keeps monitors whose template has the coordinator role; it is
            // evaluated by the foreach.
            var coordinators =
            coords.GetMonitors()
                .Where(m=> templateActivator.HasCoordinatorRole(m.ClusterTemplate))
                .Select(m=>m.ClientId);

            foreach (var coord in coordinators)
            {
                // The client endpoint is the base address plus "/NodesManager", while the token
                // generator below gets the bare base address.
                var address =
                coords.ReadMonitorBaseAddress(coord) + "/NodesManager";
                          
                var baseAddress =
                    coords.ReadMonitorBaseAddress(coord);

                // Any exception from one coordinator is swallowed and the next one is tried; an
                // unsuccessful result also moves on to the next.
                try
                {
                    var tokenGenerator = new TokenGeneratorClientSideByAddress(_clusterController, baseAddress, null);
                    // The using block disposes the client even when a successful claim returns
                    // early from inside it.
                    using (var nodesManager =
                       _clusterController.Cluster.ServiceFactory.CreateClient<IClusterNodesManager>(address, tokenGenerator))
                    {
                        var result = nodesManager.Proxy.ConductOfflineMasterPole();
                        if (result.Successs)
                        {
                            return result.Claim;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return claim;
        }
        
        void onMasterIdentifierOffline(object sender, NotifierDescriptor offlineDescriptor)
        {
            _stateMachine.EnterOfflineMode(TimeSpan.FromMinutes(2));
        }

        void onMasterVerified(object sender, EventArgs e)
        {
            // Reads the last known descriptor instead of querying the service; the result may be
            // null.
            var cachedClaim = GetCachedClaim();
            _stateMachine.VerifyMaster(cachedClaim);
        }

        /// <summary>
        /// Builds a claim only for a non-null, non-offline descriptor with a non-empty MonitorId.
        /// GrantTime is the master's StartTime, and ValidationTime is the UTC tick count at the
        /// moment of building.
        /// </summary>
        private MasterClaim buildClaim(NotifierDescriptor master)
        {
            MasterClaim ret = null;
            if (master != null)
            {
                if (!master.IsOfflineNotation)
                {
                    // we have master identified.
                    if (master.MonitorId != Guid.Empty)
                    {
                        ret =
                            new MasterClaim
                            {
                                MasterId = master.MonitorId.ToString(),
                                GrantTime = master.StartTime,
                                ValidationTime = DateTime.UtcNow.Ticks,
                                ValidationType = (int)eValidationType.Online,
                                IsIndependentSiteMode = master.IsIndependentSitesMode,
                                IsIndependentSiteModeSqn = master.IsIndependentSitesModeSqn,
                                SiteId = master.SiteId.ToString()
                            };
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// access here to last known master - used only immediately after exiting master-service start-phase.
        /// direvt activation leading to complexity issues. since we cant assume that master service can be activated,
        /// the way to get the claim is no such regular (via active call to _masterIdentifier.QueryMasterStatus()).
        /// </summary>
        public MasterClaim GetCachedClaim()
        {
            // Unlike buildClaim, this does not check IsOfflineNotation. ValidationTime comes from
            // the service's LastConnectedTime rather than the current time.
            var notification = _masterIdentifier.CurrentMasterDescriptor;
            if (notification != null && notification.MonitorId != Guid.Empty)
            {
                return new MasterClaim
                {
                    MasterId = notification.MonitorId.ToString(),
                    GrantTime = notification.StartTime,
                    IsIndependentSiteMode = notification.IsIndependentSitesMode,
                    IsIndependentSiteModeSqn = notification.IsIndependentSitesModeSqn,
                    SiteId = notification.SiteId.ToString(),
                    ValidationTime = _masterIdentifier.LastConnectedTime.Ticks,
                    ValidationType = (int)eValidationType.Online
                };

            }
            // we wont use only the master's version test since this is set unconditionally after master-service start-process.
            return null;
        }

        /// <summary>
        /// IMPORTANT on state when cached claim != null
        /// expecting considerations
        ///     (not online)
        ///     expecting master-state to be challenged by puring claim.
        /// </summary>
        public void ResetMasterPerception()
        {
            _masterIdentifier.ResetMasterPerception();
        }

        public void MarkMasterPerceptionChallenged()
        {
            _masterIdentifier.MarkPerceptionChallenged();
        }

        /// <summary>
        /// Uses the local node's template. A node without the coordinator role leaves TakeMaster
        /// unchanged.
        /// </summary>
        private void toLeaderIfAbleToBe()
        {
            _log.Debug("TakeMaster if coordinator");
            if (_clusterController.RoleManager.TemplateActivator.HasCoordinatorRole(_clusterController.Cluster.LocalNode.Template))
            {
                _masterIdentifier.TakeMaster = true;
                _log.Debug("TakeMaster");
            }
        }
    }
}
