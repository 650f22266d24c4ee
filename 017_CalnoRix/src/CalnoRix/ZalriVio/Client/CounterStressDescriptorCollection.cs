/*
 * Keyed configuration collection of CounterStressDescriptor entries, created empty by its
 * constructor.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public partial class CounterStressDescriptorCollection : KeyedConfigurationCollection<CounterStressDescriptor>
    {
        public CounterStressDescriptorCollection()
        {
        }
    }
}
