/*
 * Buffers weight change requests for agents, keyed by request Id, and runs a background loop that
 * decides when to push them as one batch through TreeItemUpdateDispatcher. A flush happens when
 * the buffered weight changes, as a percentage of the local node's capacity, exceed the configured
 * upper margin while failures stay under the limit, or when the configured minutes have passed
 * since the last successful upload. If a batch fails, its requests go back into the buffer unless
 * a newer request with the same Id has arrived meanwhile. Each pass reports a status event and
 * refreshes the configuration. _syncChanges guards the buffer and _syncRoot guards only the
 * started flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.Data;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Stats;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.ConfigurationChanges
{
    /// <summary>
    /// <see cref="AgentWeightConfigurationRequest"/> manager
    /// </summary>
    public class ConfigurationWeightChangeManager : IConfigurationChangeManager
    {
        /// <summary>
        /// Data provider used to access the <see cref="WeightRegulatorConfig"/>.
        /// </summary>
        private readonly IWeightRegulatorConfigProvider _weightDataProvider;

        /// <summary>
        /// Controller to report events.
        /// </summary>
        private readonly IStatsController _statsController;

        /// <summary>
        /// Gets the UTC datetime of last change of ConfigurationChanges
        /// </summary>
        private DateTime _lastTimeWeightChangesWhereUploaded;

        /// <summary>
        /// Sync root
        /// </summary>
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Guards _configurationChanges across AddChangeRequest, the summing in
        /// GetWeightRegulatorChanges and the snapshot or restore in FlushChangeRequests.
        /// </summary>
        private readonly object _syncChanges = new object();

        /// <summary>
        /// The changes requests list
        /// </summary>
        private readonly Dictionary<string, AgentWeightConfigurationRequest> _configurationChanges;

        /// <summary>
        /// Stores if the instance has started 
        /// </summary>
        private bool _isStarted;
        /// <summary>
        /// Supplies the local node whose Capacity is the base for the percentage comparison.
        /// </summary>
        private readonly IClusterController _clusterController;

        /// <summary>
        /// Stores the consecutive failures on send changes of weight 
        /// </summary>
        private int _consecutiveFailures;
        /// <summary>
        /// One status object is reused by every loop pass, and its fields are overwritten before
        /// each report.
        /// </summary>
        private readonly ConfigurationChangesReportStatus _changesReportStatus;

        /// <summary>
        /// .ctor
        /// </summary>
        public ConfigurationWeightChangeManager(IWeightRegulatorConfigProvider weightDataProvider, IStatsController statsController, IClusterController clusterController)
        {
            _weightDataProvider = weightDataProvider;
            _statsController = statsController;
            _clusterController = clusterController;
            _configurationChanges = new Dictionary<string, AgentWeightConfigurationRequest>();
            // Starting at the Unix epoch makes the elapsed time on the first pass larger than any
            // configured interval, so the first pass flushes.
            _lastTimeWeightChangesWhereUploaded = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            _changesReportStatus = new ConfigurationChangesReportStatus();
        }

        /// <summary>
        /// The log instance
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("ConfigurationWeightChangeManager");

        private double GetLocalWeight()
        {
            var localNode = _clusterController.Cluster.LocalNode;
            // If there is no local node, this returns 0, which IsSignificantWeightChange treats as
            // not significant.
            return localNode?.Capacity ?? 0d;
        }

        private double GetWeightRegulatorChanges()
        {
            double weightChange;
            lock (_syncChanges)
                weightChange = _configurationChanges.Values.Sum(c => c.WeightChange);
            // Stores the total for the status report as a side effect of the check.
            _changesReportStatus.NodeWeighDiffFromConfig = weightChange;
            return weightChange;
        }

        /// <summary>
        /// Returns true in case of significant weight has changed and the error margin is under threshold
        /// </summary>
        private bool IsSignificantWeightChange()
        {
            var localWeight = GetLocalWeight();
            // Prevents the division by zero in the percentage below.
            if (localWeight == 0d)
                return false;
            var weightChanges = GetWeightRegulatorChanges();
            // Example: buffered changes totalling 15 against a local weight of 300 give 5, which
            // triggers a flush if SignificantMarginAbove is 3.
            var percentWeightDiff = 100d * weightChanges / localWeight;
            var weightRegulatorConfig = _weightDataProvider.ProvideData();
            if (percentWeightDiff > weightRegulatorConfig.SignificantMarginAbove)
                return _consecutiveFailures < weightRegulatorConfig.ConsecutiveFailuresCount;

            return false;
        }

        /// <summary>
        /// Starts the instance  
        /// </summary>
        public void Start(CancellationToken token)
        {
            lock (_syncRoot)
            {
                // A repeated Start returns here, so only one loop is started per started period.
                if (_isStarted)
                    return;
                _isStarted = true;
            }

            HandleChangeConfiguration(token);
            Log.Debug("Start");
        }

        /// <summary>
        /// Stops the instance 
        /// </summary>
        public void Stop()
        {
            lock (_syncRoot)
            {
                if (!_isStarted)
                    return;
                // Only clears the flag; the loop started in Start runs until its token is
                // cancelled.
                _isStarted = false;
            }
            Log.Debug("Stopped");
        }

        /// <summary>
        /// Adds <see cref="AgentWeightConfigurationRequest"/> to a changes cache
        /// <para>
        /// The later added request will override previous ones with same computer:Id
        /// </para>
        /// </summary>
        /// <param name="request">The change request</param>
        public void AddChangeRequest(AgentWeightConfigurationRequest request)
        {
            if (request == null)
                return;
            lock (_syncChanges)
            {
                var conf = request.Machine?.TreeItemConfiguration;
                Log.Debug($"event_name=AddingWeightChangeRequest object_guid={conf?.ObjectGuid} computer_name={conf?.sName} parent_guid={conf?.ParentGuid} old_weight={conf?.PreferredWeight} new_weight={request.PreferredWeight}");
                // The indexer overwrites the entry, so the latest request for an Id replaces
                // earlier ones.
                _configurationChanges[request.Id] = request;
            }
        }

        /// <summary>
        /// Creates an async task that keep runing in the whole app runtime, frequently sends changed request.
        /// </summary>
        /// <param name="token"></param>
        public void HandleChangeConfiguration(CancellationToken token)
        {
            // Fire-and-forget: the method returns at once and the loop runs on the thread pool.
            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    var timeDiff = DateTime.UtcNow.Subtract(_lastTimeWeightChangesWhereUploaded);
					// The per-pass fields are reset so the report shows only this pass's outcome.
					_changesReportStatus.IsCommitted = false;
	                _changesReportStatus.BufferChangesCount = 0;
                    // Because of short-circuit evaluation, a significant change flushes without
                    // reading the elapsed-time setting.
                    if (IsSignificantWeightChange() || timeDiff > TimeSpan.FromMinutes(_weightDataProvider.ProvideData().ChangeConfigurationElapsedInMinutes))
                    {
						_changesReportStatus.IsCommitted = true;
                        await FlushChangeRequests();
                    }
                    // The margins and failure count are read after any flush, so the report shows
                    // the state left by this pass.
                    _changesReportStatus.ConsecutiveErrorCount = _consecutiveFailures;
                    _changesReportStatus.MarginAbove = _weightDataProvider.ProvideData().SignificantMarginAbove;
                    _changesReportStatus.MarginBelow = _weightDataProvider.ProvideData().SignificantMarginBelow;
                    ReportChangeConfigurationStatus(_changesReportStatus);
                    // Refreshing after the report means the delay below and the next pass use the
                    // reloaded configuration.
                    _weightDataProvider.RefreshData();
                    // When the token is cancelled, Task.Delay throws, which ends the loop task
                    // even during the wait.
                    await Task.Delay(TimeSpan.FromMinutes(_weightDataProvider.ProvideData().ChangeConfigurationLoopInMinutes), token);
                }
            }, token);
        }

        /// <summary>
        /// Sends all change request
        /// </summary>
        private async Task FlushChangeRequests()
        {
            Log.Debug("Start FlushChangeRequests");
            var changes = new List<AgentWeightConfigurationRequest>();
            lock (_syncChanges)
            {
                // The buffer is copied and cleared under the lock, so requests added during
                // submission go into the empty buffer and are not lost or sent twice.
                changes.AddRange(_configurationChanges.Values);
                _configurationChanges.Clear();
            }

            // Recorded before the empty check, so the report shows 0 when a flush had nothing to
            // send.
            _changesReportStatus.BufferChangesCount = changes.Count;
            if (changes.Count == 0)
                return;
            try
            {
                var changeBatch = TreeItemUpdateDispatcher.Instance.InitializeUpdate();

                foreach (var changeRequest in changes)
                {
                    var machineConfiguration = changeRequest.Machine.TreeItemConfiguration;
                    Log.Debug($"event_name=UpdatingComputerWeight object_guid={machineConfiguration.ObjectGuid} computer_name={machineConfiguration.sName} parent_guid={machineConfiguration.ParentGuid} old_weight={machineConfiguration.PreferredWeight} new_weight={changeRequest.PreferredWeight}");

                    // Each closure captures its own foreach variable and sets that request's
                    // PreferredWeight on the configuration when the batch applies it.
                    changeBatch.UpdateItem(changeRequest.Machine.TreeItemConfiguration,
                        configuration => { configuration.PreferredWeight = changeRequest.PreferredWeight; });
                }
                await TreeItemUpdateDispatcher.Instance.SubmitChanges(changeBatch);
                // The timestamp and failure reset happen only after SubmitChanges completes. After
                // a failure the elapsed-time trigger stays true, so the next pass tries again.
                _lastTimeWeightChangesWhereUploaded = DateTime.UtcNow;
                _consecutiveFailures = 0;
            }
            catch (Exception ex)
            {
                Log.Error($"Error on FlushChangeRequests consecutiveFailures:{_consecutiveFailures}", ex);
                _consecutiveFailures++;
                lock (_syncChanges)
                {
                    //revert the changes to the next update call
                    foreach (var changeRequest in changes)
                    {
                        // A request added for this Id during the failed submission is newer, so it
                        // is kept and the failed one is dropped.
                        if (!_configurationChanges.ContainsKey(changeRequest.Id))
                        {
                            var machineConfiguration = changeRequest.Machine.TreeItemConfiguration;
                            Log.Debug($"event_name=RestoringWeightChangeRequest object_guid={machineConfiguration.ObjectGuid} computer_name={machineConfiguration.sName} parent_guid={machineConfiguration.ParentGuid} old_weight={machineConfiguration.PreferredWeight} new_weight={changeRequest.PreferredWeight}");
                            _configurationChanges[changeRequest.Id] = changeRequest;
                        }
                    }
                }
            }
        }

        private void ReportChangeConfigurationStatus(ConfigurationChangesReportStatus status)
        {
            // Flattens the status into named fields of one stats event, sent once per loop pass.
            _statsController.ReportEvent("HandleWeightChangeConfiguration", "ConfigurationWeightChangeManager",
                "Status Report",
                new Tuple<string, object>("buffer_count", status.BufferChangesCount),
                new Tuple<string, object>("consecutive_error_count", status.ConsecutiveErrorCount),
                new Tuple<string, object>("is_committed_changes", status.IsCommitted),
                new Tuple<string, object>("margin_above", status.MarginAbove),
                new Tuple<string, object>("margin_below", status.MarginBelow),
                new Tuple<string, object>("weight_differential", status.NodeWeighDiffFromConfig));
        }
    }

}
