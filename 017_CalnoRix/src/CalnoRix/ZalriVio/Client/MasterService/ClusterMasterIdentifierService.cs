/*
 * Tracks which cluster node is master for this client, either by asking the current master service
 * for status or, when TakeMaster is set, by calling CheckMasterStatus on the connection directly.
 * Every response passes through InspectResponse under _masterUpdateLocker, which forwards to the
 * base class only when the reported master is empty or a known monitor client, and refreshes
 * LastConnectedTime for replies not marked offline. Failed checks and the switch to offline raise
 * MasterIsOffline with the current descriptor, while a reply that keeps the same online master
 * raises MasterVerified. While the independent-sites challenge flag is set, CheckClientStatus
 * returns an empty response; the flag is guarded by _switchAlertLocker and is also reported
 * through a stats model registered at construction.
 */
using Grpc.Core;
using log4net;
using Calnorix.ZalriVio.Master.Client;
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using CalnoRix.ZalriVio.Communication.Services;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.Common.LoggingUtils;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    public class ClusterMasterIdentifierService : BaseMasterIdentifierService, IClusterMasterService
    {
        private log4net.ILog _logic = log4net.LogManager.GetLogger("ClusterMonitor");
        /// <summary>
        /// Chooses the active path: when true, CheckClientStatus and CheckConnection query the
        /// master directly instead of using the base class paths.
        /// </summary>
        private bool _takeMaster;
        public bool TakeMaster
        {
            get => _takeMaster;
            set => _takeMaster = value;
        }

        /// <summary>
        /// Written only from InspectResponse, under _masterUpdateLocker, and only for responses not
        /// marked offline.
        /// </summary>
        private DateTime _lastConnectedTime;
        public DateTime LastConnectedTime
        {
            get => _lastConnectedTime;
            set => _lastConnectedTime = value;
        }

        public event EventHandler<NotifierDescriptor> MasterIsOffline;
        public event EventHandler MasterVerified;

        /// <summary>
        /// Serializes InspectResponse and ResetMasterPerception so their updates of base master
        /// state never interleave; _switchAlertLocker separately guards the challenge flag
        /// transitions.
        /// </summary>
        private object _masterUpdateLocker = new object();
        private object _switchAlertLocker = new object();

        public StatModel<ClusterMasterStats> ChallengeStats;
        private const int StatGroupId = 2;
        private const string StatFriendlyModule = "masterstats";

        private bool _IsInIndependentSitesModeChallenge;
        public bool IsInIndependentSitesModeChallenge
        {
            get => _IsInIndependentSitesModeChallenge;
            private set => _IsInIndependentSitesModeChallenge = value;
        }

        public ClusterMasterIdentifierService(paConsoleEngine engine, CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites.IIndependentSitesHelper independentSitesHelper) : base(engine, independentSitesHelper)
        {
            InitClusterStats();
        }

        public void InitClusterStats()
        {
            try
            {
                // stats section
                var builder = new ModelBuilder<ClusterMasterStats>();

                // Each value is read through a lambda that ignores the model instance and reads
                // live service state at collection time; the sequence key converts ticks with
                // TicksToEpoc, or reports 0 when there is no value.
                ChallengeStats = builder
                    .Module(StatFriendlyModule)
                    .Group(StatGroupId)
                    .AppendKeyValue("challenged", (ClusterMasterStats m) => IsInIndependentSitesModeChallenge)
                    .AppendKeyValue("isindependentsitesmode", (ClusterMasterStats m) => _independentSitesHelper.IsIndependentSiteMode)
                    .AppendKeyValue("isindependentsitesmodesqn", (ClusterMasterStats m) => _independentSitesHelper.IsIndependentSiteModeSqn.HasValue ? ClusterMonitorExtensions.TicksToEpoc(_independentSitesHelper.IsIndependentSiteModeSqn.Value) : 0)
                    .BuildStatModel();
                ChallengeStats.Level = LogLevel.Info;
                // The null-conditional call skips registration when no IStatsController service is
                // available.
                ServiceDirector.TryGetService<IStatsController>()?.AddStat(ChallengeStats);
            }
            catch(Exception ex)
            {
                stats= null;
            }
        }

        public override CheckMasterResponse CheckClientStatus()
        {
            _logic.Debug($" master monitorId: {Identifier.MonitorId}, IsInIndependentSitesModeChallenge={IsInIndependentSitesModeChallenge}");
            // While challenged, an empty response is returned without contacting any master.
            if (IsInIndependentSitesModeChallenge)
                return new CheckMasterResponse();
            if (TakeMaster)
            {
                _logic.Debug("TakeMaster in CheckClientStatus");
                return CheckMasterStatus();
            }
            else
                return GetMasterStatus();

        }

        public NotifierDescriptor QueryMasterStatus()
        {
            var masterClient = _masterService;
            NotifierDescriptor cmr = null;

            try
            {
                // The status call is skipped only when the client is a MasterOfflineService and
                // the challenge flag is set; any exception is swallowed, so callers receive null.
                if ((!(masterClient is MasterOfflineService)) || (IsInIndependentSitesModeChallenge == false))
                {
                    var independentSitesData = InitIndependentSitesData();

                    var result = masterClient.GetMasterStatus(Identifier, DBFriendlyName, CurrentSession.Jwt, independentSitesData);
                    InspectResponse(result);

                    cmr = result.NotifierDescriptor;
                }
            }
            catch (Exception)
            {
            }

            return cmr;
        }
        /// <summary>
        /// Builds "fqdn:port" from the monitor client whose id matches the master, for example
        /// "host:5000"; an empty MonitorId yields null.
        /// </summary>
        public string GetMasterAddress(NotifierDescriptor master)
        {
            var masterMonitorId = master.MonitorId;
            if (masterMonitorId != Guid.Empty)
            {
                var mcm = _engine.MonitorClientsComponent.GetMonitorClient(masterMonitorId.ToString());
                return mcm.ServrFQDN + ":" + mcm.Port;
            }
            return null;
        }

        public override bool CheckConnection(IMasterServiceClient givenConnection, out string err)
        {
            err = string.Empty;
            _logic.Debug($"CheckConnection master monitorId: {Identifier.MonitorId}");

            bool res = false;

            if (TakeMaster)
            {
                _logic.Debug($"Taking master in check connection,monitorId: {Identifier.MonitorId}");
                res = CheckMasterIsAlive(givenConnection, out err);
            }
            else
                res = base.CheckConnection(givenConnection, out err);

            // A failure on either path raises MasterIsOffline with the descriptor as it stands
            // after the check.
            if (!res)
                MasterIsOffline?.Invoke(this, CurrentMasterDescriptor);

            return res;
        }

        public override void Connect()
        {
            base.Connect();
            SyncLoopInterval = 10000;
        }

        protected override void InspectResponse(CheckMasterResponse response)
        {
            lock (_masterUpdateLocker)
            {
                // a master that is not one of our monitors is not taken over
                if (response.NotifierDescriptor.MonitorId == Guid.Empty
                    || _engine.MonitorClientsComponent.GetMonitorClient(response.NotifierDescriptor.MonitorId.ToString()) != null)
                    base.InspectResponse(response);

                // This timestamp is refreshed even when the master was filtered out above and not
                // passed to the base class.
                if (!response.NotifierDescriptor.IsOfflineNotation)
                    LastConnectedTime = ZalriVioSession.UtcNow;
            }
        }

        protected override void OnMasterResponse(NotifierDescriptor notifierDescriptor, bool masterWasChanged)
        {
            // MasterVerified fires only when the master is unchanged and the descriptor is not an
            // offline notation.
            if (masterWasChanged||notifierDescriptor.IsOfflineNotation)
                return;
            MasterVerified?.Invoke(this, EventArgs.Empty);
        }

        public void ResetMasterPerception()
        {
            lock (_masterUpdateLocker)
            {
                // A default CheckMasterResponse goes straight to the base handler, bypassing this
                // class's monitor filter and its LastConnectedTime update.
                base.InspectResponse(new CheckMasterResponse());
            }
        }

        private bool CheckMasterIsAlive(IMasterServiceClient conn, out string err)
        {
            err = null;

            try
            {
                var independentSitesData = InitIndependentSitesData();

                // Returns true once the call and the inspection complete; an exception stores its
                // message in err and returns false.
                var result = conn.CheckMasterStatus(Identifier, DBFriendlyName, CurrentSession.Jwt, independentSitesData);
                InspectResponse(result);

                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return false;
        }

        protected override void OnSwitchToOffline()
        {
            MasterIsOffline?.Invoke(this, CurrentMasterDescriptor);
        }

        /// <summary>
        /// Flags the challenge only, without taking master; the early return makes repeated calls
        /// no-ops.
        /// </summary>
        public void MarkPerceptionChallenged()
        {
            _logic.Debug($"Enter MarkPerceptionChallenged");

            // in the domain of MarkPerceptionChallenged we will mark the master that perception has been challenge(not taking master just changing the mode to independetsite)
            lock (_switchAlertLocker)
            {
                // we' already in
                if (IsInIndependentSitesModeChallenge)
                    return;

                IsInIndependentSitesModeChallenge = true;
            }
        }

        /// <summary>
        /// The counterpart of MarkPerceptionChallenged, invoked from the base class; clearing the
        /// flag lets CheckClientStatus contact masters again.
        /// </summary>
        protected override void SwitchOffPerceptionChallenged()
        {
            _logic.Debug($"Enter SwitchOffPerceptionChallenged");

            // in the domain of SwitchOffPerceptionChallenged we will mark the master that perception has been switched off
            lock (_switchAlertLocker)
            {
                // we' already out
                if (!IsInIndependentSitesModeChallenge)
                    return;

                IsInIndependentSitesModeChallenge = false;
            }
        }
    }
}
