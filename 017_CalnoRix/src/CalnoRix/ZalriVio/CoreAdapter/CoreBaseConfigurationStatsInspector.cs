/*
 * Keeps three running counters (requests, errors and updated-model totals) and publishes them
 * through a stats controller obtained from the service directory. Subclasses supply only the
 * module and name of the stat model. Activate appends the three counter keys, builds the model and
 * registers it, and Deactivate removes it. Counters change through Interlocked, so several threads
 * can update them without a lock. Activate must run before any increment, because the increments
 * write into the model state it creates.
 */
using CalnoRix.Services;
using System;
using System.Threading;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public abstract class CoreBaseConfigurationStatsInspector
    {
        private Stats.StatModel<CoreConfigurationStat> _statModel;
        private Stats.IStatsController _statsController;

        protected abstract Stats.ModelBuilder<CoreConfigurationStat> ModelBuilder { get; }

        public void Activate()
        {
            _statModel = ModelBuilder
                .AppendKeyValue<int>("RequestTotal", m => m.RequestTotal)
                .AppendKeyValue<int>("ErrorTotal", m => m.ErrorTotal)
                .AppendKeyValue<int>("UpdateModelsTotal", m => m.UpdateModelsTotal)
                .BuildStatModel();

            // When no controller is found, counting still works but nothing is published and
            // ReportError does nothing.
            _statsController = ServiceDirector.TryGetService<Stats.IStatsController>(null);

            _statsController?.AddStat(_statModel);
        }

        public void Deactivate()
        {
            if (_statsController == null)
                return;

            _statsController.RemoveStat(_statModel);
        }

        public void ReportError(string eventName, string module = null, string message = null, Exception exp = null, params Tuple<string, object>[] args)
        {
            _statsController?.ReportError(eventName, module, message, exp, args);
        }

        public void IncrementRequestTotal()
        {
            Interlocked.Increment(ref _statModel.State.RequestTotal);
        }

        public void IncrementErrorTotal()
        {
            Interlocked.Increment(ref _statModel.State.ErrorTotal);
        }

        public void AddUpdatedModuleTotal(int updatedMoulesCount)
        {
            Interlocked.Add(ref _statModel.State.UpdateModelsTotal, updatedMoulesCount);
        }

        protected class CoreConfigurationStat
        {
            public int RequestTotal;
            public int ErrorTotal;
            public int UpdateModelsTotal;
        }
    }
}
