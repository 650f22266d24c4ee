/*
 * Decides and tracks which cluster monitor is master. When TakeMaster is set, it claims mastership
 * through CheckMasterStatus; otherwise it defers to the base service. Every response goes through
 * InspectResponse under a lock, which passes it to the base class only if it names no monitor or a
 * known monitor client, and which records LastConnectedTime for answers that are not offline
 * notations. MasterIsOffline is raised on a failed connection check or on a switch to offline, and
 * MasterVerified is raised when an online response leaves the master unchanged. While the
 * challenge flag is set, client status checks return an empty response.
 */
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using System;
using System.Linq.Expressions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    public class ClusterMasterIdentifierService : BaseMasterIdentifierService ,IClusterMasterService
    {
        #region Ctor
        /// <summary>
        /// The two locks are created before InitClusterStats so the stat callbacks and later calls
        /// never see them null.
        /// </summary>
        public ClusterMasterIdentifierService(paConsoleEngine engine, IIndependentSitesHelper independentSitesHelper) : base(engine, independentSitesHelper)
        {
            Log = log4net.LogManager.GetLogger("ClusterMonitor");
            _inspectResponseLocker = new object();
            _independentSitesModeChallengeLocker = new Object();
            InitClusterStats();
        }
        #endregion

        #region Properties

        /// <summary>
        /// When true, status checks and connection checks claim mastership through
        /// CheckMasterStatus instead of using the base behaviour.
        /// </summary>
        public bool TakeMaster
        {
            get { return _takeMaster; }
            set { _takeMaster = value; }
        }
        /// <summary>
        /// Set only by InspectResponse, for responses that are not offline notations, using the
        /// session's UTC clock.
        /// </summary>
        public DateTime LastConnectedTime { get; set; }
        #endregion

        #region Events
        public event EventHandler<NotifierDescriptor> MasterIsOffline;

        #endregion
       
        #region Attributes
        private object _inspectResponseLocker;
        private object _independentSitesModeChallengeLocker;
        #endregion
        
        #region IClusterMasterService Interface

        /// <summary>
        /// Registers three values: the challenge flag, independent-sites mode, and its sequence as
        /// epoch time, or 0 when it has none. Registration is skipped if no stats controller is
        /// available, and any exception is swallowed so construction continues.
        /// </summary>
        public void InitClusterStats()
        {
            try
            {
                ChallengeStats = new ModelBuilder<ClusterMasterStats>().Module(_statsModuleName).Group(2)
                    .AppendKeyValue("challenged", m => IsInIndependentSitesModeChallenge)
                    .AppendKeyValue("isindependentsitesmode", m => _independentSitesHelper.IsIndependentSiteMode)
                    .AppendKeyValue("isindependentsitesmodesqn", m => _independentSitesHelper.IsIndependentSiteModeSqn.HasValue ? _independentSitesHelper.IsIndependentSiteModeSqn.Value.TicksToEpoc() : 0)
                    .BuildStatModel();

                ChallengeStats.Level = LogLevel.Info;
                ServiceDirector.TryGetService<IStatsController>()?.AddStat(ChallengeStats);
            }
            catch (Exception)
            {
                stats = null;
            }
        }

        /// <summary>
        /// The challenge check comes first, so while it is set no remote call is made even if
        /// TakeMaster is true.
        /// </summary>
        public override CheckMasterResponse CheckClientStatus()
        {
            Log.Debug($" master monitorId: {this.Identifier.MonitorId}, IsInIndependentSitesModeChallenge={IsInIndependentSitesModeChallenge}");

            if (IsInIndependentSitesModeChallenge)
                return new CheckMasterResponse();

            if (TakeMaster)
            {
                Log.Debug("TakeMaster in CheckClientStatus");
                return CheckMasterStatus();
            }

            return base.GetMasterStatus();
            
        }


        /// <summary>
        /// Returns null when the call is skipped or throws. The call is skipped only when the
        /// client is the offline service and a challenge is active.
        /// </summary>
        public NotifierDescriptor QueryMasterStatus()
        {
            var masterClient = _masterService;
            NotifierDescriptor masterDescriptor = null;

            try
            {
                if (!(masterClient is MasterService.MasterOfflineService) || !IsInIndependentSitesModeChallenge)
                {
                    IndependentSitesMasterData data = InitIndependentSitesData();
                    var status = masterClient.GetMasterStatus(Identifier, DBFriendlyName, CurrentSession.Jwt, data);
                    InspectResponse(status);
                    masterDescriptor = status.NotifierDescriptor;
                }
            }
            catch (Exception)
            {
                
            }
           
            return masterDescriptor;
        }


        /// <summary>
        /// Guid.Empty means no master is known, and the result is null; otherwise it is "FQDN:port"
        /// of that monitor client.
        /// </summary>
        public string GetMasterAddress(NotifierDescriptor master)
        {
            var monitor = master.MonitorId;
            if(monitor != Guid.Empty)
            {
                var monitorClient = _engine.MonitorClientsComponent.GetMonitorClient(monitor.ToString());
                return $"{monitorClient.ServrFQDN}:{monitorClient.ClusterPort}";
            }

            return null;
        }

        /// <summary>
        /// err stays empty on the base path and becomes null after a successful claim; any failure
        /// raises MasterIsOffline with the current descriptor.
        /// </summary>
        public override bool CheckConnection(IMasterServiceClient givenConnection, out string err)
        {
            err = string.Empty;
            Log.Debug($"CheckConnection master monitorId: {this.Identifier.MonitorId}");
            bool success = false;

            if (TakeMaster)
            {
                Log.Debug($"Taking master in check connection,monitorId: {Identifier.MonitorId}");
                success = TryWriteMasterStatus(givenConnection,out err);
            }
            else
                success = base.CheckConnection(givenConnection,out err);

            if (!success)
                MasterIsOffline?.Invoke(this, CurrentMasterDescriptor);

            return success;
        }

        /// <summary>
        /// The interval is set after base.Connect, so this value replaces any value set there.
        /// </summary>
        public override void Connect()
        {
            base.Connect();
            this.SyncLoopInterval = 10000;
        }

        /// <summary>
        /// A response naming an unknown monitor is not passed to the base class, but it still
        /// updates LastConnectedTime if it is online.
        /// </summary>
        protected override void InspectResponse(CheckMasterResponse response)
        {
            lock (_inspectResponseLocker)
            {
                if (response.NotifierDescriptor.MonitorId == Guid.Empty || (_engine.MonitorClientsComponent.GetMonitorClient(response.NotifierDescriptor.MonitorId.ToString()) != null))
                {
                    base.InspectResponse(response);
                }
                
                if (!response.NotifierDescriptor.IsOfflineNotation) //no offline master annotation.
                {
                    LastConnectedTime = ZalriVioSession.UtcNow; //update last connection time                               
                }
            }

        }

        /// <summary>
        /// Raised only when the master stayed the same and the answer is not an offline notation.
        /// </summary>
        protected override void OnMasterResponse(NotifierDescriptor notifierDescriptor, bool masterWasChanged)
        {
            if (masterWasChanged || notifierDescriptor.IsOfflineNotation)
                return;
            
            MasterVerified?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Takes the same lock as InspectResponse and passes an empty response straight to the base
        /// class, skipping the known-monitor filter and leaving LastConnectedTime unchanged.
        /// </summary>
        public void ResetMasterPerception()
        {
            lock (_inspectResponseLocker)
            {
                base.InspectResponse(new CheckMasterResponse());
            }
        }

        #endregion

        #region methods
       
        /// <summary>
        /// Any exception becomes false, with its message in err; on success err is null.
        /// </summary>
        private bool TryWriteMasterStatus(IMasterServiceClient masterClient, out string err)
        {
            try
            {
                IndependentSitesMasterData data = InitIndependentSitesData();
                var status = masterClient.CheckMasterStatus(Identifier, DBFriendlyName, CurrentSession.Jwt, data);
                InspectResponse(status);                 
                err = null;
                return true;
            }
            catch (Exception ex)
            {              
                err = ex.Message;
                return false;
            }
        }



        /// <summary>
        /// Raises the same event that a failed CheckConnection raises.
        /// </summary>
        protected override void OnSwitchToOffline()
        {
            MasterIsOffline?.Invoke(this, CurrentMasterDescriptor);
        }
        #endregion
        /// <summary>
        /// The check under the lock makes repeated calls harmless.
        /// </summary>
        public void MarkPerceptionChallenged()
        {
            Log.Debug("Enter MarkPerceptionChallenged");
            lock (_independentSitesModeChallengeLocker)
            {
                if (IsInIndependentSitesModeChallenge) return;
                IsInIndependentSitesModeChallenge = true;
            }
        }

        /// <summary>
        /// Clearing the flag lets CheckClientStatus and QueryMasterStatus make remote calls again.
        /// </summary>
        protected override void SwitchOffPerceptionChallenged()
        {
            Log.Debug("Enter SwitchOffPerceptionChallenged");
            lock (_independentSitesModeChallengeLocker)
            {
                if (!IsInIndependentSitesModeChallenge) return;
                IsInIndependentSitesModeChallenge = false;
            }
        }

        /// <summary>
        /// Changed only by the two methods above, each under _independentSitesModeChallengeLocker;
        /// reads elsewhere take no lock.
        /// </summary>
        public bool IsInIndependentSitesModeChallenge { get; private set; }
        public event EventHandler MasterVerified;
    }
}
