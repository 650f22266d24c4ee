/*
 * Pairs one counter name with a read-only copy of its CounterStressDescriptorModel settings;
 * TableStressDescriptorModel groups these per table.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.ConfigurationModels.Models.Stress
{
    public class CounterStressDescriptorExModel
    {
        private readonly string _counterName;
        private readonly IReadOnlyCollection<CounterStressDescriptorModel> _countersStressSettings;

        public CounterStressDescriptorExModel(string counterName, IEnumerable<CounterStressDescriptorModel> countersStressSettings)
        {
            _counterName = counterName;
            // The list is copied at construction, and a null argument leaves the property null.
            _countersStressSettings = countersStressSettings?.ToList();
        }

        public string CounterName => _counterName;
        public IReadOnlyCollection<CounterStressDescriptorModel> CountersStressSettings => _countersStressSettings;
    }
}
