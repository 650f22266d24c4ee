/*
 * Keyed configuration collection of CounterStressDescriptorEx entries, created empty by its
 * constructor.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public partial class CounterStressDescriptorExCollection : KeyedConfigurationCollection<CounterStressDescriptorEx>
    {
        public CounterStressDescriptorExCollection()
        {
        }
    }
}
