/*
 * Tracks an agent's load as a weight counter plus a session counter, and turns the highest load
 * seen since the last Process call into a preferred-weight change request. Increment and Decrement
 * move the weight by one, and each session beyond the third adds 20 to the same weight. Process
 * compares the peak against 80 times the configured preferred weight. When the margin indicator
 * finds the gap significant, Process queues a request with the new weight through the
 * configuration change manager. It then resets the peak to the current weight, so each call covers
 * the interval since the previous one.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation
{
    using System;
    using System.Threading;
    using ConfigurationChanges;
    using log4net;
    using Records;
    using CalnoRix.General;

    public class AgentWeightTracker : IAgentWeightTracker
    {
        private static readonly ILog _logger = LogManager.GetLogger("AgentWeightTracker");
        private int _peakWeight;
        private int _currentWeight;
        private int _currentSessionsCount;

        /// <summary>
        /// Maps a preferred weight of 1.0 to a load of 80. Process uses it to turn a weight into a
        /// load, and CalculateWeight uses it to turn a load back into a weight.
        /// </summary>
        private const double CalculatedWeightFactor = 80;
        public const int SessionWeightFactor = 20;
        public const int SessionThreshold = 3;

        public int PeakWeightCount
        {
            get => _peakWeight;
            private set => _peakWeight = value;
        }

        public int CurrentWeightCount => _currentWeight;

        private ISignificantMarginIndicator _significantMarginIndicator;
        private IConfigurationChangeManager _configurationChangeManager;
        private paMachineRecord _record;

        public AgentWeightTracker(paMachineRecord record, ISignificantMarginIndicator significantDataIndicator, IConfigurationChangeManager configurationChangeManager)
        {
            _logger.VerboseFormat("class=AgentWeightTracker function=Ctor");

            _record = record;
            _significantMarginIndicator = significantDataIndicator;
            _configurationChangeManager = configurationChangeManager;
        }

        public void Init()
        {
            _logger.VerboseFormat("class=AgentWeightTracker function=Init agent_id=" + _record.ID);
        }

        public void Increment()
        {
            int newCurrent = Interlocked.Increment(ref _currentWeight);
            // The peak is raised to the current weight so that a short burst is still seen by the
            // next Process call, even if the burst ends before then.
            this.PeakWeightCount = Math.Max(this.PeakWeightCount, _currentWeight);
            _logger.VerboseFormat($"class=AgentWeightTracker function=Increment agent_id={_record.ID} peak_count={this.PeakWeightCount} current_count={newCurrent}");
        }

        public void Decrement()
        {
            int newCurrent = Interlocked.Decrement(ref _currentWeight);
            _logger.VerboseFormat($"class=AgentWeightTracker function=Decrement agent_id={_record.ID} peak_count={this.PeakWeightCount} current_count={newCurrent}");
        }

        public int IncrementSession()
        {
            var sessionsCount = Interlocked.Increment(ref _currentSessionsCount);
            // Only sessions past the threshold add weight. With a threshold of 3, sessions one to
            // three add nothing, and the fourth raises the weight by 20.
            if (sessionsCount > SessionThreshold)
            {
                var val = Interlocked.Add(ref _currentWeight, SessionWeightFactor);
            }

            this.PeakWeightCount = Math.Max(this.PeakWeightCount, _currentWeight);
            _logger.VerboseFormat($"class=AgentWeightTracker function=IncrementSession agent_id={_record.ID} current_session_count={_currentSessionsCount}");
            return sessionsCount;
        }

        public int DecrementSession()
        {
            var sessionsCount = Interlocked.Decrement(ref _currentSessionsCount);
            // This tests the count after the decrement, so going from four sessions to three
            // removes the 20 that the fourth session added, mirroring IncrementSession.
            if (sessionsCount >= SessionThreshold)
            {
                var val = Interlocked.Add(ref _currentWeight, -SessionWeightFactor);
            }

            _logger.VerboseFormat($"class=AgentWeightTracker function=DecrementSession agent_id={_record.ID} current_session_count={_currentSessionsCount}");
            return sessionsCount;
        }

        public void Process()
        {
            // Example: a preferred weight of 0.5 gives ceil(80 * 0.5) = 40 as the load the current
            // configuration expects.
            var maxCalculatedWeight = (int)Math.Ceiling(CalculatedWeightFactor * _record.TreeItemConfiguration.PreferredWeight);

            _logger.VerboseFormat($"class=AgentWeightTracker function=Process agent_id={_record.ID} peak_count={this.PeakWeightCount} current_count={_currentWeight} weight={maxCalculatedWeight}");

            HandleIncreasingWeight(maxCalculatedWeight, this.PeakWeightCount);
            // Both directions are checked against the same peak; whether neither, one or both of
            // them queue a request depends on the margin indicator.
            HandleDecreasingWeight(maxCalculatedWeight, this.PeakWeightCount);

            // Resetting the peak to the present weight starts a new measurement window, so peaks
            // from before this call do not affect the next one.
            this.PeakWeightCount = _currentWeight;
        }

        private void HandleDecreasingWeight(int maxCalculatedWeight, int increasedWeightFromLastServe)
        {
            if (!_significantMarginIndicator.IsSignificantBelow(maxCalculatedWeight, increasedWeightFromLastServe))
                return;

            _logger.VerboseFormat("class=AgentWeightTracker function=HandleDecreasingWeight agent_id=" + _record.ID + " message=\"Decreasing the weight is significant\"");
            UpdateAgentTreeWeight();
        }

        private void HandleIncreasingWeight(int maxCalculatedWeight, int increasedWeightFromLastServe)
        {
            if (!_significantMarginIndicator.IsSignificantAbove(maxCalculatedWeight, increasedWeightFromLastServe))
                return;

            _logger.VerboseFormat("class=AgentWeightTracker function=HandleIncreasingWeight agent_id=" + _record.ID + " message=\"Increasing the weight is significant\"");
            UpdateAgentTreeWeight();
        }

        private void UpdateAgentTreeWeight()
        {
            var calculatedWeight = CalculateWeight(PeakWeightCount);
            _logger.Debug($"class=AgentWeightTracker function=UpdateAgentTreeWeight agent_id={_record.ID} new_weight={calculatedWeight}");
            _configurationChangeManager.AddChangeRequest(new AgentWeightConfigurationRequest()
            {
                Id = _record.ID,
                Machine = _record,
                PreferredWeight = calculatedWeight
            });
        }

        private double CalculateWeight(double peakWeight)
        {
            // Example: a peak of 100 gives 100 / 80 = 1.25, while a peak of 8 gives 0.1, which is
            // then raised to the floor of 0.2.
            var weight = Math.Round(peakWeight / CalculatedWeightFactor, 2);
            if (weight < 0.2)
            {
                weight = 0.2;
            }

            return weight;
        }
    }
}
